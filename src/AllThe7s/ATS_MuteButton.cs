/*
 * Mute button whose press shows the pressed sprite and plays the press sound on its own
 * AudioSource instead of the base press handling.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
	public class ATS_MuteButton : IGB_MuteButton
	{
		[SerializeField]
		private AudioSource _audioSource;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void MousePressed()
		{
			SpriteChangePressed();
			_audioSource.clip = _soundPressed;
			_audioSource.Play();
		}
	}
}
