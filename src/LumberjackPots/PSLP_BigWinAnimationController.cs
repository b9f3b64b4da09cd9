using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// ビッグウィンに必要なデータ
    /// </summary>
    [System.Serializable]
    public struct BigWinData
    {
        /// <summary>
        /// This is display data for one stage. Here JACKPOT_WIN is 0 in BigWinStage, but IGCommon
        /// BigWinStages uses 9999 for it, so map between them by name.
        /// </summary>
        public string name;
        public TextMesh topMessageTextMesh;
        public TextMesh amountTextMesh;
        public GameObject obj;
    }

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
