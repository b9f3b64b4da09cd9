/*
 * Makes an autospin limit button pulse in scale while highlighted and play a random press sound.
 * Highlight stops any running pulse and restores the scale captured in OnEnable. It then starts
 * Flash, or fades the button in or out according to its active flag.
 */
namespace LordeLix.QuaroTra
{
    using IGCommon_2_48;
    using System.Collections;
    using UnityEngine;

    public class KK_LimitsButton : IGB_AutospinLimitsButton
    {
        Vector3 _startScale;

        [SerializeField] float _pulseSize = 0.4f;
        [SerializeField] float _pulseSpeed = 10f;
        [Header("Animation Settings")]
        [SerializeField] float _xPositionOffset;
        [SerializeField] float _yPositionOffset;
        [SerializeField] float _cycleOffset;
        [SerializeField] float _lerpSpeed = 20f;
        [SerializeField] float _scaleMax = 1;
        [SerializeField] float _scaleMin;
        [SerializeField] protected AudioClip[] _buttonPressSFX;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Captured on every enable and used as the rest size for each pulse.
            _startScale = transform.localScale;
        }

        public override void Highlight(bool highlight)
        {
            if (flashCoroutine != null)
            {
                StopCoroutine(flashCoroutine);
                transform.localScale = _startScale;
            }

            _highlight = highlight;
            if (highlight)
            {
                flashCoroutine = StartCoroutine(Flash(0.3f));
            }
            else
            {
                if (flashCoroutine != null)
                {
                    StopCoroutine(flashCoroutine);
                    transform.localScale = _startScale;
                }

                if (_isActive) { FadeInButton(); }
                else { FadeOutButton(); }

                SpriteChangeActive();
            }
        }

        protected override IEnumerator Flash(float timer = 0.3f)
        {
            // Runs until Highlight clears _highlight.
            while (_highlight)
            {
                // Adding a position-based offset to the phase makes buttons at different places
                // pulse out of step.
                float _offset = _cycleOffset + transform.position.x * _xPositionOffset + transform.position.y * _yPositionOffset;
                // Each frame moves part way toward the start scale times one plus a clamped sine.
                // With the defaults (pulse size 0.4, min 0, max 1), the negative half of the sine
                // clamps to 0, so the target ranges from 1 to 1.4 times the start scale.
                transform.localScale = Vector3.Lerp(transform.localScale, _startScale * (1 + Mathf.Clamp(Mathf.Sin((_offset + Time.time) * _pulseSpeed) * _pulseSize, _scaleMin, _scaleMax)), Mathf.Clamp01(Time.deltaTime * _lerpSpeed));
                yield return null;
            }

            transform.localScale = _startScale;

            SpriteChangeActive();

            if (_isActive) { FadeInButton(); }
            else { FadeOutButton(); }
        }

        
        protected override void MousePressed()
        {
            SpriteChangePressed();
            // Picks a clip at random, passing the array length to RandomInt.
            IGB_SoundManager.PlaySFX(_buttonPressSFX[IG_Random.RandomInt(_buttonPressSFX.Length)]);
        }
    }

}
