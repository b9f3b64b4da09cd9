/*
 * Scale follows a half-sine over each _pulseTime window and returns to one on disable;
 * StartAnimate also restarts the timer and enables the component for a single pulse.
 */
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Pulses the text's scale while enabled; StartAnimate plays one pulse and stops.
    /// </summary>
    public class LUPO_AnimateText : MonoBehaviour
    {
        [SerializeField]
        private float _pulseScale = 1.2f;

        [SerializeField]
        private float _pulseTime = 0.5f;

        private float _timer;
        private bool _animateOnce;

        public void StartAnimate()
        {
            _animateOnce = true;
            _timer = 0f;
            enabled = true;
        }

        private void OnEnable()
        {
            _timer = 0f;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            // With _pulseScale 1.2 and _pulseTime 0.5, the sine gives scale 1 at 0, 1.2 at 0.25
            // and 1 again at 0.5, repeating while enabled.
            float pulse = Mathf.Sin(Mathf.PI * (_timer % _pulseTime) / _pulseTime);
            transform.localScale = Vector3.one * (1f + (_pulseScale - 1f) * pulse);

            // The single pulse ends when its first window closes, and the OnDisable that follows
            // sets the scale back to one.
            if (_animateOnce && _timer >= _pulseTime)
            {
                _animateOnce = false;
                enabled = false;
            }
        }

        private void OnDisable()
        {
            transform.localScale = Vector3.one;
        }
    }
}
