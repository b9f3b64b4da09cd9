/*
 * Testing button whose release forces a big win at the Inspector-chosen stage through
 * BigWinListener, passing the fixed value 1337 and null.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ForceWin : IGB_Button
	{
		[SerializeField]
		private BigWinStage _bigWinStage;
		[SerializeField]
		private Animator _winAnimation;
		[SerializeField]
		private string _winAnimationName;

		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			BigWinListener.ForceBigWin (_bigWinStage, 1337, null);
		}
	}
}
