/*
 * Spin button for the cash catch wheel. A press calls CAAH_CashCatch.SpinWheel, hides the
 * touch-to-spin text and deactivates the button. The button is re-activated when the pole
 * multiplier animator exits "MultiplierThrowAwayAnimation". The state-exit handler is attached in
 * OnEnable and removed in OnDisable and OnDestroy. StartSpin starts each assigned spinner and
 * hooks its stop event, which silences the spin sound.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex 
{

	public class CAAH_CashCatchSpinButton : IGB_Button 
	{
		[Tooltip("The spinners assigned to this button.")]
		[SerializeField]
		protected ProceduralSpinner[] _spinners;

		[Tooltip("Turn on to output the debug information for this button.")]
		[SerializeField]
		protected bool _debug = false;

		[Tooltip("The touch to spin text mesh that gets turned off when the user first presses the button")]

		[SerializeField]
		private GameObject _touchToSpinTextMesh;
		
		/// <summary>
		/// Added to each spinner's speedUpTime to give the delay passed to DelayedStop.
		/// </summary>
		[Tooltip("How many seconds to spin for before stopping automatically.")]
		[SerializeField]
		protected float _spinTime = 1.0f;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// The prompt is shown again on every enable; MouseReleased hides it.
			_touchToSpinTextMesh.SetActive(true);

			// Removing before adding keeps one subscription across repeated enables.
			CAAH_StateEventsLogic.OnStateExited -= EnableSpinButton;
			CAAH_StateEventsLogic.OnStateExited += EnableSpinButton;
		}

		void OnDisable()
		{
			CAAH_StateEventsLogic.OnStateExited -= EnableSpinButton;
		}

		private void EnableSpinButton(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(animator == CAAH_GlobalReferences.instance.sceneReferences.poleMultiplierAnimator && stateInfo.IsName("MultiplierThrowAwayAnimation"))
			{
				// Example: with maxNumberOfFish 5 and 4 fish caught, this throw-away exit still
				// activates the button, but later exits no longer do.
				if(CAAH_CashCatch.instance.numberOfFishCaught == CAAH_CashCatch.instance.maxNumberOfFish-1)
					CAAH_StateEventsLogic.OnStateExited -= EnableSpinButton;

				ActivateButton();
			}
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();

			CAAH_CashCatch.SpinWheel();

			_touchToSpinTextMesh.SetActive(false);
			
			DeactivateButton();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			CAAH_StateEventsLogic.OnStateExited -= EnableSpinButton;
		}

		public void StartSpin()
		{
			foreach(ProceduralSpinner spinner in _spinners)
			{
				spinner.StartSpinning();

				StartCoroutine(DelayedStop(spinner, spinner.speedUpTime + _spinTime));

				spinner.OnStopSpin -= HandleSpinComplete;
				// Removing before adding keeps one handler even if StartSpin runs again while this
				// spinner is hooked.
				spinner.OnStopSpin += HandleSpinComplete;
			}
		}
		
		protected IEnumerator DelayedStop(ProceduralSpinner spinner, float time)
		{
			yield return new WaitForSeconds(time);
		}
		
		protected virtual void StopSpin(ProceduralSpinner spinner)
		{
			spinner.StopSpinning(0);
		}
		
		protected virtual void HandleSpinComplete(object sender, ProceduralSpinnerEventArgs evt)
		{
			if(_debug)
			{
				Debug.Log("Spin stopped with result: " + evt.index);
			}

			// Stops the spin sound owned by CAAH_CashCatch, then unhooks from the spinner that
			// sent the event.
			IGB_SoundManager.StopSFX(CAAH_CashCatch.instance.spinSound);

			((ProceduralSpinner)sender).OnStopSpin -= HandleSpinComplete;
		}
	}
}
