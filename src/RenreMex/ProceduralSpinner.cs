/*
 * Drives a spinner about its z axis through start, loop and stop phases in Update. StartSpinning
 * begins a speed-up along _speedUpCurve. Once full speed is reached, the spinner either loops at
 * constant speed or, if StopSpinning was already called, goes straight to stopping. ProcessStop
 * turns the chosen anchor into a total angle to travel, and the stopping phase spends that angle
 * along _slowDownCurve before raising OnStopSpin with the index. Awake checks both curves and
 * fills in defaults for empty ones.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex 
{
    public class ProceduralSpinner : MonoBehaviour
    {
        public const float FULL_CIRCLE = 360f;

        public enum RotationDirection
        {
            Clockwise,
            CounterClockwise
        }

        /// <summary>
        /// Degrees per second at full speed. Each frame rotates by this times deltaTime, scaled by
        /// the current curve value.
        /// </summary>
        [SerializeField]
        [Tooltip("The maximum speed of the spinner.")]
        protected float _spinningSpeed = 500f;
        [Header("Basic Spinner Setup")]
        [SerializeField]
        [Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
        protected AnimationCurve _speedUpCurve;
        [SerializeField]
        [Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
        protected AnimationCurve _slowDownCurve;
        [SerializeField]
        [Tooltip("The direction to rotate the spinner. This can be changed at any point BEFORE the stop is requested.")]
        protected RotationDirection _direction;
        [SerializeField]
        [Tooltip("The space in which to apply the rotation. Typical usage will be \"Self\" (aka \"Local\" space)")]
        protected Space _space = Space.Self;
        [SerializeField]
        [Tooltip("A list of anchor points for the spinner to stop on.")]
        protected AnchorPoint[] _anchors;

        [Header("Additional Options")]
        [SerializeField]
        [Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
        protected int _minimumStopRotations = 1;

        public event System.EventHandler<ProceduralSpinnerEventArgs> OnStopSpin;

        public SpinState spinState
        {
            get { return _spinState; }
            set { _spinState = value; }
        }

        public AnchorPoint[] anchors
        {
            get { return _anchors; }
            set { _anchors = value; }
        }

        /// <summary>
        /// Index from the last accepted StopSpinning call, or -1 after StartSpinning until a stop
        /// is requested.
        /// </summary>
        public int lastIndex
        {
            get { return _currentIndex; }
        }

        /// <summary>
        /// Time of the speed-up curve's last key. SpinnerLogic adds it to its spin time before it
        /// requests a stop.
        /// </summary>
        public float speedUpTime
        {
            get
            {
                return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time;
            }
        }

        protected SpinState _spinState;
        protected float _currentTime;
        protected float _currentSpeed;
        /// <summary>
        /// Degrees still to travel in the stop phase. It counts down from _peakDistance.
        /// </summary>
        protected float _currentStoppingDistance;

        protected int _currentIndex;
        protected bool _shouldStop;

        /// <summary>
        /// _peakSpeed holds the speed when the stop began. _peakDistance is the total number of
        /// degrees the stop phase must cover.
        /// </summary>
        protected float _peakSpeed;
        protected float _peakDistance;

        /// <summary>
        /// Clears the anchor index and any pending stop request, so a stop must be requested after
        /// each start.
        /// </summary>
        public virtual void StartSpinning()
        {
            _spinState = SpinState.Starting;
            _currentTime = 0f;
            _currentSpeed = 0f;
            _currentIndex = -1;
            _shouldStop = false;
            _peakSpeed = _spinningSpeed;
        }

        public virtual void StopSpinning(int index)
        {
            // The index must fall within _anchors, or the method throws. During the speed-up the
            // stop is only flagged, and Update calls ProcessStop once full speed is reached. In
            // any other state the stop is processed at once.
            if (index >= 0 && index < _anchors.Length)
            {
                _currentIndex = index;
                if (_spinState == SpinState.Starting)
                {
                    _shouldStop = true;
                }
                else
                {
                    ProcessStop();
                }
            }
            else
            {
                throw new System.Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
            }
        }

        protected virtual void ProcessStop()
        {
            _peakSpeed = _currentSpeed;
            _currentTime = 0f;   
            _shouldStop = false;

            AnchorPoint anchor = _anchors[_currentIndex];
            // Adds a random offset within ±deviance. Example: rotation 90 with deviance 10 lands
            // between 80 and 100.
            float spinTo = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            switch (_direction)
            {
                case RotationDirection.Clockwise:
                    {   
                        // Clockwise turns lower z, so the distance is the current z plus the full
                        // turns plus (360 − target). Example: z 30, one turn, target 90 gives 30 +
                        // 360 + 270 = 660 degrees, which ends at −630, the same angle as 90.
                        _peakDistance = transform.localEulerAngles.z + FULL_CIRCLE * _minimumStopRotations;
                        _peakDistance +=  FULL_CIRCLE - spinTo;
                        break;
                    }
                case RotationDirection.CounterClockwise:
                {
                        // Counter-clockwise uses the forward gap from z to the target, wrapped
                        // into 0–360, plus the full turns. Example: z 300, target 90, one turn
                        // gives −210, then 150, then 510, which ends at 810, the same angle as 90.
                        _peakDistance = spinTo - transform.localEulerAngles.z;
                        if (_peakDistance < 0f)
                        {
                            _peakDistance += FULL_CIRCLE;
                        }
                        _peakDistance += FULL_CIRCLE * _minimumStopRotations;
                    break;
                }
            }

            // The countdown starts at the full distance, so the slow-down begins at curve time 0.
            _currentStoppingDistance = _peakDistance;
            _spinState = SpinState.Stopping;
        }

        protected virtual void Awake()
        {
            // lazy check to make sure we're setup correctly
            if (!ValidateSpeedUpCurve() || !ValidateSlowDownCurve())
            {
                throw new System.Exception("Spinner curves are invalid, please see the console for more information.");
            }
        }

        protected virtual void Update()
        {
            if (_spinState != SpinState.None)
            {
                switch (_spinState)
                {
                    case SpinState.Starting:
                        {
                            // The speed-up has finished. A stop requested during it is honoured
                            // now; otherwise the spinner loops.
                            if (HandleStartingAnimation())
                            {
                                if (_shouldStop)
                                {
                                    ProcessStop();
                                }
                                else
                                {
                                    _spinState = SpinState.Looping;
                                }
                            }
                            break;
                        }
                    case SpinState.Looping:
                        {
                            HandleLoopingAnimation();
                            break;
                        }
                    case SpinState.Stopping:
                        {
                            if (HandleStoppingAnimation())
                            {
                                // Set before the event is raised, so a handler that calls
                                // StartSpinning is not overwritten afterwards.
                                _spinState = SpinState.None;

                                if (OnStopSpin != null)
                                {
                                    OnStopSpin(this, new ProceduralSpinnerEventArgs(_currentIndex));
                                }
                            }

                            break;
                        }
                }
            }
        }

        protected virtual bool HandleStartingAnimation()
        {
            // Speed per frame is the curve value times the full-speed step for that frame.
            // Example: at 500 deg/s and a dt of 0.02, the full step is 10 degrees, and a curve
            // value of 0.5 gives 5.
            _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);
            transform.Rotate(GetRotationVector() * _currentSpeed, _space);
            _currentTime += Time.deltaTime;

            float maxSpeed = _spinningSpeed * Time.deltaTime;
            return Mathf.Approximately(_currentSpeed, maxSpeed) || _currentSpeed > maxSpeed;
        }
        
        protected virtual void HandleLoopingAnimation()
        {
            transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);
        }

        protected virtual bool HandleStoppingAnimation()
        {
            // Fraction of the stop distance already covered, from 0 to 1. The slow-down curve's
            // time axis is therefore distance, not seconds. Example: peak 660 with 165 remaining
            // gives 0.75.
            float lerp = (_peakDistance - _currentStoppingDistance) / _peakDistance;
            _currentSpeed = _slowDownCurve.Evaluate(lerp) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);
            _currentStoppingDistance -= _currentSpeed;

            // very lazy. We could also try taking this by % but this should
            // be good enough since unity will generally be at 60 fps and
            // most gpus/cpus can handle that
            return _currentStoppingDistance <= 1f;
        }

        /// <summary>
        /// Clockwise maps to Vector3.back (negative z) and counter-clockwise to Vector3.forward.
        /// Any other value falls back to clockwise.
        /// </summary>
        protected Vector3 GetRotationVector()
        {
            switch (_direction)
            {
                case RotationDirection.Clockwise:
                {
                    return Vector3.back;
                }
                case RotationDirection.CounterClockwise:
                {
                       return Vector3.forward;
                }
                default:
                {
                    return Vector3.back;
                }
            }
        }

        /// <summary>
        /// A missing or empty curve becomes linear from 0 to 1 over one second. Otherwise it needs
        /// at least two keys, a last key time other than 0, a start value of 0 and an end value of
        /// 1, and a start time of 0. Errors are logged with this object as context.
        /// </summary>
        protected virtual bool ValidateSpeedUpCurve()
        {
            if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0)
            {
                _speedUpCurve = new AnimationCurve();
                _speedUpCurve.AddKey(0f, 0f);
                _speedUpCurve.AddKey(1f, 1f);
                return true;
            }
            else if (_speedUpCurve.keys.Length < 2)
            {
                Debug.LogError("Speed up curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }
            else if (_speedUpCurve.keys[_speedUpCurve.length-1].time == 0f)
            {
                Debug.LogError("Speed up curve has a length of 0. This curve is required.", this);
                return false;
            }
            else if(!Mathf.Approximately(_speedUpCurve.keys[0].value, 0f) || 
                !Mathf.Approximately(_speedUpCurve.keys[_speedUpCurve.length-1].value, 1f))
            {
                Debug.LogError("Speed up curve should have a start value of 0 and an end value of 1.", this);
                return false;
            }
            else if (!Mathf.Approximately(_speedUpCurve.keys[0].time, 0f))
            {
                Debug.LogError("Speed up curve should have a start time of 0.", this);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same checks as for the speed-up curve, except the values must run from 1 down to 0 and
        /// there is no start-time check. The default curve is linear from 1 to 0 over curve time 0
        /// to 1.
        /// </summary>
        protected virtual bool ValidateSlowDownCurve()
        {
            if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0)
            {
                _slowDownCurve = new AnimationCurve();
                _slowDownCurve.AddKey(0f, 1f);
                _slowDownCurve.AddKey(1f, 0f);
                return true;
            }
            else if (_slowDownCurve.keys.Length < 2)
            {
                Debug.LogError("Slow down curve have less than 2 key frames. A minimum of a start and end is required.", this);
                return false;
            }
            else if (_slowDownCurve.keys[_slowDownCurve.length - 1].time == 0f)
            {
                Debug.LogError("Slow down curve has a length of 0. This curve is required.", this);
                return false;
            }
            else if (!Mathf.Approximately(_slowDownCurve.keys[0].value, 1f) ||
                !Mathf.Approximately(_slowDownCurve.keys[_slowDownCurve.length - 1].value, 0f))
            {
                Debug.LogError("Slow down curve should have a start value of 1 and an end value of 0.", this);
                return false;
            }
            else
            {
                return true;
            }
            
        }
    }
}
