using System;
using UnityEngine;

namespace LordeLix.GulliversReels
{
    // Public struct
    /// <summary>
    /// ビッグウィンに必要なデータ
    /// </summary>
    [Serializable]
    public struct BigWinData
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string name;

        /// <summary>
        /// The top message and the amount each use a single TextMesh.
        /// </summary>
        public TextMesh topMessageTextMesh;
        public TextMesh amountTextMesh;

        public GameObject obj;
    }
}
