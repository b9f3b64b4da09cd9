/*
 * Collect button: after the base release handling, it tells the gamble screen to collect.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleCollect : IGB_Button
    {
        protected override void MouseReleased()
        {
            base.MouseReleased();
            PSFB_Gamble.GambleCollected();
        }
    }
}
