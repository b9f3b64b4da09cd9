using UnityEngine;
using System.Collections.Generic;
using System;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Handles opening and closing of the gamble menu - if Trigger Gamble is configured, DO NOT USE IT!
	/// </summary>
	public class IGB_OpenCloseGambleMenu : IGB_Button {
		
		[SerializeField] protected GameObject _gambleMenu;
		
		protected bool _gambleMenuOpen = false;
		
		/// <summary>
		/// Call up to the base then perform the custom logic
		/// </summary>
		protected override void Awake ()
		{
			base.Awake();
			_validStates = new List<GameState>(){ GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL };
		}
		
		protected override void HandleInitializationHasFinished (object sender, EventArgs evt)
		{
			base.HandleInitializationHasFinished (sender, evt);
			// Mismatched configuration is only logged, and the button keeps working.
			if(IG_GambleManager.HasGamble && IG_GambleManager.GambleTrigger != GambleTriggerType.NONE) {
				Debug.LogError("Trigger Gamble is configured in YAML but you are using an Auto Gamble scene setup. Expect weird behaviour.");
			} else if (!IG_GambleManager.HasGamble) {
				Debug.LogError("You have a Gamble button in your scene, but according to YAML there is no gamble in this game.");
			}
		}
		
		/// <summary>
		/// On release toggle whether the gamble menu is open or closed
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			if(_gambleMenuOpen) {
				CloseGamble();
			} else {
				OpenGamble();
			}
		}
		
		/// <summary>
		/// If you are in the correct state, but free spins mean the button shouldn't appear,
		/// need to deactivate the button
		/// </summary>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			// While free spins remain, the button stays off whatever the state.
			if(IG_FreeSpinManager.FreeSpins == 0) {
				base.StateChanged (sender, evt);
			} else {
				DeactivateButton();
			}
			
			// Leaving MAIN_GAME always calls CloseGamble, even if the menu was not open, so
			// CloseGamblePanel runs on every such change.
			if(evt.CurrentState != GameState.MAIN_GAME) {
				CloseGamble();
			}
		}

		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased();

			if(IG_MainGame.GetCurrentState() == GameState.FREE_SPIN 
			   	&& IG_FreeSpinManager.FreeSpins > 0)
			{
				IG_MessageBoxManager.NewPresetMessageBox("FreeSpinsGambleThresholdButton");
			}	
		}
		
		/// <summary>
		/// Update the thresholds available (so that if the player has won enough since, the threshold will now be available) before you gamble.
		/// </summary>
		public virtual void OpenGamble()
		{
			// Thresholds are refreshed before the menu is shown, so thresholds reached by recent
			// wins appear.
			IGB_Gamble.UpdateGambleThresholds();
			_gambleMenu.SetActive(true);
			_gambleMenuOpen = true;
			IG_GambleManager.OpenGamblePanel();
		}
		
		/// <summary>
		/// Self explanatory...
		/// </summary>
		public virtual void CloseGamble()
		{
			_gambleMenu.SetActive(false);
			_gambleMenuOpen = false;
			IG_GambleManager.CloseGamblePanel();
		}
	}
}
