/*
 * Bet-increase button that raises the bet on release and while held, but only when CanIncreaseBet
 * says the next bet step is allowed. Credit, bet and win-line updates each refresh CanIncreaseBet
 * from IG_BetManager.CheckNextBet and then run UpdateButtonBehavior. UpdateButtonBehavior
 * deactivates the button at the maximum bet and fades it out when the next step is not possible.
 * The credit subscription is added only after game initialization finishes, and all four
 * subscriptions are removed in OnDestroy. A press made while the bet cannot rise shows a
 * not-enough-credit message and may highlight the quick-deposit button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex 
{
	public class CAAH_BetUpButton : IGB_Button 
	{
		/// <summary>
		/// Cached result of IG_BetManager.CheckNextBet, read by the press, exit, hold, release and
		/// state handlers. It changes only when one of the event handlers runs.
		/// </summary>
		protected bool CanIncreaseBet;
        
		// Custom
		// Expose on Inspector
		[Header("Sound Effects")]
		[SerializeField] private AudioClip _betUpHeldDown;


		protected override void Awake () 
		{
			base.Awake ();
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
			IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
			// The button can be activated only in MAIN_GAME and AUTOPLAY_PANEL.
			this._validStates = new List<GameState> () {
				GameState.MAIN_GAME,
				GameState.AUTOPLAY_PANEL
			};
		}

		protected override void HandleInitializationHasFinished (object sender, System.EventArgs e)
		{
			base.HandleInitializationHasFinished (sender, e);
			// CreditUpdated is subscribed only once initialization has finished, so credit changes
			// before then do not refresh CanIncreaseBet.
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
			IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
		}
		
		protected virtual void HandleCreditUpdated (object sender, IG_Event_CreditUpdated e)
		{
			CanIncreaseBet = IG_BetManager.CheckNextBet();
			UpdateButtonBehavior ();
		}

		protected virtual void HandleBetUpdated (object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			CanIncreaseBet = IG_BetManager.CheckNextBet();
			UpdateButtonBehavior ();
		}

		protected virtual void HandleWinLinesUpdated (object sender, IG_Event_WinLinesUpdatedEventArgs evt)
		{
			// Win-line updates refresh the button only when every line is shown.
			if (evt.DisplayAllLines) {
				CanIncreaseBet = IG_BetManager.CheckNextBet();
				UpdateButtonBehavior ();
			}
		}

		protected virtual void UpdateButtonBehavior ()
		{
			// At the maximum bet the button is deactivated whatever the credit is. Below the
			// maximum it is activated if the state allows, then faded out when the next step is
			// not possible, or faded in when it is and the state allows.
			if (IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
				DeactivateButton ();
			} else {
				if (!_isActive && CheckStates (IG_MainGame.GetCurrentState ()))
					ActivateButton ();
				if (!CanIncreaseBet) {
					FadeOutButton ();
				} else if (CheckStates (IG_MainGame.GetCurrentState ())) {
					FadeInButton ();
				}
			}
		}

		protected override void CheckActive()
		{
			// Both conditions must hold: below the maximum and the next bet possible. Otherwise
			// the button is deactivated rather than left as it is.
			if (IG_BetManager.CurrentBet < IG_BetManager.MaximumBet && IG_BetManager.CheckNextBet()) {
				base.CheckActive();
			} else {
				DeactivateButton();
			}
		}

		protected override void MousePressed()
		{
			// When the bet cannot rise, press, exit and hold are ignored, so the base visual press
			// handling does not run.
			if (CanIncreaseBet) {
				base.MousePressed();
			}
		}
		
		protected override void MouseExit()
		{
			if (CanIncreaseBet) {
				base.MouseExit();
			}
		}

		protected override void MouseHeld()
		{
			if (CanIncreaseBet) {
				base.MouseHeld();
			}
		}

		protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt) {
			// Free spins always disable the button. When the bet can rise, base handling runs, but
			// the maximum is checked again afterwards because the base may have reactivated the
			// button.
			if (IG_MainGame.IsStateActive (GameState.FREE_SPIN)) {
				DeactivateButton ();
			} else if (CanIncreaseBet) {
				base .StateChanged (sender, evt);
				
				if (IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
					DeactivateButton ();
				}
			} else {
				DeactivateButton ();
			}
		}

		protected override void MouseReleased()
		{
			// This branch does not call base.MouseReleased, so it clears the press flags itself.
			// The quick-deposit highlight is requested only when such a button exists in the
			// scene.
			if (!CanIncreaseBet) {
				MouseDown = false;
				MouseUp = false;
				IG_MessageBoxManager.NewPresetMessageBox ("NotEnoughCreditMessage");
				if (GameObject.FindObjectOfType<IGB_QuickDepositButton> () != null) {
					IGB_QuickDepositButton.CheckHighlight ();
				}
			} else {
				base .MouseReleased ();
				// Actions
				IG_BetManager.IncreaseBet ();
			}
		}

		protected override void InactiveMouseReleased()
		{
			base.InactiveMouseReleased ();
			if ((IG_MainGame.GetCurrentState () == GameState.MAIN_GAME
                || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL
                || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)) {
				// Message priority: free spins first, then the maximum-bet flash, then not enough
				// credit.
				if (IG_FreeSpinManager.FreeSpins > 0) {
					IG_MessageBoxManager.NewPresetMessageBox ("FreeSpinsBetLines");
				} else if (IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
					IG_AlphaManager.SetNewAlphaMessage (AlphaMessageID.BETBAR_MAX_BET_LIMIT, "Maximum bet limit", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
				} else if (!CanIncreaseBet) {
					IG_MessageBoxManager.NewPresetMessageBox ("NotEnoughCreditMessage");
				}
			}
		}

		// -- Protected Methods --

		protected override IEnumerator RepeatOnMouseHold(float WaitTime)
		{
			// Same two-phase hold loop as the bet-down button: an initial wait while held, then
			// repeats every _repeatHoldTime seconds up to MAXHOLDTIME.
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
			_coroutineRunning = false;
		}

		// -- Private Methods --
		private void MouseBeingHeldDown()
        {
            // Mirrors the unaffordable branch of MouseReleased, so a hold cannot raise the bet
            // past what CanIncreaseBet allows.
            if (!CanIncreaseBet)
            {
                MouseDown = false;
                MouseUp = false;
                IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessage");
                if (GameObject.FindObjectOfType<IGB_QuickDepositButton>() != null)
                {
                    IGB_QuickDepositButton.CheckHighlight();
                }
            }
            else
            {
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
                IGB_SoundManager.PlaySFX(_betUpHeldDown);
                // The bet is raised after the sound plays. The next repeat sees a new
                // CanIncreaseBet only if one of the update events has fired in between.
                IG_BetManager.IncreaseBet();
            }

		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
			// Removes every handler added in Awake and in HandleInitializationHasFinished from the
			// static events.
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated; 
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
        }
    }
}
