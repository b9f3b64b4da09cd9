/*
 * Test button that plays a chosen big-win tier with a fixed amount through
 * BigWinListener.ForceBigWin. It removes itself unless both demo mode and testing mode are on.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {

    public class JELL_ForceBigWin : IGB_Button {

        [SerializeField]
        public BigWinStage _forceStage = BigWinStage.ANY_WIN;

        protected void Start() {
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode) {
                Destroy(gameObject);
            }
        }

        protected override void MouseReleased() {
            base.MouseReleased();
            BigWinListener.ForceBigWin(_forceStage, 1337);
        }    
    }
}
