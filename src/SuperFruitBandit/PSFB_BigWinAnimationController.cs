using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// ビッグウィンに必要なデータ
    /// </summary>
    [System.Serializable]
    public struct BigWinData
    {
        /// <summary>
        /// This is display data for one stage. In this BigWinStage, JACKPOT_WIN is 0 and ANY_WIN is
        /// 1, unlike IGCommon BigWinStages, so never cast one to the other.
        /// </summary>
        public string name;
        public TextMesh[] messageTextMesh;
        public TextMesh amountTextMesh;
        public GameObject obj;
        public AudioClip sfx;
        public bool duckAllSounds;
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
