/*
 * Extends the shared feature-instruction panel with a log-themed outro: pressing the panel plays
 * an Outro animation and sounds, and only after that animation has run does it hide the current
 * page, disable the collider and clear the feature's spinning state.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
	public class LUPO_FeatureInstructions : IGB_FeatureInstructions
	{
		[SerializeField] private Animator _animator;
		[SerializeField] private AudioClip _logSound;
		[SerializeField] private AudioClip _logPressedSound;

		private string _hideAnim = "Outro";

		protected override void DisplayInfo()
		{
			base.DisplayInfo();
			
			IGB_SoundManager.PlaySFX(_logSound);
		}

		protected override void PressInfo()
		{
			_animator.SetTrigger(_hideAnim);
			IGB_SoundManager.PlaySFX(_logPressedSound);
			IGB_SoundManager.PlaySFX(_logSound);

			IG_MainGame.RemoteStartCoroutine(WaitForAnim());
		}

		private IEnumerator WaitForAnim()
		{
			// Waiting one frame lets the Animator enter the Outro state, so the length read next
			// belongs to that clip rather than to the state it is leaving.
			yield return new WaitForEndOfFrame();
			float animLength = _animator.GetCurrentAnimatorStateInfo(0).length;
			yield return new WaitForSeconds(animLength);

			_infoPanelPages[_currentPage].SetActive(false);
			_collider.enabled = false;
			_currentPage = 0;

			// Minigames and gamble features clear different spinning states; every type other than
			// MINIGAME clears GAMBLE_SPINNING.
			if (_featureType == FeatureType.MINIGAME)
			{
				IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
			}
			else
			{
				IG_MainGame.DeactivateState(GameState.GAMBLE_SPINNING);
			}
		}
	}
}
