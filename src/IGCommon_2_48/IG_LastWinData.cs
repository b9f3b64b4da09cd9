namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Result of the last spin whose reels have stopped. IG_ReelManager sets it before it raises
    /// StopSpinComplete.
    /// </summary>
    public static class IG_LastWinData
    {
        public static int totalWin;
        public static int jackpotWin;
        /// <summary>
        /// Total bet of the spin that won.
        /// </summary>
        public static int totalBet;
        public static string totalWinText = string.Empty;
    }
}
