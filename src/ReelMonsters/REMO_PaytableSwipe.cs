/*
 * Plays a swipe sound after the base paytable swipe has handled the mouse release.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_PaytableSwipe : IGB_PaytableSwipe
	{
		#region Public Methods
		protected override void OnMouseUp ()
		{
			base.OnMouseUp ();

			IGB_SoundManager.PlaySFX ("RM_Main_Paytable_Swipe");
		}
		#endregion
	}
}
