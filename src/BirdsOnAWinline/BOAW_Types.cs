/*
 * Enum states for a bird's animation (idle, flight, landing, crush) and a left, middle or right
 * bowl position.
 */
namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// 鳥のアニメーション状態
    /// </summary>
    public enum BOAW_Anim_States
    {
        IDLE = 0,
        FLIGHT,
        LANDING,
        CRUSH
    }

    /// <summary>
    /// ボウルの位置
    /// </summary>
    public enum BowlSide
    {
        Left = 0,
        Middle,
        Right
    }
}
