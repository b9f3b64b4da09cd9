/*
 * Makes a win line pulse in scale while the game is idle, then restores it afterwards. Idle begin
 * hides the inactive-number object and starts a looping coroutine through IG_MainGame, replacing
 * any earlier loop. Idle end shows that object again, resets the scale captured in OnEnable and
 * stops the coroutine.
 */
namespace LordeLix.BirdsOnAWinline
{
    using UnityEngine;
    using System.Collections;
    using LordeLix.IGCommon_2_48;

    public class BOAW_WinLineIdle : IGB_IdleAnimationResponder
    {
        [SerializeField]
        private float _xPositionOffset;

        [SerializeField]
        private float _yPositionOffset;

        [SerializeField]
        private float _pulseSize = 0.4f;

        [SerializeField]
        private float _pulseSpeed = 10;

        [SerializeField]
        private float _lerpSpeed = 20;

        [SerializeField]
        private float _cycleOffset;

        [SerializeField]
        private float _scaleMin;

        [SerializeField]
        private float _scaleMax = 1f;

        [SerializeField]
        private GameObject _inactiveNumber;

        private Vector3 _startScale;

        private IEnumerator _animationRunning;

        private void OnEnable()
        {
            _startScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        protected override void IdleAnimationBegin()
        {
            if (gameObject.activeSelf)
            {
                _inactiveNumber.SetActive(false);
            }
            // Stopping the previous loop first keeps two coroutines from fighting over the same
            // scale.
            if (_animationRunning != null)
            {
                IG_MainGame.RemoteStopCoroutine(_animationRunning);
            }
            _animationRunning = AnimationRunning();
            IG_MainGame.RemoteStartCoroutine(_animationRunning);
        }

        protected override void IdleAnimationEnd()
        {
            if (gameObject.activeSelf)
            {
                _inactiveNumber.SetActive(true);
            }
            transform.localScale = _startScale;
            if (_animationRunning != null)
            {
                IG_MainGame.RemoteStopCoroutine(_animationRunning);
            }
        }

        private IEnumerator AnimationRunning()
        {
            while (true)
            {
                // This position-based phase shift makes lines at different places pulse out of
                // step.
                var _offset = _cycleOffset + (transform.position.x * _xPositionOffset) + (transform.position.y * _yPositionOffset);
                // With the defaults (pulseSize 0.4, scaleMin 0, scaleMax 1) the target is
                // startScale times 1 to 1.4. The negative half of the sine clamps to 0, so the
                // line rests at its start scale for half of each cycle. At 60 fps the lerp covers
                // about a third of the remaining gap per frame.
                transform.localScale = Vector3.Lerp(transform.localScale, _startScale * (1f + Mathf.Clamp(Mathf.Sin((_offset + Time.time) * _pulseSpeed) * _pulseSize, _scaleMin, _scaleMax)), Mathf.Clamp01(Time.deltaTime * _lerpSpeed));
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
