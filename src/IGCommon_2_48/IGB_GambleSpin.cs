using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Gamble spin button - Should be attached to a button that doesn't have any behaviour, but allows the play to spin to gamble
	/// </summary>
	public class IGB_GambleSpin : IGB_Button {
		
		protected bool DeactivateUntilMultiplierSelected = false;
		protected bool MultiplierHasBeenSelected = false;
		
		protected override void Start ()
		{
			base.Start ();
			
			IG_GambleManager.GambleMutiplierSelected    -= HandleGambleMutiplierSelected;
			IG_GambleManager.GambleMutiplierSelected    += HandleGambleMutiplierSelected;
			
			// There are no other gamble multipliers so know that it has already been selected...
			if(IG_GambleManager.GambleSettings.Length > 1) {
				// With more than one multiplier the button waits for a choice. With one or none it
				// is usable at once.
				DeactivateUntilMultiplierSelected = true;
				DeactivateButton();
			} else {
				DeactivateUntilMultiplierSelected = false;
				ActivateButton();
			}
		}
		
		protected override void OnEnable ()
		{
			// Without this check, enabling the object would reactivate the button before a
			// multiplier is chosen.
			if(!DeactivateUntilMultiplierSelected) {
				base.OnEnable();
			} else {
				DeactivateButton();
			}
		}
		
		private void HandleGambleMutiplierSelected(object sender, IG_Event_GambleMultiplierSelectedEventArgs e)
		{
			// DeactivateUntilMultiplierSelected stays set, so the next state change or enable
			// turns the button off again until another selection is made.
			ActivateButton();
		}
		
		/// <summary>
		/// The button is only valid the first time you enter gamble state, after that you can only use 
		/// the double or collect buttons
		/// </summary>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			if(!DeactivateUntilMultiplierSelected) {
				base.StateChanged (sender, evt);
			} else {
				DeactivateButton();
			}
			
			MultiplierHasBeenSelected = false;
		}
		
		/// <summary>
		/// Contact the IG_GambleManager to request the gamble spin via gamble networking
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			// The spin goes through IGB_Gamble, unlike IGB_GambleForce, which calls
			// IG_GambleManager directly.
			IGB_Gamble.RequestGambleSpin();
		}
		
		/// <summary>
		/// If the game is in the correct state but the button isn't active, you cannot gamble until it is
		/// </summary>
		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased ();
			// The message shows only in GAMBLE while a multiplier is awaited. Other inactive
			// presses stay silent.
			if(DeactivateUntilMultiplierSelected && IG_MainGame.GetCurrentState() == GameState.GAMBLE) {
				DisplayMultiplierSelectMessage();			
			}
		}
		
		/// <summary>
		/// If this button is inactive due to multiplier problems, display this message
		/// </summary>
		protected virtual void DisplayMultiplierSelectMessage()
		{
			IG_MessageBoxManager.NewMessageBox("Gamble Multiplier Message", "You must select a multiplier before you can Gamble.");
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			IG_GambleManager.GambleMutiplierSelected 	-= HandleGambleMutiplierSelected;
		}
		
	}
}
