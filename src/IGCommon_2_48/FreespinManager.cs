/*
 * Holds the player's free-spin count and the event argument types for reel start and reel stop.
 * IG_FreeSpinManager keeps the count in static state. It overwrites the count with each value the
 * networker reports and lowers it by one whenever the reel manager asks to start a spin. On each
 * change it raises FreeSpinsChanged and switches the FREE_SPIN game state. Demo builds can add to
 * or clear the count directly, which also updates the demo client's copy. The reel-stop arguments
 * compute the win totals once, at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public class IG_Event_ReelStartSpinArgs : EventArgs
    {
        public readonly bool IsAutoSpin;
        public readonly bool IsMaxBet;

        /// <summary>
        /// These flags record whether the spin request came from autospin or from the max-bet
        /// action.
        /// </summary>
        public IG_Event_ReelStartSpinArgs(bool FromAutoSpin, bool FromMaxBet)
        {
            IsAutoSpin = FromAutoSpin;
            IsMaxBet = FromMaxBet;
        }
    }

    public class IG_Event_FreeSpinChangedArgs : EventArgs
    {
        public readonly int FreeSpins;
        public IG_Event_FreeSpinChangedArgs(int freespins)
        {
            FreeSpins = freespins;
        }
    }

    public class IG_Event_ReelStopCompleteArgs : EventArgs
    {
        /// <summary>
        /// Maps a key to each win result. CalculateTotalWin reads only the values.
        /// </summary>
        public readonly Dictionary<int, IG_WinResult> winResults;
        public readonly int totalWinMultiplier;
        public readonly int totalWin;
        public int jackpotWin { get; protected set; }

        public IG_Event_ReelStopCompleteArgs(Dictionary<int, IG_WinResult> WinResults)
        {
            winResults = WinResults;
            // CalculateTotalWin is virtual and runs inside this constructor. It also sets
            // jackpotWin, so it must run before the demo branch below reads jackpotWin.
            totalWinMultiplier = CalculateTotalWin();
            if (IG_MainGame.DemoMode)
            {
                // Example: with a current bet of 5 and normal wins summing to 12, totalWin is 60.
                // A jackpot win of 500 then makes it 560, while totalWinMultiplier stays at 12.
                totalWin = IG_BetManager.CurrentBet * totalWinMultiplier;

                if (jackpotWin > 0)
                {
                    totalWin = totalWin + jackpotWin;
                }
            }
            else
            {
                // Outside demo mode the total is the server's reported reel win, and the local sum
                // only supplies totalWinMultiplier and jackpotWin.
                totalWin = ITGCommon.ITGCommon_ITGenetic.ITGNetworker.GetFieldInt("GameState_AmountWonOnReels");
            }
        }

        /// <summary>
        /// Returns the sum of the non-jackpot win amounts and stores any full-jackpot amount
        /// separately in jackpotWin.
        /// </summary>
        protected virtual int CalculateTotalWin()
        {
            jackpotWin = 0;
            int normalWin = 0;

            foreach (KeyValuePair<int, IG_WinResult> WinResult in winResults)
            {
                // If several entries are full-jackpot wins, each one replaces the stored value
                // instead of adding to it, so the last entry enumerated is kept.
                if (WinResult.Value.fullJackpotWin)
                    jackpotWin = WinResult.Value.winAmount;
                else
                    normalWin = normalWin + WinResult.Value.winAmount;
            }

            return normalWin;
        }
    }

    public class IG_Event_ReelStopEventArgs : EventArgs
    {
        public readonly int linesUsed;
        public readonly int[][] results;
        /// <summary>
        /// A callback carried with the stop request. It is internal, so only code in this assembly
        /// can read it.
        /// </summary>
        internal readonly EventHandler<IG_Event_ReelStopCompleteArgs> onComplete;

        public IG_Event_ReelStopEventArgs(int Lines, int[][] Results, EventHandler<IG_Event_ReelStopCompleteArgs> OnComplete)
        {
            linesUsed = Lines;
            results = Results;
            onComplete = OnComplete;
        }
    }

    public static class IG_FreeSpinManager
    {
        public static event EventHandler<IG_Event_FreeSpinChangedArgs> FreeSpinsChanged;
        public static int FreeSpins { get; private set; }
        public static int PreviousFreeSpins { get; private set; }

        /// <summary>
        /// Removing each handler before adding it lets Initialise be called more than once without
        /// the handlers running twice per event.
        /// </summary>
        public static void Initialise()
        {
            IG_SlotNetworker.FreeSpinsReceived -= HandleFreeSpinsReceived;
            IG_SlotNetworker.FreeSpinsReceived += HandleFreeSpinsReceived;

            IG_ReelManager.RequestStartSpin -= HandleRequestStartSpin;
            IG_ReelManager.RequestStartSpin += HandleRequestStartSpin;
        }

        private static void HandleFreeSpinsReceived(object sender, IG_Event_FreeSpinsReceived evt)
        {
            // The change event fires only when the reported count differs. PreviousFreeSpins keeps
            // the old value and is updated only here.
            if (FreeSpins != evt.freeSpins)
            {
                PreviousFreeSpins = FreeSpins;
                FreeSpins = evt.freeSpins;

                if (FreeSpinsChanged != null)
                    FreeSpinsChanged(null, new IG_Event_FreeSpinChangedArgs(FreeSpins));
            }

            if (IG_MainGame.DebugMode)
                Debug.Log("FreeSpins: " + FreeSpins);

            // The FREE_SPIN state is applied on every report, even an unchanged one, so the state
            // follows the server's count.
            if (FreeSpins > 0)
                IG_MainGame.ActivateState(GameState.FREE_SPIN);
            else
                IG_MainGame.DeactivateState(GameState.FREE_SPIN);
        }

        /// <summary>
        /// Only works in demo mode. Outside demo mode it logs an error and leaves the count
        /// unchanged.
        /// </summary>
        public static void AddDemoFreeSpins(int FreeSpinsToAdd)
        {
            if (IG_MainGame.DemoMode)
            {
                FreeSpins = FreeSpins + FreeSpinsToAdd;
                IG_DemoClient.freeSpins = FreeSpins;

                // The state is activated and the event raised only when the new total is positive.
                // Adding a value that leaves the total at zero or below changes the count but
                // raises nothing.
                if (IG_DemoClient.freeSpins > 0)
                {
                    IG_MainGame.ActivateState(GameState.FREE_SPIN);

                    if (FreeSpinsChanged != null)
                        FreeSpinsChanged(null, new IG_Event_FreeSpinChangedArgs(FreeSpins));
                }
            }
            else
            {
                Debug.LogError("IG_FreeSpinManager: You cannot add to free spins in play for real.");
            }
        }

        public static void ClearDemoFreeSpins()
        {
            // Requires both demo mode and the testing-mode attribute. Otherwise it logs an error
            // and the count is kept.
            if (IG_MainGame.DemoMode && ITGCommon.ITGCommon_ITGenetic.ITGGameAttributes.isTestingMode)
            {
                FreeSpins = 0;
                IG_DemoClient.freeSpins = FreeSpins;
                IG_MainGame.DeactivateState(GameState.FREE_SPIN);

                if (FreeSpinsChanged != null)
                    FreeSpinsChanged(null, new IG_Event_FreeSpinChangedArgs(FreeSpins));
            }
            else
            {
                Debug.LogError("IG_FreeSpinManager: You can only clear freespins on a dev build in demo mode.");
            }
        }

        /// <summary>
        /// Zeroes both copies of the count without raising FreeSpinsChanged or changing the
        /// FREE_SPIN state.
        /// </summary>
        public static void ResetFreeSpins()
        {
            IG_DemoClient.freeSpins = 0;
            FreeSpins = 0;
        }

        /// <summary>
        /// Lowers the count by one as each spin starts, if any free spins remain. When the server
        /// later reports that same lowered count after the reels stop, HandleFreeSpinsReceived sees
        /// no change and raises no second event.
        /// </summary>
        private static void HandleRequestStartSpin(object sender, IG_Event_ReelStartSpinArgs e)
        {
            if (FreeSpins > 0)
            {
                FreeSpins--;

                if (FreeSpinsChanged != null)
                    FreeSpinsChanged(null, new IG_Event_FreeSpinChangedArgs(FreeSpins));
            }
        }
    }
}
