namespace LordeLix.IGCommon_2_48
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Spin button that also starts and stops autospin. It is usable only while the total bet fits
    /// in the credit or free spins remain.
    /// </summary>
    public class IGB_SpinButton : IGB_Button
    {
        protected override void Awake()
        {
            base.Awake();
            // AUTOPLAY is a valid state so the same button can stop autospin.
            _validStates = new List<GameState> { GameState.FREE_SPIN, GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL, GameState.AUTOPLAY };
        }

        protected override void HandleInitializationHasFinished(object sender, EventArgs evt)
        {
            base.HandleInitializationHasFinished(sender, evt);

            // Register for messages that relate to the bet and credit updating
            IG_BetManager.BetUpdated -= HandleBetUpdated;
            // Subscribed after initialization rather than in Awake. Remove-then-add avoids double
            // handlers if initialization reports again.
            IG_BetManager.BetUpdated += HandleBetUpdated;
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
            IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
            IG_FreeSpinManager.FreeSpinsChanged -= CommonHandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += CommonHandleFreeSpinsChanged;
        }

        /// <summary>
        /// Common way to handle free spin changes that allows onbly one event call.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        protected virtual void CommonHandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs args)
        {
            // Only check when free spins were won
            if (IG_BetManager.TotalBet > IG_CreditManager.Credit && args.FreeSpins > 0)
            {
                // Only the case where free spins are won while the bet exceeds credit is
                // re-checked, since free spins alone then make spinning possible. Example: bet 10,
                // credit 5, 3 free spins.
                CheckActive();
            }
        }

        /// <summary>
        /// Called when the player credit is update.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected virtual void HandleCreditUpdated(object sender, IG_Event_CreditUpdated e)
        {
            CheckActive();

            if (_isActive)
            {
                // CheckActive never deactivates, so an unaffordable spin is turned off explicitly
                // here.
                if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
                {
                    DeactivateButton();
                }
                else
                {
                    ActivateButton();
                }
            }
        }

        /// <summary>
        /// Called when the bet is updated.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
        {
            CheckActive();

            if (_isActive)
            {
                if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
                {
                    DeactivateButton();
                }
                else
                {
                    ActivateButton();
                }
            }
            else if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME)
            {
                if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
                {
                    ActivateButton();
                }
            }
        }

        /// <summary>
        /// Called when the win lines update.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Evt.</param>
        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
        {
            CheckActive();

            // Only reacts when all lines are displayed, not when a single line is being shown.
            if (_isActive && evt.DisplayAllLines)
            {
                if (IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
                {
                    DeactivateButton();
                }
                else
                {
                    ActivateButton();
                }
            }
        }

        protected override void MousePressed()
        {
            // Press, hold and exit feedback is suppressed while a spin cannot be paid for.
            if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
            {
                base.MousePressed();
            }
        }

        protected override void MouseExit()
        {
            if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
            {
                base.MouseExit();
            }
        }

        protected override void MouseHeld()
        {
            if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
            {
                base.MouseHeld();
            }
        }

        /// <summary>
        /// Called when the game state changes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Evt.</param>
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            // An unaffordable spin forces the button off whatever the state.
            if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
            {
                base.StateChanged(sender, evt);
            }
            else
            {
                DeactivateButton();
            }

            // Runs in both branches so the look always matches the new state.
            ChangeButton(evt.CurrentState);
        }

        protected override void CheckActive()
        {
            if (IG_BetManager.TotalBet <= IG_CreditManager.Credit || IG_FreeSpinManager.FreeSpins > 0)
            {
                // The base check runs only when affordable, so this never activates an
                // unaffordable button.
                base.CheckActive();
            }
        }

        /// <summary>
        /// Implement this to change what the spin button does and how it looks when a state changes.
        /// </summary>
        /// <param name="newState">New state.</param>
        protected virtual void ChangeButton(GameState newState)
        {
        }

        protected override void MouseReleased()
        {
            switch (IG_MainGame.GetCurrentState())
            {
                case GameState.AUTOPLAY_PANEL:
                    base.MouseReleased();
                    // starts the autospin panel so they can change the start auto settings
                    IGB_AutospinPanel.instance.StartAutoSpin();
                    break;
                case GameState.AUTOPLAY:
                    // Stopping autospin does not spin. base.MouseReleased is skipped, so the
                    // sprite, mouse flags and release sound are handled by hand below.
                    IG_AutospinManager.EndAutospin();

                    // Shown active only when the bet fits and the reels have stopped.
                    if (IG_BetManager.TotalBet <= IG_CreditManager.Credit && !IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
                    {
                        SpriteChangeActive();
                    }
                    else
                    {
                        SpriteChangeInactive();
                    }

                    MouseUp = false;
                    MouseDown = false;
                    IGB_SoundManager.PlaySFX(_soundReleased);
                    break;
                default:
                    base.MouseReleased();
                    Spin();
                    break;
            }
        }

        protected override void InactiveMouseReleased()
        {
            base.InactiveMouseReleased();

            // can only show when the game is not in autoplay
            if (CheckStates(IG_MainGame.GetCurrentState()) && IG_BetManager.TotalBet > IG_CreditManager.Credit && IG_FreeSpinManager.FreeSpins == 0)
            {
                // Shown only when the state is valid, the bet exceeds credit and no free spins
                // remain. The quick deposit button is highlighted with it.
                IG_MessageBoxManager.NewPresetMessageBox("NotEnoughCreditMessageReels");
                IGB_QuickDepositButton.CheckHighlight();
            }
        }

        /// <summary>
        /// Spin() message will send messages and tell the reel manager to start spinning.
        /// </summary>
        public virtual void Spin()
        {
            IG_ReelManager.Spin(false, false);
        }

        /// <summary>
        /// Called when the object is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Remove these subscriptions so we dont get any errors
            IG_BetManager.BetUpdated -= HandleBetUpdated;
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
            IG_FreeSpinManager.FreeSpinsChanged -= CommonHandleFreeSpinsChanged;
        }
    }
}
