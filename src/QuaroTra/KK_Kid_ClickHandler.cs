/*
 * Releasing rechecks activity and raises the static OnPressed only when active, then always
 * deactivates the button until KK_Kid_CharacterHandler sees the animation at index 5 start.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
    public class KK_Kid_ClickHandler : IGB_Button {

        public    static event Kid_Event OnPressed;
        public delegate   void Kid_Event();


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
