/*
 * After the base release handling, moves the sound mixer to the menu snapshot while the autoplay
 * panel state is active, and to the main snapshot otherwise.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_AutospinPanelButton : IGB_AutospinPanelButton
	{
		[SerializeField]
		private AudioMixerSnapshot _menuSnapshot;
		[SerializeField]
		private AudioMixerSnapshot _mainSnapshot;

		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY_PANEL))
			{
				IGB_SoundManager.instance.TransitionSnapshot (_menuSnapshot);
			}
			else
			{
				IGB_SoundManager.instance.TransitionSnapshot (_mainSnapshot);
			}

		}
	}
}
