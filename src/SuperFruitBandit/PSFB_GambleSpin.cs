/*
 * Gamble spin button that starts disabled each time it is enabled, until a gamble option has been
 * chosen. The multiplier-selected event sets _isEnabled, and ResetState uses that flag to
 * reactivate the button after the info panel closes. When IsBob is true, a release picks a fixed
 * multiplier of 2 before the base spin handling and disables the button afterwards.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleSpin : IGB_GambleSpin
    {
        protected bool _isEnabled;

        protected override void Start()
        {
            base.Start();
            IG_GambleManager.GambleMutiplierSelected -= _HandleGambleMutiplierSelected;
            IG_GambleManager.GambleMutiplierSelected += _HandleGambleMutiplierSelected;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable clears the selection flag and disables the button, so a fresh option
            // must be chosen.
            MultiplierHasBeenSelected = false;
            _isEnabled = false;
            DeactivateButton();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            IG_GambleManager.GambleMutiplierSelected -= _HandleGambleMutiplierSelected;
        }

        private void _HandleGambleMutiplierSelected(object sender, IG_Event_GambleMultiplierSelectedEventArgs e)
        {
            _isEnabled = true;
        }

        protected override void MouseReleased()
        {
            // Cleared on release so a later ResetState does not reactivate the button.
            if (_isEnabled)
            {
                _isEnabled = false;
            }

            if (PSFB_Gamble.IsBob())
            {
                // Sets the multiplier before the base release runs, so the base spin handling has
                // a multiplier to use.
                IG_GambleManager.PickGambleMultiplier(2f);
                IGB_Gamble.GambleSettingChanged();
            }

            base.MouseReleased();

            if (PSFB_Gamble.IsBob())
            {
                DeactivateButton();
            }
        }

        protected override void DisplayMultiplierSelectMessage()
        {
            // Message shown when the spin is pressed before any gamble option is chosen.
            IG_MessageBoxManager.NewMessageBox("Gamble Multiplier Message", "You must choose a gamble option first.");
        }

        public void ResetState()
        {
            // Only reactivates if a multiplier was chosen and no release has happened since.
            if (_isEnabled)
            {
                ActivateButton();
            }
        }
    }
}
