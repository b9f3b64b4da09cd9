/*
 * Runs procedural tweens on its own transform: a sine sway of the z angle, a sine pulse of the x
 * and y scale, or an eased move toward a target that can go back and forth. On enable,
 * StartAnimation builds the easing object from the serialized ease type and starts the one tween
 * chosen in the inspector. Each tween runs as a coroutine hosted by IG_MainGame, and its handle is
 * kept, so a new call of the same kind stops the old one first. Rotation and scale repeat until
 * stopped. A move ends at its target and, with looping on, starts again toward where it began.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_SimpleAnimations : MonoBehaviour
    {

        public enum LerpType
		{
            None,
            Rotate,
            Scale,
            Move
        }

        public enum EaseType
        {
            None,
            EaseOut,
            EaseIn,
            EaseInOut
        }

        #region Variables

        /// <summary>
        /// Sine settings. Distance stretches the time axis, so a larger value is slower. Amplitude
        /// is the peak offset: degrees for rotation, scale units for scale.
        /// </summary>
        [SerializeField]
        private DefaultSineValues _defaultRotation = new DefaultSineValues(0.3f, 5f);
        [SerializeField]
        private DefaultSineValues _defaultScale = new DefaultSineValues(0.3f, 0.15f);
        [SerializeField]
        private DefaultMoveValues _defaultMove = new DefaultMoveValues(null, 3f);
        [SerializeField]
        private LerpType _startingLerpType;
        [SerializeField]
        private EaseType _defaultEaseType;
        [SerializeField]
        private bool _loop;
        /// <summary>
        /// Easing strategy built in StartAnimation and read on every move step. CreateEaseType
        /// returns null for EaseType.None.
        /// </summary>
        private CAAH_IEaseTypeable _easeType;

        /// <summary>
        /// Scale captured in Awake. The pulse is always added to this base rather than to the
        /// current scale, so it does not build up from frame to frame.
        /// </summary>
        private Vector3 _startingScale;
        /// <summary>
        /// Handles returned by IG_MainGame.RemoteStartCoroutine, one per tween kind, so each kind
        /// can be stopped on its own.
        /// </summary>
        private Coroutine _rotateCoroutine;
        private Coroutine _scaleCoroutine;
        private Coroutine _moveCoroutine;

        #endregion Variables


        #region Classes

        [System.Serializable]
        public class DefaultSineValues
        {
            [SerializeField]
            public float distance = 0.3f;
            [SerializeField]
            public float amplitude = 5f;

            public DefaultSineValues(float distance, float amplitude)
            {
                this.distance = distance;
                this.amplitude = amplitude;
            }
        }

        [System.Serializable]
        public class DefaultMoveValues
        {
            [SerializeField]
            public Transform targetPosition;
            [SerializeField]
            public float lerpTime = 5f;

            public DefaultMoveValues(Transform targetPosition, float lerpTime)
            {
                this.targetPosition = targetPosition;
                this.lerpTime = lerpTime;
            }
        }
        #endregion Classes


        #region Functions

        private void Awake()
        {
            // Awake runs before OnEnable starts any pulse, so the base is the authored scale.
            _startingScale = transform.localScale;
        }

        private void OnEnable()
        {
            StartAnimation();
        }

        public void StartAnimation() 
		{
            _easeType = CreateEaseType(_defaultEaseType);
            switch (_startingLerpType)
            {
                case LerpType.None:
                    {
                        break;
                    }
                case LerpType.Move:
                    {
                        Move(this.gameObject, _defaultMove.lerpTime, _defaultMove.targetPosition.position);
                        break;
                    }
                case LerpType.Rotate:
                    {
                        Rotate(this.gameObject, _defaultRotation.distance, _defaultRotation.amplitude);
                        break;
                    }
                case LerpType.Scale:
                    {
                        Scale(this.gameObject, _defaultScale.distance, _defaultScale.amplitude);
                        break;
                    }
            }
        }

        /// <summary>
        /// Stops every running tween but leaves the transform where it is and keeps the handle
        /// fields as they are.
        /// </summary>
        public void EndCoroutines()
		{
            if (_rotateCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_rotateCoroutine);
            }

            if (_scaleCoroutine != null)
			{
                IG_MainGame.RemoteStopCoroutine(_scaleCoroutine);
            }

            if (_moveCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_moveCoroutine);
            }
		}

        /// <summary>
        /// A running sway is stopped before the new one starts, so at most one sway per component
        /// is tracked.
        /// </summary>
        public void Rotate(GameObject target, float distance, float amplitude) 
		{
            if (_rotateCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_rotateCoroutine);
            }
            _rotateCoroutine = IG_MainGame.RemoteStartCoroutine(RotateCoroutine(target, distance, amplitude));
        }

        public void Scale(GameObject target, float distance, float amplitude)
        {
            if (_scaleCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_scaleCoroutine);
            }
            _scaleCoroutine = IG_MainGame.RemoteStartCoroutine(ScaleCoroutine(target, distance, amplitude));
        }

        public void Move(GameObject target, float lerpTime, Vector3 targetPosition)
        {
            if (_moveCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_moveCoroutine);
            }
            _moveCoroutine = IG_MainGame.RemoteStartCoroutine(MoveCoroutine(target, lerpTime, targetPosition));
        }

        /// <summary>
        /// Sets the z Euler angle to amplitude times sin(t / distance) and keeps x and y. Example:
        /// with distance 0.3 and amplitude 5, z = 5·sin(t/0.3) swings between −5 and 5 degrees and
        /// repeats about every 1.9 seconds. The loop has no exit, so it runs until it is stopped
        /// through its handle. It always writes this component's own transform.
        /// </summary>
        IEnumerator RotateCoroutine(GameObject target, float distance, float amplitude)
        {
            bool finished = false;
            float lerp = 0;
            var rotationTrans = transform.eulerAngles;
            var rotationQuaternion = new Quaternion();
            rotationTrans = new Vector3(rotationTrans.x, rotationTrans.y, rotationTrans.z);
            rotationQuaternion.eulerAngles = rotationTrans;
            var currentRotation = transform.rotation;

            while (!finished)
            {
                lerp += Time.deltaTime / distance;
                var  currentDistance = amplitude * Mathf.Sin(lerp);
                var finalRot = transform.rotation;
                finalRot.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, currentDistance);
                transform.rotation = finalRot;
                yield return null;
            }
        }

        /// <summary>
        /// Adds |amplitude·sin(t/distance)| to the starting x and y, so the object grows and
        /// returns but never drops below its base. Z keeps its current value. Example: with base 1
        /// and amplitude 0.15, x and y range from 1 to 1.15, with two pulses per sine period.
        /// </summary>
        IEnumerator ScaleCoroutine(GameObject target, float distance, float amplitude)
        {
            bool finished = false;
            float lerp = 0;

            while (!finished)
            {
                lerp += Time.deltaTime / distance;
                var currentDistance = Mathf.Abs(amplitude * Mathf.Sin(lerp));
                Vector3 finalScale = transform.localScale;
                finalScale = new Vector3(_startingScale.x + currentDistance, _startingScale.y + currentDistance, transform.localScale.z);
                transform.localScale = finalScale;
                yield return null;
            }
        }

        /// <summary>
        /// Moves the target from its position at call time to targetPosition over lerpTime seconds.
        /// The shared easing object turns elapsed time into the Lerp fraction.
        /// </summary>
        IEnumerator MoveCoroutine(GameObject target, float lerpTime, Vector3 targetPosition)
        {
            float currentLerpTime = 0f;
            float lerp = 0f;
            // Copied once before the loop. It is the fixed origin for Lerp and the return point
            // for a looped leg.
            Vector3 startingPosition = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            float threashold = 0.95f;

            // The leg ends once eased progress reaches 0.95, not 1. The object is then placed on
            // the target, so the next leg starts from that exact point.
            while (lerp < 1f * threashold)
            {
                currentLerpTime += Time.deltaTime;
                lerp = _easeType.GetPercentage(currentLerpTime, lerpTime);
                target.transform.position = Vector3.Lerp(startingPosition, targetPosition, lerp);
                yield return null;
            }
            target.transform.position = targetPosition;
            
            // With looping on, the next leg runs from targetPosition back to this leg's start, so
            // the object goes back and forth between the two points.
            OnLerpFinished(target, lerpTime, startingPosition);
        }

        void OnLerpFinished(GameObject target, float lerpTime, Vector3 startingPosition)
		{
			if (_loop)
			{
				// Move replaces the stored handle, so EndCoroutines stops whichever leg is
				// current.
				Move(target, lerpTime, startingPosition);
			}
		}

        /// <summary>
        /// Maps the serialized ease type to a new EaseOut, EaseIn or EaseInOut object, and returns
        /// null for None.
        /// </summary>
        private CAAH_IEaseTypeable CreateEaseType(EaseType easeType) 
		{
			CAAH_IEaseTypeable easeTypeable = null;

            switch (_defaultEaseType)
			{
				case EaseType.None:
				{
					if(easeType == EaseType.None)
					{
						return null;
					}
					break;
				}
				case EaseType.EaseOut:
				{
					easeTypeable = new CAAH_EaseOut();
					break;
				}
				case EaseType.EaseIn:
				{
					easeTypeable = new CAAH_EaseIn();
					break;
				}
                case EaseType.EaseInOut:
                {
                    easeTypeable = new CAAH_EaseInOut();
                    break;
                }
            }
			return easeTypeable;
        }

			#endregion Functions
    }
}
