namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// State of a reel symbol
    /// </summary>
    public enum ReelSymbolState
    {
        /// <summary>
        /// Static is 0, so it is the default state.
        /// </summary>
        Static = 0,
        Idle,
        Win
    }

    /// <summary>
    /// State of the spinning animation
    /// </summary>
    public enum SpinningAnimationState
    {
        /// <summary>
        /// Idle is 0, so it is the default state.
        /// </summary>
        Idle = 0,
        Spinning,
        Stopping
    }
}
