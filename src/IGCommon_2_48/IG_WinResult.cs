using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// The win found on one win line. Symbol ids are result values (positions in the main YAML's
    /// "symbols" list), so they are one above the reel set's symbol indexes.
    /// </summary>
    public class IG_WinResult
    {
        /// <summary>
        /// The symbols that won on this line, one entry per kind of win (payline, bonus, free spins,
        /// jackpot).
        /// </summary>
        public List<int> winSymbols = new List<int>();
        /// <summary>
        /// How many of each entry of winSymbols are in the win, at the same position.
        /// </summary>
        public List<int> nSymbols = new List<int>();
        /// <summary>
        /// The paytable entry matched, or the symbols on the line for bonus and free spin wins.
        /// </summary>
        public int[] symbols;
        /// <summary>
        /// The row of the line on each reel.
        /// </summary>
        public int[] indexes;
        /// <summary>
        /// Multiple of the line bet, or the amount itself when fullJackpotWin is set.
        /// </summary>
        public int winAmount;
        public int freeSpins;
        public bool fullJackpotWin;

        /// <summary>
        /// Indexes of the line's symbols in a reel set that stores its symbols reel by reel. For
        /// example, rows {0,1,2,1,0} with a reel height of 3 give {0,4,8,10,12}.
        /// </summary>
        public int[] GetSymbolIndexes(int reelHeight)
        {
            int[] symbolIndexes = new int[indexes.Length];

            for (int i = 0; i < indexes.Length; i++)
            {
                symbolIndexes[i] = i * reelHeight + indexes[i];
            }

            return symbolIndexes;
        }
    }
}
