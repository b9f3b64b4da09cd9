/*
 * Moves a background blimp to the right at a constant speed. Once it passes the off-screen x, it
 * is sent back to the left edge at a new random height between the two limits.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2BackgroundBlimp : MonoBehaviour
    {
        [SerializeField] private float _offScreenPosition;
        [SerializeField] private float _topPosition;
        [SerializeField] private float _bottomPosition;
        [SerializeField] private float _moveSpeed = 0.2f;

        private void OnEnable()
        {
            transform.localPosition = GetStartPosition();
        }

        private Vector3 GetStartPosition()
        {
            // The blimp starts at minus the off-screen x, so it crosses from -_offScreenPosition
            // to +_offScreenPosition. Its z is zero.
            return new Vector3(-_offScreenPosition, Random.Range(_topPosition, _bottomPosition));
        }

        private void Update()
        {
            Vector3 position = transform.localPosition;
            position.x += _moveSpeed * Time.deltaTime;

            // The blimp is re-placed only after it passes the right limit, so each crossing picks
            // a fresh height.
            if (position.x > _offScreenPosition)
            {
                position = GetStartPosition();
            }

            transform.localPosition = position;
        }
    }
}
