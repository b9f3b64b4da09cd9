/*
 * Animates a wheel around its local z axis through a speed-up, a constant-speed loop and a
 * slow-down, and brings it to rest on a chosen anchor angle. Manager events drive it: the start
 * event calls StartSpinning, the stop event calls StopSpinning with a result index, and UpdateUI
 * snaps the wheel to one anchor. Update moves the state machine on each frame. A stop asked for
 * during the speed-up waits in _shouldStop until the speed-up curve finishes. When the slow-down
 * has covered the planned distance, the static OnStopSpin event reports the anchor index.
 */
using UnityEngine;
using System;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public class JELL_ProceduralSpinner : MonoBehaviour
	{
		#region Public structures
		public enum RotationDirection
		{
			Clockwise,
			CounterClockwise
		}

		public enum SpinState
		{
			None,
			Starting,
			Looping,
			Stopping
		}
		#endregion

		#region Private Constants
		public const float FULL_CIRCLE = 360f;
		#endregion

		#region Private Static Variables
		protected static JELL_ProceduralSpinner _instance;
		#endregion

		#region Events
		public static event EventHandler<JELL_W_Event_ProceduralSpinnerStop> OnStopSpin;
		#endregion

        #region Public Variables
		/// <summary>
		/// Reads whichever spinner ran Awake last. The value is the degrees turned in the latest
		/// Starting or Stopping frame, not degrees per second, and Looping does not update it.
		/// </summary>
		public static float GetCurrentSpeed {
			get { return _instance._currentSpeed; }
		}
		
		public AnchorPoint[] anchors {
			get { return _anchors; }
			set { _anchors = value; }
		}

		public int lastIndex {
			get { return _currentIndex; }
		}

		public float speedUpTime {
			// Length of the speed-up in seconds, taken as the time of the curve's last key.
			get { return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time; }
		}
		#endregion

		#region Inspector Variables
		[Header("Basic Spinner Setup")]

		[SerializeField]
		[Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
		protected AnimationCurve _speedUpCurve;

		[SerializeField]
		[Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
		protected AnimationCurve _slowDownCurve;

		[Tooltip("The maximum speed of the spinner.")]
		[SerializeField]
		protected float _spinningSpeed = 500f;

		[Tooltip("The space in which to apply the rotation. Typical usage will be \"Self\" (aka \"Local\" space)")]
		[SerializeField]
		protected Space _space = Space.Self;

        [Tooltip("The direction to rotate the spinner. This can be changed at any point BEFORE the stop is requested.")]
		[SerializeField]
		protected RotationDirection _direction;

		[SerializeField]
		[Header("Additional Options")]
		[Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
		protected int _minimumStopRotations = 1;
		
		[SerializeField]
		[Tooltip("A list of anchor points for the spinner to stop on.")]
		protected AnchorPoint[] _anchors;

		[SerializeField]
		AudioClip _sparkelSound;
		#endregion

		#region Private Variables

		protected SpinState _spinState = SpinState.None;
		protected float _currentTime = 0f;
		protected float _currentSpeed = 0f;
		/// <summary>
		/// Degrees still to turn in the Stopping phase; it counts down from _peakDistance.
		/// </summary>
		protected float _currentStoppingDistance = 0f;
		/// <summary>
		/// Stays -1 until a stop index is given, and is the index sent with OnStopSpin.
		/// </summary>
		protected int _currentIndex = -1;
		protected bool _shouldStop = false;
		protected float _peakSpeed;
		/// <summary>
		/// Total degrees planned for the Stopping phase, fixed by ProcessStop.
		/// </summary>
		protected float _peakDistance;

		#endregion
		
		#region Public Functions

		/// <summary>
		/// Resets the phase data and enters Starting. The stop index is cleared, so each spin needs
		/// its own stop request.
		/// </summary>
		public virtual void StartSpinning()
		{
			IGB_SoundManager.PlaySFX(_sparkelSound);

			_spinState = SpinState.Starting;
			_currentTime = 0f;
			_currentSpeed = 0f;
			_currentIndex = -1;
			_shouldStop = false;
			_peakSpeed = _spinningSpeed;
		}

		/// <summary>
		/// Rejects an out-of-range index before any state changes. During Starting the stop is only
		/// flagged, so the wheel reaches full speed first; in any other state, Looping included,
		/// the slow-down begins at once.
		/// </summary>
		public virtual void StopSpinning(int index)
		{
			if (index < 0 || index >= _anchors.Length) {
				throw new System.Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
			}

			_currentIndex = index;

			if (_spinState == SpinState.Starting) {
				_shouldStop = true;
			}
			else {
				ProcessStop();
			}
		}
		
		/// <summary>
		/// Plans the slow-down. It picks a target angle within the anchor's deviance and works out
		/// how many degrees to turn so the wheel lands there after at least _minimumStopRotations
		/// extra turns.
		/// </summary>
		protected virtual void ProcessStop()
		{
			_peakSpeed = _currentSpeed;
			_currentTime = 0f;
			_shouldStop = false;

			AnchorPoint anchor = _anchors[_currentIndex];
			float finalSpot = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

			switch(_direction) {
				case RotationDirection.Clockwise:
					// Clockwise turning lowers z, so the distance is the current angle, plus whole
					// turns, plus the rest of the circle from the target up to 360. Example: z 90,
					// one turn and target 45 give 90 + 360 + 315 = 765, and 90 - 765 = -675, which
					// is 45 modulo 360.
					_peakDistance = transform.localEulerAngles.z + (FULL_CIRCLE * _minimumStopRotations);
					_peakDistance += (FULL_CIRCLE - finalSpot);
					break;
				case RotationDirection.CounterClockwise:
					// Counter-clockwise turning raises z, so the distance is the gap up to the
					// target, wrapped into 0..360, plus whole turns. Example: target 45 and z 90
					// give -45, wrapped to 315, plus 360 = 675, and 90 + 675 = 765, which is 45
					// modulo 360.
					_peakDistance = finalSpot - transform.localEulerAngles.z;
					if (_peakDistance < 0) {
						_peakDistance += FULL_CIRCLE;
					}
					_peakDistance += (FULL_CIRCLE * _minimumStopRotations);
					break;
			}

			_currentStoppingDistance = _peakDistance;

			_spinState = SpinState.Stopping;
		}

		#endregion
		
		#region Private Functions

		protected virtual void Awake()
		{
			_instance = this;

			// Throws when a curve fails validation. A missing or keyless curve is replaced by a
			// default and passes.
			if (!ValidateSpeedUpCurve() || !ValidateSlowDownCurve()) {
				throw new System.Exception("Spinner curves are invalid, please see the console for more information.");
			}
		}

		protected virtual void HandleStartSpin(object sender , JELL_W_Event_StartSpin e)
		{
			StartSpinning();
		}

		protected virtual void OnEnable()
		{
			// Removing before adding keeps a single subscription when the component is enabled
			// more than once.
			JELL_W_Manager.StartSpin -= HandleStartSpin;
			JELL_W_Manager.StartSpin += HandleStartSpin;

            JELL_W_Manager.StopSpin -= HandleStopSpin;
			JELL_W_Manager.StopSpin += HandleStopSpin;

			JELL_W_Manager.UpdateUI -= HandleUIUpdated;
			JELL_W_Manager.UpdateUI += HandleUIUpdated;
		}

		protected virtual void OnDisable()
		{
			JELL_W_Manager.StartSpin -= HandleStartSpin;

			JELL_W_Manager.StopSpin -= HandleStopSpin;

			JELL_W_Manager.UpdateUI -= HandleUIUpdated;
		}

		protected virtual void HandleUIUpdated(JELL_W_Event_UpdateUI evt)
		{
			// Sets the angle straight to the anchor at the event's index, with no animation, so
			// the wheel shows that anchor at rest.
			transform.localEulerAngles = new Vector3(0f, 0f, _anchors[evt.largestIndex].rotation);
		}

        protected virtual void HandleStopSpin(object sender, JELL_W_Event_StopSpin e)
		{
			StopSpinning(e.index);
		}

		protected virtual void Update()
		{
			if (_spinState == SpinState.None) {
				return;
			}

			switch (_spinState) {
				case SpinState.Starting:
					if (HandleStartingAnimation()) {
						// A stop asked for mid speed-up is applied here, going from Starting
						// straight to Stopping without Looping.
						if (_shouldStop) {
							ProcessStop();
						}
						else {
							_spinState = SpinState.Looping;
						}
					}
					break;
				case SpinState.Looping:
					HandleLoopingAnimation();
					break;
				case SpinState.Stopping:
					if (HandleStoppingAnimation()) {
                        // State becomes None before the event is raised, so a handler that calls
                        // StartSpinning is not overwritten afterwards.
                        _spinState = SpinState.None;

                        if (OnStopSpin != null) {
                            OnStopSpin(this, new JELL_W_Event_ProceduralSpinnerStop(_currentIndex));
                        }
					}
		   			break;
	   		}
		}

		protected virtual bool HandleStartingAnimation()
		{
			// The frame's step is the curve value times the full per-frame step. Example: speed
			// 500, deltaTime 0.02 and curve value 0.5 turn 5 degrees this frame against a full 10.
			_currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);

			transform.Rotate(GetRotationVector() * _currentSpeed, _space);

			_currentTime += Time.deltaTime;

			// Both sides use the same deltaTime, so this becomes true once the curve value reaches
			// about 1, the end value a valid speed-up curve has.
			float magicNum = _spinningSpeed * Time.deltaTime;
			return Mathf.Approximately(_currentSpeed, magicNum) || _currentSpeed > magicNum;
		}

		protected virtual void HandleLoopingAnimation()
		{
			transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);
		}

		protected virtual bool HandleStoppingAnimation()
		{
            // Share of the planned distance already covered: 0 when the stop begins and close to 1
            // at the end. Example: 765 planned with 382.5 left gives 0.5, so the slow-down curve
            // is read at its midpoint.
            float percentage = (_peakDistance - _currentStoppingDistance) / _peakDistance;

            _currentSpeed = _slowDownCurve.Evaluate(percentage) * (_spinningSpeed * Time.deltaTime);
			
			transform.Rotate(GetRotationVector() * _currentSpeed, _space);

			_currentStoppingDistance -= _currentSpeed;

            // The stop ends once no more than one degree is left, not at exactly zero.
            return _currentStoppingDistance <= 1f;
		}


		/// <summary>
		/// Axis passed to transform.Rotate; the fallback return matches Clockwise.
		/// </summary>
		protected Vector3 GetRotationVector()
		{
			switch (_direction) {
				case RotationDirection.Clockwise:
					return Vector3.back;
				case RotationDirection.CounterClockwise:
					return Vector3.forward;
			}

			return Vector3.back;
		}

		/// <summary>
		/// Checks that the speed-up curve runs from value 0 at time 0 to value 1 at a nonzero end
		/// time, and logs the first problem found. A null or keyless curve becomes a linear 0-to-1
		/// curve over one second.
		/// </summary>
		protected virtual bool ValidateSpeedUpCurve()
		{
			if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0) {
				_speedUpCurve = new AnimationCurve();

				_speedUpCurve.AddKey(0, 0);

				_speedUpCurve.AddKey(1, 1);

				return true;
			}

			if (_speedUpCurve.keys.Length < 2) {
				Debug.LogError("Speed up curve have less than 2 key frames. A minimum of a start and end is required.", this);
				return false;
			}

			if (_speedUpCurve.keys[_speedUpCurve.length - 1].time == 0f) {
				Debug.LogError("Speed up curve has a length of 0. This curve is required.", this);
				return false;
			}
			
			if (!Mathf.Approximately(_speedUpCurve.keys[0].value, 0f) || !Mathf.Approximately(_speedUpCurve.keys[_speedUpCurve.length - 1].value, 1f)) {
				Debug.LogError("Speed up curve should have a start value of 0 and an end value of 1.", this);
				return false;
			}

			if (!Mathf.Approximately(_speedUpCurve.keys[0].time, 0f)) {
				Debug.LogError("Speed up curve should have a start time of 0.", this);
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Checks that the slow-down curve runs from value 1 to value 0 with a nonzero end time;
		/// its start time is not checked. A null or keyless curve becomes a linear 1-to-0 curve.
		/// </summary>
		protected virtual bool ValidateSlowDownCurve()
		{
			if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0) {
				_slowDownCurve = new AnimationCurve();

				_slowDownCurve.AddKey(0, 1);

				_slowDownCurve.AddKey(1, 0);

				return true;
			}

			if (_slowDownCurve.keys.Length < 2) {
				Debug.LogError("Slow down curve have less than 2 key frames. A minimum of a start and end is required.", this);
				return false;
			}
			
			if (_slowDownCurve.keys[_slowDownCurve.length - 1].time == 0f) {
				Debug.LogError("Slow down curve has a length of 0. This curve is required.", this);
				return false;
			}
			
			if (!Mathf.Approximately(_slowDownCurve.keys[0].value, 1f) || !Mathf.Approximately(_slowDownCurve.keys[_slowDownCurve.length - 1].value, 0f)) {
				Debug.LogError("Slow down curve should have a start value of 1 and an end value of 0.", this);
				return false;
			}

			return true;
		}
		#endregion
	}
}
