/*
 * The stay option of the exit prompt. Releasing it clears EXIT_GAME, restores MAIN_GAME and
 * resumes autospin if AUTOPLAY is still active. It also fires the exit animation trigger and hides
 * the exit particles. It then deactivates itself and the leave button, and during free spins
 * scales the free-spin ghost to unit size over _timeToScaleAwayGhost seconds.
 */
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_StayButton : IGB_Button
	{
		#region INITIALIZATION 
		Animator _transitionAnimator;
		ParticleSystem _particleSystem;

		[SerializeField] float _timeToScaleAwayGhost = 1f;

		#region SERIALIZED ATTRIBUTES 
		[SerializeField] CAAH_LeaveButton _leaveButton;
		[SerializeField] CAAH_AnimationAudioHelper _fartSound;

		[SerializeField, Header ("Sound Effects")] AudioClip _stayButtonReleased;
		#endregion

		#region INITIALIZATION METHODS

		/// <summary>
		/// Both references come from CAAH_GlobalReferences, which must be set before this Awake
		/// runs.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			_particleSystem = CAAH_GlobalReferences.instance.sceneReferences.exitPanelParticleSystem;
			_transitionAnimator = CAAH_GlobalReferences.instance.sceneReferences.mainScreenAnimator;
		}

		void StayInGame ()
		{
			IG_MainGame.DeactivateState (GameState.EXIT_GAME);
			IG_MainGame.ActivateState (GameState.MAIN_GAME);

			if (IG_MainGame.IsStateActive (GameState.AUTOPLAY)) {
				IG_AutospinManager.ResumeAutospin (0);
			}

			_transitionAnimator.SetTrigger ("StartExitAnimation");
			_particleSystem.gameObject.SetActive (false);
		}

		void ScaleGhost (Vector3 targetVector)
		{
			var ghost = CAAH_GlobalReferences.instance.sceneReferences.freeSpinGhost;
			// Without remaining free spins the ghost's scale is left unchanged.
			if (IG_FreeSpinManager.FreeSpins > 0) {
				IG_MainGame.RemoteStartCoroutine (Scale (_timeToScaleAwayGhost, ghost, targetVector));
			}
		}

		IEnumerator Scale (float time, GameObject ghost, Vector3 targetScale)
		{
			var originalScale = ghost.transform.localScale;
			var originalTime = time;
			// time counts down, so the Lerp weight falls from 1 to 0 and the scale moves from its
			// start toward targetScale, midway at half the time. Lerp clamps the weight, so the
			// last frame lands exactly on targetScale.
			while (time > 0) {
				time -= Time.deltaTime;
				ghost.transform.localScale = Vector3.Lerp (targetScale, originalScale, time / originalTime);
				yield return null;
			}
		}
		protected override void OnEnable ()
		{
			// Each enable reactivates the button, undoing the deactivation done on release.
			ActivateButton ();
		}

		#endregion
		#endregion

		#region MOUSE EVENTS 
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			StayInGame ();
			// The leave button is deactivated too, so the prompt cannot take a second choice after
			// staying.
			DeactivateButton ();
			_leaveButton.DeactivateButton ();
			IGB_SoundManager.PlaySFX (_stayButtonReleased);
			_fartSound.gameObject.SetActive (false);
			ScaleGhost (Vector3.one);
		}

		#endregion
	}
}
