/// <summary>
/// ホイールのセグメント
/// </summary>
public enum Segment
{
    /// <summary>
    /// Special segments are negative and SpotPrize is zero, so numeric order differs from declared
    /// order.
    /// </summary>
    GreenTrail = -1,
    PurpleTrail = -2,
    SpotPrize = 0,
    GameOver = -3,
}
