/*
 * Opens the gamble info panel. On release it enters the mini-game spinning state, pauses the idle
 * flash, disables itself and shows the panel. It re-enables itself once the panel object becomes
 * inactive again.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleInfoButton : IGB_Button
    {
        [SerializeField]
        private GameObject _infoPanel;

        [SerializeField]
        private PSFB_GambleIdleButtons _idleButtons;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            // Entered before the pause, so the paused flash waits for this state to end before it
            // restarts.
            IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);
            _idleButtons.PauseFlashing();
            DeactivateButton();
            _infoPanel.SetActive(true);

            IG_MainGame.RemoteStartCoroutine(DelayedEnableButton());
        }

        private IEnumerator DelayedEnableButton()
        {
            // Polled each frame until the panel object turns itself off.
            yield return new WaitWhile(() => _infoPanel.activeSelf);
            ActivateButton();
        }
    }
}
