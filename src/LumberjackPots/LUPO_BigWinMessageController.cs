/*
 * Shows one big-win message. Activating it turns the object on, writes the win text and plays the
 * win sounds. Clicking a non-jackpot message dismisses the current big win through
 * LUPO_BigWinMessages and stops whichever of its clips are still playing.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_BigWinMessageController : MonoBehaviour
    {
        [Tooltip("Info text."), Header(" -- References -- "), SerializeField]
        private TextMesh _textMesh;

        [SerializeField]
        private AudioClip _winMusic;

        [SerializeField]
        private AudioClip _winSFX;

        /// <summary>
        /// Stored on each activation; a jackpot message ignores clicks.
        /// </summary>
        private bool _isJackpot;

        public void ActivateWinAnimation(string totalWinText, bool isJackpot = false)
        {
            _isJackpot = isJackpot;
            gameObject.SetActive(true);
            _textMesh.text = totalWinText;

            // The win music plays only outside free spins, while the win SFX plays in both cases.
            if (IG_FreeSpinManager.FreeSpins == 0)
            {
                IGB_SoundManager.DuckAndPlaySFX(_winMusic);
            }

            IGB_SoundManager.DuckAndPlaySFX(_winSFX);
        }

        public void DeactivateWinAnimation()
        {
            gameObject.SetActive(false);
        }

        private void OnMouseDown()
        {
            if (_isJackpot == false)
            {
                LUPO_BigWinMessages.DismissCurrentWinAnimation();

                // Each clip is stopped only if it is assigned and currently playing.
                if (_winMusic != null)
                {
                    if (IGB_SoundManager.IsSFXPlaying(_winMusic))
                    {
                        IGB_SoundManager.StopSFX(_winMusic);
                    }
                }

                if (_winSFX != null)
                {
                    if (IGB_SoundManager.IsSFXPlaying(_winSFX))
                    {
                        IGB_SoundManager.StopSFX(_winSFX);
                    }
                }
            }
        }
    }
}
