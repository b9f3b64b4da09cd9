/*
 * Animates a multiplier badge from its spawn point to a target. It moves to a fixed center point,
 * plays a pulsing sound while revealing its text and pulsing in scale, then spins along a two-leg
 * path through a point above the target. At the end it plays a final sound and destroys itself.
 * The caller must run TriggerFlyingMultiplier as a coroutine and should call SetText first. The
 * spawn point is taken when the object is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public sealed class PSFB_FlyingMultiplier : MonoBehaviour
    {
        [SerializeField][Header(" -- Animation Configurations -- ")][Tooltip("Animation length. [Default = 0.7f]")]
        private float _animationDuration = 0.7f;
        [SerializeField]
        private float _exitingAnimationDuration = 0.35f;
        [SerializeField]	
        private float _pulseSpeed = 0.6f;
        [SerializeField]
        private float _rotationSpeed = 400f;
        /// <summary>
        /// Number of pulses. It is compared against an int counter, so 2 gives two pulses and a
        /// fraction such as 2.5 gives three.
        /// </summary>
        [SerializeField]
        private float _noRepetitions = 2f;
        [SerializeField]
        private Vector3 _centerTarget;
        /// <summary>
        /// Offset above the final target that forms the corner between the two legs of the exit
        /// flight.
        /// </summary>
        [SerializeField]
        private Vector3 _penUltimateOffset = new Vector3(0f, 0.6f, 0f);
        private Transform _finalTarget;
        private Vector3 _spawnPosition;
        private Vector3 _penUltimateTarget;
        [SerializeField]
        private AnimationCurve _growShinkAnimCurve;
        [SerializeField]
        private AnimationCurve _movementAnimCurve;

        [SerializeField]
        private TextMesh _multiplierField;
        [SerializeField]
        private TextMesh _shadowMPField;
        [SerializeField]
        private TextMesh _hiddenMultiplier;

        private void OnEnable()
        {
            _spawnPosition = transform.position;
        }

        public IEnumerator TriggerFlyingMultiplier(Transform target, AudioClip pulsingSFX, AudioClip finalSFX)
        {
            _finalTarget = target;
            // The corner point is computed once from the target's current position, while the last
            // leg reads the target's position every frame.
            _penUltimateTarget = target.position + _penUltimateOffset;
            
            yield return MoveToCenter();
         
            IGB_SoundManager.PlaySFX(pulsingSFX, 0f, -1f, (AudioMixerGroup)null);
            ShowHiddenMultiplier();
            yield return GrowAndShrink();
          
            yield return MoveToTarget();

            IGB_SoundManager.PlaySFX(finalSFX, 0f, -1f, (AudioMixerGroup)null);
           
            Destroy(gameObject);
        }

        private IEnumerator MoveToCenter()//animation over time for flying multiplier
        {
            float currentAnimationTime = 0f;
            do
            {
                currentAnimationTime += Time.deltaTime;
                // Progress is elapsed time over duration, mapped through the movement curve. The
                // do-while runs at least one frame, and on the last frame the ratio can be
                // slightly above 1.
                transform.position = Vector3.Lerp(_spawnPosition, _centerTarget, _movementAnimCurve.Evaluate(currentAnimationTime / _animationDuration));
                yield return null;
            } while (currentAnimationTime <= _animationDuration);
        }

        private IEnumerator GrowAndShrink()//animation over time for pulsation
        {
            Vector3 finalScale = transform.localScale;

            float totalDuration = 0;

            for (int i = 0; i < _noRepetitions; i++)
            {
                float currentAnimationTime = 0f;
                do
                {
                    totalDuration += Time.deltaTime;
                    currentAnimationTime += Time.deltaTime;
                    float percent = currentAnimationTime / (_pulseSpeed);
                    float scale = _growShinkAnimCurve.Evaluate(percent);
                    // Scale is the original scale times the curve value, so the curve should end
                    // near 1 to leave the badge at its original size.
                    transform.localScale = finalScale * scale;
                    yield return new WaitForEndOfFrame();
                } while (currentAnimationTime <= _pulseSpeed);
            }
        }


        private IEnumerator MoveToTarget()//animation over time for target position
        {
            float currentAnimationTime = 0f;

            // The exit duration is split between the two legs in proportion to their lengths.
            // Example: a center-to-corner leg of 3 and a corner-to-target leg of 1 give a
            // switching point of 0.75. At progress 0.5 the first leg is at 0.67, and at 0.875 the
            // second leg is at 0.5.
            float dx = (_centerTarget - _penUltimateTarget).magnitude;
            float dy = (_penUltimateTarget - _finalTarget.position).magnitude;
            float totalDistance = dx + dy;

             float xPercent = dx / totalDistance;
             float yPercent = dy / totalDistance;
             float switchingPoint = dx / totalDistance;
             do
             {
                 // Spins about the z axis by _rotationSpeed degrees per second for the whole exit
                 // flight.
                 transform.Rotate(Vector3.forward * _rotationSpeed * Time.deltaTime);
                 currentAnimationTime += Time.deltaTime;
                 float percent = currentAnimationTime / _exitingAnimationDuration;

                 if (percent <= switchingPoint)
                 {
                     transform.position = Vector3.Lerp(_centerTarget, _penUltimateTarget, (percent / xPercent));
                 }
                 else
                 {
                     transform.position = Vector3.Lerp(_penUltimateTarget, _finalTarget.position, (percent - xPercent) / yPercent);
                 }
                 yield return null;
             } while (currentAnimationTime <= _exitingAnimationDuration);
        }


        public void SetText(int multiplier)
        {
            // Only the main field is checked, so the shadow field must be assigned whenever the
            // main one is.
            if (_multiplierField != null)
            {
                _multiplierField.text = "X" + multiplier;
                _shadowMPField.text = _multiplierField.text;
            }
        }

        private void ShowHiddenMultiplier()
        {
            // Shows the main and shadow fields and hides the hidden one. Nothing changes unless
            // the hidden field is assigned.
            if (_hiddenMultiplier != null)
            {
                _multiplierField.gameObject.SetActive(true);
                _shadowMPField.gameObject.SetActive(true);
                _hiddenMultiplier.gameObject.SetActive(false);
            }
        }
    }
}
