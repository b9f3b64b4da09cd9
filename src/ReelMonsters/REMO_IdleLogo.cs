/*
 * Mirrors the base idle responder's begin and end notifications onto the logo Animator's "Idle"
 * bool, setting it true on begin and false on end.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_IdleLogo : IGB_IdleAnimationResponder
	{
		#region Inspector Variables
		[SerializeField] private Animator _logoAnimator = null;
		#endregion

		#region Protected Methods
		protected override void IdleAnimationBegin()
		{
			base.IdleAnimationBegin();

			_logoAnimator.SetBool("Idle", true);
		}

		protected override void IdleAnimationEnd()
		{
			base.IdleAnimationEnd();

			_logoAnimator.SetBool("Idle", false);
		}
		#endregion
	}
}
