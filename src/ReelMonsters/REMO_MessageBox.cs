/*
 * After the base class deactivates the message box, plays a button sound and transitions the audio
 * mixer back to the main snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_MessageBox : IGB_MessageBox
	{
		#region Inspector Variables
		[SerializeField] private AudioMixerSnapshot _mainSnapshot = null;
		#endregion

		#region Public Methods
		protected override void DeactivateMessageBox ()
		{
			base.DeactivateMessageBox ();

			IGB_SoundManager.PlaySFX ("RM_Main_Button_2");
			IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
		}
		#endregion
	}
}
