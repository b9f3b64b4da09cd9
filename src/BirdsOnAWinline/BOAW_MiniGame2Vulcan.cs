using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// The vulture of the game-over space: flies in from its off-screen spot when the bird lands
    /// on game over, and back out when the lap ends.
    /// </summary>
    public class BOAW_MiniGame2Vulcan : MonoBehaviour
    {
        private static BOAW_MiniGame2Vulcan _instance = null;

        [SerializeField] private Vector3 _onScreenPosition = Vector3.zero;
        [SerializeField] private Vector3 _offScreenPosition = Vector3.zero;
        [SerializeField] private float _flyTime = 1f;

        private IEnumerator _flying;

        private void Awake()
        {
            _instance = this;
            transform.localPosition = _offScreenPosition;
        }

        public static void FlyOnScreen()
        {
            _instance.FlyTo(_instance._onScreenPosition);
        }

        public static void FlyOffScreen()
        {
            _instance.FlyTo(_instance._offScreenPosition);
        }

        private void FlyTo(Vector3 target)
        {
            // A new flight replaces one still under way.
            if (_flying != null)
            {
                IG_MainGame.RemoteStopCoroutine(_flying);
            }
            _flying = Flying(transform.localPosition, target);
            IG_MainGame.RemoteStartCoroutine(_flying);
        }

        private IEnumerator Flying(Vector3 from, Vector3 to)
        {
            float time = 0;
            while (time < _flyTime)
            {
                time += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(from, to, time / _flyTime);
                yield return null;
            }
            transform.localPosition = to;
        }
    }
}
