using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	// This button is children of the exit panel.
	public class IGB_LeaveButton : IGB_Button {
		
		[SerializeField] private IGB_StayButton _stayButton;
		
		/// <summary>
		/// Accesses and activates both of the buttons..
		/// </summary>
		protected override void OnEnable ()
		{
			// Each time the exit panel is shown, both choices are re-enabled, because the last
			// press deactivated them.
			ActivateButton();
			_stayButton.ActivateButton();
		}
		
		/// <summary>
		/// After the button is pressed, load the lobby scene and deactivate the button and the stay button.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			IG_MainGame.LoadLobby();
			DeactivateButton();
			_stayButton.DeactivateButton();
		}

	}
}
