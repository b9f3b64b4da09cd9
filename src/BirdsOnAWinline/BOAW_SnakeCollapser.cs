using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// The snake that frames the reels: it squeezes in x with the right line column while the
    /// reels close and stretches back when they open. The first x reported is the resting one.
    /// </summary>
    public class BOAW_SnakeCollapser : MonoBehaviour
    {
        private static BOAW_SnakeCollapser _instance = null;

        private float _restX;
        private bool _hasRestX;
        private Vector3 _startScale;

        private void Awake()
        {
            _instance = this;
            _startScale = transform.localScale;
        }

        /// <summary>
        /// For example, a rest x of 4 and a current x of 2 give half the resting width.
        /// </summary>
        public static void ReelChangedPosition(float reelX)
        {
            if (!_instance._hasRestX)
            {
                _instance._restX = reelX;
                _instance._hasRestX = true;
            }

            _instance.transform.localScale = new Vector3(_instance._startScale.x * reelX / _instance._restX, _instance._startScale.y, _instance._startScale.z);
        }
    }
}
