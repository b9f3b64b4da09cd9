/*
 * Runs the idle attract cycle on the gamble screen. Each resume restarts a coroutine that waits an
 * initial delay and then, in a loop, lights one gamble button, glows its cards, forces its pressed
 * animation and shows its preview amount, before moving to the next button. A press on any gamble
 * button, or the start of a collect, stops the cycle and clears every highlight, glow and idle
 * effect. PauseFlashing stops the cycle and restarts it once the mini-game spinning state ends;
 * the info button uses this while its panel is open.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using System.Collections;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleIdleButtons : MonoBehaviour
    {
        [SerializeField]
        private PSFB_GambleButton[] _gambleButtons;
        [SerializeField]
        private PSFB_GambleCard[] _cards;

        /// <summary>
        /// Index of the button lit next. Resume resets it to 0, and it wraps around the button
        /// count.
        /// </summary>
        private int _buttonPosition;

        [SerializeField]
        protected float _initalDelay = 2f;
        [SerializeField]
        private float _flashDelay = 0.2f;
        [SerializeField]
        private float _waitDelay = 0.2f;

        /// <summary>
        /// The loop runs while this is true. Nothing in this class changes it, so the cycle ends
        /// only when the coroutine is stopped.
        /// </summary>
        [SerializeField]
        private bool _isIdle = true;

        /// <summary>
        /// Handle of the running flash coroutine, or null when not flashing. StopFlashing and
        /// PauseFlashing check it before acting.
        /// </summary>
        private IEnumerator _flashing;

        [SerializeField]
        private AudioClip _idleButtonPress;

        private void Awake()
        {
            PSFB_Gamble.OnResume -= Resume;
            PSFB_Gamble.OnResume += Resume;
        }

        private void Resume()
        {
            _buttonPosition = 0;
            StartFlashing();

            // Remove-then-add keeps exactly one subscription across repeated resumes. StopFlashing
            // stays subscribed after it runs and does nothing while _flashing is null.
            PSFB_GambleButton.OnButtonPressed -= StopFlashing;
            PSFB_GambleButton.OnButtonPressed += StopFlashing;
            PSFB_Gamble.OnGambleCollectBegin -= StopFlashing;
            PSFB_Gamble.OnGambleCollectBegin += StopFlashing;
        }

        private IEnumerator Flashing()
        {
            // The two waits add up to _initalDelay, with cards cleared after the first part.
            // Example: 2 s gives 0.2 s, a reset, then 1.8 s.
            float smallDelay = 0.2f;
            yield return new WaitForSeconds(smallDelay);
            ResetAllCards();
            yield return new WaitForSeconds(_initalDelay - smallDelay);
            while (_isIdle)
            {
                if (_idleButtonPress != null)
                IGB_SoundManager.PlaySFX(_idleButtonPress);

                for (int i = 0; i < _gambleButtons.Length; i++)
                {
                    _gambleButtons[i].OnGambleButtonsAreFlashing(true);
                }

                // Indexes _gambleButtons directly, so the array must have at least one entry.
                _gambleButtons[_buttonPosition].HighlightActive(true);
                _gambleButtons[_buttonPosition].GlowAllCards(true);
                _gambleButtons[_buttonPosition].ForceCardPressed();

                yield return new WaitForSeconds(_flashDelay);

                for (int i = 0; i < _gambleButtons.Length; i++)
                {
                    _gambleButtons[i].HighlightActive(false);
                }

                yield return new WaitForSeconds(_waitDelay);

                // Pre-increment, then wrap. Example with 3 buttons: 0, 1, 2, 0, 1 and so on.
                _buttonPosition = ++_buttonPosition % _gambleButtons.Length;
                ResetAllCards();
            }
        }

        private void ResetAllCards()
        {
            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].ToggleGlow(false);
            }
        }

        public void StartFlashing()
        {
            // Stops any earlier run first so two flash loops never run at once.
            if (_flashing != null)
                IG_MainGame.RemoteStopCoroutine(_flashing);

            _flashing = Flashing();
            IG_MainGame.RemoteStartCoroutine(_flashing);
        }

        public void StopFlashing()
        {
            if (_flashing != null)
            {
                // Nulling the handle marks the cycle as stopped, so a later PauseFlashing or
                // StopFlashing does nothing.
                IG_MainGame.RemoteStopCoroutine(_flashing);
                _flashing = null;
                for (int i = 0; i < _gambleButtons.Length; i++)
                {
                    _gambleButtons[i].HighlightActive(false);
                    _gambleButtons[i].GlowAllCards(false);
                    _gambleButtons[i].OnGambleButtonsAreFlashing(false);
                }
            }
        }

        public void PauseFlashing()
        {
            if (_flashing != null)
            {
                // Only pauses a cycle that is actually running. Otherwise no restart is scheduled.
                StopFlashing();
                IG_MainGame.RemoteStartCoroutine(WaitToRestartFlashing());
            }
        }

        private IEnumerator WaitToRestartFlashing()
        {
            // Waits for MINI_GAME_SPINNING to clear; the info panel deactivates it after its close
            // animation.
            yield return new WaitWhile(() => IG_MainGame.IsStateActive(GameState.MINI_GAME_SPINNING));
            StartFlashing();
        }

        private void OnDestroy()
        {
            PSFB_Gamble.OnResume -= Resume;
            PSFB_GambleButton.OnButtonPressed -= StopFlashing;
            PSFB_Gamble.OnGambleCollectBegin -= StopFlashing;
        }
    }
}
