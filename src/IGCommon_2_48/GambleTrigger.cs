namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Values of IG_GambleManager.GambleTrigger, the "trigger-button" entry of the gamble feature.
    /// </summary>
    public static class GambleTriggerType
    {
        /// <summary>
        /// No trigger button: a win above the threshold goes straight to gamble.
        /// </summary>
        public const int NONE = 0;
    }

    /// <summary>
    /// The gamble trigger modes, for comparing with IG_GambleManager.GambleTrigger as an int.
    /// </summary>
    public enum GambleTrigger
    {
        NONE = 0,
        /// <summary>
        /// The player turns gamble on or off with the trigger gamble button.
        /// </summary>
        TRIGGER_GAMBLE = 1
    }
}
