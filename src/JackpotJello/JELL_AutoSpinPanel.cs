/*
 * Opens and closes the autospin panel with an animation and a sound. Each call then starts a
 * coroutine that waits for the clip's length before swapping the open and close button sets and
 * finishing the transition. Opening also resets the limits when credit has already fallen below
 * the loss limit.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public sealed class JELL_AutoSpinPanel : IGB_AutospinPanel
	{
		[SerializeField]
		private Animator _anim;
		[SerializeField]
		private AnimationClip _openAnim;
		[SerializeField]
		private AnimationClip _closeAnim;
		[SerializeField]
		private AnimationClip _openIdleAnim;

		[SerializeField]
		private GameObject[] _autospinOpens;
		[SerializeField]
		private GameObject[] _autoSpinClose;
		
		[SerializeField]
		private AudioClip _openSound;
		[SerializeField]
		private AudioClip _closeSound;
		public override void OpenPanel ()
		{
			// When credit is already under _lossLimit, the limits are reset before the panel
			// opens.
			if(IG_CreditManager.Credit < _lossLimit)
			{
			    ResetLimits();
			}
			
			
			_autoPlayPanel.SetActive (true);
			IGB_SoundManager.PlaySFX(_openSound);
			if(_anim != null)
			{
				_anim.SetTrigger("Open");
			}
			// The wait falls back to 0.1 seconds when no open clip is assigned.
			StartCoroutine(HoldForTransition(true, _openAnim != null ? _openAnim.length : 0.1f, false));
		}
		

		public override void ClosePanel (bool hideCount)
		{
			
			// The close sound plays only if the panel is currently shown.
			if(_autoPlayPanel.activeSelf)
			{
				IGB_SoundManager.PlaySFX(_closeSound);
			}
			
			if(_anim != null)
			{
				// The Close trigger fires only while animator layer 0 is in the open or open-idle
				// state.
				if( _anim.GetCurrentAnimatorStateInfo(0).IsName(_openAnim.name) ||  _anim.GetCurrentAnimatorStateInfo(0).IsName(_openIdleAnim.name))
				{
					_anim.SetTrigger("Close");
				}
			}
			StartCoroutine(HoldForTransition(false, _closeAnim != null ? _closeAnim.length :0.1f, hideCount));
		}
		
		
		private void ClosePanelComplete (bool hideCount)
		{
			_autoPlayPanel.SetActive (false);
			if (hideCount) {
				// With hideCount set, the shared panel's count display is set to 0.
				IGB_AutospinPanel.instance.AutospinCountDisplay (0);
			}
		}
		
		/// <summary>
		/// When isClose is true, the _autoSpinClose objects are shown and the _autospinOpens
		/// objects are hidden; false does the reverse. A finished open passes true and a finished
		/// close passes false.
		/// </summary>
		private void SetButtonState(bool isClose)
		{
			for(int i = 0; i < _autospinOpens.Length; i++)
			{
				_autospinOpens[i].SetActive(!isClose);
			}
			
			for(int i = 0; i < _autoSpinClose.Length; i++)
			{
				_autoSpinClose[i].SetActive(isClose);
			}
			
		}
	
		private IEnumerator HoldForTransition(bool isOpening, float _holdTime, bool hideCount = false)
		{
			
			// Holds until the open or close clip's length has passed, so the buttons change only
			// after the transition.
			yield return new WaitForSeconds(_holdTime);
			
			
				if(isOpening )
				{
					SetButtonState(true);
					
					// open
					PanelOpenComplete();
				}
				else
				{
					// close													
					SetButtonState(false);
					ClosePanelComplete(hideCount);
				}
			
		}
	}
}
