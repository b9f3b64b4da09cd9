namespace LordeLix.IGCommon_2_48
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Removes one payline per release. One line is the floor.
    /// </summary>
    public class IGB_LinesDownButton : IGB_Button
    {
        protected override void Awake()
        {
            base.Awake();
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
            // Free spins are not a valid state, and StateChanged also forces the button off there.
            _validStates = new List<GameState> { GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL };
        }

        /// <summary>
        /// Called when the total amount of bet lines are updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Evt.</param>
        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
        {
            // At one line nothing can be removed. Otherwise it is re-enabled only if inactive and
            // in a valid state.
            if (IG_LineManager.GetActiveWinLines() == 1)
            {
                DeactivateButton();
            }
            else if (!_isActive && CheckStates(IG_MainGame.GetCurrentState()))
            {
                ActivateButton();
            }
        }

        /// <summary>
        /// Called when the game state is changed
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Used to send what the current state is.</param>
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            // At one line the base is not called, so whatever state the button had stays.
            if (IG_MainGame.IsStateActive(GameState.FREE_SPIN))
            {
                DeactivateButton();
            }
            else if (IG_LineManager.GetActiveWinLines() > 1)
            {
                base.StateChanged(sender, evt);
            }
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            IG_LineManager.DecrementWinLines();
        }

        protected override void CheckActive()
        {
            // Skipping the base at one line means CheckActive can never activate it there.
            if (IG_LineManager.GetActiveWinLines() > 1)
            {
                base.CheckActive();
            }
        }

        protected override void InactiveMouseReleased()
        {
            base.InactiveMouseReleased();

            // Only show for main game
            if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL ||
                IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
            {
                // The free spins message takes priority over the minimum-lines message.
                if (IG_FreeSpinManager.FreeSpins > 0)
                {
                    IG_MessageBoxManager.NewPresetMessageBox("FreeSpinsBetLines");
                }
                else if (IG_LineManager.GetActiveWinLines() <= 1)
                {
                    // This shows when no more lines can be decreased
                    IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.BETBAR_MIN_LINE_LIMIT, "Minimum win lines", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Remove the subscription so there will not be any errors
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
        }
    }
}
