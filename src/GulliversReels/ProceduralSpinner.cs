namespace LordeLix.GulliversReels {
    using System;

    using UnityEngine;
    using LordeLix.IGCommon_2_48;


    /// <summary>
    /// Spins this transform about z through Starting (curve speed-up), Looping (full speed) and
    /// Stopping (curve slow-down onto an anchor), then returns to None and raises OnStopSpin with
    /// the anchor index.
    /// </summary>
    public class ProceduralSpinner : MonoBehaviour {

        public const float                  FULL_CIRCLE = 360f;

        // We use an enum over a simple bool as we have three states.
        public enum SpinState {
            None        = 0,
            Starting    = 1,
            Looping     = 2,
            Stopping    = 3
        }

        public enum RotationDirection {
            Clockwise           = 0,
            CounterClockwise    = 1
        }

        public event EventHandler<ProceduralSpinnerEventArgs>   OnStopSpin;
       

        [SerializeField]
        [Tooltip("The maximum speed of the spinner.")]
        protected float                     _spinningSpeed              = 500f;

        [SerializeField]
        [Header("Basic Spinner Setup")]
        [Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
        protected AnimationCurve            _speedUpCurve               = null;

        [SerializeField]
        [Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
        protected AnimationCurve            _slowDownCurve              = null;

        [SerializeField]
        [Tooltip("The space in which to apply the rotation. Typical usage will be \"Self\" (aka \"Local\" space)")]
        protected Space                     _space                      = Space.Self;

        [SerializeField]
        [Tooltip("The direction to rotate the spinner. This can be changed at any point BEFORE the stop is requested.")]
        protected RotationDirection         _direction                  = RotationDirection.Clockwise;

        [SerializeField]
        [Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
        [Header("Additional Options")]
        protected int                       _minimumStopRotations       = 1;
        
        [SerializeField]
        [Tooltip("A list of anchor points for the spinner to stop on.")]
        protected AnchorPoint[]               _anchors                    = null;

        

        protected SpinState                 _spinState                  = SpinState.None;

        protected float                     _currentTime                = 0f;                   // Time tracker for speed up and slow down animations.

        protected float                     _currentSpeed               = 0f;                   // Current speed for the spin, changed throughout the various methods.

        protected float                     _currentStoppingDistance    = 0f;

        protected int                       _currentIndex               = 0;

        protected bool                      _shouldStop                 = false;

        protected float                     _peakSpeed                  = 0f;

        protected float                     _peakDistance              = 0f;


        public int startIndex { get; set; }

        public AnchorPoint[] anchors {

            set { _anchors = value; }

            get { return _anchors; }
        }
        
        public int lastIndex { get { return _currentIndex; } }

        /// <summary>
        /// Time of the speed-up curve's last key, so 1 second with the default curve. It reads the
        /// curve, so it is only reliable after Awake has put in a default curve.
        /// </summary>
        public float speedUpTime { get { return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time; } }
        
        // Applies the transform rotation given the set start index.
        public virtual void ApplyStartIndex () {

            // Each anchor takes an equal share of the circle. With 8 anchors and startIndex 3 the
            // z angle is 3 * 45 = 135 degrees.
            transform.eulerAngles = new Vector3(0f, 0f, startIndex * (FULL_CIRCLE / _anchors.Length));
        }

        public virtual void StartSpinning () {

            _spinState          = SpinState.Starting;
            _currentTime        = 0f;
            _currentSpeed       = 0f;
            // lastIndex reads -1 until StopSpinning supplies the new target.
            _currentIndex       = -1;                      // Reset the known index, as it may otherwise return the last known index.
            _shouldStop         = false;                    // This should always be false since we'd reset the spin.
            
            _peakSpeed          = _spinningSpeed;
        }

        /// <summary>
        /// Throws on an index outside _anchors. During speed-up the stop is deferred and Update
        /// runs it once full speed is reached. In any other state it starts at once.
        /// </summary>
        public virtual void StopSpinning (int index) {

            // Early exit if the index is invalid.
            if (index < 0 || index >= _anchors.Length) {
                throw new Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
            }

            _currentIndex = index;

            // The slow-down curve starts at 1, meaning full speed. Deferring keeps the wheel from
            // dropping abruptly to full speed partway through the speed-up.
            if (_spinState == SpinState.Starting) {

                _shouldStop = true;
            }
            else {

                ProcessStop();
            }
        }


        // Called when a stop is requested, this changes the state to stopping and calculates the distance to rotate and the speed to rotate at.
        protected virtual void ProcessStop () {

            // Reset the peak speed as we want to use this as the starting point for the slow down.
            _peakSpeed          = _currentSpeed;

            // Reset the time, ready for the slow down process.
            _currentTime        = 0f;

            // Flip back to false, otherwise it can get messy if this is checked later on.
            _shouldStop         = false;

            AnchorPoint anchor = _anchors[_currentIndex];

            // The landing angle is jittered within the anchor's deviance, so the wheel does not
            // always stop dead centre.
            float angle = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            switch (_direction) {

                case RotationDirection.Clockwise:
                    // Clockwise lowers z. The travel is the current z down to 0, then 360 down to
                    // the angle, plus the full turns. From z 90 to angle 45 with 1 turn: 90 + 360
                    // + 315 = 765, and 90 - 765 = -675, which is 45 modulo 360. This can add up to
                    // one turn beyond the minimum.
                    _peakDistance = transform.localEulerAngles.z + (FULL_CIRCLE * _minimumStopRotations);
                    _peakDistance += (FULL_CIRCLE - angle);
                    
                    break;
                case RotationDirection.CounterClockwise:
                    // Counter-clockwise raises z. The gap is wrapped into 0..360 before the turns
                    // are added. From z 300 to angle 45: -255 + 360 = 105, then 105 + 360 = 465.
                    _peakDistance = angle - transform.localEulerAngles.z;

                    if (_peakDistance < 0f) { _peakDistance += FULL_CIRCLE; }

                    _peakDistance += (FULL_CIRCLE * _minimumStopRotations);
                    break;
            }
            
            // This counts down as the wheel turns, and HandleStoppingAnimation uses it to measure
            // progress.
            _currentStoppingDistance        = _peakDistance;
            _spinState          = SpinState.Stopping;
        }


        // Called by the Unity engine.
        protected virtual void Awake () {
            
            // Curves left unassigned get defaults. A badly shaped curve stops the component here
            // rather than misbehaving mid-spin.
            if (!ValidateSpeedUpCurve() || !ValidateSlowDownCurve()) {
                throw new Exception("Spinner curves are invalid, please see the console for more information.");
            }
        }

        // Called by the Unity engine.
        protected virtual void Update () {

            if (_spinState == SpinState.None) { return; }           // Early exit if we're not expecting to do anything.
            
            switch (_spinState) {

                case SpinState.Starting:

                    if (HandleStartingAnimation()) {

                        if (_shouldStop) {

                            ProcessStop();                             // We received a request to stop before we started.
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

                        _spinState = SpinState.None;

                        // The state is set to None before the event is raised, so a handler that
                        // calls StartSpinning keeps its new Starting state.
                        if(OnStopSpin != null) { OnStopSpin(this, new ProceduralSpinnerEventArgs(_currentIndex)); }
                    }
                    break; 
            }
        }

        protected virtual bool HandleStartingAnimation () {

            // Speed is in degrees per frame. At 500 deg/s and 60 fps, a curve value of 1 gives
            // about 8.33 degrees.
            _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            // Time advances after evaluating, so the first frame samples t = 0, which is no
            // movement on the default curve.
            _currentTime += Time.deltaTime;

            // We always check for the peak speed. If the curve dips under the value, we don't want to bail out early.
            float peakSpeed = _spinningSpeed * Time.deltaTime;

            // Return true when the current speed is greater than, or approximately equal to the set speed.
            return Mathf.Approximately(_currentSpeed, peakSpeed) || _currentSpeed > peakSpeed;
        }

        protected virtual void HandleLoopingAnimation () {

            // Looping has no end of its own. Only StopSpinning moves it to Stopping.
            transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);
        }

        protected virtual bool HandleStoppingAnimation () {            
            
            // When we get to stopping, the peak distance we need to travel is achieved as a % of the _currentDistance.
            float profileTime = (_peakDistance - _currentStoppingDistance) / _peakDistance;

            _currentSpeed = _slowDownCurve.Evaluate(profileTime) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            _currentStoppingDistance -= _currentSpeed;

            // The slow-down curve must keep some speed until the last degree. If it reaches 0 with
            // more than 1 degree left, this never returns true. The final angle can be off by up
            // to 1 degree or by one frame's step.
            return _currentStoppingDistance <= 1f;              // Return true when we're less than 1 degree, allowing us to stop.
        }

        protected Vector3 GetRotationVector () {

            switch (_direction) {

                case RotationDirection.Clockwise:
                    // Unity treats positive z rotation as counter-clockwise when viewed down +z,
                    // so clockwise uses -z.
                    return Vector3.back;

                case RotationDirection.CounterClockwise:
                    return Vector3.forward;
            }

            // Fallback for enum values outside the two defined.
            return Vector3.back;
        }
        
        // Ensures the speed up curve is valid.
        protected virtual bool ValidateSpeedUpCurve () {

            // If the curve hasn't been set, we'll set a default instead.
            if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0) {
                // The default speed-up is linear from 0 to full speed over 1 second.
                _speedUpCurve = new AnimationCurve();
                _speedUpCurve.AddKey(0f, 0f);
                _speedUpCurve.AddKey(1f, 1f);
                return true;
            }

            // Ensure we have more than 2 key frames.
            if (_speedUpCurve.keys.Length < 2) { Debug.LogError("Speed up curve have less than 2 key frames. A minimum of a start and end is required.", this); return false; }

            // Ensure the "duration" is positive.
            if (_speedUpCurve.keys[_speedUpCurve.length - 1].time == 0f) { Debug.LogError("Speed up curve has a length of 0. This curve is required.", this); return false; }

            // Check the start and end match our expectations (0f -> 1f)
            if (!Mathf.Approximately(_speedUpCurve.keys[0].value, 0f) || !Mathf.Approximately(_speedUpCurve.keys[_speedUpCurve.length - 1].value, 1f)) { Debug.LogError("Speed up curve should have a start value of 0 and an end value of 1.", this); return false; }

            // Check the start time.
            if (!Mathf.Approximately(_speedUpCurve.keys[0].time, 0f)) { Debug.LogError("Speed up curve should have a start time of 0.", this); return false; }

            return true;
        }

        // Ensures the slow down curve is valid.
        protected virtual bool ValidateSlowDownCurve () {

            // If we don't have a curve assigned, we'll replace it with a default.
            if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0) {
                // The default slow-down is linear from full speed to 0 over the whole stopping
                // distance.
                _slowDownCurve = new AnimationCurve();
                _slowDownCurve.AddKey(0f, 1f);
                _slowDownCurve.AddKey(1f, 0f);
                return true;
            }

            // Ensure we have more than 2 key frames.
            if (_slowDownCurve.keys.Length < 2) { Debug.LogError("Slow down curve have less than 2 key frames. A minimum of a start and end is required.", this); return false; }

            // Ensure the "duration" is positive.
            if (_slowDownCurve.keys[_slowDownCurve.length - 1].time == 0f) { Debug.LogError("Slow down curve has a length of 0. This curve is required.", this); return false; }

            // Check the start and end match our expectations (1f -> 0f)
            if (!Mathf.Approximately(_slowDownCurve.keys[0].value, 1f) || !Mathf.Approximately(_slowDownCurve.keys[_slowDownCurve.length - 1].value, 0f)) { Debug.LogError("Slow down curve should have a start value of 1 and an end value of 0.", this); return false; }

            return true;
        }
    }


    /// <summary>
    /// Carries the anchor index the spinner landed on.
    /// </summary>
    public class ProceduralSpinnerEventArgs : EventArgs {

        public int index;

        public ProceduralSpinnerEventArgs (int index) { this.index = index; }
    }
}
