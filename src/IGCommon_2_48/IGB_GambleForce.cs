using UnityEngine;

namespace LordeLix.IGCommon_2_48
{	
	/// <summary>
	/// A test button that forces a gamble win or loss. It survives only in demo mode with testing
	/// mode on.
	/// </summary>
	public class IGB_GambleForce : IGB_Button {
		
		[SerializeField] protected bool _forceWinButton;	
		protected bool DeactivateUntilMultiplierSelected = false;
		protected bool MultiplierHasBeenSelected = false;
		
		protected override void Start ()
		{
			base.Start ();

			// Destroy takes effect at the end of the frame, so the subscription below still
			// happens, and OnDestroy removes it again.
			if(!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode) {
				Destroy(gameObject);
			}

			IG_GambleManager.GambleMutiplierSelected    -= HandleGambleMutiplierSelected;
			IG_GambleManager.GambleMutiplierSelected    += HandleGambleMutiplierSelected;
			
			// There are no other gamble multipliers so know that it has already been selected...
			if(IG_GambleManager.GambleSettings.Length > 1) {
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
		
		protected virtual void HandleGambleMutiplierSelected(object sender, IG_Event_GambleMultiplierSelectedEventArgs e)
		{
			// DeactivateUntilMultiplierSelected stays set, so the next state change or enable
			// turns the button off again until another selection is made.
			ActivateButton();
		}
		
		/// <summary>
		/// Cannot force a loss when it is 0, so don't display the win button until this selection is made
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
		/// If it should force a win, that is handled. Then pass on the winsToInduce variable to the spin package.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			// _forceWinButton decides whether this button forces a win or a loss.
			IG_GambleManager.RequestGambleSpin(true, _forceWinButton, null);
		}
		
		/// <summary>
		/// If the game is in the correct state but the button isn't active, you cannot gamble until it is
		/// </summary>
		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased ();
			if(DeactivateUntilMultiplierSelected && IG_MainGame.GetCurrentState() == GameState.GAMBLE) {
				DisplayMultiplierSelectMessage();			
			}
		}
		
		/// <summary>
		/// For the custom forcewin button. Displays the message inform to the user to pick a multiplier.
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
