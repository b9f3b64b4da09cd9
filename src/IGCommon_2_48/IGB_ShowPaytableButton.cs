namespace LordeLix.IGCommon_2_48
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Opens the paytable. While autospin runs or reels spin, it waits for the pause or the stop,
    /// and also waits to be back on the first stage, before opening.
    /// </summary>
    public class IGB_ShowPaytableButton : IGB_Button
    {
        [SerializeField]
        protected GameObject _mainScreen;

        [SerializeField]
        protected GameObject _payTable;

        [SerializeField]
        [Header("-- These are used to move the camera to the paytable --")]
        protected bool _moveCameraToPayTable = true;

        [SerializeField]
        protected bool _turnOffMainScreen = true;

        [SerializeField]
        protected Vector3 _payTableCameraPosition = new Vector3(-20f, 0f, -10f);

        protected override void Awake()
        {
            base.Awake();
            // Usable only in the main game and free spins. The paytable is never opened from
            // autoplay through this check.
            _validStates = new List<GameState> { GameState.FREE_SPIN, GameState.MAIN_GAME };
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            ShowPaytablePressed();
        }

        /// <summary>
        /// Called when the show paytable button was clicked.
        /// </summary>
        protected virtual void ShowPaytablePressed()
        {
			// PAYTABLE is activated at once, even when the actual opening is deferred until a spin
			// finishes.
			IG_MainGame.ActivateState(GameState.PAYTABLE);

            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                // we must wait until the next successful spin to go into payable
                IG_AutospinManager.AutospinPause -= HandleAutospinPause;
                // Removing before adding keeps repeated presses from stacking handlers, so the
                // paytable opens once per pause.
                IG_AutospinManager.AutospinPause += HandleAutospinPause;
                // The paytable opens from HandleAutospinPause when the pause is reported, not
                // here.
                IG_AutospinManager.PauseAutospin();

                // Ensure the alpha is still active until the spin stops.
                if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
                {
                    IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10.0f);
                }
            }
            else if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
            {
                // The Reel manager is active, we must wait until the reels are stopped to go to the paytable
                IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
                // Same once-only subscription as above. HandleStopSpinComplete removes itself on
                // the first stop.
                IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;

                // Put a message on the alpha to let the user know that the paytable button was pressed
                IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10.0f);
            }
            else
            {
                // Nothing is spinning, so the paytable opens straight away.
                OpenPayTable();
            }
        }

        /// <summary>
        /// Called when autospin was paused.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="evt">Evt.</param>
        protected virtual void HandleAutospinPause(object sender, IG_Event_AutospinIsPaused evt)
        {
            // remove subscription
            IG_AutospinManager.AutospinPause -= HandleAutospinPause;

            // A stage above zero means the game is not on the first reels, so opening waits for
            // ChangeToMainGameComplete.
            if (IGB_GameStageHandler.CurrentStage > 0)
            {
                // wait until we are back in the main game before going to the paytable if we are not on reels 1
                IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangeToMainGameComplete;
                IGB_GameStageHandler.ChangeToMainGameComplete += HandleChangeToMainGameComplete;
            }
            else
            {
                // we should be able to go to the payable
                OpenPayTable();
            }
        }

        /// <summary>
        /// Called when the reels have stopped spinning.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Used to send the stop type.</param>
        protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            // Unsubscribed first so later reel stops do not reopen the paytable.
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            if (IGB_GameStageHandler.CurrentStage > 0)
            {
                // wait until we are back in the main game before going to the paytable if we are not on reels 1
                IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangeToMainGameComplete;
                IGB_GameStageHandler.ChangeToMainGameComplete += HandleChangeToMainGameComplete;
            }
            else
            {
                // we should be able to go to the payable
                OpenPayTable();
            }
        }

        /// <summary>
        /// Called when changing out of the free spins is done.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected virtual void HandleChangeToMainGameComplete(object sender, System.EventArgs e)
        {
            // Subscribed only after a pause or stop, and removed here, so each deferred request
            // opens the paytable once.
            OpenPayTable();

            // remove the subscription
            IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangeToMainGameComplete;
        }

        /// <summary>
        /// Opens the pay table.
        /// </summary>
        protected virtual void OpenPayTable()
        {
            // With the camera move off, the paytable must already be in view of the main camera.
            if (_moveCameraToPayTable)
            {
                // Move the camera so we can see the paytable
                Camera.main.transform.position = _payTableCameraPosition;
            }

            // Open the paytable
            _payTable.SetActive(true);

            if (_turnOffMainScreen)
            {
                // Hide the main screen so we cant see the reels and buttons
                _mainScreen.SetActive(false);
            }

            // Autospin must not keep running behind an open paytable. An already paused autospin
            // is left untouched.
            if (IG_AutospinManager.AutospinActive && !IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.PauseAutospin();
            }
        }

        /// <summary>
        /// Called when the object is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Remove the subscriptions so we dont get any errors
            IG_AutospinManager.AutospinPause -= HandleAutospinPause;
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            // All three deferred-open handlers are removed so a pending request cannot reach a
            // destroyed button.
            IGB_GameStageHandler.ChangeToMainGameComplete -= HandleChangeToMainGameComplete;
        }
    }
}
