using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    /// <summary>
    /// One big-win banner of the legacy AT7_BigWinListener path. It shows the win text and plays
    /// its sound, and a tap dismisses it unless it is a jackpot.
    /// </summary>
    public class AT7_BigWinAnimation : Example_BigWinMessageController
    {
        [SerializeField]
        protected AudioClip _winSound;

        public override void ActivateWinAnimation(string totalWinText, bool isJackpot = false)
        {
            base.ActivateWinAnimation(totalWinText, isJackpot);
            IGB_SoundManager.DuckAndPlaySFX(_winSound);
        }

        /// <summary>
        /// Stops the banner's sound if it is still playing.
        /// </summary>
        public void StopBigWinAudio()
        {
            if (_winSound != null && IGB_SoundManager.IsSFXPlaying(_winSound))
            {
                IGB_SoundManager.StopSFX(_winSound);
            }
        }

        protected override void OnMouseDown()
        {
            // The listener stops this banner's audio and deactivates it.
            if (_isJackpot == false)
            {
                AT7_BigWinListener.DismissCurrentWinAnimation();
            }
        }
    }
}
