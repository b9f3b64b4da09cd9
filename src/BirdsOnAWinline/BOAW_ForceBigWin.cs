/*
 * Debug button that hides its parent panel and then asks BigWinListener to force the serialized
 * big win stage, using that method's default amount and callback.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// Provides functionality for testing bigwins.
    /// </summary>
    public class BOAW_ForceBigWin : IGB_Button
    {
        [SerializeField]
        private BigWinStage _bigWin;

        [SerializeField]
        private GameObject _parentPanel;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            _parentPanel.SetActive(false);
            BigWinListener.ForceBigWin(_bigWin);
        }
    }
}
