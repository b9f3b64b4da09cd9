/*
 * Skip button: after the base release handling, it tells the gamble screen to skip the current
 * message.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleSkipMessage : IGB_Button
    {
        protected override void MouseReleased()
        {
            base.MouseReleased();
            PSFB_Gamble.SkipMessage();
        }
    }
}
