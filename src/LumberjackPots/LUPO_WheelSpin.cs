using System;

using UnityEngine;

namespace LordeLix.LumberjackPots {
	public class LUPO_WheelSpin : MonoBehaviour {

		[SerializeField]
		private int _segmentCount = 6;

		[SerializeField]
		private float _initialWheelSpeed = 1f;

		[SerializeField]
		private float _minWheelSpeed = 5f;

		[SerializeField]
		private float _maxWheelSpeed = 5.5f;

		[SerializeField]
		private float _acceleration = 0.02f;

		[SerializeField]
		private float _stopOffset;

		[SerializeField]
		private AudioClip _wheelClickSound;

		private const int CIRCLE_DEGREES = 360;
		private const int DOUBLE_CIRCLE_DEGREES = 720;

		private float _finalStopOffset = 0.7f;

		private bool _stopSpin;

		private float _spin;
		private float _currentAngle;
		private float _targetAngle;
		private float _minRotationToContinueSpinning = 11f;

		private int _segment;
		private float _currentRotationSpeed;
		private float _tempTarget = 300f;
		private float _minRotation = 400f;

		private const float TARGET_ANGLE_WHEN_SPIN_STARTS = 20000f;

		public static event EventHandler<EventArgs> SpinStoppedEvent;

		private void Awake () {
			enabled = false;
		}

		private void Update () {
			UpdateRotation ();
		}

		public void SetRotation () {
			enabled = false;
			transform.rotation = Quaternion.identity;
		}

		public void StartSpin () {
			// A very large target keeps the wheel spinning until StopSpin replaces it.
			_targetAngle = TARGET_ANGLE_WHEN_SPIN_STARTS;
			// Folding the angle into one turn keeps earlier spins from adding up.
			_currentAngle = _currentAngle % CIRCLE_DEGREES;
			_stopSpin = false;
			_currentRotationSpeed = _initialWheelSpeed;
			enabled = true;
		}

		public void StopSpin (int valueFromServer) {
			//stop the spin on a certain segment based on the number got from server
			_segment = valueFromServer - 1;

			_stopSpin = true;
			// Lands at least one full extra turn ahead, on the segment counted backwards. Example:
			// 6 segments, server value 2, angle 1000: 720 + 720 + 60 * 5 = 1740.
			_targetAngle = ((int)(_currentAngle / CIRCLE_DEGREES)) * CIRCLE_DEGREES + DOUBLE_CIRCLE_DEGREES + (CIRCLE_DEGREES / _segmentCount) * (_segmentCount - _segment);

			if (_stopOffset > 0f) {
				//to give a little randomness when stopping in a position, to not have the stop at a fixed rotation
				_targetAngle += UnityEngine.Random.Range (-_stopOffset, _stopOffset);
			}
		}

		/// <summary>
		/// In the editor, inspector changes apply the rotation right away.
		/// </summary>
		private void OnValidate () {
			UpdateRotation ();
		}

		private void UpdateRotation () {
			//limit the rotation step so the wheel doesn't spin too fast
			_spin = Mathf.Min (_targetAngle - _currentAngle, _minRotation) * Time.deltaTime * _currentRotationSpeed;

			_currentAngle += _spin;

			transform.rotation = Quaternion.identity;
			transform.Rotate (0, 0, -_currentAngle);

			// Clicks when within 11 degrees of _tempTarget, including across the 0/360 wrap. The
			// click mark then moves back one segment.
			if (Mathf.Abs (_tempTarget - transform.rotation.eulerAngles.z) < _minRotationToContinueSpinning || Mathf.Abs (_tempTarget - transform.rotation.eulerAngles.z) > CIRCLE_DEGREES - _minRotationToContinueSpinning) {
				//emitting sounds on each wheel segment - play only if segment is passed
				IGCommon_2_48.IGB_SoundManager.PlaySFX(_wheelClickSound);
				_tempTarget -= CIRCLE_DEGREES / _segmentCount;

				if (_tempTarget < 0f) {
					_tempTarget += CIRCLE_DEGREES;
				}
			}

			//slow down once stop spin was called
			if (_stopSpin) {
				// Deceleration stops at _minWheelSpeed, so the final approach keeps that speed.
				if (_currentRotationSpeed > _minWheelSpeed) {
					_currentRotationSpeed -= _acceleration;
				}

				// The spin ends within 0.7 degrees of the target and raises SpinStoppedEvent once.
				if (Mathf.Abs (_targetAngle - _currentAngle) < _finalStopOffset) {
					//stop when you are really close to the target angle
					IGCommon_2_48.IGB_SoundManager.PlaySFX(_wheelClickSound);
					enabled = false;
					_stopSpin = false;
					SpinStopped ();
				}
			}

			else {
				//accelerate only if spin is not stopped
				if (_currentRotationSpeed < _maxWheelSpeed) {
					_currentRotationSpeed += _acceleration;
				}
			}
		}

		private void SpinStopped () {
			//need the event when wheel stops to activate some elements

			if (SpinStoppedEvent != null) {
				// The event is static and sent with a null sender.
				SpinStoppedEvent (null, new EventArgs ());
			}

			else {
				Debug.Log ("LL_WheelSpin > Warning: no listener for SpinStoppedEvent.");
			}
		}

		public void ResetWheel () {
			transform.localRotation = Quaternion.identity;
		}
	}
}
