/*
 * A button that toggles its assigned panel on and off with each release and deactivates itself
 * whenever it is enabled.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame1InfoButton : IGB_Button
    {
        [SerializeField] private GameObject _panel;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            _panel.SetActive(!_panel.activeSelf);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DeactivateButton();
        }
    }
}
