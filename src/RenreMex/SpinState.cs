namespace LordeLix.RenreMex
{
    /// <summary>
    /// Spinの状態を示す。
    /// </summary>
    public enum SpinState
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// リールが加速中
        /// </summary>
        Starting,
        /// <summary>
        /// リールが一定スピード中
        /// </summary>
        Looping,
        /// <summary>
        /// リールが減速中
        /// </summary>
        Stopping,
    }
}
