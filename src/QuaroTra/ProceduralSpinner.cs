using System;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    /// <summary>
    /// Rotates its transform about z through Starting (curve speed-up), Looping (full speed) and
    /// Stopping (curve slow-down onto an anchor), then returns to None and raises OnStopSpin with
    /// the anchor index. The game's copy of the spinner the other games carry.
    /// </summary>
    public class ProceduralSpinner : MonoBehaviour
    {
        public const float FULL_CIRCLE = 360f;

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
        [Tooltip("The direction to rotate the spinner.")]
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

        public event EventHandler<ProceduralSpinnerEventArgs> OnStopSpin;

        protected SpinState _spinState;
        protected float _currentTime;
        protected float _currentSpeed;
        protected float _currentStoppingDistance;
        protected int _currentIndex;
        protected bool _shouldStop;
        protected float _peakDistance;

        public virtual void StartSpinning()
        {
            _spinState = SpinState.Starting;
            _currentTime = 0f;
            _currentSpeed = 0f;
            _currentIndex = -1;
            _shouldStop = false;
        }

        /// <summary>
        /// Throws on an index outside _anchors. A stop requested during speed-up is held until
        /// full speed is reached; otherwise slowing down starts at once.
        /// </summary>
        public virtual void StopSpinning(int index)
        {
            if (index < 0 || index >= _anchors.Length)
            {
                throw new Exception("Failed to stop spinner due to the index being out of bounds. (" + index + ")");
            }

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

        /// <summary>
        /// Works out the degrees still to turn so the spinner rests on the anchor's angle (within
        /// its deviance) after at least _minimumStopRotations full turns.
        /// </summary>
        protected virtual void ProcessStop()
        {
            _currentTime = 0f;
            _shouldStop = false;

            AnchorPoint anchor = _anchors[_currentIndex];
            float spinTo = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            switch (_direction)
            {
                case RotationDirection.Clockwise:
                    _peakDistance = transform.localEulerAngles.z + FULL_CIRCLE * _minimumStopRotations;
                    _peakDistance += FULL_CIRCLE - spinTo;
                    break;
                case RotationDirection.CounterClockwise:
                    _peakDistance = spinTo - transform.localEulerAngles.z;
                    if (_peakDistance < 0f)
                    {
                        _peakDistance += FULL_CIRCLE;
                    }
                    _peakDistance += FULL_CIRCLE * _minimumStopRotations;
                    break;
            }

            _currentStoppingDistance = _peakDistance;
            _spinState = SpinState.Stopping;
        }

        /// <summary>
        /// Unset curves become linear defaults: speed-up 0 to 1 over one second, slow-down 1 to 0
        /// over the stopping distance.
        /// </summary>
        protected virtual void Awake()
        {
            if (_speedUpCurve == null || _speedUpCurve.keys.Length == 0)
            {
                _speedUpCurve = new AnimationCurve();
                _speedUpCurve.AddKey(0f, 0f);
                _speedUpCurve.AddKey(1f, 1f);
            }
            if (_slowDownCurve == null || _slowDownCurve.keys.Length == 0)
            {
                _slowDownCurve = new AnimationCurve();
                _slowDownCurve.AddKey(0f, 1f);
                _slowDownCurve.AddKey(1f, 0f);
            }
        }

        protected virtual void Update()
        {
            switch (_spinState)
            {
                case SpinState.Starting:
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
                case SpinState.Looping:
                    transform.Rotate(GetRotationVector() * (_spinningSpeed * Time.deltaTime), _space);
                    break;
                case SpinState.Stopping:
                    if (HandleStoppingAnimation())
                    {
                        // Cleared before the event, so a handler may start the spinner again.
                        _spinState = SpinState.None;
                        if (OnStopSpin != null)
                        {
                            OnStopSpin(this, new ProceduralSpinnerEventArgs(_currentIndex));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Speed is in degrees per frame; true once full speed is reached.
        /// </summary>
        protected virtual bool HandleStartingAnimation()
        {
            _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * (_spinningSpeed * Time.deltaTime);
            transform.Rotate(GetRotationVector() * _currentSpeed, _space);
            _currentTime += Time.deltaTime;

            float maxSpeed = _spinningSpeed * Time.deltaTime;
            return Mathf.Approximately(_currentSpeed, maxSpeed) || _currentSpeed > maxSpeed;
        }

        /// <summary>
        /// The slow-down curve's time axis is the fraction of the stopping distance covered; true
        /// when less than one degree is left.
        /// </summary>
        protected virtual bool HandleStoppingAnimation()
        {
            float lerp = (_peakDistance - _currentStoppingDistance) / _peakDistance;
            _currentSpeed = _slowDownCurve.Evaluate(lerp) * (_spinningSpeed * Time.deltaTime);

            transform.Rotate(GetRotationVector() * _currentSpeed, _space);
            _currentStoppingDistance -= _currentSpeed;

            return _currentStoppingDistance <= 1f;
        }

        /// <summary>
        /// Clockwise turns about -z, matching the decreasing angle worked out in ProcessStop.
        /// </summary>
        protected Vector3 GetRotationVector()
        {
            return _direction == RotationDirection.CounterClockwise ? Vector3.forward : Vector3.back;
        }
    }

    /// <summary>
    /// Carries the anchor index the spinner landed on.
    /// </summary>
    public class ProceduralSpinnerEventArgs : EventArgs
    {
        public int index;

        public ProceduralSpinnerEventArgs(int index)
        {
            this.index = index;
        }
    }
}
