using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Interface that can be used to actively traverse a path continually using t (a delta value from 0 to 1) on a Bezier curve.
    /// </summary>
    [System.Serializable]
    public abstract class Traversable : MonoBehaviour, ITraversable
    {
        #region Functions

        /// <summary>
        /// Get the location on the Bezier curve using t, the delta time value between 0 and 1; 0 being the start of the path, 1 being the end.
        /// </summary>
        public abstract Vector3 GetPoint (float t);

        #endregion Functions
    }
}
