using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Ids of the special symbols the win evaluation looks for. They start at the framework
    /// defaults, and IG_WinManager.Initialise fills the minigame symbols from the main YAML.
    /// </summary>
    public static class IG_SymbolConfiguration
    {
        public static int symbol_any = IG_ReelDefaults.ANY;
        public static int symbol_wild = IG_ReelDefaults.WILD;
        public static int symbol_free = IG_ReelDefaults.FREESPIN;
        public static int symbol_jackpot = IG_ReelDefaults.JACKPOT;
        /// <summary>
        /// Bonus symbols, in minigame order: the first one starts minigame 1.
        /// </summary>
        public static List<int> symbol_minigames = new List<int>();
    }
}
