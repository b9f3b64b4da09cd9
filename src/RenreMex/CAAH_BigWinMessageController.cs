using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// IGB_BigWin message controller. Controls the overlay which is shown when a win is gained during the big win animation.
	/// </summary>
	
	public class CAAH_BigWinMessageController : MonoBehaviour
	{
		
		#region Inspector made references
		
		[Tooltip("Info text.")]
		[Header(" -- References -- ")]
		[SerializeField]
		protected TextMesh _textMesh;

		[SerializeField]
		protected TextMesh _animationTitleText;

		[SerializeField]
		private AudioClip _soundWhenActivated;
		
		#endregion
		
		#region Private vars
		
		protected bool _isJackpot = false;
		#endregion
		
		/// <summary>
		/// Activates the win animation.
		/// </summary>
		
		public void ActivateWinAnimation(string totalWinText, bool isJackpot = false)
		{
			_isJackpot = isJackpot;

			gameObject.SetActive(true);

			_textMesh.text = totalWinText;

			IGB_SoundManager.PlaySFX(_soundWhenActivated);
		}

		/// <summary>
		/// A null title throws NullReferenceException from ToUpper.
		/// </summary>
		public void SetAnimationText(int totalWinAmount, string animationTitleText)
		{
			_animationTitleText.text = animationTitleText.ToUpper();
			_textMesh.text = IG_CreditManager.FormatCurrency(totalWinAmount);
		}
		
		/// <summary>
		/// Deactivates the win animation.
		/// </summary>
		
		public void DeactivateWinAnimation()
		{
			gameObject.SetActive(false);
		}
		
		#region MonoBehaviour Callbacks
		
		/// <summary>
		/// Called when the object is clicked.
		/// </summary>
		
		protected virtual void OnMouseDown()
		{
			if(_isJackpot)
				return;

			CAAH_BigWinListener.DismissCurrentWinAnimation();

			if(_soundWhenActivated) {
				IGB_SoundManager.StopSFX(_soundWhenActivated);
			}
		}
		#endregion
		
		
	}
}
