/*
 * Debug button that forces the inspector-chosen big win stage through BigWinListener.ForceBigWin.
 * It uses the default amount and callback, then hides the force-button holder.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_ForceWins : IGB_Button
    {
        [SerializeField]
        protected BigWinStage _stage;

        [SerializeField]
        protected GameObject _forceButtonHolder;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            BigWinListener.ForceBigWin(_stage);
            _forceButtonHolder.SetActive(false);
        }

    }
}
