/*
 * Plays the win clip when this object is enabled, ducking other audio for jackpots. A click stops
 * the clip only for non-jackpot wins, then dismisses the win animation through BigWinListener.
 */
#pragma warning disable 1591
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class DismissBigWin : MonoBehaviour
	{
		[SerializeField]
		protected bool _isJackpot;
		[SerializeField]
		protected AudioClip _clip;

		protected virtual void OnEnable()
		{
			if(_isJackpot)
			{
				IGB_SoundManager.DuckAndPlaySFX (_clip);
			}
			else
			{
				IGB_SoundManager.PlaySFX(_clip);
			}
		}

		protected virtual void OnMouseDown()
		{
			if(!_isJackpot)
			{
				IGB_SoundManager.StopSFX(_clip);
			}

			BigWinListener.instance.DismissWinAnimation ();
		}
	}
}
#pragma warning restore
