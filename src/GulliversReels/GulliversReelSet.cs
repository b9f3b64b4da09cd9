using System;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// The main reels. Raises WinAnimationStarted when a spin's win symbols start animating.
    /// </summary>
    public class GulliversReelSet : IGB_ProceduralSpinningReelSet
    {
        public static event Action WinAnimationStarted;

        protected override Dictionary<int, IG_WinResult> ReactToWins(int linesUsed, int[][] reelResults)
        {
            Dictionary<int, IG_WinResult> wins = base.ReactToWins(linesUsed, reelResults);

            if (wins.Count > 0 && WinAnimationStarted != null)
            {
                WinAnimationStarted();
            }

            return wins;
        }
    }
}
