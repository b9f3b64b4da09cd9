/*
 * Holds the per-line bet and the total bet, which is the per-line bet times the active win lines.
 * It moves the per-line bet in tiered steps: 1 below 10, 10 up to 100, 20 up to 500 and 100 above.
 * Player actions call IncreaseBet, DecreaseBet, SetBet or the min/max setters, while server
 * responses arriving through networker events overwrite the bet via UpdateBetFromServer. Each of
 * these paths ends in UpdateLabel, which recomputes TotalBet and raises BetUpdated with both
 * formatted and raw values. Initialise must run first to take the limits and subscribe to the
 * server events.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public static class IG_BetManager
	{
		public static event System.EventHandler<IG_Event_BetUpdatedEventArgs> BetUpdated;

		public static int MinimumBet = 2;
		public static int MaximumBet = 500;
		public static int CurrentBet = 100;
		public static int TotalBet = 100;
        /// <summary>
        /// When false, bet values in spin, gamble, mini-game and free-spin responses are ignored;
        /// the resume response still sets the bet.
        /// </summary>
        public static bool allowImmediateUpdateFromServer = true;

		private const int BET_THRESHOLD_1	= 10;
		private const int BET_THRESHOLD_2	= 100;
		private const int BET_THRESHOLD_3	= 500;

		private const int BET_STEP_1		= 1;
		private const int BET_STEP_2		= 10;
		private const int BET_STEP_3		= 20;
		private const int BET_STEP_4		= 100;

		/// <summary>
		/// Scratch results of the WorkOut methods; CheckNextBet reads UpStep after computing it
		/// without applying it.
		/// </summary>
		private static int DownStep;
		private static int UpStep;
        /// <summary>
        /// True only while a server bet is being applied, so BetUpdated listeners can tell it apart
        /// from a player change.
        /// </summary>
        public static bool isUpdatingFromServer = false;

		public static void Initialise(int SetMinimumBet, int SetMaximumBet, int SetCurrentBet)
		{
			MinimumBet = SetMinimumBet;
			MaximumBet = SetMaximumBet;
			CurrentBet = SetCurrentBet;
			IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
			IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
			IG_SlotNetworker.BetSettingsUpdated -= HandleBetSettingsUpdated;
			IG_SlotNetworker.BetSettingsUpdated += HandleBetSettingsUpdated;

			IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
			IG_SlotNetworker.SpinResponded += HandleSpinResponded;

			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequest;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequest;

			IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
			IG_SlotNetworker.GambleResponded += HandleGambleResponded;

			IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
			IG_SlotNetworker.GambleCollected += HandleGambleCollected;

			IG_SlotNetworker.FreeSpinsBonusReceived -= HandleFreeSpinsBonusReceived;
			IG_SlotNetworker.FreeSpinsBonusReceived += HandleFreeSpinsBonusReceived;

			TotalBet = CurrentBet * IG_LineManager.GetActiveWinLines();
			UpdateLabel(false);
		}

		private static void HandleFreeSpinsBonusReceived(object sender, IG_Event_FreeSpinsBonusReceived e)
		{
			UpdateBetFromServer(e.bet);
		}

		private static void HandleGambleCollected(object sender, IG_Event_GambleCollected e)
		{
			UpdateBetFromServer(e.betAmount);
		}

		private static void HandleGambleResponded(object sender, IG_Event_GambleResponded e)
		{
			UpdateBetFromServer(e.betAmount);
		}

		private static void HandleMiniGameRequest(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
		{
			UpdateBetFromServer(e.BetAmount);
		}

		private static void HandleSpinResponded(object sender, IG_Event_SpinResponded e)
		{
			UpdateBetFromServer(e.betAmount);
		}

		/// <summary>
		/// Acts only on a bet that differs from the current one, and ends any running autospin
		/// before the label update.
		/// </summary>
		private static void UpdateBetFromServer(int bet)
		{
            if (bet != CurrentBet && allowImmediateUpdateFromServer)
			{
                isUpdatingFromServer = true;
                CurrentBet = bet;
                IG_AutospinManager.EndAutospin();
                UpdateLabel(false);
                isUpdatingFromServer = false;
			}
		}

		private static void HandleResumeResponded(object sender, IG_Event_ResumeResponded evt)
		{
			CurrentBet = evt.lastBet;
			UpdateLabel(false);
		}

		/// <summary>
		/// Only the limits change; CurrentBet is left as it is even if it now lies outside them.
		/// </summary>
		private static void HandleBetSettingsUpdated(object sender, IG_Event_BetSettingsUpdated evt)
		{
			MaximumBet = evt.maxBet;
			MinimumBet = evt.minBet;
		}

		/// <summary>
		/// Steps up once while below MaximumBet and keeps the demo client's bet in step.
		/// </summary>
		public static void IncreaseBet()
		{
			if (CurrentBet < MaximumBet)
			{
				WorkOutBetIncrease(true);

				if (IG_MainGame.DemoMode)
				{
					IG_DemoClient.bet = CurrentBet;
				}

				UpdateLabel(false);
			}
		}

		/// <summary>
		/// When the total bet exceeds credit, steps down repeatedly until it fits or the minimum is
		/// reached. Example: 20 lines, bet 10, credit 150 goes 10, 9, 8, 7, ending at a TotalBet of
		/// 140.
		/// </summary>
		public static void DecreaseBet()
		{
			if (TotalBet > IG_CreditManager.Credit)
			{
				while (TotalBet > IG_CreditManager.Credit && CurrentBet > MinimumBet)
				{
					WorkOutBetDecrease(true);
					TotalBet = CurrentBet * IG_LineManager.GetActiveWinLines();
				}

				UpdateLabel(false);

				if (IG_MainGame.DemoMode)
				{
					IG_DemoClient.bet = CurrentBet;
				}
			}
			else
			{
				if (CurrentBet > MinimumBet)
				{
					WorkOutBetDecrease(true);

					if (IG_MainGame.DemoMode)
					{
						IG_DemoClient.bet = CurrentBet;
					}

					UpdateLabel(false);
				}
			}
		}

		/// <summary>
		/// Picks the step that reaches the next tier multiple. CurrentBet / step is integer
		/// division, so the product is the multiple at or below the bet, and the step lands on the
		/// next one up: 45 gives 40, step 10-(45-40)=5, bet 50; 60 steps a full 10 to 70; 130 gives
		/// 120, step 10, bet 140. Below 10 the step is 1.
		/// </summary>
		private static void WorkOutBetIncrease(bool set)
		{
			if (CurrentBet < BET_THRESHOLD_1)
			{
				UpStep = BET_STEP_1;
			}
			else
			{
				if (CurrentBet < BET_THRESHOLD_2)
				{
					var upNextHighestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_2) * BET_STEP_2;

					if (upNextHighestStep != CurrentBet)
					{
						UpStep = BET_STEP_2 - (CurrentBet - upNextHighestStep);
					}
					else
					{
						UpStep = BET_STEP_2;
					}
				}
				else
				{
					if (CurrentBet < BET_THRESHOLD_3)
					{
						var upNextHighestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_3) * BET_STEP_3;

						if (upNextHighestStep != CurrentBet)
						{
							UpStep = BET_STEP_3 - (CurrentBet - upNextHighestStep);
						}
						else
						{
							UpStep = BET_STEP_3;
						}
					}
					else
					{
						var upNextHighestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_4) * BET_STEP_4;

						if (upNextHighestStep != CurrentBet)
						{
							UpStep = BET_STEP_4 - (CurrentBet - upNextHighestStep);
						}
						else
						{
							UpStep = BET_STEP_4;
						}
					}
				}
			}

			if (set)
			{
				CurrentBet += UpStep;
			}
		}

		/// <summary>
		/// Uses inclusive thresholds, so 10, 100 and 500 take the lower tier's step: 100 drops by
		/// 10 to 90 and 500 by 20 to 480. A bet between multiples drops to the multiple below, so
		/// 45 goes to 40.
		/// </summary>
		private static void WorkOutBetDecrease(bool set)
		{
			if (CurrentBet <= BET_THRESHOLD_1)
			{
				DownStep = BET_STEP_1;
			}
			else
			{
				if (CurrentBet <= BET_THRESHOLD_2)
				{
					var downNextLowestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_2) * BET_STEP_2;
					if (downNextLowestStep != CurrentBet)
					{
						DownStep = CurrentBet - downNextLowestStep;
					}
					else
					{
						DownStep = BET_STEP_2;
					}
				}
				else
				{
					if (CurrentBet <= BET_THRESHOLD_3)
					{
						var downNextLowestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_3) * BET_STEP_3;
						if (downNextLowestStep != CurrentBet)
						{
							DownStep = CurrentBet - downNextLowestStep;
						}
						else
						{
							DownStep = BET_STEP_3;
						}
					}
					else
					{
						var downNextLowestStep = Mathf.CeilToInt(CurrentBet / BET_STEP_4) * BET_STEP_4;
						if (downNextLowestStep != CurrentBet)
						{
							DownStep = CurrentBet - downNextLowestStep;
						}
						else
						{
							DownStep = BET_STEP_4;
						}
					}
				}
			}

			if (set)
			{
				CurrentBet -= DownStep;
			}
		}

		/// <summary>
		/// Computes UpStep without applying it, then tests whether the next bet times the active
		/// lines is affordable and within MaximumBet.
		/// </summary>
		public static bool CheckNextBet()
		{
			WorkOutBetIncrease(false);

			if ((CurrentBet + UpStep) * IG_LineManager.GetActiveWinLines() <= IG_CreditManager.Credit && !(CurrentBet + UpStep > MaximumBet))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Tests whether one more win line at the current bet would still fit the credit.
		/// </summary>
		public static bool CheckNextLines()
		{
			if (CurrentBet * (IG_LineManager.GetActiveWinLines() + 1) <= IG_CreditManager.Credit && !(CurrentBet > MaximumBet))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Bet changes pass through here so that TotalBet equals CurrentBet times the active lines
		/// before listeners are told.
		/// </summary>
		public static void UpdateLabel(bool WinLines, bool showLineVisuals = true)
		{
			TotalBet = CurrentBet * IG_LineManager.GetActiveWinLines();
			RaiseBetUpdatedEvent(IG_CreditManager.FormatCurrency(CurrentBet), IG_CreditManager.FormatCurrency(TotalBet));

			if (WinLines)
			{
				IG_LineManager.UpdateWinLines (true, IG_LineManager.GetActiveWinLines(), true, showLineVisuals);
			}
		}

		internal static void RaiseBetUpdatedEvent(string currentBet, string totalBet)
		{
			if (BetUpdated != null)
			{
				BetUpdated(null, new IG_Event_BetUpdatedEventArgs(currentBet, totalBet, CurrentBet, TotalBet));
			}
			else
			{
				Debug.Log("IG_BetManager > Warning: no listener for BetUpdated.");
			}
		}

		/// <summary>
		/// Same result as UpdateLabel without the win-line update, for use elsewhere in the
		/// assembly.
		/// </summary>
		internal static void RaiseBetUpdatedEventForced()
		{
			TotalBet = CurrentBet * IG_LineManager.GetActiveWinLines();
			if (BetUpdated != null)
			{
				BetUpdated(null, new IG_Event_BetUpdatedEventArgs(IG_CreditManager.FormatCurrency(CurrentBet), IG_CreditManager.FormatCurrency(TotalBet), CurrentBet, TotalBet));
			}
			else
			{
				Debug.Log("IG_BetManager > Warning: no listener for BetUpdated.");
			}
		}

		/// <summary>
		/// The affordability check uses the requested bet; when it fails without forceValue,
		/// IncreaseBetToMax picks the highest affordable bet and newBet is dropped.
		/// </summary>
		public static void SetBet(int newBet, bool forceValue)
		{
			var desiredBet = newBet * IG_LineManager.GetActiveWinLines();

			if (desiredBet > IG_CreditManager.Credit && !forceValue)
			{
				IncreaseBetToMax();
			}
			else
			{
				CurrentBet = newBet;

				if (IG_MainGame.DemoMode)
				{
					IG_DemoClient.bet = CurrentBet;
				}
			}

			UpdateLabel(false, false);
		}

		/// <summary>
		/// Snaps a bet to its tier by integer division, rounding down: 45 gives 40, 130 gives 120
		/// and 550 gives 500; below 10 the value comes back unchanged.
		/// </summary>
		public static int BetToActualBetPossible(int CurrentBet)
		{
			if (CurrentBet < BET_THRESHOLD_1)
			{
				return CurrentBet;
			}
			else
			{
				if (CurrentBet < BET_THRESHOLD_2)
				{
					return Mathf.CeilToInt(CurrentBet / BET_STEP_2) * BET_STEP_2;
				}
				else
				{
					if (CurrentBet < BET_THRESHOLD_3)
					{
						return Mathf.CeilToInt(CurrentBet / BET_STEP_3) * BET_STEP_3;
					}
					else
					{
						return Mathf.CeilToInt(CurrentBet / BET_STEP_4) * BET_STEP_4;
					}
				}
			}
		}

		/// <summary>
		/// Starts from the minimum and steps up while CheckNextBet allows. With credit 1000, 10
		/// lines and minimum 2, the bet climbs 2 to 10, then by tens to 100, and stops there
		/// because 120 times 10 exceeds 1000.
		/// </summary>
		public static void IncreaseBetToMax()
		{
			CurrentBet = MinimumBet;
			while (CheckNextBet())
			{
				if (CurrentBet < MaximumBet)
				{
					WorkOutBetIncrease(true);

					if (IG_MainGame.DemoMode)
					{
						IG_DemoClient.bet = CurrentBet;
					}
				}
			}

			UpdateLabel(true, false);
		}

		/// <summary>
		/// Resets to the minimum without checking credit.
		/// </summary>
		public static void SetToMinBet()
		{
			CurrentBet = MinimumBet;

			if (IG_MainGame.DemoMode)
			{
				IG_DemoClient.bet = CurrentBet;
			}

			UpdateLabel(false, false);
		}
	}
}
