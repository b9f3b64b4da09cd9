using System;
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// The Monster Munch food wheel. Spins its transform about z through Starting (curve speed-up),
    /// Looping and Stopping (curve slow-down onto an anchor), then raises OnStopSpin with the
    /// anchor index. One food sprite sits on each anchor's slot; a landed slot is swapped to a bomb.
    /// The static members act on the single instance.
    /// </summary>
    public class REMO_MF2_ProceduralSpinner : MonoBehaviour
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

        /// <summary>
        /// A slot's resting local position and scale.
        /// </summary>
        public struct FoodTransform
        {
            public Vector3 position;
            public Vector3 scale;
        }

        public event EventHandler<REMO_MF2_ProceduralSpinnerEventArgs> OnStopSpin;

        [SerializeField]
        [Tooltip("The maximum speed of the spinner.")]
        protected float _spinningSpeed = 500f;
        [SerializeField]
        [Tooltip("Curve representing the speed up animation. This value should range from 0 to 1.")]
        protected AnimationCurve _speedUpCurve;
        [SerializeField]
        [Tooltip("Curve representing the slow down animation. This value should range from 0 to 1 and the time should be set to 1 second.")]
        protected AnimationCurve _slowDownCurve;
        [SerializeField]
        protected RotationDirection _direction;
        [SerializeField]
        protected Space _space = Space.Self;
        [SerializeField]
        [Tooltip("The minimum number of rotations before stopping, once the stop has been requested.")]
        protected int _minimumStopRotations = 1;
        [SerializeField]
        [Tooltip("A list of anchor points for the spinner to stop on, one per food slot.")]
        protected REMO_MF2_AnchorPoint[] _anchors;

        [SerializeField]
        [Tooltip("The food on each slot of the wheel, in anchor order.")]
        protected SpriteRenderer[] _foodRenderers;
        [SerializeField]
        [Tooltip("Food sprites by multiplier rank, lowest first.")]
        protected Sprite[] _foodSprites;
        [SerializeField]
        protected Sprite _bombSprite;
        [SerializeField]
        [Tooltip("Where a bomb rests, looked up by its name.")]
        protected Transform _bomb;

        protected SpinState _spinState;
        protected float _currentTime;
        protected float _currentSpeed;
        protected float _currentStoppingDistance;
        protected float _peakDistance;
        protected int _currentIndex = -1;
        protected bool _shouldStop;

        private FoodTransform[] _foodTransforms;

        private static REMO_MF2_ProceduralSpinner _instance;

        public REMO_MF2_AnchorPoint[] anchors
        {
            get { return _anchors; }
        }

        /// <summary>
        /// The slot of the last stop. It is kept through StartSpinning, so the previous landing can
        /// still be read as the next spin starts; -1 after a reset.
        /// </summary>
        public int lastIndex
        {
            get { return _currentIndex; }
        }

        public float speedUpTime
        {
            get { return _speedUpCurve.keys[_speedUpCurve.keys.Length - 1].time; }
        }

        protected virtual void Awake()
        {
            _instance = this;

            // Curves left unassigned get linear defaults over one second.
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

            // Resting values are kept here, because SetTrap scales the slots while they are read.
            _foodTransforms = new FoodTransform[_foodRenderers.Length];
            for (int i = 0; i < _foodRenderers.Length; i++)
            {
                _foodTransforms[i].position = _foodRenderers[i].transform.localPosition;
                _foodTransforms[i].scale = _foodRenderers[i].transform.localScale;
            }
        }

        public virtual void StartSpinning()
        {
            _spinState = SpinState.Starting;
            _currentTime = 0f;
            _currentSpeed = 0f;
            _shouldStop = false;
        }

        /// <summary>
        /// A stop requested during speed-up is held until full speed is reached.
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

        protected virtual void ProcessStop()
        {
            _shouldStop = false;

            REMO_MF2_AnchorPoint anchor = _anchors[_currentIndex];
            float angle = anchor.rotation + IG_Random.RandomRangeFloat(-anchor.deviance, anchor.deviance);

            // Clockwise lowers z: the travel is z down to 0, then 360 down to the angle, plus the
            // full turns. Counter-clockwise raises z by the wrapped gap plus the full turns.
            if (_direction == RotationDirection.Clockwise)
            {
                _peakDistance = transform.localEulerAngles.z + (FULL_CIRCLE * _minimumStopRotations) + (FULL_CIRCLE - angle);
            }
            else
            {
                _peakDistance = angle - transform.localEulerAngles.z;
                if (_peakDistance < 0f)
                {
                    _peakDistance += FULL_CIRCLE;
                }
                _peakDistance += FULL_CIRCLE * _minimumStopRotations;
            }

            _currentStoppingDistance = _peakDistance;
            _spinState = SpinState.Stopping;
        }

        protected virtual void Update()
        {
            float fullSpeed = _spinningSpeed * Time.deltaTime;

            switch (_spinState)
            {
                case SpinState.Starting:
                    _currentSpeed = _speedUpCurve.Evaluate(_currentTime) * fullSpeed;
                    transform.Rotate(GetRotationVector() * _currentSpeed, _space);
                    _currentTime += Time.deltaTime;

                    if (Mathf.Approximately(_currentSpeed, fullSpeed) || _currentSpeed > fullSpeed)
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
                    transform.Rotate(GetRotationVector() * fullSpeed, _space);
                    break;
                case SpinState.Stopping:
                    // The slow-down curve's time axis is the fraction of the stopping distance
                    // already covered.
                    _currentSpeed = _slowDownCurve.Evaluate((_peakDistance - _currentStoppingDistance) / _peakDistance) * fullSpeed;
                    transform.Rotate(GetRotationVector() * _currentSpeed, _space);
                    _currentStoppingDistance -= _currentSpeed;

                    if (_currentStoppingDistance <= 1f)
                    {
                        // Cleared before the event, so a handler may start the next spin.
                        _spinState = SpinState.None;
                        if (OnStopSpin != null)
                        {
                            OnStopSpin(this, new REMO_MF2_ProceduralSpinnerEventArgs(_currentIndex));
                        }
                    }
                    break;
            }
        }

        protected Vector3 GetRotationVector()
        {
            return _direction == RotationDirection.CounterClockwise ? Vector3.forward : Vector3.back;
        }

        /// <summary>
        /// Puts slot i's food sprite to rank indexList[i], clears the bombs and the rotation.
        /// </summary>
        public static void ResetSpinner(int[] indexList)
        {
            _instance._spinState = SpinState.None;
            _instance._currentIndex = -1;
            _instance.transform.localEulerAngles = Vector3.zero;

            for (int i = 0; i < indexList.Length; i++)
            {
                _instance._foodRenderers[i].sprite = _instance._foodSprites[indexList[i]];
                _instance._foodRenderers[i].transform.localScale = _instance._foodTransforms[i].scale;
            }
        }

        /// <summary>
        /// Shrinks the slot's food away and grows a bomb in its place, over about 1 / speed seconds.
        /// </summary>
        public static IEnumerator SetTrap(int slot, float speed)
        {
            Transform food = _instance._foodRenderers[slot].transform;
            Vector3 scale = _instance._foodTransforms[slot].scale;

            float timer = 0f;
            while (timer <= 1f)
            {
                food.localScale = Vector3.Lerp(scale, Vector3.zero, timer);
                timer += Time.deltaTime * speed * 2f;
                yield return null;
            }

            _instance._foodRenderers[slot].sprite = _instance._bombSprite;

            timer = 0f;
            while (timer <= 1f)
            {
                food.localScale = Vector3.Lerp(Vector3.zero, scale, timer);
                timer += Time.deltaTime * speed * 2f;
                yield return null;
            }
            food.localScale = scale;
        }

        public static FoodTransform GetFoodTransform(int slot)
        {
            return _instance._foodTransforms[slot];
        }

        /// <summary>
        /// The bomb's resting values by its name, else the first slot of that name.
        /// </summary>
        public static FoodTransform GetFoodTransform(string name)
        {
            FoodTransform found = new FoodTransform();
            if (_instance._bomb.name == name)
            {
                found.position = _instance._bomb.localPosition;
                found.scale = _instance._bomb.localScale;
                return found;
            }

            for (int i = 0; i < _instance._foodRenderers.Length; i++)
            {
                if (_instance._foodRenderers[i].name == name)
                {
                    return _instance._foodTransforms[i];
                }
            }
            return found;
        }
    }
}
