/*
 * After the base quick deposit button handles a release, transitions the audio mixer to the menu
 * snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_QuickDepostButton : IGB_QuickDepositButton
	{
		#region Inspector Variables
		[SerializeField] private AudioMixerSnapshot _menuSnapshot = null;
		#endregion

		#region Protected Methods
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			
			IGB_SoundManager.instance.TransitionSnapshot(_menuSnapshot);
		}
		#endregion
	}
}
