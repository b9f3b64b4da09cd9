using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Switches between the main game, the gamble and the minigames when the server's game stage
	/// (GameState_Stage) changes: 0 is the main game, 1 the gamble and N + 1 minigame N. A change
	/// reported while the reels spin waits for the spin to stop (and for the wins, as the delays
	/// say). Subclasses show the screens in ChangeToGamble, ChangeToMiniGame and ChangeToMainGame,
	/// and call ChangeToMainComplete when the return to the main game is done.
	/// </summary>
	public abstract class IGB_GameStageHandler : MonoBehaviour
	{
		/// <summary>
		/// Stage numbers. They are ints because the stage is compared with the server's byte.
		/// </summary>
		public static class Stage
		{
			public const int BASIC = 0;
			public const int MainGame = BASIC;
			public const int Gamble = 1;
		}

		/// <summary>
		/// What a win passed to UpdateAmountWonOnFeature came from, when it is not a free-spin count.
		/// </summary>
		public static class FeatureType
		{
			public const int GAMBLE = -1;
		}

		/// <summary>
		/// Seconds a gamble result stays on screen before the return to the main game.
		/// </summary>
		protected const float GAMBLE_RESULT_DISPLAY_TIME = 2f;

		protected static IGB_GameStageHandler _instance;

		[SerializeField]
		protected GameObject _mainScreen;
		[SerializeField]
		protected GameObject _gambleScreen;
		[SerializeField]
		protected GameObject[] _miniGameScreens;

		[SerializeField]
		protected StageChangeDelay _gambleChangeDelay = StageChangeDelay.SPIN_ENDED;
		/// <summary>
		/// One entry a minigame: entry 0 is minigame 1 (stage 2).
		/// </summary>
		[SerializeField]
		protected StageChangeDelay[] _miniGameChangeDelay;

		protected int _amountWonOnFeature;
		protected int _numberOfBonusSymbols;

		bool _stageShown;
		bool _openQuickDepositOnReturn;

		public static int CurrentStage;
		public static int PreviousStage;

		/// <summary>
		/// Set by IG_GambleManager before a collect, so its stage change returns at once.
		/// </summary>
		public static bool GambleCollectRequested;

		public static event EventHandler ChangingToFeature;
		public static event EventHandler ChangeToMainGameComplete;

		protected virtual void Awake()
		{
			_instance = this;
			CurrentStage = Stage.BASIC;
			PreviousStage = Stage.BASIC;
			GambleCollectRequested = false;

			IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
			IG_SlotNetworker.GameStageChanged += HandleGameStageChanged;

			ExtraAwakeBehaviour();
		}

		/// <summary>
		/// Called at the end of Awake, for the subclass's own set up.
		/// </summary>
		protected virtual void ExtraAwakeBehaviour()
		{
		}

		protected virtual void OnDestroy()
		{
			IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
		}

		#region Stage changes

		protected virtual void HandleGameStageChanged(object sender, IG_Event_GameStageChanged e)
		{
			StageChanged(e.gameStage);
		}

		/// <summary>
		/// Re-reads the stage from the last server response and switches when it changed.
		/// </summary>
		public static void CheckStage()
		{
			_instance.StageChanged(ITGNetworker.GetFieldByte(IG_RequestHandler.gameState_StageField));
		}

		/// <summary>
		/// The first stage reported (the resume) is always shown; later ones only when they differ.
		/// </summary>
		protected virtual void StageChanged(int stage)
		{
			if (_stageShown && stage == CurrentStage)
			{
				return;
			}
			_stageShown = true;

			PreviousStage = CurrentStage;
			CurrentStage = stage;

			// The feature pauses autospin; ChangeToMainComplete resumes it.
			if (CurrentStage > Stage.BASIC && IG_AutospinManager.AutospinActive && !IG_AutospinManager.AutospinPaused)
			{
				IG_AutospinManager.PauseAutospin();
			}

			if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
			{
				IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
				IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
			}
			else if (CurrentStage == Stage.BASIC && PreviousStage == Stage.Gamble && !GambleCollectRequested)
			{
				// A gamble spin's result stays up for a while before the main game returns.
				IG_MainGame.RemoteStartCoroutine(WaitForWins(GAMBLE_RESULT_DISPLAY_TIME));
			}
			else
			{
				GambleCollectRequested = false;
				if (CurrentStage > Stage.Gamble)
				{
					_numberOfBonusSymbols = ITGNetworker.GetFieldByte("GameState_BonusSymbolCount");
				}
				SetNewStage(CurrentStage);
			}
		}

		/// <summary>
		/// The reels of the spin that changed the stage have stopped: the switch waits as the
		/// stage's delay says.
		/// </summary>
		protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
		{
			IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;

			if (CurrentStage != PreviousStage)
			{
				SetNewState();

				_numberOfBonusSymbols = CheckWinsForMiniGames(e.winResults);

				StageChangeDelay delay = StageChangeDelay.SPIN_ENDED;
				if (CurrentStage == Stage.Gamble)
				{
					delay = _gambleChangeDelay;
				}
				else if (CurrentStage > Stage.Gamble)
				{
					delay = _miniGameChangeDelay[CurrentStage - 2];
				}

				switch (delay)
				{
				case StageChangeDelay.SHOW_WINS_TOGETHER:
					IG_MainGame.RemoteStartCoroutine(WaitForWins(IGB_ReelSet.main.GetWinAnimationTime()));
					break;
				case StageChangeDelay.CYCLE_ALL_WINS:
					IG_MainGame.RemoteStartCoroutine(WaitForWins(IGB_ReelSet.main.GetWinAnimationTime() * e.winResults.Count));
					break;
				default:
					SetNewStage(CurrentStage);
					break;
				}
			}
		}

		/// <summary>
		/// Waits the given seconds, then switches to the current stage.
		/// </summary>
		protected IEnumerator WaitForWins(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			GambleCollectRequested = false;
			SetNewStage(CurrentStage);
		}

		/// <summary>
		/// Activates the GameState of the current stage, so the main game's buttons stop before the
		/// screens switch.
		/// </summary>
		protected void SetNewState()
		{
			if (CurrentStage == Stage.Gamble)
			{
				IG_MainGame.ActivateState(GameState.GAMBLE);
			}
			else if (CurrentStage > Stage.Gamble)
			{
				IG_MainGame.ActivateState(GameState.MINI_GAME, CurrentStage - 1);
			}
		}

		/// <summary>
		/// Switches to the given stage. A minigame first gets its data for the bonus symbols won.
		/// </summary>
		protected void SetNewStage(int stage)
		{
			if (stage == Stage.BASIC)
			{
				ChangeToMainGame(PreviousStage == Stage.Gamble, PreviousStage - 1);
				return;
			}

			_amountWonOnFeature = 0;
			SetNewState();

			if (ChangingToFeature != null)
			{
				ChangingToFeature(this, EventArgs.Empty);
			}

			if (stage == Stage.Gamble)
			{
				ChangeToGamble();
			}
			else
			{
				IG_MiniGameClient.ResumeMiniGame(_numberOfBonusSymbols);
				ChangeToMiniGame(stage - 1);
			}
		}

		/// <summary>
		/// The number of bonus symbols in the wins: the longest run of a minigame symbol.
		/// </summary>
		protected int CheckWinsForMiniGames(Dictionary<int, IG_WinResult> wins)
		{
			int bonusSymbols = 0;
			foreach (IG_WinResult win in wins.Values)
			{
				for (int i = 0; i < win.winSymbols.Count; i++)
				{
					if (IG_SymbolConfiguration.symbol_minigames.Contains(win.winSymbols[i]) && win.nSymbols[i] > bonusSymbols)
					{
						bonusSymbols = win.nSymbols[i];
					}
				}
			}
			return bonusSymbols;
		}

		#endregion

		#region Screens

		protected virtual void ChangeToGamble()
		{
			if (_gambleScreen != null)
			{
				_mainScreen.SetActive(false);
				_gambleScreen.SetActive(true);
			}
		}

		/// <summary>
		/// Minigame numbers start at 1: minigame 1 is element 0 of _miniGameScreens.
		/// </summary>
		protected virtual void ChangeToMiniGame(int number)
		{
			_mainScreen.SetActive(false);
			_miniGameScreens[number - 1].SetActive(true);
		}

		/// <summary>
		/// MiniGameNumber is the minigame left (0 from the gamble, -1 at the start).
		/// </summary>
		protected virtual void ChangeToMainGame(bool FromGamble, int MiniGameNumber)
		{
			_mainScreen.SetActive(true);

			if (FromGamble)
			{
				if (_gambleScreen != null)
				{
					_gambleScreen.SetActive(false);
				}
			}
			else
			{
				foreach (GameObject miniGame in _miniGameScreens)
				{
					miniGame.SetActive(false);
				}
			}

			ChangeToMainComplete();
		}

		/// <summary>
		/// Ends the return to the main game, after delay seconds: the feature's states end, the main
		/// game's state starts, ChangeToMainGameComplete is raised and a paused autospin resumes.
		/// </summary>
		protected static void ChangeToMainComplete(float delay = 0)
		{
			if (delay > 0)
			{
				IG_MainGame.RemoteStartCoroutine(_instance.DelayedChangeToMainComplete(delay));
				return;
			}

			IG_MainGame.ActivateState(GameState.MAIN_GAME);
			IG_MainGame.DeactivateState(GameState.GAMBLE_SPINNING);
			IG_MainGame.DeactivateState(GameState.GAMBLE);
			IG_MainGame.DeactivateState(GameState.MINI_GAME_SPINNING);
			IG_MainGame.DeactivateState(GameState.MINI_GAME);

			// The lobby asks for quick deposit on load (IG_MainGame.OpenQuickDepositOnLoadGame): it
			// opens on the first return to the main game, the game's start, once.
			if (_instance._openQuickDepositOnReturn || IG_MainGame.OpenQuickDepositOnLoadGame)
			{
				_instance._openQuickDepositOnReturn = false;
				IG_MainGame.ResetOpenQuickDepositOnLoad();
				IG_QuickDeposit.ShowPanel();
			}

			if (ChangeToMainGameComplete != null)
			{
				ChangeToMainGameComplete(_instance, EventArgs.Empty);
			}

			// Autospin goes on only when nothing (exit, paytable, deposit) was opened over it.
			if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused && IG_MainGame.GetCurrentState() == GameState.AUTOPLAY)
			{
				IG_AutospinManager.ResumeAutospin(_instance._amountWonOnFeature);
			}
		}

		IEnumerator DelayedChangeToMainComplete(float delay)
		{
			yield return new WaitForSeconds(delay);
			ChangeToMainComplete();
		}

		/// <summary>
		/// Opens the quick deposit once the game is back on the main screen.
		/// </summary>
		public static void OpenQuickDepositOnReturnToMainScreen()
		{
			_instance._openQuickDepositOnReturn = true;
		}

		#endregion

		#region Feature wins

		/// <summary>
		/// Records the amount won on the current feature. The second value is the free spins the
		/// feature gave or FeatureType.GAMBLE; the amount is kept the same way for both. In demo
		/// play the free spins are added here, where the server would add them.
		/// </summary>
		public static void UpdateAmountWonOnFeature(int amountWon, int freeSpinsOrFeature = 0)
		{
			_instance._amountWonOnFeature = amountWon;
			if (IG_MainGame.DemoMode && freeSpinsOrFeature > 0)
			{
				IG_FreeSpinManager.AddDemoFreeSpins(freeSpinsOrFeature);
			}
		}

		public static int GetAmountWonOnFeature()
		{
			return _instance._amountWonOnFeature;
		}

		/// <summary>
		/// The bonus symbols that started the current minigame.
		/// </summary>
		public static int GetNumberOfBonusSymbolsWon()
		{
			return _instance._numberOfBonusSymbols;
		}

		#endregion
	}
}
