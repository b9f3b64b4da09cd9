/*
 * Leaves the pay table using the base behaviour, then removes the low-pass audio filter.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_ExitPayTable : IGB_ExitPayTable
    {
        protected override void ExitPayTable()
        {
            base.ExitPayTable();
            LUPO_FilterManager.RemoveLowPassFilter();
        }
    }
}
