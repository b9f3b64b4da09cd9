using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.QuaroTra
{
	public class KAKA_PaytableChangePageSound : IGB_Paytable
	{
		[SerializeField]
		protected AudioClip _pageChangeSound;
		[SerializeField]
		protected AudioClip _music;

		/// <summary>
		/// Paytable music starts on every enable, but not while free spins remain.
		/// </summary>
		protected void OnEnable()
		{
			if (IG_FreeSpinManager.FreeSpins <= 0)
			{
				IGB_SoundManager.PlaySFX(_music);
			}
		}

		/// <summary>
		/// Each navigation override plays the page sound after the base page change.
		/// </summary>
		protected override void TheNextPage()
		{
			base.TheNextPage();
			PlaySFX();
		}

		private void PlaySFX()
		{
			IGB_SoundManager.PlaySFX(_pageChangeSound);
		}

		protected override void ThePreviousPage()
		{
			base.ThePreviousPage();
			PlaySFX();
		}

		protected override void GoToThePage(int page)
		{
			base.GoToThePage(page);
			PlaySFX();
		}

		/// <summary>
		/// This is a hacked in piece of code to kill the music in the paytable when it's closed.
		/// </summary>
		public void StopPaytableMusic()
		{
			IGB_SoundManager.KillSounds(_music);
		}
	}
}
