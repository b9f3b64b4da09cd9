/*
 * Leave button paired with a stay button. Enabling it activates both buttons. Releasing it resets
 * the press flags, loads the lobby, plays the release sound and deactivates both buttons.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_LeaveButton : IGB_LeaveButton
	{

		[SerializeField]
		private CAAH_StayButton _stayButtonOverride;
		protected override void OnEnable() {
			ActivateButton ();
			_stayButtonOverride.ActivateButton ();
		}


		protected override void MouseReleased()
		{
			if (MouseHeldDown)
			{
				SpriteChangePressed();
			}
			else
			{
				SpriteChangeActive();
			}
			MouseUp = false;
			
			if (_canHoldDown)
			{
				if (!MouseHeldDown || !_isActive)
				{
					MouseDown = false;
					CheckActive();
				}
			}
			else
			{
				MouseDown = false;
			}
            // The lobby load is requested before the buttons are deactivated and the sound is
            // played.
            IG_MainGame.LoadLobby();
            DeactivateButton();
			IGB_SoundManager.PlaySFX(_soundReleased);
            DeactivateButton();
            _stayButtonOverride.DeactivateButton();
		}
	}
}
