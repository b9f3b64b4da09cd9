/*
 * Runs the base gamble-open logic, then closes the autoplay panel if it is currently active.
 */
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_OpenCloseGambleMenu : IGB_OpenCloseGambleMenu
    {
        public override void OpenGamble()
        {
            base.OpenGamble();
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
                IG_AutospinManager.CloseAutoPlay();
        }
    }
}
