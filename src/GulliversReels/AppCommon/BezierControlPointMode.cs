namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// 制御ポイントの挙動のタイプ
    /// </summary>
    public enum BezierControlPointMode
    {
        /// <summary>
        /// お互いに独立してます
        /// </summary>
        Free,
        /// <summary>
        /// お互いに独立してますが、逆の方向
        /// </summary>
        Aligned,
        /// <summary>
        /// お互いに従属
        /// </summary>
        Mirrored
    }
}
