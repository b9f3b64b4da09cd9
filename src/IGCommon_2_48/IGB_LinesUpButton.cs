namespace LordeLix.IGCommon_2_48
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Adds one payline per release. At the maximum it is inactive. When CheckNextLines reports the
    /// next count unaffordable it is faded but stays pressable, so a press explains why.
    /// </summary>
    public class IGB_LinesUpButton : IGB_Button
    {
        /// <summary>
        /// Is there enough credit to increase the total win lines to be played on the next
        /// bet? 
        /// </summary>
        protected bool CanIncreaseLines;

        protected override void Awake()
        {
            base.Awake();
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
            IG_BetManager.BetUpdated -= HandleBetUpdated;
            IG_BetManager.BetUpdated += HandleBetUpdated;
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            // Subscribed here so the credit handler is registered once initialization finishes.
            IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
            _validStates = new List<GameState> { GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL };
        }

        protected override void HandleInitializationHasFinished(object sender, EventArgs e)
        {
            base.HandleInitializationHasFinished(sender, e);
            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
            // Credit updates are only listened to after initialization.
            IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
        }

        /// <summary>
        /// Called when the player's credit is updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Used to send the new credit.</param>
        protected virtual void HandleCreditUpdated(object sender, IG_Event_CreditUpdated e)
        {
            // CanIncreaseLines is refreshed on every credit, bet and line change. The pointer
            // handlers read only this cached value.
            CanIncreaseLines = IG_BetManager.CheckNextLines();
            UpdateButtonBehaviour();
        }

        /// <summary>
        /// Called when the total amount of bet lines are updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Evt.</param>
        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
        {
            CanIncreaseLines = IG_BetManager.CheckNextLines();

            // The cache is always refreshed, but the look changes only when all lines are
            // displayed.
            if (evt.DisplayAllLines)
            {
                UpdateButtonBehaviour();
            }
        }

        /// <summary>
        /// Called when the bet si updated.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
        {
            CanIncreaseLines = IG_BetManager.CheckNextLines();
            UpdateButtonBehaviour();
        }

        /// <summary>
        /// Called to update the behaviour of the button.
        /// </summary>
        protected virtual void UpdateButtonBehaviour()
        {
            // The maximum disables outright. Below it the button is activated first, then faded or
            // unfaded by credit.
            if (IG_LineManager.GetActiveWinLines() >= IG_LineManager.GetMaxWinLines())
            {
                DeactivateButton();
            }
            else
            {
                if (!_isActive && CheckStates(IG_MainGame.GetCurrentState()))
                {
                    ActivateButton();
                }

                if (!CanIncreaseLines)
                {
                    FadeOutButton();
                }
                else if (CheckStates(IG_MainGame.GetCurrentState()))
                {
                    FadeInButton();
                }
            }
        }

        protected override void CheckActive()
        {
            // Queries CheckNextLines directly instead of the cached flag.
            if (IG_LineManager.GetActiveWinLines() < IG_LineManager.GetMaxWinLines() && IG_BetManager.CheckNextLines())
            {
                base.CheckActive();
            }
            else
            {
                DeactivateButton();
            }
        }

        protected override void MousePressed()
        {
            // Press, hold and exit feedback is suppressed while the next line count is
            // unaffordable.
            if (CanIncreaseLines)
            {
                base.MousePressed();
            }
        }

        protected override void MouseExit()
        {
            if (CanIncreaseLines)
            {
                base.MouseExit();
            }
        }

        protected override void MouseHeld()
        {
            if (CanIncreaseLines)
            {
                base.MouseHeld();
            }
        }

        /// <summary>
        /// Called when the state of the game changes.
        /// </summary>
        /// <param name="evt">Used to send what the current state is.</param>
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            // Free spins and unaffordable lines force the button off. The maximum is checked after
            // the base so it always wins.
            if (IG_MainGame.IsStateActive(GameState.FREE_SPIN))
            {
                DeactivateButton();
            }
            else if (CanIncreaseLines)
            {
                // Not free spins so we can use
                base.StateChanged(sender, evt);

                // Check if we have reached the max amount of win lines in order to make it inactive
                if (IG_LineManager.GetActiveWinLines() >= IG_LineManager.GetMaxWinLines())
                {
                    DeactivateButton();
                }
            }
            else
            {
                DeactivateButton();
            }
        }

        protected override void MouseReleased()
        {
            // base.MouseReleased is skipped here, so no release sound plays and the lines are
            // unchanged.
            if (!CanIncreaseLines)
            {
                // Dont do anything just removes the reference so it wont play the sounds when released
                MouseDown = false;
                MouseUp = false;
                IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessageLines");
                IGB_QuickDepositButton.CheckHighlight();
            }
            else
            {
                base.MouseReleased();
                
                IG_LineManager.IncrementWinLines();
            }
        }

        protected override void InactiveMouseReleased()
        {
            base.InactiveMouseReleased();

            // Only show for main game
            if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME || IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL || 
                IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
            {
                // Order of messages: free spins, then maximum lines, then not enough credit.
                if (IG_FreeSpinManager.FreeSpins > 0)
                {
                    IG_MessageBoxManager.NewPresetMessageBox("FreeSpinsBetLines");
                }
                // If we have reached the max amount of win lines then show a message
                else if (IG_LineManager.GetActiveWinLines() >= IG_LineManager.GetMaxWinLines())
                {
                    IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.BETBAR_MAX_LINE_LIMIT, "Maximum win lines", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f);
                }
                // If there is not enough credit then show a message
                else if (!CanIncreaseLines)
                {
                    IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessage");
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Remove the subscription so there will not be any errors
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_BetManager.BetUpdated -= HandleBetUpdated;
            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
        }
    }
}
