using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// ビッグウィンに必要なデータ
    /// </summary>
    [System.Serializable]
    public struct BigWinData
    {
        /// <summary>
        /// This is display data for one big-win stage. This namespace's BigWinStage numbers
        /// JACKPOT_WIN as 0 and ANY_WIN as 1, unlike IGCommon BigWinStages, so never cast between
        /// them.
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
