using UnityEngine;
using System;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Attach this to a child of IG_BetManager to create a button that increases the bet.
	/// </summary>
	public class IGB_BetUpButton : IGB_Button {
		
		protected bool CanIncreaseBet = false;

		/// <summary>
		/// AFTER base.Awake(), add in functions to be called on current state changed, and set the valid states
		/// </summary>
		protected override void Awake ()
		{
			// base.Awake() contains all the functionallity from IG_Button, e.g. calling ActivateButton and subscribing to update state on an event
			base.Awake();
			
			// Each handler is removed before it is added, so the static events never hold it twice
			// and no update runs twice.
			IG_BetManager.BetUpdated                -= HandleBetUpdated;
			IG_BetManager.BetUpdated                += HandleBetUpdated;
			IG_LineManager.WinLinesUpdated 			-= HandleWinLinesUpdated;
			IG_LineManager.WinLinesUpdated 			+= HandleWinLinesUpdated;
			IG_MainGame.InitializationHasFinished   -= HandleInitializationHasFinished;
			IG_MainGame.InitializationHasFinished   += HandleInitializationHasFinished;
			
			// The behaviour for when the game state changes to an invalid state for this button is in IG_Button.cs StateChanged() function
			_validStates            = new List<GameState>(){ GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL };
			
		}

		/// <summary>
		/// Subscribing to the Credit Updated event in a function allows this behaviour to only be called once references exist
		/// </summary>
		protected override void HandleInitializationHasFinished(object sender, EventArgs e)
		{
			base.HandleInitializationHasFinished(sender, e);
			
			IG_SlotNetworker.CreditUpdated      -= HandleCreditUpdated;
			IG_SlotNetworker.CreditUpdated      += HandleCreditUpdated;
		}
		
		/// <summary>
		/// If the player's credit is larger than or equal to the next bet level, the button is fully active and visible.
		/// If the player's credit is less then the next bet level, the button is both faded out and inactive.
		/// </summary>
		protected virtual void HandleCreditUpdated(object sender, IG_Event_CreditUpdated e)
		{
			CanIncreaseBet           = IG_BetManager.CheckNextBet();

			UpdateButtonBehavior();
		}
		
		/// <summary>
		/// This is called when the bet updated event is fired from the IG_BetManager.
		/// If the player can increase their bet, the button will be fully active and visible.
		/// If the player can't increase their bet, the button will be inactive and faded out.
		/// </summary>
		protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			CanIncreaseBet = IG_BetManager.CheckNextBet();
			UpdateButtonBehavior();
		}
		
		/// <summary>
		/// In theory the bet updated event would happen everytime lines are updated, however this function is here
		/// to allow for potential navigation issues when switching between different scenes e.g. Small and Big winline indicator
		/// </summary>
		protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
		{
			if(evt.DisplayAllLines)
			{
				CanIncreaseBet = IG_BetManager.CheckNextBet();
				UpdateButtonBehavior();
			}
			
		}
		
		/// <summary>
		/// Fade out and/or deactivate the button depending on if the user can actually afford to increase their bet.
		/// </summary>
		protected virtual void UpdateButtonBehavior()
		{	
			// The maximum check comes first: at the maximum bet the button stays inactive whatever
			// the credit, and the fade branches below are never reached.
			if(IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
				DeactivateButton();//case maximum
			} else {
				// The button is reactivated only in a valid state, so a credit or bet update in
				// any other state cannot bring it back.
				if(!_isActive && CheckStates(IG_MainGame.GetCurrentState())) {
					ActivateButton();//case default...
				}
				
				// Too little credit only fades the button. It stays active, so a release still
				// reaches MouseReleased, which shows the not-enough-credit message.
				if (!CanIncreaseBet) {
					FadeOutButton();//but not enough credit
				} else if (CheckStates(IG_MainGame.GetCurrentState())) {
					FadeInButton();//all ok and we are in correct state
				}	
			}

		}
		
		/// <summary>
		/// Checks whether the state is valid for this button, and if so sets it to active
		/// </summary>
		protected override void CheckActive()
		{
			if (IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
				DeactivateButton();//case maximum
			} else if (IG_BetManager.CheckNextBet()) {
				base.CheckActive ();//case default...
			} else {
				DeactivateButton();
			}
			
		}
		
		/// <summary>
		/// Don't do anything if the player can't increase their bet, otherwise use default button behaviour
		/// </summary>
		protected override void MousePressed()
		{
			// A faded button gets no press, hold or exit feedback. Only the release is handled, so
			// the credit message can still be shown.
			if(CanIncreaseBet) {
				base.MousePressed ();
			}
		}
		
		/// <summary>
		/// Don't do anything if the player can't increase their bet, otherwise use default button behaviour
		/// </summary>
		protected override void MouseExit()
		{
			if(CanIncreaseBet) {
				base.MouseExit ();
			}
		}
		
		/// <summary>
		/// Don't do anything if the player can't increase their bet, otherwise use default button behaviour
		/// </summary>
		protected override void MouseHeld()
		{
			if(CanIncreaseBet) {
				base.MouseHeld();
			}
		}
		
		/// <summary>
		/// The state needs to be valid, and the player needs to be able to afford the next bet, before the button goes into normal use.
		/// If the button goes into normal use.
		/// </summary>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			// Checked before the base rules, so the button stays off whenever FREE_SPIN is active,
			// whatever the current state is.
			if(IG_MainGame.IsStateActive(GameState.FREE_SPIN)) {
				DeactivateButton();//case Free spin...
			} else if(CanIncreaseBet){
				base.StateChanged(sender, evt);
				// base.StateChanged may reactivate the button, so the maximum check runs after it
				// and turns the button off again.
				if(IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
					DeactivateButton();//if now at maximum ...
				}
			} else {
				DeactivateButton();
			}
		}
		
		/// <summary>
		/// Performs the default behaviour, then increases the bet
		/// </summary>
		protected override void MouseReleased ()
		{
			if(!CanIncreaseBet) {
				// The mouse flags are cleared here because base.MouseReleased is skipped on this
				// path.
				MouseDown = false;
				MouseUp = false;
				IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessage");
				
				
				// FindObjectOfType returns null when the scene has no quick deposit button, so the
				// highlight call is made only when one exists.
				if((IGB_QuickDepositButton) FindObjectOfType(typeof(IGB_QuickDepositButton)) != null)
				{
					IGB_QuickDepositButton.CheckHighlight();
				}

			} else {
				base.MouseReleased();	
				IG_BetManager.IncreaseBet();
			}
		}
		
		/// <summary>
		/// Give a different message based on why the button is invalid.
		/// </summary>
		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased();
			
			if(IG_MainGame.GetCurrentState() == GameState.MAIN_GAME 
			  || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL
			  || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
			{
				// Messages take precedence in this order: free spins, then maximum bet, then
				// credit.
				if(IG_FreeSpinManager.FreeSpins > 0) {
					IG_MessageBoxManager.NewPresetMessageBox("FreeSpinsBetLines");
				} else if (IG_BetManager.CurrentBet >= IG_BetManager.MaximumBet) {
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.BETBAR_MAX_BET_LIMIT, "Maximum bet limit", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2f);
				} else if (CanIncreaseBet == false) {
					IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessage");
				}
			}
		}
		
		/// <summary>
		/// Unsubscribe from events
		/// </summary>
		protected override void OnDestroy()
		{	
			base.OnDestroy();
			IG_BetManager.BetUpdated    -= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
			IG_SlotNetworker.CreditUpdated  -= HandleCreditUpdated;
			IG_MainGame.InitializationHasFinished   -= HandleInitializationHasFinished ;
		}
	}
}
