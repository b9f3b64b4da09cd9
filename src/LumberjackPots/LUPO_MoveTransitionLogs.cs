using System;
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Slides the logs across the screen. MiddlePositionEvent fires when they cover it fully, the
    /// moment to swap screens, and StopMovingEvent when they have left it. Both events are static
    /// and sent with a null sender.
    /// </summary>
    public class LUPO_MoveTransitionLogs : MonoBehaviour
    {
        public static event EventHandler MiddlePositionEvent;
        public static event EventHandler StopMovingEvent;

        [SerializeField]
        private Vector3 _startPosition = new Vector3(-20, 0, 1);

        [SerializeField]
        private Vector3 _endPosition = new Vector3(20, 0, 1);

        [SerializeField]
        private float _movingTime = 1f;

        private float _timer;
        private bool _middleReached;

        private void Awake()
        {
            // Update runs only while a transition moves the logs.
            enabled = false;
        }

        public void StartTransition()
        {
            _timer = 0f;
            _middleReached = false;
            transform.localPosition = _startPosition;
            enabled = true;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            float t = Mathf.Clamp01(_timer / _movingTime);
            transform.localPosition = Vector3.Lerp(_startPosition, _endPosition, t);

            // Halfway the logs cover the whole screen.
            if (!_middleReached && t >= 0.5f)
            {
                _middleReached = true;
                if (MiddlePositionEvent != null)
                {
                    MiddlePositionEvent(null, EventArgs.Empty);
                }
            }

            if (t >= 1f)
            {
                enabled = false;
                if (StopMovingEvent != null)
                {
                    StopMovingEvent(null, EventArgs.Empty);
                }
            }
        }
    }
}
