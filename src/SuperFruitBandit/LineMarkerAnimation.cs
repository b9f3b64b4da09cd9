using System;
using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// The structure used by IGController inspector to allow 
    /// animation capability to line markers.
    /// </summary>
    [Serializable]
    public struct LineMarkerAnimation
    {
        /// <summary>
        /// The order and delay arrays are separate, and nothing here keeps their lengths equal.
        /// </summary>
        [SerializeField]
        public MarkerSet[] _markerAnimationOrder;
        [SerializeField]
        public float[] _markerSetAnimationDelay;
    }

    // MarkSet
    /// <summary>
    /// 一緒にアニメーションにラインマーカ・行を定義します。
    /// </summary>
    [Serializable]
    public struct MarkerSet
    {
        /// <summary>
        /// 一緒に現れるラインマーカー
        /// </summary>
        [SerializeField]
        public PSFB_AnimatedLineMarker[] _lineMarkers;
    }
}
