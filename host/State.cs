/*
 * Builds the multi-line report printed by the state command. The scene and time lines always
 * appear. The framework's states, stage, credit, bets, lines, reels, win and sound follow only
 * once an IG_MainGame object exists. The idle and loaded-scene lines appear only when those are
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// What the `state` command prints. The one place where the framework's state is read.
    /// </summary>
    public static class State
    {
        public static string Describe(Session session)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("scene: " + session.SceneName + (session.Server != null ? " (server " + session.Server + ")" : " (demo)"));
            text.AppendLine("time: " + Time.time.ToString("0.00") + " s");

            // The framework's statics hold no game until a main game has started.
            if (UnityEngine.Object.FindObjectOfType<IG_MainGame>() == null)
            {
                // TrimEnd drops the trailing line break that the last AppendLine left, here and in
                // the full report.
                return text.ToString().TrimEnd();
            }

            // Every GameState value is tested with IsStateActive, so several active states can be
            // listed alongside the current one.
            List<GameState> active = Enum.GetValues(typeof(GameState)).Cast<GameState>().Where(IG_MainGame.IsStateActive).ToList();
            text.AppendLine("states: " + (active.Count > 0 ? string.Join(", ", active) : "none") + " (current " + IG_MainGame.GetCurrentState() + ")");
            text.AppendLine("stage: " + IGB_GameStageHandler.CurrentStage);
            text.AppendLine("credit: " + IG_CreditManager.Credit);
            text.AppendLine("bet: " + IG_BetManager.CurrentBet + " a line, total " + IG_BetManager.TotalBet);
            text.AppendLine("lines: " + IG_LineManager.GetActiveWinLines() + " of " + IG_LineManager.GetMaxWinLines());
            text.AppendLine("free spins: " + IG_FreeSpinManager.FreeSpins);
            text.AppendLine("reels: " + Reels());
            text.AppendLine("last win: " + IG_LastWinData.totalWin + (IG_LastWinData.jackpotWin > 0 ? " (jackpot " + IG_LastWinData.jackpotWin + ")" : ""));
            text.AppendLine("sound: " + (IG_MainGame.Mute ? "muted" : "on"));
            IGB_IdleManager idle = UnityEngine.Object.FindObjectOfType<IGB_IdleManager>();
            if (idle != null)
            {
                // The begun idle events come from the idle manager's member named _begunEvents,
                // read through Engine.Get.
                List<IG_IdleEventType> begun = Engine.Get<List<IG_IdleEventType>>(idle, "_begunEvents");
                text.AppendLine("idle: " + (begun.Count > 0 ? string.Join(", ", begun) : "none"));
            }
            if (Engine.LoadedScene != null)
            {
                text.AppendLine("scene loaded: " + Engine.LoadedScene);
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// The result values shown by the main reel set (positions in the main YAML's symbols; 0 =
        /// none yet), reel by reel, top row first.
        /// </summary>
        static string Reels()
        {
            if (IGB_ReelSet.main == null)
            {
                return "none";
            }
            IGB_ReelSymbol[] symbols = Engine.Get<IGB_ReelSymbol[]>(IGB_ReelSet.main, "_symbols");
            int height = Engine.Get<int>(IGB_ReelSet.main, "ReelHeight");
            List<string> reels = new List<string>();
            // The flat symbol array is cut into runs of height; 15 symbols with a height of 3 give
            // five bracketed reels, and a shorter final run still gets its own group.
            for (int reel = 0; reel * height < symbols.Length; reel++)
            {
                // Adding one to each symbol index makes an index of -1 print as 0.
                reels.Add("[" + string.Join(" ", symbols.Skip(reel * height).Take(height).Select(s => s.GetSymbolIndex() + 1)) + "]");
            }
            return string.Join(" ", reels);
        }
    }
}
