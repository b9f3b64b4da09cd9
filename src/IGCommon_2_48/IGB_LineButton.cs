namespace LordeLix.IGCommon_2_48
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Button for one win line. Releasing it shows that line. It is usable only after a resume
    /// response, and only while its ID is within the active line count.
    /// </summary>
    public class IGB_LineButton : IGB_Button
    {
        [SerializeField]
        protected IGB_WinLine _line;

        /// <summary>
        /// Has the resume call been responded to?
        /// </summary>
        protected bool _resumeResponded = false;

        protected override void Awake()
        {
            base.Awake();
            // Replaces any inspector value with the IGB_WinLine on the same object, which must
            // exist or _line.GetID() fails.
            _line = GetComponent<IGB_WinLine>();

            // Register for any messages
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            // Subscribed in Awake so a resume response arriving before initialization is still
            // recorded.
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
            IGB_GameStageHandler.ChangeToMainGameComplete -= ReturnedToReels;
            IGB_GameStageHandler.ChangeToMainGameComplete += ReturnedToReels;
            _validStates = new List<GameState> { GameState.MAIN_GAME, GameState.FREE_SPIN };
        }

        /// <summary>
        /// Called when a resume call gets responded to.
        /// </summary>
        /// <param name="sender">Who send the message.</param>
        /// <param name="e">A reference to the resume call.</param>
        protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            // This button sets the flag and never clears it.
            _resumeResponded = true;
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            // Ignored while reels spin, though the base release still runs.
            if (!IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
            {
                // Update win lines
                IG_LineManager.UpdateWinLines(false, _line.GetID());
            }
        }

        /// <summary>
        /// When the games state changes check to see what to show.
        /// </summary>
        /// <param name="sender">Who called for the state change.</param>
        /// <param name="evt">Used to send what state the new state is.</param>
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            if (_resumeResponded)
            {
                // If the ID of this button is larger than the total amount of bet lines then make it look deactivated
                // else check if this button should be activated or not based off of the current state
                if (_line.GetID() <= IG_LineManager.GetActiveWinLines())
                {
                    base.StateChanged(sender, evt);
                }
                else
                {
                    DeactivateButton();
                }
            }
            else
            {
                // Havent gotten a response so deactivate it
                DeactivateButton();
            }
        }

        protected override void CheckActive()
        {
            if (_resumeResponded)
            {
                // If the ID of this button is larger than the total amount of bet lines then make it look deactivated
                // else check if this button should be activated or not based off of the current state
                if (_line.GetID() <= IG_LineManager.GetActiveWinLines())
                {
                    base.CheckActive();
                }
                else
                {
                    DeactivateButton();
                }
            }
            else
            {
                // Until a resume response arrives, every check keeps the button off.
                DeactivateButton();
            }
        }

        /// <summary>
        /// Called when the game returns to reel 1 after free spins.
        /// </summary>
        protected virtual void ReturnedToReels(object sender, System.EventArgs e)
        {
            // The stored flag is cleared before re-checking on the return from free spins.
            _isActive = false;
            CheckActive();
        }

        protected override void OnDestroy()
        {
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IGB_GameStageHandler.ChangeToMainGameComplete -= ReturnedToReels;
            base.OnDestroy();
        }
    }
}
