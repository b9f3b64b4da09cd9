/*
 * Exit button that is valid only in the main game and free spins. It plays a bounce animation on
 * the exit panel each time the base class opens that panel.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_ExitButton : IGB_ExitButton
    {
        private Animator _panelBounceAnimation;
        private static AT7_ExitButton _instance;


        [SerializeField]
        private GameObject _exitPanelObejct;

        protected override void Awake()
        {
            base.Awake();
            // Replaces whatever valid states base.Awake set.
            _validStates = new System.Collections.Generic.List<LordeLix.IGCommon_2_48.GameState>
            {
                GameState.FREE_SPIN,
                GameState.MAIN_GAME
            };
            _instance = this;

            // The exit panel needs an Animator. Without one, OpenExitPanel fails when it plays
            // PanelBounce.
            _panelBounceAnimation = _exitPanelObejct.GetComponent<Animator>();
        }

        protected override void OpenExitPanel()
        {
            base.OpenExitPanel();
            _panelBounceAnimation.Play("PanelBounce");
        }
    }
}
