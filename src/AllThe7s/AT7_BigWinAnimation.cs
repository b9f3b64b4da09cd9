using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    /// <summary>
    /// One big-win banner of the legacy AT7_BigWinListener path. It shows the win text and plays
    /// its sound, and a tap dismisses it unless it is a jackpot.
    /// </summary>
    public class AT7_BigWinAnimation : MonoBehaviour
    {
        [Tooltip("Info text.")]
        [Header(" -- References -- ")]
        [SerializeField]
        protected TextMesh _textMesh;

        [SerializeField]
        protected AudioClip _winSound;

        protected bool _isJackpot;

        public void ActivateWinAnimation(string totalWinText, bool isJackpot = false)
        {
            _isJackpot = isJackpot;
            gameObject.SetActive(true);
            _textMesh.text = totalWinText;
            IGB_SoundManager.DuckAndPlaySFX(_winSound);
        }

        public void DeactivateWinAnimation()
        {
            gameObject.SetActive(false);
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

        protected virtual void OnMouseDown()
        {
            // The listener stops this banner's audio and deactivates it.
            if (_isJackpot == false)
            {
                AT7_BigWinListener.DismissCurrentWinAnimation();
            }
        }
    }
}
