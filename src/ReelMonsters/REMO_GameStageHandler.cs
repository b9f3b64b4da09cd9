/*
 * Moves play between the main reel screen, the gamble screen and two mini games. Entering a mini
 * game runs a scripted coroutine that swaps the active screen partway through: a zoom onto the
 * last winning symbol for mini game 1, or a colour fade for mini game 2. Returning waits for the
 * mini game to finish, then fires an Animator trigger sequence whose later steps are
 * TransitionMiddle and TransitionOver. Static entry points reach the single registered instance.
 * The camera target, mini game number and direction flags are kept in fields so that later steps
 * can read them.
 */
#pragma warning disable 1591
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_GameStageHandler : IGB_GameStageHandler
	{
		/// <summary>
		/// Mini game 1 entry shrinks orthographic size and pillarbox scale from 1 to 0.06. The zoom
		/// back out starts from 0.08.
		/// </summary>
		private const float MINIMUM_TRANSITION_SCALE_DOWN = 0.06f;
		private const float DEFAULT_TRANSITION_SCALE_DOWN = 0.08f;
		/// <summary>
		/// Scales the first-phase zoom timer, so the minimum size is reached at timer ≈0.714 (1 /
		/// 1.4), while position and fade use the plain timer.
		/// </summary>
		private const float TRANSITION_MODIFIER_SCALE_DOWN = 1.4f;
		/// <summary>
		/// Set in ExtraAwakeBehaviour and cleared in OnDestroy; every static method dereferences
		/// it.
		/// </summary>
		private static REMO_GameStageHandler _instance;
		//MINIGAMES
		[Header ("Assign your mini games and relevant camera positions here")]
		[SerializeField]
		private REMO_MF1_SwampThang_Lapper _miniGame1;
		[SerializeField]
		private Vector3 _miniGame1CamPos;
		[SerializeField, Space]
		private REMO_MF2_MonsterMunch _miniGame2;
		[SerializeField]
		private Vector3 _miniGame2CamPos;

		[SerializeField, Header ("Assign your info panel here")]
		protected IGB_FeatureInstructions _gambleInfoPanel;
		[SerializeField]
		protected IGB_FeatureInstructions _trailMinigameInfoPanel;

		//PARAMS
		[SerializeField, Header ("Allows you to choose whether or not the example stage handler changes to features:")]
		protected bool[] _changeToMinigames;
		[SerializeField]
		protected bool _changeToGamble;

		/// <summary>
		/// Reel set that supplies the winning-symbol transform for the mini game 1 zoom, and says
		/// whether free spins are already running.
		/// </summary>
		[SerializeField]
		private REMO_ReelSet _lastMiniGameWinSymbol; 

		/// <summary>
		/// Switched on when a mini game is entered and off when its entry transition or the return
		/// to main ends.
		/// </summary>
		[SerializeField]
		private GameObject _transitionCollider;
		//MOVEMENT AND TRANSITIONS
		[SerializeField, Header ("Movement and Transitions")]
		private Animator _animator;
		[SerializeField]
		private float _moveSpeed = 4.2f;
		[SerializeField]
		private float _miniGame1Speed = 1f;
		[SerializeField]
		private Color _fadeToColor;
		[SerializeField]
		private Color _fadeFromColor;
		[SerializeField]
		private SpriteRenderer _cameraEffectRenderer;
		[SerializeField]
		private Vector3 _minigame1TransitionStartPos;
		[SerializeField]
		private Transform _pillarboxObject;

		//SCREEN TRANSITION STATES AND STATE FUNCTIONS
		[SerializeField, Header ("Transition States")]
		private Vector3 _cameraPosition;
		[SerializeField]
		private int _miniGameNumber;
		[SerializeField]
		private bool _toNonMainScreen;
		[SerializeField]
		private bool _fromGamble;

		/// <summary>
		/// A non-null handle stops TransitionMovement from starting a second copy; each coroutine
		/// clears its own handle when it finishes.
		/// </summary>
		private Coroutine _minigame1EndTransition = null;
		private Coroutine _minigame2EndTransition = null;
		protected override void ExtraAwakeBehaviour ()
		{
			_instance = this;
		}
		
		protected override void ChangeToMiniGame(int number)
		{
			if (number == 1) 
			{
				IGB_SoundManager.StopSFX ("RM_FreeSpins_Ambience");
				IGB_SoundManager.StopSFX ("RM_Main_Ambience");
				IGB_SoundManager.StartTheme ("MiniGame1");
				TransitionMovement (_miniGame1CamPos, number, false, true);
				_transitionCollider.SetActive (true);
			} 
			else if (number == 2) 
			{
				IGB_SoundManager.StopSFX ("RM_FreeSpins_Ambience");
				IGB_SoundManager.StopSFX ("RM_Main_Ambience");
				IGB_SoundManager.StartTheme ("MiniGame2");
				TransitionMovement (_miniGame2CamPos, number, false, true);
				_transitionCollider.SetActive (true);
			} 
			else
			{
				Debug.LogError ("This minigame is currently not supported.");
			}
		}

		//Swaps to the specified screen
		public void Transition (bool FromGamble, bool ToScene, int MiniGameNumber)
		{
			// When entering, -1 selects the gamble screen and 1 or 2 the matching _miniGameScreens
			// entry. When going back to main, every mini game screen is hidden unless the return
			// comes from gamble.
			if (ToScene)
			{
				if (MiniGameNumber == -1)
				{
					_mainScreen.SetActive (false);
					_gambleScreen.SetActive (true);
				} else
				{
					_mainScreen.SetActive (false);
					_miniGameScreens [MiniGameNumber - 1].SetActive (true);


				}
			} else
			{
				_mainScreen.SetActive (true);
				if (!FromGamble)
				{
					foreach (GameObject _miniGameScreen in _miniGameScreens)
					{
						_miniGameScreen.SetActive (false);
					}
				}
			}


		}

		public void TransitionAll ()
		{
			_mainScreen.SetActive (true);
			foreach (GameObject _miniGameScreen in _instance._miniGameScreens)
			{
				_miniGameScreen.SetActive (true);
			}
		}

		/// <summary>
		/// Runs after a transition. Entering closes that scene's info panel where one exists;
		/// returning to main finishes through ChangeToMainComplete with no delay.
		/// </summary>
		public void TransitionEnding (bool FromGamble, bool ToScene, int MiniGameNumber)
		{
			if (ToScene)
			{
				if (MiniGameNumber == -1)
				{
					_gambleInfoPanel.DisplayFeatureInfo (false);
				} else if (MiniGameNumber == 1)
				{
					if (IG_MainGame.DebugMode)
					{
						Debug.Log ("Resuming Trail Game");	
					}
					if (_trailMinigameInfoPanel != null)
					{
						_trailMinigameInfoPanel.DisplayFeatureInfo (false);
					}
				} else if (MiniGameNumber == 2)
				{
					if (IG_MainGame.DebugMode)
					{
						Debug.Log ("Resuming Spinner Game");
					}
				} else
				{
					Debug.LogError ("This minigame is currently not supported.");
				}
			} else
			{
				ChangeToMainComplete (0f);
			}
		}

		protected override void ChangeToMainGame (bool FromGamble, int MiniGameNumber)
		{
				Camera.main.orthographicSize = 1; //Changing to safe area
			IG_MainGame.RemoteStartCoroutine (ChangeToMainWaitRoutine (FromGamble, MiniGameNumber));
		}

		private IEnumerator ChangeToMainWaitRoutine (bool FromGamble, int MiniGameNumber)
		{
			// Blocks until the mini game's WaitForMiniGame ends; a gamble return or any other
			// number continues at once.
			if (MiniGameNumber == 1)
			{
				yield return _miniGame1.WaitForMiniGame ();
			} else if (MiniGameNumber == 2)
			{
				yield return _miniGame2.WaitForMiniGame ();
			}
			// Gamble and mini game returns take the animated route to a camera at (0, 0, -10);
			// anything else completes instantly.
			if (FromGamble || (MiniGameNumber > 0 && MiniGameNumber < 3))
			{
				REMO_GameStageHandler.TransitionBegin (new Vector3 (0, 0, -10), MiniGameNumber, FromGamble, false);
			}
			else
			{
				ChangeToMainComplete (0f);
			}

			// Music changes as soon as the transition starts. If spins remain and the reel set is
			// not yet in free spins, the free-spin theme starts and its ambience fades in over 5 s
			// unless already playing. At zero spins the main theme and ambience return; otherwise
			// nothing changes.
			if (IG_FreeSpinManager.FreeSpins > 0 && !_lastMiniGameWinSymbol.inFreeSpins)
			{
			
					IGB_SoundManager.StartTheme ("FreeSpins");
					if(!IGB_SoundManager.IsSFXPlaying("RM_FreeSpins_Ambience"))
					{
						IGB_SoundManager.instance.StartAndFadeInSFX ("RM_FreeSpins_Ambience", 5f);
					}
				
			} else if (IG_FreeSpinManager.FreeSpins == 0)
			{
				IGB_SoundManager.StartTheme ("MainGame");
				IGB_SoundManager.instance.StartAndFadeInSFX ("RM_Main_Ambience", 5f);
			}

			if (_transitionCollider != null)
			{
				_transitionCollider.SetActive (false);
			}

			yield return null;
		}

		/// <summary>
		/// All four fields are stored within this call, before the animator next updates and can
		/// reach TransitionMiddle.
		/// </summary>
		public static void TransitionBegin(Vector3 position, int miniGame, bool fromGamble, bool toNonMain)
		{
			_instance._animator.SetTrigger ("Begin"); //Animator event should call the Middle()
			_instance._cameraPosition = position;
			_instance._fromGamble = fromGamble;
			_instance._toNonMainScreen = toNonMain;
			_instance._miniGameNumber = miniGame;
		}

		public static void TransitionMiddle ()
		{
			Camera.main.gameObject.transform.position = _instance._cameraPosition;
			_instance.Transition (_instance._fromGamble, _instance._toNonMainScreen, _instance._miniGameNumber); //Swaps the active stage, you can do final transition effects here.
			TransitionEnding ();
		}
		
		/// <summary>
		/// This overload only fires the trigger; the three-argument instance overload does the
		/// end-of-transition work.
		/// </summary>
		public static void TransitionEnding ()
		{
			_instance._animator.SetTrigger ("Ending"); //Animator event should call the Over()
		}
		
		public static void TransitionOver ()
		{
			_instance.TransitionEnding (_instance._fromGamble, _instance._toNonMainScreen,  _instance._miniGameNumber); //Called when all animations are over and ready to go to the next stage.
		}

		/// <summary>
		/// Stores the same state as TransitionBegin but starts a scripted coroutine instead of the
		/// animator; numbers other than 1 and 2 only store state.
		/// </summary>
		public static void TransitionMovement (Vector3 position, int miniGame, bool fromGamble, bool toNonMain)
		{
			_instance._cameraPosition = position;
			_instance._fromGamble = fromGamble;
			_instance._toNonMainScreen = toNonMain;
			_instance._miniGameNumber = miniGame;
			if (miniGame == 1) 
			{
				if (_instance._minigame1EndTransition == null)
				{
					_instance._minigame1EndTransition = IG_MainGame.RemoteStartCoroutine (_instance.Minigame1Transition ());
				}
			}
			else if (miniGame == 2)
			{
				if (_instance._minigame2EndTransition == null)
				{
					_instance._minigame2EndTransition = IG_MainGame.RemoteStartCoroutine (_instance.Minigame2Transition ());
				}
			}
		}

		private IEnumerator MoveCamera ()
		{
			bool canEnd = false;
			TransitionAll ();
			do
			{
				// MoveTowards moves at most _moveSpeed * deltaTime per frame and lands exactly on
				// the target, so the equality test ends the loop; at 4.2 units/s and 60 fps that
				// is 0.07 units a frame.
				Camera.main.gameObject.transform.position = Vector3.MoveTowards (Camera.main.gameObject.transform.position, _cameraPosition, _moveSpeed * Time.deltaTime);
				if (Camera.main.gameObject.transform.position == _cameraPosition)
				{
					canEnd = true;
				}
				yield return new WaitForEndOfFrame ();
			} while (!canEnd);
			Transition (_fromGamble, _toNonMainScreen, _miniGameNumber);
			TransitionEnding (_fromGamble, _toNonMainScreen, _miniGameNumber);
		}

		private IEnumerator Minigame1Transition ()
		{
			Transform WinSymbol = _lastMiniGameWinSymbol.GetLastWinningSymbol (11);
			float timer = 0; 
			_animator.enabled = false;
			while (timer <= 1)
			{
				
				// Lerping from the current position with a growing factor closes most of the gap
				// early, homing in on the symbol with z held at -10.
				Camera.main.gameObject.transform.position = Vector3.Lerp (Camera.main.gameObject.transform.position, WinSymbol.position + new Vector3 (0, 0, -10), timer);
				// At timer 0.5, t is 0.7 and size = 1 - 0.94 * 0.7 = 0.342; from timer 0.72 on, t
				// clamps to 1 and size stays 0.06.
				Camera.main.orthographicSize = Mathf.Lerp (1f, MINIMUM_TRANSITION_SCALE_DOWN, timer * TRANSITION_MODIFIER_SCALE_DOWN);
				_pillarboxObject.localScale = Vector3.Lerp (Vector3.one, new Vector3 (MINIMUM_TRANSITION_SCALE_DOWN, MINIMUM_TRANSITION_SCALE_DOWN), timer * TRANSITION_MODIFIER_SCALE_DOWN);
				_cameraEffectRenderer.color = Color.Lerp (_fadeFromColor, _fadeToColor, timer);
				timer += Time.deltaTime * _miniGame1Speed;
				yield return null;
			}
			_cameraEffectRenderer.color = _fadeToColor;

			Transition (_fromGamble, _toNonMainScreen, _miniGameNumber); //Swaps the active stage, you can do final transition effects here.
			REMO_MF1_SwampThang_Lapper.ResumeMiniGame1 ();
			timer = 0;
			// After the swap the camera jumps to the mini game start point at the 0.08 zoom, holds
			// half a second, then zooms out to the stored camera position.
			Camera.main.gameObject.transform.position = _minigame1TransitionStartPos;
			Camera.main.orthographicSize = DEFAULT_TRANSITION_SCALE_DOWN;
			_pillarboxObject.localScale = new Vector3 (DEFAULT_TRANSITION_SCALE_DOWN, DEFAULT_TRANSITION_SCALE_DOWN);
			yield return new WaitForSeconds (0.5f);
			while (timer <= 1)
			{
				
				Camera.main.gameObject.transform.position = Vector3.Lerp (Camera.main.gameObject.transform.position, _cameraPosition, timer);
				Camera.main.orthographicSize = Mathf.Lerp (DEFAULT_TRANSITION_SCALE_DOWN, 1, timer);
				_pillarboxObject.localScale = Vector3.Lerp (new Vector3 (DEFAULT_TRANSITION_SCALE_DOWN, DEFAULT_TRANSITION_SCALE_DOWN), Vector3.one, timer);
				_cameraEffectRenderer.color = Color.Lerp (_fadeToColor, _fadeFromColor, timer);
				timer += Time.deltaTime * _miniGame1Speed;
				yield return null;
			}
			Camera.main.orthographicSize = 1;
			_pillarboxObject.localScale = Vector3.one;
			_animator.enabled = true;
			// Clearing the handle lets a later mini game 1 entry start again.
			_minigame1EndTransition = null;
			_transitionCollider.SetActive (false);
		}

		/// <summary>
		/// Mini game 2 entry has no zoom: fade out, screen swap, camera jump to the mini game 2
		/// position, a half-second hold, then fade back, all paced by _miniGame1Speed.
		/// </summary>
		private IEnumerator Minigame2Transition ()
		{
			float timer = 0; 
			_animator.enabled = false;
			while (timer <= 1)
			{
				_cameraEffectRenderer.color = Color.Lerp (_fadeFromColor, _fadeToColor, timer);
				timer += Time.deltaTime * _miniGame1Speed;
				yield return null;
			}
			_cameraEffectRenderer.color = _fadeToColor;

			Transition (_fromGamble, _toNonMainScreen, _miniGameNumber); //Swaps the active stage, you can do final transition effects here.
			REMO_MF2_MonsterMunch.ResumeMiniGame2 ();
			timer = 0;
			Camera.main.gameObject.transform.position = _miniGame2CamPos;
			yield return new WaitForSeconds (0.5f);
			while (timer <= 1)
			{
				_cameraEffectRenderer.color = Color.Lerp (_fadeToColor, _fadeFromColor, timer);
				timer += Time.deltaTime * _miniGame1Speed;
				yield return null;
			}

			_animator.enabled = true;
			_minigame2EndTransition = null;
			_transitionCollider.SetActive (false);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Once cleared, static calls throw until another handler runs ExtraAwakeBehaviour.
			_instance = null;
		}
	}
}
#pragma warning restore
