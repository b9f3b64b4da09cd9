using UnityEngine;
using System;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// This is the gamble button that opens a gamble game
	/// </summary>
	public class IGB_GambleButton : IGB_Button
	{

		# region trigger button behaviour

		// Text for buttons if they have text...
		protected TextMesh _activeGambleButtonText;
		protected TextMesh _pressedGambleButtonText;
		protected TextMesh _inactiveGambleButtonText;

		/// <summary>
		/// Only one instance is kept, and the last one to run Awake wins. ActivateTriggerButton
		/// needs it to be set.
		/// </summary>
		protected static IGB_GambleButton _instance = null;

		/// <summary>
		/// Handles requests for triiger gambles.
		/// </summary>
		public static IGB_TriggerRequestHandler _requestHandler = new IGB_TriggerRequestHandler();

		/// <summary>
		/// Is the Trigger Button currently active?
		/// </summary>
		protected static bool _isGambleButtonActive = false;
				
		protected override void Awake()
		{
			base.Awake();
			
			_instance = this;
			
			// Each state sprite must have a first child, and that child's TextMesh shows the
			// stake. A missing TextMesh just leaves that sprite's text unchanged.
			if(_spriteActive != null) {
				_activeGambleButtonText = _spriteActive.transform.GetChild(0).GetComponent<TextMesh>();
			}
			if(_spritePressed != null) {
				_pressedGambleButtonText = _spritePressed.transform.GetChild(0).GetComponent<TextMesh>();
			}
			if(_spriteInactive != null) {
				_inactiveGambleButtonText = _spriteInactive.transform.GetChild(0).GetComponent<TextMesh>();
			}
		}
		
		/// <summary>
		/// Update the text on the button
		/// </summary>
		protected virtual void UpdateGambleButtonText(int stake)
		{
			// The formatted stake goes on a second line under "Gamble".
			String gambleButtonText = "Gamble\n" + IG_CreditManager.FormatCurrency(stake, false);
			
			if(_activeGambleButtonText != null) {
				_activeGambleButtonText.text = gambleButtonText;
			}
			if(_pressedGambleButtonText != null) {
				_pressedGambleButtonText.text = gambleButtonText;
			}
			if(_inactiveGambleButtonText != null) {
				_inactiveGambleButtonText.text = gambleButtonText;
			}
		}
		
		/// <summary>
		/// Activate the trigger button for the given stake
		/// </summary>
		public static void ActivateTriggerButton(int stake)
		{				
			// Works while the button is hidden, because the static reference still reaches the
			// inactive instance.
			_instance.ActivateTheTriggerButton(stake);
		}


		
		/// <summary>
		/// Show the trigger button and update its text with the given stake
		/// </summary>
		protected virtual void ActivateTheTriggerButton(int stake)
		{				
			_isGambleButtonActive = true;
			gameObject.SetActive(true);
			
			UpdateGambleButtonText(stake);
		}
		
		/// <summary>
		/// Hide the trigger button
		/// </summary>
		public virtual void DeactivateTriggerButton()
		{
			_isGambleButtonActive = false;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Is the Gamble Button active?
		/// </summary>
		/// <returns><c>true</c>, if gamble button is active, <c>false</c> otherwise.</returns>
		public static bool IsGambleButtonActive()
		{
			// The flag is static, so it reflects the last activate or deactivate call across all
			// instances.
			return _isGambleButtonActive;
		}

		# endregion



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
		/// Go to the Gamble after the button is released
		/// </summary>
		protected override void MouseReleased()
		{

			base.MouseReleased();
			
			if(IG_AutospinManager.AutospinActive) {
				IG_AutospinManager.PauseAutospin();
			}

			_requestHandler.RequestTriggerGamble();

			// The button hides after one request, so the same stake cannot be requested twice.
			DeactivateTriggerButton();
		}
		
		/// <summary>
		/// Deactivate the button if a free spin trigger gamble is won on the current spin. This effectively 
		/// means that the trigger gamble should be one or the other - i.e. either available on WIN your game, 
		/// or available during FREE SPINS - not during both at the same time.
		/// </summary>
		protected override void StateChanged (object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			// If the last spin reported free spins but none are counted, the button hides. If the
			// last spin reported none but free spins remain, it stays usable. Otherwise the base
			// rules apply.
			if(IG_LastSpinDetails.freeSpins > 0 && IG_FreeSpinManager.FreeSpins == 0) {
				DeactivateTriggerButton();
			} else if(IG_LastSpinDetails.freeSpins == 0 && IG_FreeSpinManager.FreeSpins > 0) {
				// The button is re-enabled by hand here, which bypasses _validStates, so it stays
				// pressable while free spins remain.
				ResetButtonPhase();
				_isActive = true;
				if(_collider != null) {
					_collider.enabled = true;
				}
			} else {
				base.StateChanged (sender, evt);
			}
		}



	}
}
