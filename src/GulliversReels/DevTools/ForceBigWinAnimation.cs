/*
 * A developer button that, when pressed, turns on the big-wins camera if one is set, closes the
 * parent debug menu, and forces the big win animation for the configured stage before running the
 * base button press handling.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels.DevTools
{
    public class ForceBigWinAnimation : IGB_Button
    {
        [Header("Main button. [REQUIRED]")]
        [Tooltip(" -- CONFIG -- ")]
        [SerializeField] protected ForceBigWins _forceBigWinsButton = null;

        [Tooltip("Big wins camera. [REQUIRED]")]
        [SerializeField] protected Camera _bigWinsCamera;

        [Header("Big win object. [REQUIRED]")]
        [SerializeField] protected BigWinStage _forceState = BigWinStage.ANY_WIN;

        protected override void MousePressed()
        {
            if (_bigWinsCamera != null)
            {
                _bigWinsCamera.enabled = true;
            }

            // Close down the menu
            _forceBigWinsButton.Close();

            // The forced stage is picked in the inspector and defaults to ANY_WIN.
            BigWinListener.ForceBigWin(_forceState);

            base.MousePressed();
        }
    }
}
