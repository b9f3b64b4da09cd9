/*
 * Exit button that runs the shared exit handling, then tells the music manager the exit screen is
 * now shown by passing true. JELL_StayButton passes false when the player stays.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {

    public class JELL_HomeButton : IGB_ExitButton {

        //==============================================================   TUNING VARIABLES ==============================================

        [SerializeField] private JELL_MusicManager _music;

        //==============================================================   OVERRIDES ==============================================

        protected override void ExitButtonPressed() {

            //  SET ACTIVE STATES
            base.ExitButtonPressed();

            //  SEND MSG
            _music.ExitScreenChanged(true);
        }
    }
}
