using System;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Runs a spin of the main reels from start to finish:
    /// Spin raises RequestStartSpin and starts the reel set; the reel set calls RequestSpin when
    /// its reels are moving, which asks the server (in demo mode after drawing the results and
    /// their wins here); SpinResponded stops the reel set on the results; when the reels have
    /// stopped the last win is stored, StopSpinComplete is raised and the server is told, which
    /// raises credit, free spins and the amount won.
    /// </summary>
    public static class IG_ReelManager
    {
        #region Events
        public static event EventHandler<IG_Event_ReelStartSpinArgs> RequestStartSpin;
        public static event EventHandler<IG_Event_ReelStopCompleteArgs> StopSpinComplete;

        /// <summary>
        /// Tells the reel sets to spin, and to stop on the results.
        /// </summary>
        internal static event EventHandler<IG_Event_ReelStartSpinArgs> StartSpin;
        internal static event EventHandler<IG_Event_ReelStopEventArgs> StopSpin;
        #endregion

        #region Debug forcing (demo mode)
        /// <summary>
        /// -1 draws from the reel strips, -2 forces a loss, and 0 or more forces symbol index
        /// ForceValue (result value ForceValue + 1) on the first ForceAmount reels.
        /// </summary>
        public static int ForceValue = -1;
        /// <summary>
        /// How many reels, from the first, show the forced symbol.
        /// </summary>
        public static int ForceAmount = 5;
        #endregion

        /// <summary>
        /// Gives the main YAML and the extra YAML files to the reel modules, and listens for spin
        /// replies.
        /// </summary>
        public static void Initialise(string dataFileText, string[] extraYaml)
        {
            IGB_ModuleManager.instance.ParseYAML(dataFileText, extraYaml);

            IG_SlotNetworker.SpinResponded -= HandleSpinResponded;
            IG_SlotNetworker.SpinResponded += HandleSpinResponded;
        }

        /// <summary>
        /// Starts a spin of the main reels with the current bet and lines.
        /// </summary>
        public static void Spin(bool autospin, bool maxBet)
        {
            IG_LastSpinDetails.linesUsed = IG_LineManager.GetActiveWinLines();
            IG_LastSpinDetails.betUsed = IG_BetManager.CurrentBet;
            IG_LastSpinDetails.totalBetUsed = IG_BetManager.TotalBet;
            IG_LastSpinDetails.freeSpins = IG_FreeSpinManager.FreeSpins;

            IG_MainGame.ActivateState(GameState.SPINNING_REELS);

            IG_Event_ReelStartSpinArgs args = new IG_Event_ReelStartSpinArgs(autospin, maxBet);

            if (RequestStartSpin != null)
            {
                RequestStartSpin(null, args);
            }

            if (StartSpin != null)
            {
                StartSpin(null, args);
            }
        }

        /// <summary>
        /// Called by the reel set once its reels are moving. In demo mode the results are drawn from
        /// the reel strips and their wins worked out here, and the fake server is given them before
        /// the request.
        /// </summary>
        internal static void RequestSpin(bool autospin, bool maxBet, int reelWidth, int reelHeight)
        {
            byte lines = IG_LineManager.GetActiveWinLines();

            if (IG_MainGame.DemoMode)
            {
                SetupDemoSpin(lines, reelWidth, reelHeight);
            }

            IG_SlotNetworker.RequestSpin(IG_BetManager.CurrentBet,
                                         lines,
                                         (byte)(autospin ? 1 : 0),
                                         IG_GambleManager.ThresholdIndex,
                                         IG_GambleManager.GambleEnabled,
                                         (byte)(maxBet ? 1 : 0));
        }

        /// <summary>
        /// Draws the reels, evaluates the active lines and hands the outcome to IG_DemoClient. The
        /// amount won is in multiples of the line bet; free spins from every line are added; the
        /// bonus symbol and its count come from the line holding it, and that symbol's place in
        /// the minigame symbols (from 1) is the minigame started.
        /// </summary>
        private static void SetupDemoSpin(byte lines, int reelWidth, int reelHeight)
        {
            int[][] results = IGB_ModuleManager.instance.GenerateRandomResults(reelWidth, reelHeight, ForceValue, false, ForceAmount);

            Dictionary<int, IG_WinResult> wins = IG_WinManager.CheckForWins<IG_WinResult>(lines, results);

            int amountWon = 0;
            int freeSpins = 0;
            byte bonusSymbol = 0;
            byte bonusCount = 0;
            byte miniGame = 0;

            foreach (KeyValuePair<int, IG_WinResult> win in wins)
            {
                if (!win.Value.fullJackpotWin)
                {
                    amountWon += win.Value.winAmount;
                }

                freeSpins += win.Value.freeSpins;

                for (int i = 0; i < win.Value.winSymbols.Count; i++)
                {
                    int minigameIndex = IG_SymbolConfiguration.symbol_minigames.IndexOf(win.Value.winSymbols[i]);

                    if (minigameIndex >= 0)
                    {
                        bonusSymbol = (byte)win.Value.winSymbols[i];
                        bonusCount = (byte)win.Value.nSymbols[i];
                        miniGame = (byte)(minigameIndex + 1);
                    }
                }
            }

            IG_DemoClient.SetupServerSpin(IG_BetManager.CurrentBet, lines, results, amountWon,
                                          IG_MainGame.DEMO_SERVER_DELAY_TIME, freeSpins,
                                          bonusSymbol, bonusCount, miniGame);
        }

        private static void HandleSpinResponded(object sender, IG_Event_SpinResponded e)
        {
            if (StopSpin != null)
            {
                StopSpin(null, new IG_Event_ReelStopEventArgs(e.linesUsed, e.winResults, HandleReelsStopComplete));
            }
        }

        /// <summary>
        /// The reels have stopped: the last win is stored, the spin state ends and StopSpinComplete
        /// is raised; then the server is told, which raises credit, free spins and the amount won,
        /// and autospin goes on.
        /// </summary>
        private static void HandleReelsStopComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            IG_LastWinData.totalWin = e.totalWin;
            IG_LastWinData.jackpotWin = e.jackpotWin;
            IG_LastWinData.totalBet = IG_LastSpinDetails.totalBetUsed;
            IG_LastWinData.totalWinText = IG_CreditManager.FormatCurrency(e.totalWin, false);

            IG_MainGame.DeactivateState(GameState.SPINNING_REELS);

            if (StopSpinComplete != null)
            {
                StopSpinComplete(null, e);
            }

            IG_SlotNetworker.MainReelsSpinEnded();

            IG_AutospinManager.SpinComplete(e.totalWin);
        }
    }
}
