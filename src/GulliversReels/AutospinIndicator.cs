/*
 * Shows an autoplay indicator while the game is in the autoplay panel or autoplay state, and hides
 * it in any other state. A static state-change subscription made in Awake drives Display and Hide,
 * which track the shown state in a flag so that repeated state changes do nothing. Both restart
 * DoAnimation, which moves the Traverser's t toward 1 or 0 and the rotation toward a configured
 * Euler angle over _animationTime. Hiding deactivates the object only once its animation ends.
 */
using System.Collections;
using UnityEngine;

using LordeLix.GulliversReels.AppCommon;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
	[RequireComponent(typeof(Traverser))]
	public class AutospinIndicator : MonoBehaviour
	{
		#region Attributes
		[Header(" -- CONFIG -- ")]
		[Tooltip("Traverser. [REQUIRED]")]
		[SerializeField]
		protected Traverser _traverser;

		/// <summary>
		/// Set as soon as Display or Hide is called, not when its animation ends, so a reversal
		/// part way through is seen.
		/// </summary>
		protected bool _isDisplayed;

		[Tooltip("Hidden rotation. [Default = (0f, 0f, 0f)]")]
		[SerializeField]
		protected Vector3 _hiddenRotationEuler = Vector3.zero;

		[Tooltip("Displayed rotation. [Default = (0f, 0f, 0f)]")]
		[SerializeField]
		protected Vector3 _displayRotationEuler = Vector3.zero;

		[Tooltip("Pop up/ hide time. [Default = 0.3f]")]
		[SerializeField]
		protected float _animationTime = 0.3f;
		#endregion


		#region MonoBehaviour Functions
		/// <summary>
		/// The object starts inactive. The handler stays subscribed because the event is static,
		/// which is how the indicator can be reactivated.
		/// </summary>
		protected virtual void Awake()
		{
			// hide indicator
			gameObject.SetActive(false);

			// detach delegates
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStageChanged;

			// attach delegates
			IG_MainGame.CurrentStateHasChanged += HandleCurrentStageChanged;
		}

		protected virtual void OnDestroy()
		{
			// detach delegates
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStageChanged;
		}
		#endregion


		#region Handle Functions
		protected virtual void HandleCurrentStageChanged(object sender, IG_Event_CurrentStateChangedEventArgs args)
		{
			// pop up indicator
			if (args.CurrentState == GameState.AUTOPLAY_PANEL || args.CurrentState == GameState.AUTOPLAY)
			{
				if (!_isDisplayed)
					Display();
			}

			// hide indicator
			else if (args.CurrentState != GameState.AUTOPLAY && args.CurrentState != GameState.AUTOPLAY_PANEL)
			{
				if (_isDisplayed)
					Hide();
			}
		}

		protected virtual void Display()
		{
			// Activated before the coroutine starts, because an inactive object cannot run
			// coroutines.
			gameObject.SetActive(true);
			_isDisplayed = true;

			// Stops any Hide animation still running. The new animation starts from the current t
			// and rotation, so an interrupted hide reverses from where it stopped.
			StopAllCoroutines();
			StartCoroutine(DoAnimation(_traverser.t, 1f, transform.eulerAngles, _displayRotationEuler, _animationTime, true));
		}

		protected virtual void Hide()
		{
			// The object stays active here so that the hide animation can run. DoAnimation
			// deactivates it at the end because setActive is false.
			_isDisplayed = false;

			StopAllCoroutines();
			StartCoroutine(DoAnimation(_traverser.t, 0f, transform.eulerAngles, _hiddenRotationEuler, _animationTime, false));
		}

		protected virtual IEnumerator DoAnimation(float startT, float endT, Vector3 startRotation, Vector3 endRotation, float time, bool setActive)
		{
			float _elapsedTime = 0f;
			float evalTime;

			do
			{
				// Runs from 0 to 1. For time 0.3 and 0.1 s frames, the loop applies 0, 0.333 and
				// 0.667. Elapsed time then clamps to 0.3 and the loop exits.
				evalTime = _elapsedTime / time;

				_traverser.t = Mathf.Lerp(startT, endT, evalTime);
				transform.eulerAngles = Vector3.Lerp(startRotation, endRotation, evalTime);

				_elapsedTime += Time.deltaTime;
				_elapsedTime = Mathf.Clamp(_elapsedTime, 0f, time);

				yield return null;
			}
			while (_elapsedTime < time);

			// finish animation
			transform.eulerAngles = endRotation;
			_traverser.t = endT;
			gameObject.SetActive(setActive);
		}
		#endregion
	}
}
