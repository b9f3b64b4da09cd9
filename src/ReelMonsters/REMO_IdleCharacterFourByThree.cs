/*
 * Shows an idle character only on screens narrower than 3:2, and when the base idle responder
 * signals that idle begins or ends, plays the character's entry or exit animation state with
 * matching slide and loop sounds. Awake settles the character once: on wider screens its object is
 * destroyed, so the null checks in both idle handlers skip animation and sounds from then on.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_IdleCharacterFourByThree : IGB_IdleAnimationResponder
	{
		#region Inspector Variables
		[SerializeField] private Animator _idleCharacterAnim = null;
		[SerializeField] private string _idleCharacterAnimName = string.Empty;
		[SerializeField] private string _idleCharacterAnimNameExit = string.Empty;
		#endregion

		#region Public Methods
		protected override void Awake ()
		{
			base.Awake();

			// With no main camera at Awake, the character keeps whatever active state it has in
			// the scene.
			if (Camera.main)
			{
				// Example: 4:3 gives an aspect of 1.33, below 1.5, so the character is shown; 16:9
				// gives 1.78, so it is destroyed.
				if (Camera.main.aspect < 1.5f)
				{
					_idleCharacterAnim.gameObject.SetActive(true);
				}
				else
				{
					Destroy(_idleCharacterAnim.gameObject);
				}
			}
		}
		#endregion

		#region Protected Methods
		protected override void IdleAnimationBegin()
		{
			base.IdleAnimationBegin();

			if (_idleCharacterAnim != null)
			{
				_idleCharacterAnim.Play(_idleCharacterAnimName);
				IGB_SoundManager.PlaySFX("RM_Main_Idle_Slide_In");
				IGB_SoundManager.PlaySFX("RM_Main_Idle_Loop");
			}
		}

		protected override void IdleAnimationEnd()
		{
			base.IdleAnimationEnd();

			// force stop if playing still
			IGB_SoundManager.StopSFX("RM_Main_Idle_Loop");

			if (_idleCharacterAnim != null)
			{
				_idleCharacterAnim.Play(_idleCharacterAnimNameExit);
				IGB_SoundManager.PlaySFX("RM_Main_Idle_Slide_Out");
			}
		}
		#endregion
	}
}
