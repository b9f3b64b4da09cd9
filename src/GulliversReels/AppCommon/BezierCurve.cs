using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// A Bezier curve through its control points, in world space: the first is the start of the
    /// path (t = 0), the last its end (t = 1), and the ones between pull the curve towards them.
    /// </summary>
    public class BezierCurve : Traversable
    {
        [Tooltip("Control points, from the start of the path to its end. [REQUIRED]")]
        [SerializeField] protected Vector3[] _points = null;

        #region Functions

        /// <summary>
        /// Get the location on the Bezier curve using t, the delta time value between 0 and 1; 0 being the start of the path, 1 being the end.
        /// Each pass lerps every pair of neighbouring points at t, until one point is left.
        /// </summary>
        public override Vector3 GetPoint (float t)
        {
            Vector3[] points = (Vector3[])_points.Clone();

            for (int count = points.Length - 1; count > 0; count--)
            {
                for (int i = 0; i < count; i++)
                {
                    points[i] = Vector3.Lerp(points[i], points[i + 1], t);
                }
            }

            return points[0];
        }

        #endregion Functions
    }
}
