using UnityEngine;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// ビッグウィンに必要なデータ
    /// </summary>
    [System.Serializable]
    public struct BigWinData
    {
        /// <summary>
        /// This is display data for one stage. In this BigWinStage, JACKPOT_WIN is 0, unlike
        /// IGCommon BigWinStages where it is 9999.
        /// </summary>
        public string name;
        public TextMesh messageTextMesh;
        public TextMesh amountTextMesh;
        /// <summary>
        /// The name must match a state or trigger in the Animator on the next line.
        /// </summary>
        public string animationName;
        public Animator animator;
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
