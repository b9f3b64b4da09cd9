using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	// This button is a child of the exit panel.
	public class IGB_StayButton : IGB_Button {
		
		[SerializeField] private IGB_LeaveButton _leaveButton;
		
		/// <summary>
		/// Accesses the other outing button and activates both buttons.
		/// </summary>
		protected override void OnEnable ()
		{
			// Both choices are re-enabled each time the exit panel is shown, because the last
			// press deactivated them.
			ActivateButton();
			_leaveButton.ActivateButton();
		}
		
		/// <summary>
		/// After the button is pressed it calls the function to stay in the game.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			StayInGame();
			DeactivateButton();
			_leaveButton.DeactivateButton();
		}

		/// <summary>
		/// Deactivates the exit game state. Activates the main game state. Activates the AutoSpin . Then sets the exit panel inactive.
		/// </summary>
		protected virtual void StayInGame()
		{
			IG_MainGame.DeactivateState(GameState.EXIT_GAME);
			IG_MainGame.ActivateState(GameState.MAIN_GAME);
			
			if(IG_MainGame.IsStateActive(GameState.AUTOPLAY)) {
				// The autospin resumes only if AUTOPLAY is still active.
				IG_AutospinManager.ResumeAutospin(0);
			}
			
			// Hides the parent panel, which also hides the leave button beside this one.
			transform.parent.gameObject.SetActive(false);
		}
	}
}
