/*
 * Lets the player trigger a max bet spin. Its active state is set only by the manager's calls to
 * ActivateMaxBetButton and DeactivateMaxBetButton, because the ActivateButton, DeactivateButton
 * and CheckActive overrides here are empty. A release forwards to the manager's MaxPressed, which
 * either opens the confirmation panel or spins at once.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public class IGB_MaxBet_Button : IGB_Button
    {
        /// <summary>
        /// Activate the max bet button
        /// </summary>
        public virtual void ActivateMaxBetButton()
        {
            // A state rejected by CheckStates deactivates the button instead, so this call never
            // leaves it active in a disallowed state.
            if (CheckStates(IG_MainGame.GetCurrentState()))
            {
                ResetButtonPhase();
                _isActive = true;
                if (_collider != null)
                    _collider.enabled = true;
                FadeInButton();
            }
            else
                DeactivateMaxBetButton();
        }

        /// <summary>
        /// Displays free spins message when disabled
        /// </summary>
        protected override void InactiveMouseReleased()
        {
            base.InactiveMouseReleased();
            if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL || IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
            {
                // The disabled button is only explained when free spins remain; otherwise the
                // press does nothing beyond the base behaviour.
                if (IG_FreeSpinManager.FreeSpins > 0)
                {
                    IG_MessageBoxManager.NewPresetMessageBox("MaxBetFreeSpins");
                }
            }
        }

        /// <summary>
        /// Deactivate the MaxBetButton
        /// </summary>
        public virtual void DeactivateMaxBetButton()
        {
            ResetButtonPhase();
            _isActive = false;
            // The collider is only turned off when _willDisableCollision is set; otherwise it
            // stays enabled while the button is inactive.
            if (_willDisableCollision && _collider != null)
                _collider.enabled = false;
            FadeOutButton();
        }

        /// <summary>
        /// Called when Max button released
        /// </summary>
        protected override void MouseReleased()
        {
            IGB_MaxBet_Manager.instance.MaxPressed();
            IGB_SoundManager.PlaySFX(_soundReleased);
        }

        public override void ActivateButton()
        {
        }

        public override void DeactivateButton()
        {
        }

        protected override void CheckActive()
        {
        }
    }
}
