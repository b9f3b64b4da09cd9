/*
 * While the stay button is enabled, the audio mixer uses the menu snapshot; disabling it switches
 * back to the main snapshot. The base OnEnable runs before the switch.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_StayButton : IGB_StayButton
	{
		[SerializeField]
		private UnityEngine.Audio.AudioMixerSnapshot _menuSnapshot;

		[SerializeField]
		private UnityEngine.Audio.AudioMixerSnapshot _mainSnapshot;

		protected override void OnEnable()
		{
			base.OnEnable();
			IGB_SoundManager.instance.TransitionSnapshot(_menuSnapshot);
		}

		protected void OnDisable()
		{
			IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
		}
	}
}
