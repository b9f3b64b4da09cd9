using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	/// <summary>
	/// Plays the idle animation and sounds of the monster character.
	/// </summary>
	public class REMO_IdleCharacter : IGB_IdleAnimationResponder
	{
		[SerializeField]
		private Animator _idleCharacterAnim;
		[SerializeField]
		private string _idleCharacterAnimName = string.Empty;
		[SerializeField]
		private string _idleCharacterAnimNameExit = string.Empty;

		/// <summary>
		/// Destroys the idle character if the camera aspect is under 1.5.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			// Without a main camera the character is left as it is.
			if (Camera.main != null)
			{
				// Aspect is width over height. For example, 1920x1080 gives 1.78 and keeps the
				// character, while 4:3 gives 1.33 and destroys it.
				if (Camera.main.aspect >= 1.5f)
				{
					_idleCharacterAnim.gameObject.SetActive (true);
				} else
				{
					// After destruction, _idleCharacterAnim compares equal to null under Unity's
					// equality, which the idle handlers check.
					Destroy (_idleCharacterAnim.gameObject);
				}
			} 

		}

		/// <summary>
		/// Starts the idle animation and its sounds when the idle timer activates.
		/// </summary>
		protected override void IdleAnimationBegin ()
		{
			base.IdleAnimationBegin ();
			if (_idleCharacterAnim != null)
			{
				_idleCharacterAnim.Play (_idleCharacterAnimName);
				IGB_SoundManager.PlaySFX ("RM_Main_Idle_Slide_In");
				IGB_SoundManager.PlaySFX ("RM_Main_Idle_Loop");
			}
		}

		/// <summary>
		/// Ends everything that is related to the idle animation.
		/// </summary>
		protected override void IdleAnimationEnd ()
		{
			base.IdleAnimationEnd ();
			// Stops the loop sound even when the character was destroyed, since this call sits
			// outside the null check.
			IGB_SoundManager.StopSFX ("RM_Main_Idle_Loop"); 
			if (_idleCharacterAnim != null)
			{
				_idleCharacterAnim.Play (_idleCharacterAnimNameExit);
				IGB_SoundManager.PlaySFX ("RM_Main_Idle_Slide_Out");
			}
		}
	}
}
