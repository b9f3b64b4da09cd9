using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    //we will never call other scripts from the basebaseminigame since we have to make it available for all games without degrading readability
    public abstract class PSFB_BaseMinigame : MonoBehaviour
    {
        protected static PSFB_BaseMinigame _bmInst = null;

        #region INSTANCE ACCESS
        /// <summary>
        /// The first access finds the scene's minigame and calls OnBaseInit on it once. A minigame
        /// must exist in the scene by then, or the call fails on null.
        /// </summary>
        protected static PSFB_BaseMinigame _baseMinigameInstance
        {
            get
            {
                if (_bmInst == null)
                {
                    _bmInst = FindObjectOfType<PSFB_BaseMinigame>();
                    _bmInst.OnBaseInit();
                }

                return _bmInst;
            }
        }
        #endregion

        protected virtual void OnBaseInit()
        {
        }

        /// <summary>
        /// Static entry points that forward to the single scene instance.
        /// </summary>
        internal static void OnResume()
        {
            _baseMinigameInstance.DoOnResume();
        }

        internal static void OnRequestSpin()
        {
            _baseMinigameInstance.DoOnRequestSpin();
        }

        protected abstract void DoOnResume();
        protected abstract void DoOnRequestSpin();
    }
}
