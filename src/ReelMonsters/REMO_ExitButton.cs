/*
 * Opening the exit panel also moves the sound mixer to the menu snapshot, after the base behaviour
 * runs.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ExitButton : IGB_ExitButton
	{
		[SerializeField]
		private AudioMixerSnapshot _menuSnapshot;

		protected override void OpenExitPanel ()
		{
			base.OpenExitPanel ();
			IGB_SoundManager.instance.TransitionSnapshot (_menuSnapshot);
		}
	}
}
