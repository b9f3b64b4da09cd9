/*
 * Bet-decrease button that lowers the bet on release, and repeatedly while held, and stays active
 * only while the current bet is above the minimum. Bet updates, state changes and CheckActive all
 * go to the base button only when the bet can still go down. Pressing it while it is inactive
 * tells the player why, with a message box or a flashing message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_BetDownScript : IGB_Button
	{
		// Expose on Inspector

        [Header("Sound Effects")]
        [SerializeField] private AudioClip _betDownHeldDown;

		protected override void Awake()
		{
			base .Awake ();
			// Removing the handler before adding it keeps it registered once even if Awake runs
			// again; OnDestroy removes it from the static event.
			IG_BetManager .BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;

            _validStates = new List<GameState>() { GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL };
		}

		protected void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			// At or below the minimum the button is deactivated. Otherwise it is reactivated only
			// if it is inactive and the current state is one of _validStates (MAIN_GAME or
			// AUTOPLAY_PANEL).
			if (IG_BetManager.CurrentBet <= IG_BetManager.MinimumBet) {
				DeactivateButton ();
			} else if (!_isActive && CheckStates(IG_MainGame.GetCurrentState())) {
				ActivateButton ();
			}
		}

		protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt) {
			// Free spins always disable the button. At the minimum bet the base state handling is
			// skipped, so a state change cannot re-enable it.
			if (IG_MainGame.IsStateActive (GameState.FREE_SPIN)) {
				DeactivateButton ();
			} else if (IG_BetManager.CurrentBet > IG_BetManager.MinimumBet) {
				base .StateChanged (sender, evt);
			}
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();
			// Actions
			IG_BetManager.DecreaseBet();
		}

		protected override void CheckActive()
		{
			// At the minimum bet base.CheckActive is not called, so the button keeps whatever
			// state it already has.
			if (IG_BetManager.CurrentBet > IG_BetManager.MinimumBet) {
				base.CheckActive();
			}
		}

		protected override void InactiveMouseReleased() {
			base .InactiveMouseReleased ();
			if ((IG_MainGame.GetCurrentState () == GameState.MAIN_GAME
                || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL
                || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)) {
				// Free spins take priority, so the minimum-bet flash appears only when no free
				// spins remain.
				if (IG_FreeSpinManager.FreeSpins > 0) {
					IG_MessageBoxManager.NewPresetMessageBox ("FreeSpinsBetLines");
				} else if (IG_BetManager.CurrentBet <= IG_BetManager.MinimumBet) {
					IG_AlphaManager.SetNewAlphaMessage (AlphaMessageID.BETBAR_MIN_BET_LIMIT, "Minimum bet limit", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
				}
			}
		}

		// -- Protected Methods --

		protected override IEnumerator RepeatOnMouseHold(float WaitTime)
		{
			// First waits frame by frame for up to WaitTime seconds while the button is held and
			// active. It then calls MouseBeingHeldDown every _repeatHoldTime seconds until
			// MAXHOLDTIME passes or the hold ends. For example, WaitTime 0.5 and _repeatHoldTime
			// 0.1 give the first repeat after about 0.5 s and then about ten per second.
			float InitialTimer = 0.0f;
			while (InitialTimer < WaitTime && (MouseHeldDown && _isActive))
			{
				yield return new WaitForEndOfFrame();
				InitialTimer += Time.deltaTime;
			}

			float StartTime = Time.time;
			while (Time.time - StartTime < MAXHOLDTIME && (MouseHeldDown && _isActive))
			{
				MouseBeingHeldDown();
				yield return new WaitForSeconds(_repeatHoldTime);
			}
			// Clears the running flag once both loops have ended.
			_coroutineRunning = false;
		}

		// -- Private Methods --

		private void MouseBeingHeldDown()
        {
            // Each repeat lowers the bet before it updates the sprites. The resulting bet state is
            // then checked by HandleBetUpdated and CheckActive.
            IG_BetManager.DecreaseBet();
            // NOTE: This may have to be updated if the reference doesn't update fast enough.
            if (MouseHeldDown)
            {
                SpriteChangePressed();
            }
            else
            {
                SpriteChangeActive();
            }
            MouseUp = false;

            if (_canHoldDown)
            {
                if (!MouseHeldDown || !_isActive)
                {
                    MouseDown = false;
                    CheckActive();
                }
            }
            else
            {
                MouseDown = false;
            }
            // The held-down sound plays on every repeat, not only once per press.
            IGB_SoundManager.PlaySFX(_betDownHeldDown);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes from the static event so a destroyed button is no longer called.
            IG_BetManager.BetUpdated -= HandleBetUpdated;
        }
    }
}
