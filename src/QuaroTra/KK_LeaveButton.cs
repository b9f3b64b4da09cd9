/*
 * Leave choice of the exit panel, paired with the stay button. Enabling activates both buttons.
 * Releasing deactivates both, so only one choice counts. It then plays the exit animation, waits
 * _exitAnimationTime seconds, and loads the lobby.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_LeaveButton : IGB_Button 
    {
        [SerializeField]
        private KK_StayInGame _stayButton;
        [SerializeField]
        private float _exitAnimationTime;

        protected override void OnEnable()
        {
            ActivateButton();
            _stayButton.ActivateButton();
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            
			StartCoroutine(ExitRoutine());
			DeactivateButton();
            _stayButton.DeactivateButton();
        }

        IEnumerator ExitRoutine()
        {
            ExitScreenHandler.ExitToMenuPressed();

            yield return new WaitForSeconds(_exitAnimationTime);

            IG_MainGame.LoadLobby();
        }
    }
}
