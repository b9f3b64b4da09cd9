using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48 
{
	/// <summary>
	/// Lowers the bet. Stays inactive at or below the minimum bet and during free spins.
	/// </summary>
	public class IGB_BetDownButton : IGB_Button 
	{
		protected override void Awake ()
		{
			base.Awake ();
			// Subscribed in Awake so bet changes are tracked from the start; OnDestroy removes it.
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
			_validStates = new List<GameState> () {
				GameState.MAIN_GAME,
				GameState.AUTOPLAY_PANEL
			};
		}

		// This function allows the button to turn itself
		// on when it is being updated
		protected void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			// Check if it is time to disable
			if (IG_BetManager.CurrentBet <= IG_BetManager.MinimumBet) {
				DeactivateButton();
			} else if (!_isActive && CheckStates (IG_MainGame.GetCurrentState ())) {
				// If not it may be time to enable
				ActivateButton ();
			}
		}

		/// <summary>
		/// Free spins always deactivate the button. At the minimum bet the base state handling is
		/// skipped, so the button stays inactive.
		/// </summary>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			if (IG_MainGame.IsStateActive (GameState.FREE_SPIN)) {
				DeactivateButton ();
			}
			else if (IG_BetManager.CurrentBet > IG_BetManager.MinimumBet) {
				base.StateChanged(sender, evt);
			}
		}

		// This function is called only when
		// ButtonPress function fires
		protected override void MouseReleased()
		{
			base.MouseReleased();
			IG_BetManager.DecreaseBet();
		}

		/// <summary>
		/// At the minimum bet the base activation check never runs.
		/// </summary>
		protected override void CheckActive ()
		{
			if (IG_BetManager.CurrentBet > IG_BetManager.MinimumBet) {
				base.CheckActive ();
			}
		}

		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased ();

			// This is a little hacky but is required because
			// a valid state is not active when the free spins start
			if (IG_MainGame.GetCurrentState () == GameState.MAIN_GAME || 
				IG_MainGame.GetCurrentState () == GameState.AUTOPLAY_PANEL || 
				IG_MainGame.GetCurrentState () == GameState.FREE_SPIN) {
				// The free-spins message takes precedence over the minimum-bet message.
				if (IG_FreeSpinManager.FreeSpins > 0) {
					IG_MessageBoxManager.NewPresetMessageBox ("FreeSpinsBetLines");
				} else if (IG_BetManager.CurrentBet <= IG_BetManager.MinimumBet) {
					IG_AlphaManager.SetNewAlphaMessage (AlphaMessageID.BETBAR_MIN_BET_LIMIT, "Minimum bet limit",
						AlphaAnimationType.ALPHA_FLASH,AlphaPriority.PRIORITY_MEDIUM, 2f);
				}
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			IG_BetManager.BetUpdated -= HandleBetUpdated;
		}
		
	}
}
