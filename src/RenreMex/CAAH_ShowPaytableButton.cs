using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_ShowPaytableButton : IGB_ShowPaytableButton
    {

        /// <summary>
        /// These paramters are used to activate certain panels/assets when the paytable opens up.
        /// </summary>
        #region AnimationParameters

        private const string MOVE_TO_LEFT_FROM_CENTER_PANEL = "MoveToLeftFromCenterPanel";

        #endregion AnimationParameters


        #region Functions

        /// <summary>
        /// Moves the camera and panels into paytable view. Because this can follow an autoplay that
        /// was waiting on a spin, an active autospin that is not already paused is paused here too.
        /// </summary>
        protected override void OpenPayTable()
        {
            if (_moveCameraToPayTable)
            {
                Camera.main.transform.position = _payTableCameraPosition;
            }
            CAAH_GlobalReferences.instance.sceneReferences.mainCameraAnimator.SetTrigger(MOVE_TO_LEFT_FROM_CENTER_PANEL);

            if (_turnOffMainScreen)
            {
                _mainScreen.SetActive(false);
            }

            if (IG_AutospinManager.AutospinActive && !IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.PauseAutospin();
            }
            CAAH_GlobalReferences.instance.sceneReferences.paytable.SetActive(true);//This needs to be referenced incase the prefab has been set.
            IGB_SoundManager.PlaySFX(CAAH_GameStageHandler.instance._transitionSound);
        }

        /// <summary>
        /// The paytable opens at once only when neither autoplay nor a reel spin is running. In
        /// those two cases opening waits for the matching event handler, and only the idle case
        /// activates the PAYTABLE state here.
        /// </summary>
        protected override void ShowPaytablePressed()
        {
            // check if in autoplay
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                // Removing before adding keeps exactly one subscription, so pressing the button
                // again while waiting never runs the handler twice.
                IG_AutospinManager.AutospinPause -= new System.EventHandler<IG_Event_AutospinIsPaused>(HandleAutospinPause);
                IG_AutospinManager.AutospinPause += new System.EventHandler<IG_Event_AutospinIsPaused>(HandleAutospinPause);
                IG_AutospinManager.PauseAutospin();

                //since we're waiting for the end of a spin to cancel autoplay
                if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
                {
                    // The wait message shows only while a spin is running. Autoplay paused between
                    // spins shows no message.
                    IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10f);
                }
            }
            // check if in reel spin and let stop first
            else if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
            {
                // Remove-then-add for the same reason as the autospin subscription: repeated
                // presses leave a single handler.
                IG_ReelManager.StopSpinComplete -= new System.EventHandler<IG_Event_ReelStopCompleteArgs>(HandleStopSpinComplete);
                IG_ReelManager.StopSpinComplete += new System.EventHandler<IG_Event_ReelStopCompleteArgs>(HandleStopSpinComplete);

                //since we're waiting for the spin to be stopped before opening the paytable
                IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WAIT_SPIN, "Waiting for spin", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, 10f);
            }
            else
            {
                OpenPayTable();
                IG_MainGame.ActivateState(GameState.PAYTABLE);
            }
        }
        #endregion Functions
    }
}
