using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// ビッグウィンアニメーションステージです。
    /// </summary>
    public enum BigWinStage
    {
        /// <summary>
        /// ジャックウィンステージ
        /// </summary>
        JACKPOT_WIN = 0,
        /// <summary>
        /// どのウィンステージ
        /// </summary>
        ANY_WIN,
        /// <summary>
        /// 小さいビッグウィンステージ
        /// </summary>
        SMALL_WIN,
        /// <summary>
        /// 中くらいのビッグウィンステージ
        /// </summary>
        MEDIUM_WIN,
        /// <summary>
        /// 大きいビッグウィンステージ
        /// </summary>
        LARGE_WIN 
    }
}
