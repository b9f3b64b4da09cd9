/*
 * Rotates a wheel about its local z axis through a state machine. StartSpinning enters Starting,
 * where speed follows _speedUpCurve up to _spinningSpeed, then Looping at constant speed.
 * StopSpinning records an anchor index and either defers the stop during Starting or calls
 * ProcessStop. ProcessStop computes the angle left to a point near that anchor plus extra whole
 * turns and enters Stopping, where _slowDownCurve scales the speed by the fraction of that
 * distance already covered. When one degree or less remains, the state returns to None and
 * OnStopSpin reports the index. Update also plays a click each time the angle crosses the next
 * click mark, and Awake validates both curves, putting linear defaults in place of missing ones.
 */
using System;
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// A basic structure that details center point and deviance for a specific result location on the spinner.
    /// </summary>
    [Serializable]
    public class AnchorPoint
    {
        /// <summary>
        /// The target local z angle in degrees; the actual stop is picked randomly within plus or
        /// minus deviance of it.
        /// </summary>
        [Tooltip("The center point that the spinner can stop")]
        [Range(0.0f, 360.0f)]
        public float rotation = 0.0f;

        [Tooltip("This is the maximum distance it can be from the center point.")]
        public float deviance = 0.0f;
    }

    public class PSFB_Spinner : MonoBehaviour
    {
        public enum SpinState
        {
            None,
            Starting,
            Looping,
            Stopping
        }

        public enum RotationDirection
        {
            Clockwise,
            CounterClockwise
        }

        public const float FULL_CIRCLE = 360.0f;
        public const float HALF_CIRCLE = 180.0f;


        [Header("Basic Spinner Setup")]
        [SerializeField]
        [Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
        protected AnimationCurve _speedUpCurve;

        [Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
        [SerializeField]
        protected AnimationCurve _slowDownCurve;

        [Tooltip("The direction to rotate the spinner. This can be changed at any point BEFORE the stop is requested.")]
        [SerializeField]
        protected RotationDirection _direction;

        [SerializeField]
        [Tooltip("The maximum speed of the spinner.")]
        protected float _spinningSpeed = 500.0f;

        [Tooltip("The space in which to apply the rotation. Typical usage will be \"Self\" (aka \"Local\" space)")]
        [SerializeField]
        protected Space _space = Space.Self;

        [Tooltip("A list of anchor points for the spinner to stop on.")]
        [SerializeField]
        protected AnchorPoint[] _anchors;

        [Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
        [Header("Additional Options")]
        [SerializeField]
        protected int _minimumStopRotations = 1;

        [SerializeField]
        private AudioClip _spinClickSFX;

        [SerializeField]
        private float _distanceBetweenClicks = 25.0f;

        /// <summary>
        /// The z angle, in (0, 360], at which the next click plays; it steps down by
        /// _distanceBetweenClicks after each click.
        /// </summary>
        private float _nextClickDistance;
        
        protected SpinState _spinState;
        public AnchorPoint[] anchors { get { return _anchors; } set { _anchors = value; } }

        protected float _currentTime;
        protected float _currentSpeed;

        /// <summary>
        /// Degrees still to rotate in the Stopping state; _peakDistance holds the total set when
        /// stopping began.
        /// </summary>
        protected float _currentStoppingDistance;
        protected int _currentIndex;

        protected bool _shouldStop;

        protected float _peakSpeed;
        protected float _peakDistance;

        protected bool _canStartEndSpinSound;

        /// <summary>
        /// The current index that was last stopped on.
        /// </summary>
        public int lastIndex { get { return _currentIndex; } }


        protected const float END_SPIN_SOUND_MAX_DISTANCE = 120.0f;
        protected const float END_SPIN_SOUND_MIN_DISTANCE = 60.0f;

        public event EventHandler<PSFB_SpinnerEventArgs> OnStopSpin;

        /// <summary>
        /// The time of the speed-up curve's last key, so a curve ending at 0.5 gives 0.5 s.
        /// </summary>
        public float speedUpTime { get { return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time; } }

        public virtual void StartSpinning()
        {
            _spinState = SpinState.Starting;
            _currentTime = 0.0f;
            _currentSpeed = 0.0f;
            // The index is -1 until a stop is requested, so lastIndex reports no result during a
            // spin.
            _currentIndex = -1;
            _shouldStop = false;

            _peakSpeed = _spinningSpeed;

            // With z at 10 and clicks every 25 degrees, the mark becomes -15, which wraps to 345.
            _nextClickDistance = transform.localEulerAngles.z - _distanceBetweenClicks;

            if (_nextClickDistance <= 0.0f)
                _nextClickDistance += FULL_CIRCLE;
        }

        public virtual void StopSpinning(int index)
        {
            if (index >= 0 && index < _anchors.Length)
            {
                _currentIndex = index;

                // A stop requested during speed-up is deferred so the slow-down always begins
                // after the speed-up phase has ended.
                if (_spinState == SpinState.Starting)
                    _shouldStop = true;
                else
                    ProcessStop();
            }
            else
                throw new Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
        }

        protected virtual void ProcessStop()
        {
            _peakSpeed = _currentSpeed;
            _currentTime = 0.0f;

            _shouldStop = false;

            AnchorPoint anchor = _anchors[_currentIndex];

            // Rotation 90 with deviance 5 gives an end angle between 85 and 95.
            float endRotation = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            switch (_direction)
            {
                case RotationDirection.Clockwise:

                    // Vector3.back makes z decrease. With z at 100, one extra turn and an end
                    // angle of 90, the distance is 100 + 360 + 270 = 730, and 100 minus 730 lands
                    // on 90 modulo 360.
                    _peakDistance = transform.localEulerAngles.z + (FULL_CIRCLE * _minimumStopRotations);

                    _peakDistance += (FULL_CIRCLE - endRotation);

                    break;

                case RotationDirection.CounterClockwise:

                    // Here z increases. With z at 100 and an end angle of 90, the gap is -10,
                    // wrapped to 350, plus 360 gives 710, and 100 plus 710 lands on 90 modulo 360.
                    _peakDistance = endRotation - transform.localEulerAngles.z;

                    if (_peakDistance < 0.0f)
                        _peakDistance += FULL_CIRCLE;

                    _peakDistance += (FULL_CIRCLE * _minimumStopRotations);

                    break;
            }
            
            _currentStoppingDistance = _peakDistance;

            _spinState = SpinState.Stopping;
        }

        protected virtual void Awake()
        {
            // Throwing here stops the component from running with a curve that cannot drive the
            // animation.
            if (!ValidateSpeedUpCurve() || !ValidateSlowDownCurve())
                throw new Exception("Spinner curves are invalid, please see the console for more information.");
        }

        protected virtual void Update()
        {
            if (_spinState != SpinState.None)
            {
                float endScrollTime = transform.localEulerAngles.z;

                // When the click mark is near 0, angles that have wrapped up near 360 also count
                // as past it. With a mark of 10 and spacing 25, any z of 345 or more qualifies.
                float closeRotation = FULL_CIRCLE - (_distanceBetweenClicks - _nextClickDistance);

                float distanceToRotation = Mathf.Abs(endScrollTime - _nextClickDistance);

                // A click fires when z has dropped to or below the mark within half a turn, or has
                // wrapped past it. Only one click can fire per frame.
                if ((endScrollTime <= _nextClickDistance && distanceToRotation <= HALF_CIRCLE) || endScrollTime >= closeRotation)
                {
                    _nextClickDistance -= _distanceBetweenClicks;
                    IGB_SoundManager.PlaySFX(_spinClickSFX);

                    if (_nextClickDistance <= 0.0f)
                        _nextClickDistance += FULL_CIRCLE;
                }

                switch (_spinState)
                {
                    case SpinState.Starting:
                        // Speed-up ends once the curve reaches full speed; a stop deferred by
                        // StopSpinning is then processed at once.
                        if (HandleStartingAnimation())
                        {
                            if (_shouldStop)
                                ProcessStop();
                            else
                                _spinState = SpinState.Looping;
                        }

                        break;

                    case SpinState.Looping:

                        HandleLoopingAnimation();
                        break;

                    case SpinState.Stopping:

                        if (HandleStoppingAnimation())
                        {
                            // The state is reset before the event fires, so a handler can call
                            // StartSpinning again without the state being overwritten.
                            _spinState = SpinState.None;

                            if (OnStopSpin != null)
                                OnStopSpin.Invoke(this, new PSFB_SpinnerEventArgs(_currentIndex));
                        }
                        break;
                }
            }
        }

        protected virtual bool HandleStartingAnimation()
        {
            // Speed is measured in degrees per frame. At 500 degrees per second and 60 frames per
            // second, full speed is about 8.3 degrees per frame.
            _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            _currentTime += Time.deltaTime;

            float max = _spinningSpeed * Time.deltaTime;

            // Both sides scale with the same deltaTime, so this is true once the curve value
            // reaches its validated end value of 1.
            return Mathf.Approximately(_currentSpeed, max) || _currentSpeed > max;
        }

        protected virtual void HandleLoopingAnimation()
        {
            transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);
        }

        protected virtual bool HandleStoppingAnimation()
        {
            // The fraction of the stopping distance already covered, from 0 up to 1. With a total
            // of 730 and 365 remaining, it is 0.5, which is why the slow-down curve spans 0 to 1
            // in time.
            float percent = (_peakDistance - _currentStoppingDistance) / _peakDistance;

            _currentSpeed = _slowDownCurve.Evaluate(percent) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);

            _currentStoppingDistance -= _currentSpeed;

            // The spin ends within one degree of the chosen angle, or past it by at most the last
            // frame's step.
            return _currentStoppingDistance <= 1.0f;
        }

        protected Vector3 GetRotationVector()
        {
            switch (_direction)
            {
                default:
                case RotationDirection.Clockwise:

                    return Vector3.back;

                case RotationDirection.CounterClockwise:

                    return Vector3.forward;
            }
        }

        protected virtual bool ValidateSpeedUpCurve()
        {
            if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0)
            {
                // A missing or empty curve becomes a linear rise from 0 to 1 over one second and
                // is accepted.
                _speedUpCurve = new AnimationCurve();
                _speedUpCurve.AddKey(0.0f, 0.0f);
                _speedUpCurve.AddKey(1.0f, 1.0f);

                return true;
            }
               
            if (_speedUpCurve.keys.Length < 2)
            {
                Debug.LogError("Speed up curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }

            // The last key's time is the speed-up duration that speedUpTime reports and that the
            // button's stop delay relies on.
            if (_speedUpCurve.keys[_speedUpCurve.length - 1].time == 0.0f)
            {
                Debug.LogError("Speed up curve has a length of 0. This curve is required.", this);
                return false;
            }
            
            if(!Mathf.Approximately(_speedUpCurve.keys[0].value, 0.0f) || !Mathf.Approximately(_speedUpCurve.keys[_speedUpCurve.length - 1].value, 1.0f))
            {
                Debug.LogError("Speed up curve should have a start value of 0 and an end value of 1.", this);
                return false;
            }

            if (!Mathf.Approximately(_speedUpCurve.keys[0].time, 0.0f))
            {
                Debug.LogError("Speed up curve should have a start time of 0.", this);
                return false;
            }

            return true;
        }

        protected virtual bool ValidateSlowDownCurve()
        {
            if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0)
            {
                // The default slow-down falls linearly from 1 to 0 over the 0 to 1 progress range.
                _slowDownCurve = new AnimationCurve();
                _slowDownCurve.AddKey(0.0f, 1.0f);
                _slowDownCurve.AddKey(1.0f, 0.0f);

                return true;
            }

            if (_slowDownCurve.keys.Length < 2)
            {
                Debug.LogError("Slow down curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }

            if(_slowDownCurve.keys[_slowDownCurve.length - 1].time == 0.0f)
            {
                Debug.LogError("Slow down curve has a length of 0. This curve is required.", this);
                return false;
            }

            if(!Mathf.Approximately(_slowDownCurve.keys[0].value, 1.0f) || !Mathf.Approximately(_slowDownCurve.keys[_slowDownCurve.length - 1].value, 0.0f))
            {
                Debug.LogError("Slow down curve should have a start value of 1 and an end value of 0.", this);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Carries the anchor index the spinner stopped on to OnStopSpin handlers.
    /// </summary>
    public class PSFB_SpinnerEventArgs : EventArgs
    {
        public int index;

        public PSFB_SpinnerEventArgs(int index)
        {
            this.index = index;
        }
    }
}
