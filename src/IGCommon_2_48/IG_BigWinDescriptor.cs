namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// One big-win tier, read from the main YAML by IGB_BigWinsManager.
    /// </summary>
    public class IG_BigWinDescriptor
    {
        public int id;
        /// <summary>
        /// Server game stage the tier applies to; only main-game tiers are checked on each win.
        /// </summary>
        public byte stage;
        public string message;
        public int animation;
        /// <summary>
        /// Win as a multiple of the total bet that reaches this tier.
        /// </summary>
        public float threshold;
        public bool dismissable;
    }
}
