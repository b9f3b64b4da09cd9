/*
 * Gamble info panel that is itself a button: pressing it plays the close animation, leaves the
 * mini-game spinning state, resets the spin button and hides the panel. ShowPanel counts how often
 * it has been shown. Past _timesToShow, it opens without instructions and closes by itself after
 * the open animation. Both timed waits follow the lengths of the assigned open and close clips.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleInfoPanel : IGB_Button
    {
        [SerializeField]
        protected int _timesShown;
        [SerializeField]
        protected int _timesToShow = 3;

        [SerializeField]
        private GameObject _movingSpingButton;
        [SerializeField]
        private Animator _gambleAnimation;

        [SerializeField]
        protected Animator _infoPanelAnimator;
        [SerializeField]
        protected AnimationClip _panelOpenAnimation;
        [SerializeField]
        protected AnimationClip _panelCloseAnimation;

        [SerializeField]
        protected GameObject _instructions;

        [SerializeField]
        protected PSFB_GambleSpin _spinButton;
        [SerializeField]
        private AudioClip _openSFX;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Played on every enable, including the automatic open-and-close.
            IGB_SoundManager.PlaySFX(_openSFX);
        }

        public bool ShowPanel()
        {
            gameObject.SetActive(true);
            // Example with _timesToShow 3: calls 1–3 return true and the panel stays open, while
            // the fourth returns false and the panel closes by itself.
            _timesShown++;
            if (_timesShown > _timesToShow)
            {
                OpenAndClose();
                return false;
            }
            return true;
        }

        public void OpenAndClose()
        {
            gameObject.SetActive(true);
            IG_MainGame.RemoteStartCoroutine(WaitForPanelToClose(true));
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            IG_MainGame.RemoteStartCoroutine(WaitForPanelToClose());
        }

        /// <summary>
        /// With openAndClose, the instructions are hidden and the open clip plays out before
        /// closing, and the spin button reset is skipped.
        /// </summary>
        protected virtual IEnumerator WaitForPanelToClose(bool openAndClose = false)
        {
            if (openAndClose)
            {
                _instructions.SetActive(false);
                yield return new WaitForSeconds(_panelOpenAnimation.length);
            }

            _infoPanelAnimator.SetTrigger("Close");
            yield return new WaitForSeconds(_panelCloseAnimation.length);
            // Clearing this state lets a paused idle flash restart.
            IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
            if (!openAndClose)
                _spinButton.ResetState();
            // Deactivating the panel releases the info button's wait.
            gameObject.SetActive(false);
            // Restored after hiding so the next normal showing includes the instructions.
            _instructions.SetActive(true);
        }
    }
}
