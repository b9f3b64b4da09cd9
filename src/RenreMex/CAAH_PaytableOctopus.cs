using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH Paytable octopus.
	/// </summary>
	public class CAAH_PaytableOctopus : IGB_Button
	{
		[SerializeField]
		private Animator		_octopusAnimator;		/// <summary>Animator that will be played on click of octopus</summary>

		private string			_ocotopusAnimation = "PaytableOctopusWokenAnimation";

		private string			_ocotopusAnimationTriggerName = "StartAnimation";

		protected override void MouseReleased()
		{
			base.MouseReleased();

			// The trigger is skipped while layer 0 is already in the woken state, so repeated
			// clicks do not queue another run.
			if(!_octopusAnimator.GetCurrentAnimatorStateInfo(0).IsName(_ocotopusAnimation))
			{
				_octopusAnimator.SetTrigger(_ocotopusAnimationTriggerName);
			}
		}
	}
}
