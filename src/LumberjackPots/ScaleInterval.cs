/*
 * Serializable data for a start point and an end point, each given as multiplier index, position
 * and scale, plus a flag defaulting to true.
 */
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    [System.Serializable]
    public class ScaleInterval
    {
        [SerializeField]
        public int _startMultiplierIndex;

        [SerializeField]
        public Vector3 _startMultiplierPosition;

        [SerializeField]
        public float _startScale;

        [SerializeField]
        public int _endMultiplierIndex;

        [SerializeField]
        public Vector3 _endMultiplierPosition;

        [SerializeField]
        public float _endScale;

        [SerializeField]
        public bool _changeScale = true;
    }
}
