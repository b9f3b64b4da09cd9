/*
 * Scrolls each assigned cloud to the right every frame and wraps it back by twice the off-screen
 * distance once it passes the right edge.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2Cloud : MonoBehaviour
    {
        [SerializeField] private Transform[] _clouds;

        [SerializeField] private float _offScreenPosition = 2.548f;
        [SerializeField] private float _speed = 5f;

        private void Update()
        {
            for (int i = 0; i < _clouds.Length; i++)
            {
                Vector3 position = _clouds[i].localPosition;
                position.x += _speed * Time.deltaTime;

                if (position.x > _offScreenPosition)
                {
                    // Subtracting instead of resetting keeps the overshoot. For example, a cloud
                    // at 2.6 with the default 2.548 lands at -2.496.
                    position.x -= _offScreenPosition * 2f;
                }

                _clouds[i].localPosition = position;
            }
        }
    }
}
