/*
 * In Awake, records whether the main camera's aspect ratio is at most 1.59, for example 1.5 counts
 * as small and 1.78 does not, and exposes that flag through a static getter shared by every
 * instance.
 */
using UnityEngine;

namespace LordeLix.JackpotJello
{
    public class JELL_Aspect : MonoBehaviour
    {
        protected static bool _isSmallScreen = false;

        protected void Awake()
        {
            _isSmallScreen = Camera.main.aspect > 1.59f ? false : true;
        }

        public static bool GetIfSmallScreen()
        {
            return _isSmallScreen;
        }
    }
}
