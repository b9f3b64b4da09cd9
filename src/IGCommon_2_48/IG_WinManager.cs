using System.Collections.Generic;
using System.IO;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Finds the wins on a set of reel results with the module system, and keeps the jackpot value
    /// the server reports.
    /// </summary>
    public static class IG_WinManager
    {
        /// <summary>
        /// The jackpot an all-jackpot line pays. Only the server reports it, so it stays 0 in demo
        /// mode.
        /// </summary>
        public static int JackpotValue { get; private set; }

        /// <summary>
        /// Reads the minigame symbols from the main YAML: every symbol after the jackpot symbol in
        /// "symbols" is a minigame symbol, in minigame order. For example, 14 symbols with the
        /// jackpot at 11 give minigame symbols 12 and 13.
        /// </summary>
        public static void Initialise(string dataFileText)
        {
            StringReader reader = new StringReader(dataFileText);
            YamlStream stream = new YamlStream();
            stream.Load(reader);

            YamlMappingNode rootNode = (YamlMappingNode)stream.Documents[0].RootNode;
            YamlSequenceNode symbols = rootNode.Children[new YamlScalarNode("symbols")] as YamlSequenceNode;

            IG_SymbolConfiguration.symbol_minigames = new List<int>();
            for (int i = IG_SymbolConfiguration.symbol_jackpot + 1; i < symbols.Children.Count; i++)
            {
                IG_SymbolConfiguration.symbol_minigames.Add(i);
            }
            IG_ReelDefaults.MINIGAMES = IG_SymbolConfiguration.symbol_minigames.ToArray();

            reader.Close();

            IG_SlotNetworker.JackpotValueReceived -= HandleJackpotValueReceived;
            IG_SlotNetworker.JackpotValueReceived += HandleJackpotValueReceived;
        }

        /// <summary>
        /// Returns the wins keyed by win line index (0 is line 1). reelResults is [reel][row] of
        /// symbol ids; only the first linesUsed win lines are checked.
        /// </summary>
        public static Dictionary<int, T> CheckForWins<T>(int linesUsed, int[][] reelResults) where T : IG_WinResult, new()
        {
            Dictionary<int, T> wins = new Dictionary<int, T>();

            IGB_ModuleManager.instance.CalculateWins(ref wins, linesUsed, ref reelResults);

            return wins;
        }

        private static void HandleJackpotValueReceived(object sender, IG_Event_JackpotValueReceived e)
        {
            JackpotValue = e.jackpotValue;
        }
    }
}
