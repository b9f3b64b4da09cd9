/*
 * Stay button paired with JELL_LeaveButton on the exit screen. Releasing it moves the game from
 * the exit state back to the main game and tells the music manager the exit screen is gone. It
 * also resumes autospin if the autoplay state is active and hides the parent object holding the
 * button. Both buttons are disabled afterwards.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {
    public class JELL_StayButton : IGB_Button {

        //==============================================================   TUNING VARIABLES ==============================================

        [SerializeField] protected JELL_LeaveButton _leaveButton;
        [SerializeField] private JELL_MusicManager _music;

        //==============================================================   OVERRIDES ==============================================

        protected override void OnEnable() {
            ActivateButton();
            _leaveButton.ActivateButton();
        }

        protected override void MouseReleased() {
            base.MouseReleased();

            StayInGame();

            DeactivateButton();
            _leaveButton.DeactivateButton();
        }

        //==============================================================   FUNCTIONS ==============================================

        protected virtual void StayInGame() {
            // The exit state is dropped before the main game state is raised.
            IG_MainGame.DeactivateState(GameState.EXIT_GAME);
            IG_MainGame.ActivateState(GameState.MAIN_GAME);

            _music.ExitScreenChanged(false);

            //  Resume autoplay
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY)) {
                IG_AutospinManager.ResumeAutospin();
            }

            // Hides this button's parent and everything under it, including the leave button if it
            // shares that parent.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
