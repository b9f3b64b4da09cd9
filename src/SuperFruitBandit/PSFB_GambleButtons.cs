/*
 * Gamble toggle button: after the base release handling, it asks the shared PSFB_GambleManager to
 * flip the gamble setting.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleButtons : IGB_Button
    {
        [SerializeField] private PSFB_GambleManager _gambleManager;
        
        protected override void MouseReleased()
        {
            base.MouseReleased();
            _gambleManager.ChangeState();
        }
    }
}
