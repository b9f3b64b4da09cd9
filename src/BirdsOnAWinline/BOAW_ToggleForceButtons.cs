/*
 * Debug button that shows or hides the force-testing panel, which starts hidden. At startup the
 * button destroys itself unless the game is in both demo mode and testing mode.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// Toggles the UI for the force reel testing.
    /// </summary>
    public class BOAW_ToggleForceButtons : IGB_Button
    {
        [SerializeField]
        private GameObject _panel;

        protected override void Awake()
        {
            base.Awake();
            _panel.SetActive(false);

            // If either flag is off, the button is removed.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            _panel.SetActive(!_panel.activeSelf);
        }
    }
}
