/*
 * Stay button for the exit panel. Its release sets sprites and mouse flags itself instead of
 * calling base.MouseReleased. It then plays the panel's bounce-back animation and calls StayInGame
 * only after 0.5 s.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_StayButton : IGB_StayButton
    {
        [SerializeField]
        private IGB_LeaveButton _accessibleLeaveButton;

        [SerializeField]
        private Animator _panelBounceAnimation;

        protected override void MouseReleased()
        {
            if (MouseHeldDown)
            {
                SpriteChangePressed();
            }
            else
            {
                SpriteChangeActive();
            }

            MouseUp = false;

            // With hold-down enabled, MouseDown is cleared only when the press was not held or the
            // button is inactive.
            if (_canHoldDown)
            {
                if(!MouseHeldDown || !_isActive)
                {
                    MouseDown = false;
                    CheckActive();
                }
            }
            else
            {
                MouseDown = false;
            }

            IGB_SoundManager.PlaySFX(_soundReleased);

            StartCoroutine(AnimatePanel());
            // This button and the leave button are disabled at once, so neither can be pressed
            // during the 0.5 s delay.
            DeactivateButton();

            _accessibleLeaveButton.DeactivateButton();
        }

        protected IEnumerator AnimatePanel() {
            if (_panelBounceAnimation != null) {
                _panelBounceAnimation.Play("PanelBounceBack");
            }
            yield return new WaitForSeconds(0.5f);
            StayInGame();
        }
    }
}
