/*
 * Leave button on the exit screen. Enabling it makes both it and the stay button usable. Releasing
 * it loads the lobby and disables both buttons so neither can be pressed again.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {
    public class JELL_LeaveButton : IGB_Button {
        //================================ TUNING VARIABLES ================================//

        [SerializeField] private JELL_StayButton _stayButton;

        //================================ OVERRIDES ================================//

        protected override void OnEnable() {
            ActivateButton();
            _stayButton.ActivateButton();
        }

        protected override void MouseReleased() {
            base.MouseReleased();

            IG_MainGame.LoadLobby();

            DeactivateButton();
            _stayButton.DeactivateButton();
        }
    }
}
