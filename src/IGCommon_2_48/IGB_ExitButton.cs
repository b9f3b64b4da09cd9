using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Attach this to the action can pressed button. Exit out of the game after prompting them that they need to use the 'cash out' button
	/// </summary>
	public class IGB_ExitButton : IGB_Button {
		
		[SerializeField] protected GameObject _exitPanel;
		[SerializeField] protected string _defaultExitText = "Are you sure you want to leave?";
		[SerializeField] protected TextMesh ExitText;  
		protected bool _exitAfterFeature;

		/// <summary>
		/// Only one instance is kept, and the last one to run Awake wins. ShouldExitAfterFeature
		/// needs it to be set.
		/// </summary>
		protected static IGB_ExitButton _instance;
		
		/// <summary>
		/// Set the valid button states in addition to the common button initialization code
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();

			_validStates = new List<GameState>(){ GameState.FREE_SPIN, GameState.MAIN_GAME };
			
			_instance = this;
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();
			ExitButtonPressed();
		}
	

		/// <summary>
		/// Pressed at any time other than the Spinning_Reels state (if the pause autospin option is selected)
		/// </summary>
		protected virtual void ExitButtonPressed()
		{		
			// Under autoplay, the exit waits for the autospin to pause. HandleAutospinPause then
			// opens the panel either at once or after the feature.
			if(IG_MainGame.IsStateActive(GameState.AUTOPLAY)) {
				IG_AutospinManager.AutospinPause 	-= HandleAutospinPause;
				IG_AutospinManager.AutospinPause 	+= HandleAutospinPause;
				IG_AutospinManager.PauseAutospin();
	
				// The waiting message is shown only if the reels are still spinning when the
				// button is pressed.
				if(IG_MainGame.IsStateActive(GameState.SPINNING_REELS)) {
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10f);
				}
				// EXIT_GAME is activated at once on both waiting paths, before the panel opens.
				IG_MainGame.ActivateState(GameState.EXIT_GAME);
				
			} else if(IG_MainGame.IsStateActive(GameState.SPINNING_REELS)) {
				// Without autoplay, a running spin is allowed to finish, and the panel opens from
				// HandleStopSpinComplete.
				IG_ReelManager.StopSpinComplete     -= HandleStopSpinComplete;
				IG_ReelManager.StopSpinComplete     += HandleStopSpinComplete;
				IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10f);
				IG_MainGame.ActivateState(GameState.EXIT_GAME);
				
			} else {
				if(ExitText != null) {
					ExitText.text = _defaultExitText;
				}
				OpenExitPanel();
			}

		}

		/// <summary>
		/// Deals with when the player pauses the autospin to exit. After the spin has paused it will process the stage. In IGB_GameStageHandler it will compare whether the game is in a feature mode or not. If it's not in a different the game will change back very quickly. If it is a feature, the game will proceed in processing the game until it returns to the normal mode before closing.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="evt">Evt.</param>
		protected virtual void HandleAutospinPause(object sender, IG_Event_AutospinIsPaused evt)
		{
			// One-shot: the handler removes itself, so later pauses do not reopen the panel.
			IG_AutospinManager.AutospinPause    -= HandleAutospinPause;
			
			// Above stage 0 the panel waits for ChangeToMainGameComplete, and
			// ShouldExitAfterFeature reports true until then.
			if(IGB_GameStageHandler.CurrentStage > 0) {
				_exitAfterFeature = true;
				IGB_GameStageHandler.ChangeToMainGameComplete 	-= HandleChangeToMainGameComplete;
				IGB_GameStageHandler.ChangeToMainGameComplete 	+= HandleChangeToMainGameComplete;
			} else {
				OpenExitPanel();
			}
		}
		
		/// <summary>
		/// Using the normal spinning reels exit button rules. The spin is stopped and proceeds into the exit game state. If a feature is occurring, the game would proceed in processing the features until it returns back to the normal mode before closing.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
		{
			IG_ReelManager.StopSpinComplete     -= HandleStopSpinComplete;
			
			if(IGB_GameStageHandler.CurrentStage > 0) {
				_exitAfterFeature = true;
				IGB_GameStageHandler.ChangeToMainGameComplete 	-= HandleChangeToMainGameComplete;
				IGB_GameStageHandler.ChangeToMainGameComplete 	+= HandleChangeToMainGameComplete;
			} else {
				OpenExitPanel();
			}
		}
		
		/// <summary>
		/// Opens the exit panel after it has fnished its cycles in the game stage handler. 
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected virtual void HandleChangeToMainGameComplete(object sender, System.EventArgs e)
		{
			OpenExitPanel();
			// Also one-shot. The flag is cleared only after the panel has opened.
			IGB_GameStageHandler.ChangeToMainGameComplete   -= HandleChangeToMainGameComplete;
			_exitAfterFeature = false;
		}
		
		/// <summary>
		/// Opens the exit panel by pausing the autospin, changes the text of the panel, opens the exit panel, and sets it to the correct state.
		/// </summary>
		protected virtual void OpenExitPanel()
		{			
			IG_MainGame.ActivateState(GameState.EXIT_GAME);
			// If the autoplay is active, pause it.
			if(IG_MainGame.IsStateActive(GameState.AUTOPLAY)) {
				IG_AutospinManager.PauseAutospin();
			}
			
			if(ExitText != null) {
				ExitText.text = _defaultExitText;
			}
			
			_exitPanel.SetActive(true);
			
			if(IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
			{
				IGB_AutospinPanel.instance.ClosePanel(true);
			}
		}
		
		public static bool ShouldExitAfterFeature()
		{
			// Needs an IGB_ExitButton to have run Awake; until then _instance is null.
			return _instance._exitAfterFeature;
		}
		
		/// <summary>
		/// Unsubscribe from events on Destroy
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			IG_AutospinManager.AutospinPause    -= HandleAutospinPause;
			IG_ReelManager.StopSpinComplete     -= HandleStopSpinComplete;
			IGB_GameStageHandler.ChangeToMainGameComplete   -= HandleChangeToMainGameComplete;
		}
	}
}
