using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Hook a game adds to its reel set to take part in a spin. The reel set calls each module in
    /// order; this base changes nothing.
    /// </summary>
    public class IGB_ReelModule : MonoBehaviour
    {
        /// <summary>
        /// Called when the reels start spinning.
        /// </summary>
        public virtual void SpinStarted()
        {
        }

        /// <summary>
        /// Called with the results when the reels are about to stop on them.
        /// </summary>
        public virtual void SpinStopping(int[][] results)
        {
        }

        /// <summary>
        /// Called with the wins found on the stopped reels. The returned wins are passed to the
        /// next module and then shown.
        /// </summary>
        public virtual Dictionary<int, IG_WinResult> WinsCalculated(Dictionary<int, IG_WinResult> wins)
        {
            return wins;
        }
    }
}
