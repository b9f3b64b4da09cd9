/*
 * Plays the multiplier win and count-up sounds, choosing the big or the small set, then raises
 * OnFinishedMoving straight away.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2ShowMultiplier : MonoBehaviour 
	{
        #region Variables

        public delegate void FinishMoving ();
        /// <summary>
        /// Raised synchronously at the end of every ShowMultiplier call, so listeners run before
        /// the call returns.
        /// </summary>
        public static event FinishMoving OnFinishedMoving = null;

        private static BOAW_MiniGame2ShowMultiplier _instance = null;

        [SerializeField] private AudioClip _smallMultiplierWinSound = null;
        [SerializeField] private AudioClip _smallMultiplierCountUpSound = null;

        [SerializeField] private AudioClip _bigMultiplierWinSound = null;
        [SerializeField] private AudioClip _bigMultiplierCountUpSound = null;


        #endregion // Variables

        #region Setup

        private void Awake ()
        {
            _instance = this;
        }

        #endregion // Setup

        #region Game Controls

        public static void ShowMultiplier (int multiplier, Vector3 position, bool isBigWin = false)
        {
            AudioClip winSound = isBigWin ? _instance._bigMultiplierWinSound : _instance._smallMultiplierWinSound;
            AudioClip countUpSound = isBigWin ? _instance._bigMultiplierCountUpSound : _instance._smallMultiplierCountUpSound;

            IGB_SoundManager.PlaySFX(winSound);
            IGB_SoundManager.PlaySFX(countUpSound);

            if (isBigWin)
            {
                // A big win also stops the theme music, after its own sounds have started.
                IGB_SoundManager.StopTheme();
            }

            if (OnFinishedMoving != null)
            {
                OnFinishedMoving();
            }
        }

        #endregion // Game Controls
    }
}
