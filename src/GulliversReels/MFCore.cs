/*
 * Runs the guard-picking fight minigame on the client. Resume reads the fight data from
 * IG_MiniGameClient into networkGameState and sets up three guards with their wheel structures and
 * multipliers. The player's first click on a guard hides the others, moves the picked one to the
 * display point and listens for its result. When that guard reports a result, a win or loss
 * message is shown, and its callback ends the minigame through RequestEndMiniGame. In demo mode
 * MFFakeServer writes the data into the same store before it is read.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.GulliversReels.Collections;
using LordeLix.GulliversReels.DevTools;
using UnityEngine;

namespace LordeLix.GulliversReels
{
	public class MFCore : MonoSingleton<MFCore>
	{
		[Header(" -- CONFIG -- ")]
		[Tooltip("Sesson objects. [REQUIRED]")]
		[SerializeField]
		protected SessonObject[] _sessionObjects;
		[Space(15)]
		[SerializeField]
		[Tooltip("Bet label. [REQUIRED]")]
		protected TextMesh _betLabel;
		[Space(15)]
		[SerializeField]
		[Tooltip("Tooltip. [REQUIRED]")]
		protected MFTooltip _tooltip;
		[SerializeField]
		[Tooltip("Win message. [REQUIRED]")]
		protected MFBigWin _winMessage;
		[Tooltip("Loss message. [REQUIRED]")]
		[SerializeField]
		protected MFBigWin _lossMessage;
		[SerializeField]
		[Tooltip("Fade overlay. [REQUIRED]")]
		protected Fader _fadeOverlay;
		[Tooltip("Display point. [REQUIRED]")]
		[Space(15)]
		[SerializeField]
		protected Transform _displayPoint;
		[SerializeField]
		[Tooltip("Kill point. [REQUIRED]")]
		protected Transform _killPoint;
		/// <summary>
		/// Refilled from IG_MiniGameClient on Resume and on every request response; the result
		/// handlers decide win or loss from its MinigameState_AmountWon.
		/// </summary>
		public MFNetworkGameState networkGameState;

		/// <summary>
		/// Raised from EndMinigameRoutine, which is handed to the win and loss messages as their
		/// callback.
		/// </summary>
		public static event System.Action RequestEndMiniGame;

		protected virtual void Awake()
		{
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleRequestResponded;
			// Removing first keeps a single subscription even if the handler was already attached.
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleRequestResponded;
		}

		protected virtual void OnDestroy()
		{
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleRequestResponded;

			// Removing a handler that was never added does nothing in C#, so clearing
			// ResultDisplayed on every guard is harmless.
			for (int i = 0; i < _sessionObjects.Length; i++)
			{
				_sessionObjects[i].guard.UserClick -= HandleUserClick;
				_sessionObjects[i].guard.ResultDisplayed -= HandleResultDisplayed;
			}
		}

		public virtual void Resume()
		{
			// Create a fake resume msg to send to client.
			if (IG_MainGame.DemoMode)
			{
				// In demo mode the reset data must be written before GetLastMFNetworkGameState
				// reads it below.
				MonoSingleton<MFFakeServer>.instance.ProduceResumeData();
			}

			// Create the dev ui if debug mode is on.
			if (IG_MainGame.DebugMode)
			{
				MonoSingleton<MFDevUI>.instance.Create();
			}

			// Update the network state with the new data.
			GetLastMFNetworkGameState(ref networkGameState);

			//Prepare the scene.
			PrepareSessionObjects();
		}

		public virtual void RequestSpin()
		{
			// If in demo mode, run a fake random spin
			if (IG_MainGame.DemoMode)
			{
				// The fake server writes its result into the client store before the spin request
				// is sent.
				MonoSingleton<MFFakeServer>.instance.RunSimulation();
			}

			IG_MiniGameClient.RequestSpin();
		}

		protected virtual void PrepareSessionObjects()
		{
			_fadeOverlay.FadeOutInstantly();

			for (int i = 0; i < _sessionObjects.Length; i++)
			{
				_sessionObjects[i].guard.UserClick -= HandleUserClick;
				// Unsubscribing first means a repeated Resume still leaves one click handler per
				// guard.
				_sessionObjects[i].guard.UserClick += HandleUserClick;
			}

			// Row 0, 1 and 2 go to the weak, medium and strong guard, matching session objects 0,
			// 1 and 2.
			var weakWheelMults = networkGameState.GulliversReels_Fight_Multipliers[0];
			var mediumWheelMults = networkGameState.GulliversReels_Fight_Multipliers[1];
			var strongWheelMults = networkGameState.GulliversReels_Fight_Multipliers[2];

			var weakWheelStruct = networkGameState.GulliversReels_Fight_WheelStructure[0];
			var mediumWheelStruct = networkGameState.GulliversReels_Fight_WheelStructure[1];
			var strongWheelStruct = networkGameState.GulliversReels_Fight_WheelStructure[2];

			_sessionObjects[0].guard.Init(_sessionObjects[0].spawnPoint, weakWheelStruct, weakWheelMults);
			_sessionObjects[1].guard.Init(_sessionObjects[1].spawnPoint, mediumWheelStruct, mediumWheelMults);
			_sessionObjects[2].guard.Init(_sessionObjects[2].spawnPoint, strongWheelStruct, strongWheelMults);

			MonoSingleton<FootProceduralAnimator>.instance.Init();

			_betLabel.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);

			_tooltip.Display();
		}

		protected virtual void GetLastMFNetworkGameState(ref MFNetworkGameState state)
		{
			state.MinigameOption_PickLocationIdx = IG_MiniGameClient.GetData<byte>("MinigameOption_PickLocationIdx");
			state.GulliversReels_Fight_Multipliers = IG_MiniGameClient.GetData<int[][]>("GulliversReels_Fight_Multipliers");
			state.GulliversReels_Fight_WheelIndex = IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_WheelIndex");
			state.GulliversReels_Fight_PickedGuard = IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_PickedGuard");
			state.GulliversReels_Fight_WheelStructure = IG_MiniGameClient.GetData<byte[][]>("GulliversReels_Fight_WheelStructure");
			state.MinigameState_AmountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
		}

		protected virtual void HandleRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs args)
		{
			// We have received a response from the server. Do stuff here.
			GetLastMFNetworkGameState(ref networkGameState);

			// Reports the amount won on every response, including 0.
			IGB_GameStageHandler.UpdateAmountWonOnFeature(networkGameState.MinigameState_AmountWon);

			// Comms with server are handled by FakeServer class in demo mode, so end the game here
			if (IG_MainGame.DemoMode)
				IG_MiniGameClient.EndMiniGame();
		}

		protected virtual void HandleResultDisplayed(byte result, GuardController guards)
		{
			_fadeOverlay.FadeOutInstantly();

			// For example, an amount won of 50 smashes and kills the guard and shows 50; 0 or less
			// shows the loss message.
			if (networkGameState.MinigameState_AmountWon > 0)
			{
				MonoSingleton<FootProceduralAnimator>.instance.Smash();
				guards.Kill(_killPoint.position);
				_winMessage.Display(networkGameState.MinigameState_AmountWon, EndMinigameRoutine);
			}
			else
			{
				_lossMessage.Display(0, EndMinigameRoutine);
			}
		}

		/// <summary>
		/// Every guard's click handler is removed here, so only the first click is handled.
		/// </summary>
		protected virtual void HandleUserClick(GuardController clickedGuard)
		{
			// Pop the clicked guard
			_tooltip.Hide();

			for (int i = 0; i < _sessionObjects.Length; i++)
			{
				_sessionObjects[i].guard.UserClick -= HandleUserClick;
				_sessionObjects[i].guard.SetClickable(false);

				// Hide all the guards who aren't clicked.
				if (_sessionObjects[i].guard != clickedGuard)
				{
					_sessionObjects[i].guard.Hide();
				}
				else
				{
					_sessionObjects[i].guard.ResultDisplayed -= HandleResultDisplayed;
					// Only the clicked guard reports its result to HandleResultDisplayed.
					_sessionObjects[i].guard.ResultDisplayed += HandleResultDisplayed;
				}
			}

			// Move the clicked guard to display position
			clickedGuard.MoveTo(_displayPoint.position);

			//Fade
			_fadeOverlay.FadeIn();
		}

		protected virtual void EndMinigameRoutine()
		{
			// The better-luck message is shown only for an amount of exactly 0.
			if (networkGameState.MinigameState_AmountWon == 0)
			{
				IG_AlphaManager.SetNewAlphaMessage(CONST.MESSAGE_BETTER_LUCK, AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, CONST.MESSAGE_BETTER_LUCK_TIME);
			}

			// Null when nothing has subscribed.
			if (RequestEndMiniGame != null)
				RequestEndMiniGame();
		}

		/// <summary>
		/// Pairs each guard with the spawn point passed to its Init.
		/// </summary>
		[System.Serializable]
		protected class SessonObject
		{
			public GuardController guard;
			public Transform spawnPoint;
		}
	}
}
