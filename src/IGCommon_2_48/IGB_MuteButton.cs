using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_mute_button.
	/// Mutes and unmutes all sounds in the game.
	/// </summary>
	public class IGB_MuteButton : IGB_Button
	{
		#region Members

		[SerializeField] protected GameObject SoundOff;			///<The visual of the button in off state
		[SerializeField] protected GameObject SoundOn;			///<The visual of the button in on state

		#endregion

		#region Unity Methods

		/// <summary>
		/// On Enable
		/// </summary>
		protected override void OnEnable()
		{
			// Refreshes the visuals on enable, since Mute may have changed while this object was
			// disabled.
			base.OnEnable();
			UpdateMuteButton();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Toggle mute when button is released.
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased();
			// Toggles the game-wide mute flag; the visuals follow it.
			IG_MainGame.Mute = !IG_MainGame.Mute;
			UpdateMuteButton();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Updates the Mute button visuals.
		/// </summary>
		protected virtual void UpdateMuteButton()
		{
			// Either visual may be unassigned, so each one is null-checked.
			if(IG_MainGame.Mute)
			{
				if(SoundOff != null)
					SoundOff.SetActive(true);
				if(SoundOn != null)
					SoundOn.SetActive(false);

			}
			else
			{
				if(SoundOff != null)
					SoundOff.SetActive(false);
				if(SoundOn != null)
					SoundOn.SetActive(true);
			}
		}
		#endregion
	}
}
