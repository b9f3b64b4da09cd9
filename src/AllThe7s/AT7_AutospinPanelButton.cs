using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_AutoSpinPanelButton : IGB_AutospinPanelButton
    {
        [SerializeField]
        protected GameObject _autoSpinPanelObject;

        [SerializeField]
        protected IGB_AutospinPanelButton _xButton;

        [SerializeField]
        public bool _isOpenButton = true;

        protected override void Awake()
        {
            base.Awake();
            // The open button works in the main game and free spins. The close button works only
            // while the autoplay panel is shown.
            if (_isOpenButton)
            {
                _validStates = new List<GameState> { GameState.FREE_SPIN, GameState.MAIN_GAME };
            }
            else
            {
                _validStates = new List<GameState> { GameState.AUTOPLAY_PANEL };
            }
        }

        protected override void MouseReleased()
        {
            // The open button ignores presses while the panel is already active. The close button
            // always acts. Both paths deactivate _xButton first, so the state change re-enables it
            // only where it is valid (after it, the other button stayed off for good).
            if ((_isOpenButton && !_autoSpinPanelObject.activeSelf) || !_isOpenButton)
            {
                _xButton.DeactivateButton();
                base.MouseReleased();
            }
        }
    }
}
