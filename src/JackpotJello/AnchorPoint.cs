/*
 * Serializable pair of inspector values: a stop angle for a spinner, from 0 to 360, and the
 * largest allowed distance from that angle.
 */
using System;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    [System.Serializable]
    public class AnchorPoint
    {
        [RangeAttribute(0, 360)]
        [Tooltip("The center point that the spinner can stop")]
        public float rotation = 0f;

        [Tooltip("This is the maximum distance it can be from the center point.")]
        public float deviance = 0f;
    }
}
