using UnityEngine;
using System;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Button that toggles gamble on and off when pressed.
	/// </summary>
	public class IGB_TriggerGambleButton : IGB_Button
	{
		#region Members

		/// <summary>
		/// Only one instance is tracked; the last one to run Awake wins. The static
		/// UpdateTriggerGambleButton goes through it.
		/// </summary>
		protected static			IGB_TriggerGambleButton 	_instance	= null;									///< instance of this object

		[SerializeField] protected 	IGB_GambleButton 			_gambleButton;												///< the button that allows us to set up what gamble is going to happen

		protected 					TextMesh 					_activeTriggerGambleText;										///< handle to the text in the active state
		protected 					TextMesh 					_inactiveTriggerGambleText;									///< handle to the text in the inactive state
		protected 					TextMesh 					_pressedTriggerGambleText;									///< handle to the text in the pressed state
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			_instance = this;

			// Defaults are filled in only when the base left an empty list. A null list is left as
			// it is.
			if (_validStates != null && _validStates.Count == 0)
			{
				_validStates = new List<GameState>{GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL};
			}

			// Removing before adding keeps a repeated Awake from subscribing twice. OnDestroy
			// removes the handler.
			IG_ReelManager.RequestStartSpin -= HandleStartSpin;
			IG_ReelManager.RequestStartSpin += HandleStartSpin;

			if (_spriteActive != null)
			{
				// Each state sprite must have the TextMesh on its first child. GetChild(0) throws
				// if the sprite has no children.
				_activeTriggerGambleText = _spriteActive.transform.GetChild(0).GetComponent<TextMesh>();
			}

			if (_spriteInactive != null)
			{
				_inactiveTriggerGambleText = _spriteInactive.transform.GetChild(0).GetComponent<TextMesh>();
			}

			if (_spritePressed != null)
			{
				_pressedTriggerGambleText = _spritePressed.transform.GetChild(0).GetComponent<TextMesh>();
			}
		}

		/// <summary>
		/// Raises the initialization has finished event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="evt">Evt.</param>
		protected override void HandleInitializationHasFinished(object sender, EventArgs evt)
		{
			base.HandleInitializationHasFinished (sender, evt);

			// Configuration mismatches are only logged; the button keeps working.
			if (IG_GambleManager.HasGamble && IG_GambleManager.GambleTrigger != (int)GambleTrigger.TRIGGER_GAMBLE)
			{
				Debug.LogError("Gamble Trigger does not exist in YAML but you have a Trigger Gamble set up in scene. Expect weird behaviour.");
			}
			else if (!IG_GambleManager.HasGamble)
			{
				Debug.LogError("You have a Gamble button in your scene, but according to YAML there is no gamble in this game.");
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased ();
			// GambleEnabled is treated as an int flag: 1 is on, and any other value switches to
			// on.
			if (IG_GambleManager.GambleEnabled == 1)
			{
				IG_GambleManager.GambleEnabled = 0;
				IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {"Gamble none"});
			}
			else
			{
				IG_GambleManager.GambleEnabled = 1;
				IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {"Gamble all"});
			}

			// In demo mode the manager is told, since there is no server to record the change.
			if (IG_MainGame.DemoMode)
			{
				IG_GambleManager.DemoGambleEnabledChanged();
			}
			UpdateButtonText();
		}

		/// <summary>
		/// Updates the trigger gamble button.
		/// </summary>
		public static void UpdateTriggerGambleButton()
		{
			// Does nothing when no instance exists or no gamble button is assigned.
			if (_instance != null && _instance._gambleButton != null)
			{
				_instance._gambleButton.DeactivateTriggerButton();
				_instance.UpdateButtonText();
			}
		}

		/// <summary>
		/// Updates the button text depending on whether gamble is on or off (shows it next to trigger gamble label).
		/// </summary>
		protected virtual void UpdateButtonText()
		{
			string displayText = "Gamble\n" + ((IG_GambleManager.GambleEnabled == 1) ? "ON" : "OFF");

			if (_activeTriggerGambleText != null)
			{
				_activeTriggerGambleText.text = displayText;
			}

			if (_inactiveTriggerGambleText != null)
			{
				_inactiveTriggerGambleText.text = displayText;
			}

			if (_pressedTriggerGambleText != null)
			{
				_pressedTriggerGambleText.text = displayText;
			}
		}

		/// <summary>
		/// Handles the start spin and deactivates the button.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleStartSpin (object sender, IG_Event_ReelStartSpinArgs e)
		{
			if (_instance._gambleButton != null)
			{
				_gambleButton.DeactivateTriggerButton();
			}
		}

		/// <summary>
		/// Inactives the mouse released.
		/// </summary>
		protected override void InactiveMouseReleased ()
		{
			base.InactiveMouseReleased ();
			// Explains why the button is unavailable during free spins that still have spins left.
			if (IG_MainGame.GetCurrentState() == GameState.FREE_SPIN && IG_FreeSpinManager.FreeSpins > 0)
			{
				IG_MessageBoxManager.NewPresetMessageBox("FreeSpinsGambleThresholdButton");
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy ()
		{
			base.OnDestroy();
			IG_ReelManager.RequestStartSpin -= HandleStartSpin;
		}
		#endregion
	}
}
