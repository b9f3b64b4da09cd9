/*
 * On release the button rechecks whether it may be active and raises the static OnPressed only
 * then, then always deactivates itself; KK_Jerk_CharacterHandler re-enables it when its trigger
 * animation starts.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
    public class KK_Jerk_ClickHandler : IGB_Button {

        public    static event Jerk_Event OnPressed;
        public delegate void Jerk_Event();


        //==============================================================================
        protected override void MouseReleased() {
            CheckActive();
            if (_isActive && OnPressed != null) {
                OnPressed();
            }
            base.MouseReleased();
            DeactivateButton();
        }
    }
}
