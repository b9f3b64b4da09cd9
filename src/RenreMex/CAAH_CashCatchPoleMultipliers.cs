/*
 * Controls the multiplier labels along the pole and their animations. OnEnable resets every label
 * to full alpha and schedules all animations to be ended after the frame. SetNewUnlockedMultiplier
 * fades earlier labels to 0.2 alpha, shows the unlocked one at full alpha and dims later ones to
 * 0.8. It then restarts the animation only at the unlocked index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	public class CAAH_CashCatchPoleMultipliers : MonoBehaviour
	{
		#region Inspecotr made references

		[SerializeField]
		private Color _fadedOutAlpha = new Color(1.0f, 1.0f, 1.0f, 0.2f);

		[SerializeField]
		private Color _normalAlpha = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		[SerializeField]
		private Color _slightfadeOutAlpha = new Color(1.0f, 1.0f, 1.0f, 0.8f);

		[SerializeField]
		private List<TextMesh> _poleMultipliers;

		[SerializeField]
		private List<CAAH_SimpleAnimations> _poleMultiplierAnimations;

		#endregion

		#region Private References

		private CAAH_SimpleAnimations _currentAnimatingMultiplier;

		private Coroutine _waitBeforeDisablingMultiplierAnimations;

		#endregion

		#region MonoBehaviour Callbacks

		void OnEnable()
		{
			// The handle is kept so that SetNewUnlockedMultiplier can cancel this pending stop.
			_waitBeforeDisablingMultiplierAnimations = IG_MainGame.RemoteStartCoroutine(WaitBeforeDisablingBarMultiplierAnimations());

			ResetAlphaForBarMultipliers();
		}

		#endregion

		#region Private MultiplierAnimations
		
		IEnumerator WaitBeforeDisablingBarMultiplierAnimations()
		{			
			yield return new WaitForEndOfFrame();
			
			_poleMultiplierAnimations.ForEach(i => i.EndCoroutines());
		}
		
		IEnumerator WaitBeforeEnablingBarMultiplierAnimations(int barIndex)
		{			
			yield return new WaitForEndOfFrame();
			
			_poleMultiplierAnimations[barIndex].StartAnimation();
		}
		
		#endregion

		#region Public MultiplierMethods

		public void SetTextValuesForMutlipliers(int index, int value)
		{		
			// Example: value 5 sets the label text to "x5".
			_poleMultipliers[index].text = "x" + value.ToString();
		}
		
		public void SetNewUnlockedMultiplier(int barIndex)
		{
			
			// Example with 5 labels and barIndex 2: labels 0 and 1 fade, label 2 is full, and
			// labels 3 and 4 are slightly faded.
			for (int i = 0; i < barIndex; i++)
				_poleMultipliers[i].color = _fadedOutAlpha;
			
			_poleMultipliers[barIndex].color = _normalAlpha;

			ResetAnimatingBarMultipliers();

			// This cancel is needed when an unlock happens in the same frame as OnEnable;
			// otherwise the pending end-of-frame stop would end the animation started on the next
			// line.
			if(_waitBeforeDisablingMultiplierAnimations != null)
				IG_MainGame.RemoteStopCoroutine(_waitBeforeDisablingMultiplierAnimations);

			_poleMultiplierAnimations[barIndex].StartAnimation();
			_currentAnimatingMultiplier = _poleMultiplierAnimations[barIndex];
			
			for (int i = barIndex + 1; i < _poleMultipliers.Count; i++)
				_poleMultipliers[i].color = _slightfadeOutAlpha;
		}
		
		public void ResetAlphaForBarMultipliers()
		{
			_poleMultipliers.ForEach(i => i.color = _normalAlpha);
		}

		public void ResetAnimatingBarMultipliers()
		{
			_poleMultiplierAnimations.ForEach(i => i.EndCoroutines());
		}

		#endregion

	}
}
