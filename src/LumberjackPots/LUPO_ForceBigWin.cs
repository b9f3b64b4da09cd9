using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Dev tool: a release plays the big-win banner of its stage (demo and testing mode only).
    /// </summary>
    public class LUPO_ForceBigWin : IGB_Button
    {
        [SerializeField]
        private BigWinStages _bigWinStage = BigWinStages.LARGE_WIN;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            LUPO_BigWinMessages.StartWinAnimation(_bigWinStage);
        }
    }
}
