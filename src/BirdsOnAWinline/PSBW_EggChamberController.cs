namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// ミニゲーム１での強制状態
    /// </summary>
    public enum MiniGame1ForceState
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// 勝利
        /// </summary>
        Win,
        /// <summary>
        /// 負け
        /// </summary>
        Lose
    }

    /// <summary>
    /// ミニゲーム２での強制状態
    /// </summary>
    public enum MiniGame2ForceState
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// １番目の扉
        /// </summary>
        One,
        /// <summary>
        /// ２番目の扉
        /// </summary>
        Two,
        /// <summary>
        /// ３番目の扉
        /// </summary>
        Three,
        /// <summary>
        /// ４番目の扉
        /// </summary>
        Four,
    }
}
