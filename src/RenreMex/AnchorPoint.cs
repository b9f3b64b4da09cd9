/*
 * One stop position for a spinner: a centre angle in degrees, plus the random spread allowed on
 * either side of it.
 */
using System;
using UnityEngine;

namespace LordeLix.RenreMex 
{
    [Serializable]
    public class AnchorPoint
    {
        [Range(0f, 360f)]
        [Tooltip("The center point that the spinner can stop")]
        public float rotation;
        [Tooltip("This is the maximum distance it can be from the center point.")]
        public float deviance;
    }
}
