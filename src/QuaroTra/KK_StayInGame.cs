/*
 * Stay choice of the exit panel, paired with the leave button. Releasing deactivates both buttons
 * and plays the stay animation. After _stayAnimationTime seconds it moves the game from the exit
 * state back to the main game and resumes autoplay if active.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_StayInGame : IGB_Button 
    {
        [SerializeField]
        private KK_LeaveButton _leaveButton;
        [SerializeField]
        protected float _stayAnimationTime;

        protected override void OnEnable()
        {
            ActivateButton();
            _leaveButton.ActivateButton();
        }

        protected override void MouseReleased()
        {
			base.MouseReleased();

            StayInGame();
			DeactivateButton();
            _leaveButton.DeactivateButton();
        }

        protected virtual void StayInGame()
        {
            ExitScreenHandler.StayInPressed();
            StartCoroutine(StayRoutine());
        }

        protected IEnumerator StayRoutine()
        {
            yield return new WaitForSeconds(_stayAnimationTime);

            IG_MainGame.DeactivateState(GameState.EXIT_GAME);
            IG_MainGame.ActivateState(GameState.MAIN_GAME);

            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                // Resumes with a win of zero, since no spin result is pending here.
                IG_AutospinManager.ResumeAutospin(0);
            }

            // Hides the whole exit panel, which is this button's parent.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
