using System;
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Flies this object from where it was placed to a target, then raises the static
    /// ObjectStoppedEvent with a null sender.
    /// </summary>
    public class LUPO_MoveObject : MonoBehaviour
    {
        public static event EventHandler<EventArgs> ObjectStoppedEvent;

        [SerializeField]
        private Transform _target;

        [SerializeField]
        private float _movingTime = 0.5f;

        private Vector3 _startPosition;
        private float _timer;

        private void Awake()
        {
            // Update runs only while the object moves.
            enabled = false;
        }

        public void SetPosition(Vector3 newPosition)
        {
            transform.position = newPosition;
        }

        public void StartToMove()
        {
            _startPosition = transform.position;
            _timer = 0f;
            enabled = true;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            float t = Mathf.Clamp01(_timer / _movingTime);
            transform.position = Vector3.Lerp(_startPosition, _target.position, t);

            if (t >= 1f)
            {
                enabled = false;
                if (ObjectStoppedEvent != null)
                {
                    ObjectStoppedEvent(null, EventArgs.Empty);
                }
            }
        }
    }
}
