/*
 * One class serves both the confirm and cancel buttons of the max bet pop-up: _isConfirm, set in
 * the inspector, tells the manager whether to spin or just close.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public class IGB_MaxBet_Confirm_Button : IGB_Button
    {
        [SerializeField]
        protected bool _isConfirm = false;

        /// <summary>
        /// Called when the mouse is relased
        /// </summary>
        protected override void MouseReleased()
        {
            IGB_MaxBet_Manager.instance.ConfirmButtonPressed(_isConfirm);
            base.MouseReleased();
        }
    }
}
