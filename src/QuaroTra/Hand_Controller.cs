/*
 * Animates a chopstick hand that catches one fly from an array and brings it to a magnify spot.
 * CatchFly first resets both hands to their origins. It then starts a chain of coroutines in which
 * each one starts the next: MoveToFly, then CloseChopsticks, then MoveToMagnify. When the hand
 * reaches the fly, the fly stops bobbing and is parented to the hand. After the chopstick closes,
 * KK_FlyKatcher.ResetMiddle gets the fly index. Once both hands meet at the magnify spot and
 * _waitBeforeSpinning has passed, KK_FlyKatcher.StartSpinner is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LordeLix.QuaroTra
{
	public class Hand_Controller : MonoBehaviour
	{
		[SerializeField]
		private Transform _origin;
		[SerializeField]
		private Transform _magnifySpot;
		[SerializeField]
		private Transform _chopstick;
		[SerializeField]
		private Transform _magnifyHand;
		[SerializeField]
		private Transform _magnifyOrigin;

		[SerializeField]
		private Fly_Controller[] _flys;
		[SerializeField]
		private SpriteRenderer[] _highlights;
		[SerializeField]
		private float _speed;
		[SerializeField]
		private float _flyDistance;
		[SerializeField]
		private float _chopstickTargetRotation;
		[SerializeField]
		private float _chopstickClosingDuration;
		[SerializeField]
		private float _moveToMagnifyDuration;
		[SerializeField]
		private float _waitBeforeSpinning;

		/// <summary>
		/// Chopstick Z angle captured in Awake; SetToOrigin restores it before each new catch.
		/// </summary>
		private float _chopstickZOrigin;

		/// <summary>
		/// Index into _flys for the fly being caught; being a byte, it cannot exceed 255.
		/// </summary>
		private byte _caughtFly;

		Color _noAlpha = new Color(1, 1, 1, 0);

		void Awake()
		{
			_chopstickZOrigin = _chopstick.eulerAngles.z;
		}

		private void OnEnable()
		{
			SetToOrigin();
		}

		private void SetToOrigin()
		{
			transform.position = _origin.position;
			_chopstick.eulerAngles = new Vector3(0,0,_chopstickZOrigin);
			_magnifyHand.position = _magnifyOrigin.position;
		}

		public void CatchFly(byte fly)
		{
			SetToOrigin();
			_caughtFly = fly;
			StartCoroutine(MoveToFly());
		}

		private IEnumerator MoveToFly()
		{
			// The fly may still be moving, so its position is read again every frame. The hand
			// stops within _flyDistance and then snaps exactly onto the fly.
			while(Vector3.Distance(transform.position, _flys[_caughtFly].transform.position) > _flyDistance)
			{
				transform.position = Vector3.MoveTowards(transform.position, _flys[_caughtFly].transform.position, Time.deltaTime*_speed);
				yield return new WaitForEndOfFrame();
			}
			transform.position = _flys[_caughtFly].transform.position;
			StartCoroutine(CloseChopsticks());
			_flys[_caughtFly].StopBobbing();
			_flys[_caughtFly].ParentToHand();
		}

		private IEnumerator CloseChopsticks()
		{
			float chopstickZRotation = _chopstick.eulerAngles.z;
			float startTime = Time.time;
			while(Time.time < startTime + _chopstickClosingDuration)
			{
				// Fraction of _chopstickClosingDuration elapsed, from 0 up to just under 1; the
				// exact target angle is set after the loop.
				float normalizedTime = (Time.time - startTime) / _chopstickClosingDuration;
				float newZRotation = Mathf.Lerp(chopstickZRotation, _chopstickTargetRotation, normalizedTime);
				
				_chopstick.eulerAngles = new Vector3(0, 0, newZRotation);
				yield return new WaitForEndOfFrame();
			}
			
			_chopstick.eulerAngles = new Vector3(0,0,_chopstickTargetRotation);
			KK_FlyKatcher.ResetMiddle(_caughtFly);
			StartCoroutine(MoveToMagnify());
		}

		private IEnumerator MoveToMagnify()
		{
			float startTime = Time.time;
			// Both hands lerp from where they start to the same _magnifySpot position over
			// _moveToMagnifyDuration, then are snapped onto it.
			Vector3 currentChopstickHandPos = transform.position;
			Vector3 currentMagnifyPos = _magnifyHand.position;
			while(Time.time < startTime + _moveToMagnifyDuration)
			{
				float normalizedTime = (Time.time - startTime) / _moveToMagnifyDuration;
				Vector3 newChopstickPos = Vector3.Lerp(currentChopstickHandPos, _magnifySpot.position, normalizedTime);
				Vector3 newMagnifyPos = Vector3.Lerp(currentMagnifyPos, _magnifySpot.position, normalizedTime);
				
				transform.position = newChopstickPos;
				_magnifyHand.position = newMagnifyPos;
				yield return new WaitForEndOfFrame();
			}
			
			transform.position = _magnifySpot.position;
			_magnifyHand.position = _magnifySpot.position;
			yield return new WaitForSeconds(_waitBeforeSpinning);
			KK_FlyKatcher.StartSpinner();
		}
	}
} // namespace LordeLix.QuaroTra
