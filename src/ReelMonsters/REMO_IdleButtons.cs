/*
 * Plays an idle animation on a button when the idle timer starts and an end animation when it
 * stops. The start is skipped while the deposit highlight object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_IdleButtons : IGB_IdleAnimationResponder
	{
		[SerializeField]
		private Animator _idleAnim;
		[SerializeField]
		private string _idleAnimName;
		[SerializeField]
		private string _idleEndAnimName;
		[SerializeField]
		private GameObject _depositHighlight;

		private bool _CRM;

		protected override void IdleAnimationBegin ()
		{
			// _CRM is refreshed only when a highlight is assigned; without one it stays false, so
			// the idle animation plays.
			if (_depositHighlight != null)
			{
				if (_depositHighlight.activeSelf == true)
				{
					_CRM = true;
				}
				else
				{
					_CRM = false;
				}
			}

			if (_CRM == false)
			{
				base.IdleAnimationBegin ();
				if (_idleAnim != null && _idleAnimName != null)
				{
					_idleAnim.Play (_idleAnimName);
				}
			}
		}

		protected override void IdleAnimationEnd ()
		{
			base.IdleAnimationEnd ();
			if (_idleAnim != null && _idleEndAnimName != null)
			{
				_idleAnim.Play (_idleEndAnimName);
			}
		}
	}
}
