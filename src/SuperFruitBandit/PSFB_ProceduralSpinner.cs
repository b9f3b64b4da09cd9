using UnityEngine;
using System;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit {
    /// <summary>
    /// This is generic class to produce a spinner
    /// </summary>
    public class PSFB_ProceduralSpinner : MonoBehaviour {

        #region PUBLIC STATIC VARIABLES

        /// <summary>
        /// Angles here are in degrees and match the 0–360 range that localEulerAngles.z reports.
        /// </summary>
        public const float FULL_CIRCLE = 360.0f;
        public const float HALF_CIRCLE = 180.0f;

        #endregion

        #region PUBLIC ENUMS

        /// <summary>
        /// Clockwise turns about Vector3.back, so z decreases. The click-sound logic in Update only
        /// tracks a decreasing z.
        /// </summary>
        public enum RotationDirection {
            Clockwise,
            CounterClockwise
        }

        /// <summary>
        /// A spin goes Starting, then Looping or straight to Stopping, then None. In None, Update
        /// does nothing.
        /// </summary>
        public enum SpinState {
            None,
            Starting,
            Looping,
            Stopping
        }

        #endregion

        #region PROTECTED VARIABLES


        [Tooltip("The maximum speed of the spinner.")]
        [SerializeField]
        protected float _spinningSpeed = 500.0f;

        [Header("Basic Spinner Setup")]
        [Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
        [SerializeField]
        protected AnimationCurve _speedUpCurve;

        [Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
        [SerializeField]
        protected AnimationCurve _slowDownCurve;

        [Tooltip("The space in which to apply the rotation. Typical usage will be \"Self\" (aka \"Local\" space)")]
        [SerializeField]
        protected Space _space = Space.Self;

        [SerializeField]
        [Tooltip("The direction to rotate the spinner. This can be changed at any point BEFORE the stop is requested.")]
        protected RotationDirection _direction;

        [Tooltip("A list of anchor points for the spinner to stop on.")]
        [SerializeField]
        protected AnchorPoint[] _anchors;

        [Header("Additional Options")]
        [Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
        [SerializeField]
        protected int _minimumStopRotations = 1;

        [SerializeField]
        private AudioClip _spinClickSFX;

        /// <summary>
        /// The z angle at which the next click plays, kept in (0, 360].
        /// </summary>
        private float _nextClickDistance;
        [SerializeField]
        private float _distanceBetweenClicks = 25;

        protected SpinState _spinState;
        protected float _currentTime;
        protected float _currentSpeed;
        protected float _currentStoppingDistance;
        protected int _currentIndex;
        protected bool _shouldStop;
        protected float _peakSpeed;
        protected float _peakDistance;

        #endregion

        #region PUBLIC GETTERS/SETTERS

        public event EventHandler<PSFB_ProceduralSpinnerEventArgs> OnStopSpin;

        public AnchorPoint[] anchors {
            get { return _anchors; }
            set { _anchors = value; }
        }

        public int lastIndex {
            get { return _currentIndex; }
        }

        /// <summary>
        /// This is the time of the last key. Awake ensures the curve has at least two keys, and the
        /// default curve gives 1 second.
        /// </summary>
        public float speedUpTime {
            get { return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time; }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Start the spinner spinning
        /// </summary>
        public virtual void StartSpinning() {

            //Reset variables
            _spinState = SpinState.Starting;
            _currentTime = 0f;
            _currentSpeed = 0f;
            // -1 means no stop target has been chosen yet.
            _currentIndex = -1;
            _shouldStop = false;

            //Use the spinner speed as the peak speed
            _peakSpeed = _spinningSpeed;

            //for the clickSFX
            _nextClickDistance = transform.localEulerAngles.z - _distanceBetweenClicks;
            // Wrap into (0, 360]. With z = 10 and a spacing of 25, this gives -15, then 345.
            if (_nextClickDistance <= 0) {
                _nextClickDistance += FULL_CIRCLE; 
            }

        }

        /// <summary>
        /// Request a stop on the given index
        /// </summary>
        /// <param name="index"></param>
        public virtual void StopSpinning(int index) {

            //Validate the index
            if (index >= 0 && index < _anchors.Length) {

                //Store the value for later
                _currentIndex = index;

                //If we are currently speeding up
                //we should flag stop as true
                //and we can check it after the speed up is done
                if (_spinState == SpinState.Starting) {
                    // A stop requested during speed-up is held until the ramp ends, so the
                    // slow-down always starts after Starting is done.
                    _shouldStop = true;
                } else {
                    ProcessStop();
                }

            } else {

                //Throw an exception if the index is invalid
                throw new Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
            }

        }

        #endregion

        #region MONOBEHAVIOUR METHODS

        /// <summary>
        /// An invalid curve throws here, before any spin can start. Missing or empty curves are
        /// replaced with defaults.
        /// </summary>
        protected virtual void Awake() {

            //Check speed up curve
            if (!ValidateSpeedUpCurve() || !ValidateSlowDownCurve()) {
                throw new Exception("Spinner curves are invalid, please see the console for more information.");
            }

        }

        protected virtual void Update() {

            //Invalid states should just be invalid
            if (_spinState == SpinState.None) {
                return;
            }

            //click SFX
            float currentRotation = transform.localEulerAngles.z;
            // This catches a frame where z wrapped from near 0 to near 360 before reaching the
            // threshold. With a spacing of 25 and next = 10, any z >= 345 counts as passed.
            float maxClickDistanceCW = FULL_CIRCLE - (_distanceBetweenClicks - _nextClickDistance);
            // The 180 limit stops a z near 0 from counting as "below" a threshold near 360. With
            // next = 340 and z = 10, the distance is 330, so no click plays.
            float distanceClickingBackwards = Mathf.Abs(currentRotation - _nextClickDistance);

            // At most one click plays per frame, and the threshold moves one spacing per click.
            if (currentRotation <= _nextClickDistance && distanceClickingBackwards <= HALF_CIRCLE || currentRotation >= maxClickDistanceCW) {
                _nextClickDistance -= _distanceBetweenClicks;
                IGB_SoundManager.PlaySFX(_spinClickSFX);
                if (_nextClickDistance <= 0) {
                    _nextClickDistance += FULL_CIRCLE;
                }
            }

            //Rotate based on the spin state
            switch (_spinState) {

                case SpinState.Starting: {

                        //This will return true when the ramp up is complete
                        if (HandleStartingAnimation()) {

                            //If we should stop
                            //process the stop
                            if (_shouldStop) {
                                ProcessStop();
                            } else {
                                _spinState = SpinState.Looping;
                            }

                        }
                    }
                    break;

                case SpinState.Looping: {

                        HandleLoopingAnimation();
                    }
                    break;

                case SpinState.Stopping: {

                        //This will return true when the slow down is complete
                        if (HandleStoppingAnimation()) {

                            //Set to none
                            _spinState = SpinState.None;

                            //Broadcast the event
                            if (OnStopSpin != null) {
                                // The state is already None, so a handler may call StartSpinning
                                // and its reset is not overwritten.
                                OnStopSpin(this, new PSFB_ProceduralSpinnerEventArgs(_currentIndex));
                            }
                        }

                    }
                    break;
            }

        }

        #endregion

        #region PROTECTED METHODS

        /// <summary>
        /// Works out the total travel needed to land on the chosen anchor, after the minimum number
        /// of full turns.
        /// </summary>
        protected virtual void ProcessStop() {

            //Use the current speed as the peak speed
            _peakSpeed = _currentSpeed;

            //Reset time
            _currentTime = 0f;
            _shouldStop = false;

            //Get the anchor point
            AnchorPoint anchor = _anchors[_currentIndex];

            // The end point lies within rotation ± deviance.
            float endPoint = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            //Pass 360 degrees in order to land on the desired anchor point
            switch (_direction) {
                case RotationDirection.Clockwise: {
                    // Clockwise: with z = 100, an end point of 90 and one minimum turn, travel is
                    // 100 + 360 + 270 = 730. 100 - 730 = -630, which is 90 modulo 360.
                    _peakDistance = transform.localEulerAngles.z + FULL_CIRCLE * _minimumStopRotations;
                    _peakDistance += FULL_CIRCLE - endPoint;
                }
                break;

                case RotationDirection.CounterClockwise: {
                    // Counter-clockwise: with z = 100 and an end point of 90, this gives -10, then
                    // 350, then 350 + 360 = 710. 100 + 710 = 810, which is 90 modulo 360.
                    _peakDistance = endPoint - transform.localEulerAngles.z;
                    if (_peakDistance < 0) {
                        _peakDistance += FULL_CIRCLE;
                    }
                    _peakDistance += FULL_CIRCLE * _minimumStopRotations;
                }
                break;
            }

            //Set the current stopping distance
            _currentStoppingDistance = _peakDistance;

            //Set the state to stopping
            _spinState = SpinState.Stopping;

        }

        /// <summary>
        /// Speed is in degrees per frame: the curve value times _spinningSpeed times deltaTime. The
        /// ramp ends once it reaches the full per-frame speed, which needs the curve to reach 1.
        /// </summary>
        protected virtual bool HandleStartingAnimation() {

            //Determine the speed using the curve
            _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);

            //Rotate the spinner
            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            //Increment the time
            _currentTime += Time.deltaTime;

            //Get the speed used for comparison
            float spinningSpeed = _spinningSpeed * Time.deltaTime;

            //Return true when the current speed is the desired speed
            return Mathf.Approximately(_currentSpeed, spinningSpeed) || _currentSpeed > spinningSpeed;
        }

        protected virtual void HandleLoopingAnimation() {

            //Rotate the spinner
            transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);

        }

        /// <summary>
        /// Progress runs from 0 to 1 over _peakDistance. The spin ends within 1 degree of the
        /// target, so it can stop up to 1 degree short.
        /// </summary>
        protected virtual bool HandleStoppingAnimation() {

            //This is the percentage value of the spinners progress
            //Where 0 is starting, and 1 is complete
            float progress = (_peakDistance-_currentStoppingDistance) / _peakDistance;

            //Determine the speed using the curve
                _currentSpeed = _slowDownCurve.Evaluate(progress) * (_spinningSpeed * Time.deltaTime);

            //Rotate the spinner
            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            //Subtract the distance travelled this frame
            _currentStoppingDistance -= _currentSpeed;

            //If we are close enough to the desired point
            //return true to signal our completion
            return _currentStoppingDistance <= 1f;

        }

        /// <summary>
        /// The default case covers any undefined enum value.
        /// </summary>
        protected Vector3 GetRotationVector() {
            switch (_direction) {
                default:
                case RotationDirection.Clockwise: {
                        return Vector3.back;
                    }
                case RotationDirection.CounterClockwise: {
                        return Vector3.forward;
                    }
            }
        }

        //This method ensures the spinner has a speed up curve
        //and that it's valid. If there is no curve
        //it'll create one for us
        protected virtual bool ValidateSpeedUpCurve() {

            //If the curve doesn't exist 
            //or has no keys, create a basic curve
            if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0) {

                // A linear ramp from 0 to full speed over 1 second.
                _speedUpCurve = new AnimationCurve();
                _speedUpCurve.AddKey(0, 0);
                _speedUpCurve.AddKey(1, 1);

                return true;
            }

            //If the curve has less than 2 keys
            //we should bail out because we are invalid,
            //an animation type curve requires a minimum
            //of a start & end key
            if (_speedUpCurve.keys.Length < 2) {
                Debug.LogError("Speed up curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }

            //If the length of the curve is 0,
            //bail out because its invalid
            if (_speedUpCurve.keys[_speedUpCurve.length - 1].time == 0) {
                Debug.LogError("Speed up curve has a length of 0. This curve is required.", this);
                return false;
            }

            //If the start and end value
            //of the curve is not 0 and 1 respectively
            //bail out because its invalid
            if (!Mathf.Approximately(_speedUpCurve.keys[0].value, 0f) || !Mathf.Approximately(_speedUpCurve.keys[_speedUpCurve.length - 1].value, 1)) {
                Debug.LogError("Speed up curve should have a start value of 0 and an end value of 1.", this);
                return false;
            }
            // _currentTime starts at 0, so the curve must start there as well.
            if (!Mathf.Approximately(_speedUpCurve.keys[0].time, 0f)) {
                Debug.LogError("Speed up curve should have a start time of 0.", this);
                return false;
            }
            return true;
        }

        //Refer to the above comments,
        //this is doing the exact same thing
        protected virtual bool ValidateSlowDownCurve() {

            if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0) {

                // A linear fall from full speed to 0 across the whole stopping progress.
                _slowDownCurve = new AnimationCurve();
                _slowDownCurve.AddKey(0, 1);
                _slowDownCurve.AddKey(1, 0);

                return true;
            }

            if (_slowDownCurve.keys.Length < 2) {
                Debug.LogError("Slow down curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }

            if (_slowDownCurve.keys[_slowDownCurve.length - 1].time == 0) {
                Debug.LogError("Slow down curve has a length of 0. This curve is required.", this);
                return false;
            }

            if (!Mathf.Approximately(_slowDownCurve.keys[0].value, 1f) || !Mathf.Approximately(_slowDownCurve.keys[_slowDownCurve.length - 1].value, 0)) {
                Debug.LogError("Slow down curve should have a start value of 1 and an end value of 0.", this);
                return false;
            }
            return true;
        }

        #endregion
    }

    #region EVENT ARGS

    /// <summary>
    /// index is the anchor index that was passed to StopSpinning.
    /// </summary>
    public class PSFB_ProceduralSpinnerEventArgs : EventArgs {
        public int index;
        public PSFB_ProceduralSpinnerEventArgs(int index) {
            this.index = index;
        }
    }

    #endregion

}
