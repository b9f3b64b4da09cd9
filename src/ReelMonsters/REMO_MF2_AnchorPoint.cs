using System;
using UnityEngine;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// One stop target of the Monster Munch spinner: rotation plus or minus deviance degrees of z.
    /// </summary>
    [Serializable]
    public class REMO_MF2_AnchorPoint
    {
        [Range(0f, 360f)]
        [Tooltip("The center point that the spinner can stop")]
        public float rotation;
        [Tooltip("This is the maximum distance it can be from the center point.")]
        public float deviance;
    }
}
