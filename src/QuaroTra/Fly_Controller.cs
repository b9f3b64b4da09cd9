/*
 * Moves a fly sprite between random points around a middle transform and makes it bob while
 * resting. FindNewPosition picks a target and starts the MoveFly coroutine. MoveFly walks toward
 * the target and faces the direction of travel, then waits a random 0.5 to 1.5 seconds and calls
 * FindNewPosition again, so once started the fly keeps wandering. Update adds a sine offset to the
 * height only while _timeToBob is set; MoveFly clears it while travelling and sets it on arrival.
 * Other scripts can halt movement, stop bobbing and reparent the fly to a hand pivot, and a
 * trigger from the magnify object shows one random hat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
	public class Fly_Controller : MonoBehaviour 
	{
		[SerializeField]
		private float _maxDistance = 0.25f;
		[SerializeField]
		private float _speed = 0.5f;
		[SerializeField]
		private float _floatRate = 10f;
		[SerializeField]
		private float _floatSpeed = 5f;
		[SerializeField]
		private float _yOffset;
		[SerializeField]
		private float _floatOffset;
		[SerializeField]
		private Transform _middlePoint;
		[SerializeField]
		private Transform _handPivotParent;
		[SerializeField]
		private Transform _originalParent;

		/// <summary>
		/// Start point for the next flight, refreshed from the transform before each move and again
		/// on arrival.
		/// </summary>
		private Vector3 _currentPosition;
		private bool _timeToBob;
		private Coroutine _flyCoroutine;
		[SerializeField]
		private GameObject[] _hats;
		[SerializeField]
		private GameObject _magnifyObject;
		private int _randomInt;

		private void Awake()
		{
			_currentPosition = transform.position;
		}

		public void SetSpeed(float newSpeed)
		{
			_speed = newSpeed;
		}

		public void FindNewPosition()
		{
			_currentPosition = transform.position;
			// Samples a point inside a circle of radius _maxDistance on the XY plane, then pushes
			// it a further _maxDistance outward from the middle. Targets therefore land between
			// _maxDistance and twice that away; e.g. _maxDistance 0.25 and a sample 0.1 out gives
			// a target 0.35 out.
			Vector3 newPosition = _middlePoint.position + (Vector3)Random.insideUnitCircle * _maxDistance;
			newPosition = newPosition + (Vector3.Normalize(newPosition - _middlePoint.position) * _maxDistance);
			newPosition += Vector3.up * _yOffset;
			// Only one flight coroutine is kept; the previous one is stopped before the new handle
			// is stored.
			if(_flyCoroutine != null)
			{
				StopCoroutine(_flyCoroutine);
			}
			_flyCoroutine = StartCoroutine(MoveFly(_currentPosition, newPosition));
		}

		private IEnumerator MoveFly(Vector3 startPosition, Vector3 targetPosition)
		{
			transform.position = _currentPosition;
			_timeToBob = false;

			// Moves _speed units per second along the direction to the target until it is closer
			// than 0.05 units.
			while(Vector3.Distance(transform.position, targetPosition) > 0.05f)
			{
				Vector3 tempTarget = (Vector3.Normalize(targetPosition - transform.position) * Time.deltaTime * _speed) + transform.position;
				// Moving right turns the sprite 180 degrees about Y; moving left or straight up or
				// down sets it back to 0.
				if(Vector3.Normalize(targetPosition - transform.position).x > 0)
				{
					Vector3 tempRotation = transform.eulerAngles;
					tempRotation.y = 180;
					transform.eulerAngles = tempRotation;
				}
				else
				{
					Vector3 tempRotation = transform.eulerAngles;
					tempRotation.y = 0;
					transform.eulerAngles = tempRotation;
				}
				transform.position = tempTarget;
				yield return null;
			}
			_currentPosition = transform.position;
			_timeToBob = true;
			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			// Every flight after the first uses speed 0.75, whatever the inspector set.
			SetSpeed(0.75f);
			FindNewPosition();
		}

		private void Update()
		{
			if(_timeToBob)
			{
				float temp = transform.position.y;
				// The offset is sin((_floatOffset + time) * π * _floatSpeed) / _floatRate, within
				// ±0.1 with the defaults. It is added to the current height each frame rather than
				// to a fixed base height.
				float tempFloatAmount = Mathf.Sin((_floatOffset + Time.time) * (Mathf.PI * _floatSpeed)) / _floatRate;
				temp += tempFloatAmount;
				Vector3 tempPosition = new Vector3(transform.position.x, temp, transform.position.z);
				transform.position = tempPosition;
			}
		}

		public void FlyAway()
		{
			if(_flyCoroutine != null)
			{
				StopCoroutine(_flyCoroutine);
			}
			FindNewPosition();
		}

		/// <summary>
		/// _timeToBob is set only when a flight coroutine has been started at least once.
		/// </summary>
		public void StopMove()
		{
			if(_flyCoroutine != null)
			{
				StopCoroutine(_flyCoroutine);
				_timeToBob = true;
			}
		}

		public void StopBobbing()
		{
			_timeToBob = false;
		}

		public void ParentToHand()
		{
			transform.parent = _handPivotParent.transform;
		}

		public void ResetParenting()
		{
			transform.parent = _originalParent.transform;
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			// Matches the colliding object by name, not by reference.
			if(other.name == _magnifyObject.name)
			{
				_randomInt = IG_Random.RandomInt(_hats.Length);
				_hats[_randomInt].SetActive(true);
			}
		}

		/// <summary>
		/// Hides the hat picked by the last trigger, or the hat at index 0 if no trigger has
		/// happened yet.
		/// </summary>
		private void OnDisable()
		{
			_hats[_randomInt].SetActive(false);
		}
	}
} // namespace LordeLix.QuaroTra
