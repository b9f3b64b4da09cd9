/*
 * Moves play between the main reel screen and mini-game 1. After a spin stops that changed stage,
 * the stage changes at once or after the win animations, depending on the configured delay.
 * Entering the mini-game pans the camera, starts sounds and resumes CAAH_CashCatch. Returning
 * waits for CashCatch to flag that its animations have finished before the camera pans back. Awake
 * reads the camera animator from CAAH_GlobalReferences.instance, so that must already be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_GameStageHandler : IGB_GameStageHandler
	{
		public static CAAH_GameStageHandler instance;

		[SerializeField, Header ("Assign your info panel here")] protected IGB_FeatureInstructions _trailMinigameInfoPanel;
		#region SERIALIZED ATTRIBUTES 
		[SerializeField, Header ("Allows you to choose whether or not the example stage handler changes to features:")] protected bool[]_changeToMinigames;

		/// <summary>
		/// Internal so CAAH_LeavePaytableButton can play the same transition sound through the
		/// static instance.
		/// </summary>
		[SerializeField, Header ("Sound Effects")] internal AudioClip _transitionSound;
		[SerializeField] AudioClip _vocalMiniGameStart;
		[SerializeField] AudioClip _ambientSound;
		[SerializeField] AudioClip _freeSpinAudio;

		[SerializeField] Material _fadeOutMat;

		Animator _cameraAnimator;
		#endregion

		#region INITIALIZATION METHODS 
		protected override void Awake ()
		{
			base.Awake ();
			instance = this;
			_cameraAnimator = CAAH_GlobalReferences.instance.sceneReferences.mainCameraAnimator;
		}

		void OnEnable ()
		{
			IGB_SoundManager.PlaySFX (_ambientSound);
		}

		/// <summary>
		/// Handles the number of the mini-game changed.
		/// </summary>
		/// <param name="number">Number.</param>
		protected override void ChangeToMiniGame (int number)
		{
			// number is 1-based, so mini-game 1 uses _miniGameScreens[0]; this runs before the
			// number check.
			_miniGameScreens [number - 1].SetActive (true);

			if (number == 1) {
				if (IG_MainGame.DebugMode) {
					Debug.Log ("Resuming Trail Game");
				}

				_cameraAnimator.SetTrigger ("MoveToRightFromCenterPanel");
				// Mini-game music only starts outside free spins; during free spins no theme is
				// started here.
				if (IG_FreeSpinManager.FreeSpins == 0) {
					IGB_SoundManager.StartTheme ("MiniGameMusic");
				}
				IGB_SoundManager.PlaySFX (_vocalMiniGameStart);

				CAAH_GlobalReferences.instance.sceneReferences.miniGame1.SetActive (true);
				// The main game is hidden and the feature info panel opened one second later, once
				// the camera move has begun.
				StartCoroutine (WaitForFeaturePanel ());
				IGB_SoundManager.PlaySFX (_transitionSound);
				CAAH_CashCatch.ResumeMiniGame1 ();
				_fadeOutMat.color = Color.white;
			} else {
				Debug.LogError ("This minigame is currently not supported.");
			}
		}

		IEnumerator WaitForFeaturePanel ()
		{
			yield return new WaitForSeconds (1f);
			CAAH_GlobalReferences.instance.sceneReferences.mainGame.SetActive (false);
			_trailMinigameInfoPanel.DisplayFeatureInfo (false);
		}

		IEnumerator WaitForMinigameReturn ()
		{
			// Polls every frame until CashCatch reports its animations done, then clears the flag
			// so the next round must set it again.
			while (!CAAH_CashCatch.instance.animationsFinished) {
				yield return new WaitForEndOfFrame ();
			}
			CAAH_CashCatch.instance.animationsFinished = false;
			// The main screen returns after 2.5 s, and mini-game 1 stays visible for the 1 s
			// camera pan before it is hidden.
			yield return new WaitForSeconds (2.5f);
			_mainScreen.SetActive (true);
			CAAH_GlobalReferences.instance.sceneReferences.mainScreenAnimator.gameObject.SetActive (true);
			_cameraAnimator.SetTrigger ("MoveToCenterFromRightPanel");
			yield return new WaitForSeconds (1f);
			CAAH_GlobalReferences.instance.sceneReferences.miniGame1.SetActive (false);
			// The free-spin audio restarts only when spins remain and it isn't already playing, so
			// a second copy is not layered.
			if (IG_FreeSpinManager.FreeSpins > 0 && !IGB_SoundManager.IsSFXPlaying (_freeSpinAudio)) {
				IGB_SoundManager.PlaySFX (_freeSpinAudio);
			}
			IG_MainGame.DeactivateState (GameState.MINI_GAME_SPINNING);
			ChangeToMainComplete (0f);
		}

		#endregion

		#region CALLBACKS
		/// <summary>
		/// Handles the spin stopping event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		protected override void HandleStopSpinComplete (object sender, IG_Event_ReelStopCompleteArgs e)
		{
			// Only a spin that changed stage does anything; otherwise the handler stays subscribed
			// and returns.
			if (CurrentStage != PreviousStage) {
				SetNewState ();
				if (IG_MainGame.DebugMode) {
					Debug.Log ("Spin Stopped, stage change stuff triggered");
				}

				_numberOfBonusSymbols = CheckWinsForMiniGames (e.winResults);

				// BASIC changes at once without unsubscribing; Gamble and mini-game stages
				// unsubscribe from StopSpinComplete before changing.
				if (CurrentStage == Stage.BASIC) {
					SetNewStage (CurrentStage);
				} else if (CurrentStage == Stage.Gamble) {
					// SHOW_WINS_TOGETHER waits one win-animation time; CYCLE_ALL_WINS waits one
					// per win result, e.g. a 1.5 s animation and 4 wins gives 6 s. With no default
					// case, any other value changes nothing.
					switch (_gambleChangeDelay) {
					case StageChangeDelay.SPIN_ENDED:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							SetNewStage (CurrentStage);
							break;
						}
					case StageChangeDelay.SHOW_WINS_TOGETHER:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							IG_MainGame.RemoteStartCoroutine (WaitForWins (IGB_ReelSet.main.GetWinAnimationTime ()));
							break;
						}
					case StageChangeDelay.CYCLE_ALL_WINS:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							IG_MainGame.RemoteStartCoroutine (WaitForWins (IGB_ReelSet.main.GetWinAnimationTime () * e.winResults.Count));
							break;
						}
					}
				} else {
					// The stage's numeric value minus 2 picks the delay, e.g. a stage worth 2 uses
					// entry 0.
					switch (_miniGameChangeDelay [CurrentStage - 2]) {
					case StageChangeDelay.SPIN_ENDED:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							SetNewStage (CurrentStage);
							break;
						}
					case StageChangeDelay.SHOW_WINS_TOGETHER:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							IG_MainGame.RemoteStartCoroutine (WaitForWins (IGB_ReelSet.main.GetWinAnimationTime ()));
							break;
						}
					case StageChangeDelay.CYCLE_ALL_WINS:
						{
							IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
							IG_MainGame.RemoteStartCoroutine (WaitForWins (IGB_ReelSet.main.GetWinAnimationTime () * e.winResults.Count));
							break;
						}
					}
				}
			}
		}

		protected override void ChangeToMainGame (bool FromGamble, int MiniGameNumber)
		{
			// Only mini-game 1 has a return sequence; any other number (the first stage shown at
			// the start) completes the return at once.
			if (MiniGameNumber == 1) {
				// The coroutine runs on this component, so deactivating its GameObject would stop
				// the return sequence.
				StartCoroutine (WaitForMinigameReturn ());
			} else {
				ChangeToMainComplete (0f);
			}
		}
		#endregion
	}
}
