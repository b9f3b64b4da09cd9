/*
 * Two static holders: IG_LastSpinDetails keeps mutable details of the last spin shared by all
 * readers, and IG_ReelDefaults keeps fixed symbol ids from 0 to 11.
 */
namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Details of the last spin played
    /// </summary>
    public static class IG_LastSpinDetails
    {
        /// <summary>
        /// A byte, so the lines used can range from 0 to 255.
        /// </summary>
        public static byte linesUsed;
        public static int betUsed;
        public static int totalBetUsed;
        public static int freeSpins;
    }

    /// <summary>
    /// Default reel symbol ids
    /// </summary>
    public static class IG_ReelDefaults
    {
        public const int ANY = 0;
        public const int NINE = 1;
        public const int TEN = 2;
        public const int JACK = 3;
        public const int QUEEN = 4;
        public const int KING = 5;
        public const int ACE = 6;
        public const int FREESPIN = 7;
        public const int WILD = 8;
        public const int SPECIAL_1 = 9;
        public const int SPECIAL_2 = 10;
        public const int JACKPOT = 11;
        /// <summary>
        /// Not a constant and not set here, so it stays null until some code assigns an array.
        /// </summary>
        public static int[] MINIGAMES;
    }
}
