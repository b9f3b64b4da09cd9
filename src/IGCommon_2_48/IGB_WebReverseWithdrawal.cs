/*
 * Decides after each completed spin, and on demand, whether to show the reverse-withdrawal web
 * panel or the quick-deposit panel, based on flags and messages read from the networker's server
 * fields. Outside demo mode, Awake subscribes to reel, win and web view events and records the
 * singleton that the static methods use. An automatic reverse takes priority over a manual one. A
 * requested quick deposit is remembered and opened once the reverse panel is dismissed. The static
 * ReverseOrQuickDepositPanelOpen flag keeps one panel from opening over another. Credit reported
 * by the web page travels through CreditUpdated to IG_SlotNetworker.
 */
using System;
using LordeLix.IGCommon_2_48.IG_QD;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// IGB implementation of IG_WebReverseWithdrawal to support brand specific prefabs for Reverse Withdrawals.
    /// </summary>
    public class IGB_WebReverseWithdrawal : MonoBehaviour
    {
        #region Serialized Variables
        /// <summary>
        /// Show activates it and starts the web view load with the reverse arguments. Hide is
        /// called when the panel closes.
        /// </summary>
        [SerializeField]
        protected RW_UIRoot _reverseWithdrawalRoot;

        /// <summary>
        /// Switched on when the reverse panel is displayed and off when it is closed.
        /// </summary>
        [SerializeField]
        protected GameObject _loadingObject;

        [SerializeField]
        protected GameObject _reverseWithdrawalCanvas;
        #endregion
        #region Public Static Variables
        /// <summary>
        /// True while either panel is up. HandleAmountWonUpdated skips quick deposit while it is
        /// set, and HidePanel reads it to decide whether to reopen after the session-limit window.
        /// </summary>
        public static bool ReverseOrQuickDepositPanelOpen;
        #endregion
        #region Event Declaration
        /// <summary>
        /// Raised by RelayCreditUpdated with a null sender. Awake subscribes CreditWasUpdated so
        /// that credit reports from the web page reach IG_SlotNetworker.
        /// </summary>
        public static event EventHandler<IG_Event_CreditUpdated> CreditUpdated;
        #endregion
        #region Private Static Variables
        /// <summary>
        /// Assigned only in Awake outside demo mode and cleared in OnDestroy. The static methods
        /// reach instance state and panels through it.
        /// </summary>
        protected static IGB_WebReverseWithdrawal _instance = null;
        #endregion
        #region Protected Variables
        /// <summary>
        /// Cleared at the start of each CheckWithdrawals and set when the server's ShowQuickDeposit
        /// byte is 1. DisplayQuickDepositPanel does nothing while it is false.
        /// </summary>
        protected bool _showQuickDeposit = false;


        #endregion
        #region Awake
        /// <summary>
        /// In demo mode nothing is subscribed and _instance stays null, so spin and credit events
        /// never open panels from here.
        /// </summary>
        protected virtual void Awake()
        {
            if (!IG_MainGame.DemoMode)
            {
                //Register to events
                IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
                // Each subscription is removed before it is added, so no handler is attached
                // twice.
                IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;

                IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
                IG_SlotNetworker.AmountWonUpdated += HandleAmountWonUpdated;

                IGB_ReverseWithdrawalWebViewHandler.Dismissed -= CloseReverseWithdrawalDialogue;
                IGB_ReverseWithdrawalWebViewHandler.Dismissed += CloseReverseWithdrawalDialogue;

                IGB_ReverseWithdrawalWebViewHandler.ExitToMenu -= HandleExitToMenu;
                IGB_ReverseWithdrawalWebViewHandler.ExitToMenu += HandleExitToMenu;

                IGB_ReverseWithdrawalWebViewHandler.CreditUpdated -= RelayCreditUpdated;
                IGB_ReverseWithdrawalWebViewHandler.CreditUpdated += RelayCreditUpdated;

                CreditUpdated -= CreditWasUpdated;
                // Subscribing to its own event completes the relay: web view CreditUpdated, then
                // RelayCreditUpdated, then CreditUpdated, then CreditWasUpdated.
                CreditUpdated += CreditWasUpdated;

                //Set singleton
                _instance = this;
            }
        }
        #endregion

        #region Global Listener
        protected virtual void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            // Every completed spin re-reads the server fields, so prompts appear between spins.
            CheckWithdrawals();
        }

        /// <summary>
        /// Only the automatic notification counts. A manual message or the ShowReverseWithdrawal
        /// flag on its own returns false.
        /// </summary>
        public virtual bool IsPendingReverseWithdrawal()
        {
            var withdrawalMessage = LORVARENNetworker.GetFieldString("AutoReverseWithdrawalsNotification");
            return !string.IsNullOrEmpty(withdrawalMessage);
        }
        #endregion
        #region UI Interaction
        /// <summary>
        /// One-shot: it unsubscribes itself before rerunning CheckWithdrawals, which subscribes it
        /// again if the session-limit window is still open.
        /// </summary>
        protected virtual void HandleOnPanelClosed()
        {
            IGB_SessionLimit.instance.OnPanelClosed -= HandleOnPanelClosed;
            CheckWithdrawals();
            return;
        }
        
        public static void CheckWithdrawals(bool FromFeature = false)
        {
           // While the session-limit window is open nothing is shown, and the check is deferred
           // until that panel raises OnPanelClosed.
           if(IGB_SessionLimit.instance._sessionLimitWindowOpen)
            {
                IGB_SessionLimit.instance.OnPanelClosed -= _instance.HandleOnPanelClosed;
                IGB_SessionLimit.instance.OnPanelClosed += _instance.HandleOnPanelClosed;
                return;
            }
            if (_instance != null && !IG_MainGame.DemoMode)
            {
                // Both flags are reset on each check, so a quick-deposit request from an earlier
                // spin does not carry over.
                ReverseOrQuickDepositPanelOpen = false;
                _instance._showQuickDeposit = false;

                string automaticMessage = LORVARENNetworker.GetFieldString("AutoReverseWithdrawalsNotification");
                string message = LORVARENNetworker.GetFieldString("ReverseWithdrawalsNotification");
                byte showQuickDeposit = LORVARENNetworker.GetFieldByte("ShowQuickDeposit");
                byte showReverseWithdrawal = LORVARENNetworker.GetFieldByte("ShowReverseWithdrawal");

                // Any one of the three signals makes a reverse available, while automatic depends
                // only on the automatic message. Example: empty automatic message, non-empty
                // manual message and ShowReverseWithdrawal 0 give available true and automatic
                // false, so the manual dialogue opens.
                bool reverseAvailable = !string.IsNullOrEmpty(automaticMessage) || !string.IsNullOrEmpty(message) || showReverseWithdrawal == 1;
                bool automatic = !string.IsNullOrEmpty(automaticMessage);

                // If a reverse is also available, quick deposit is not opened now. The flag stays
                // set, so CloseReverseWithdrawalDialogue opens it afterwards.
                if (showQuickDeposit == 1)
                {
                    if (IG_MainGame.DebugMode)
                    {
                        Debug.Log("Setting show quick deposit bool to true");
                    }

                    _instance._showQuickDeposit = true;
                }

                if (reverseAvailable)
                {
                    //Priority is set to be the automatic withdrawal message first.
                    if (automatic)
                    {
                        // An automatic reverse ends autospin outright. The manual dialogue only
                        // pauses it, so closing the dialogue can resume it.
                        _instance.DisplayReverseWithdrawalDialogue(true, automaticMessage, LORVARENNetworker.GetFieldInt("ReverseWithdrawalAmount"));
                        if (IG_MainGame.DebugMode)
                            Debug.Log("IGB_ReverseWithdrawal: A withdrawal has been reversed, telling the player...", _instance);

                        IG_AutospinManager.EndAutospin();
                    }
                    else
                    {
                        _instance.DisplayReverseWithdrawalDialogue(false, message, LORVARENNetworker.GetFieldInt("ReverseWithdrawalAmount"));
                        if (IG_MainGame.DebugMode)
                            Debug.Log("IGB_ReverseWithdrawal: There is an available withdrawal that can be reversed, displaying the dialogue box.", _instance);

                        _instance.PauseAutoSpin();
                    }
                }
                else if (showQuickDeposit == 1)
                {
                    // Quick deposit opens directly only when no reverse is available.
                    _instance.DisplayQuickDepositPanel();
                }
            }

        }

        /// <summary>
        /// Pausing needs an active, unpaused autospin, so repeated calls do nothing extra.
        /// </summary>
        protected virtual void PauseAutoSpin()
        {
            if (IG_AutospinManager.AutospinActive && !IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.PauseAutospin();
            }
        }

        /// <summary>
        /// Mirror of PauseAutoSpin: it acts only on an active, paused autospin.
        /// </summary>
        public virtual void ResumeAutoSpin()
        {
            if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.ResumeAutospin(0);
            }
        }


        #endregion
        #region Reverse Withdrawal
        #region Reverse Withdrawal Display       
        protected virtual void DisplayReverseWithdrawalDialogue(bool Automatic, string Message, int AmountToReverse)
        {
            // The flag is set before showing, so amount-won events that arrive while the page
            // loads do not open quick deposit on top.
            ReverseOrQuickDepositPanelOpen = true;

            if (IG_MainGame.DebugMode)
            {
                Debug.Log("Displaying Reverse withdrawal.");
            }
            _loadingObject.SetActive(true);

            _reverseWithdrawalRoot.Show(Automatic, Message, AmountToReverse);

            IG_MainGame.ActivateState(GameState.IN_GAME_UI);
        }

        /// <summary>
        /// Subscribed to the web view's Dismissed event, which the handler raises on the page's
        /// closeReverseWithdraw message and on a failed load. Autospin is resumed and the flag
        /// cleared before DisplayQuickDepositPanel, which may set the flag and pause autospin again
        /// if quick deposit was requested.
        /// </summary>
        public virtual void CloseReverseWithdrawalDialogue()
        {
            _loadingObject.SetActive(false);
            _reverseWithdrawalRoot.Hide();
            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);

            ResumeAutoSpin();

            ReverseOrQuickDepositPanelOpen = false;

            DisplayQuickDepositPanel();
        }

        /// <summary>
        /// Only leaves the in-game UI state. The panel and the loading object are left as they are.
        /// </summary>
        public virtual void CloseReverseWithdrawalMessageBox()
        {
            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);
        }
        #endregion
        #endregion

        #region Global Credit Updated Method

        protected virtual void HandleAmountWonUpdated(object sender, IG_Event_AmountWonUpdated e)
        {
            // Skipped while a panel is open, so quick deposit is not stacked over the reverse
            // panel or over itself.
            if(!ReverseOrQuickDepositPanelOpen)
            {
                DisplayQuickDepositPanel();
            }
        }
        #endregion
        #region Quick Deposit
        protected virtual void CreditWasUpdated(object sender, IG_Event_CreditUpdated evt)
        {
            //Relays event to singletons in ig_common
            IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(evt.cashCredit, evt.bonusCredit);
        }

        protected virtual void DisplayQuickDepositPanel()
        {
            if (_showQuickDeposit)
            {
                ReverseOrQuickDepositPanelOpen = true;

                if (IG_MainGame.DebugMode)
                    Debug.Log("Credit received was less than the minimum required to spin, opening quickdeposit.");

                // When deposits are not allowed, the flag is cleared again and a paused autospin
                // is resumed, so play is not left halted.
                if (IG_QuickDeposit.IsDepositAllowed())
                {
                    PauseAutoSpin();

                    // The dismissal handler is attached on each opening and removed by
                    // HandleQuickDepositDismissed.
                    IG_QuickDeposit.Dismissed -= HandleQuickDepositDismissed;
                    IG_QuickDeposit.Dismissed += HandleQuickDepositDismissed;

                    if (IG_MainGame.DebugMode)
                    {
                        Debug.Log("Reverse Withdrawal is opening quick deposit. Value for show quick deposit: " + _showQuickDeposit);
                    }
                    IG_QuickDeposit.ShowPanel();
                    IG_MainGame.ActivateState(GameState.IN_GAME_UI);
                }
                else
                {
                    if (IG_MainGame.DebugMode)
                        Debug.Log("IGB_ReverseWithdrawal: Not opening quick deposit because all available payment types for QD have been banned.");

                    ReverseOrQuickDepositPanelOpen = false;

                    if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
                    {
                        IG_AutospinManager.ResumeAutospin(0);
                    }
                }
            }
        }

        /// <summary>
        /// One-shot: it detaches itself, then leaves the UI state, clears the flag and resumes
        /// autospin.
        /// </summary>
        protected virtual void HandleQuickDepositDismissed(object sender, Event_Dismissed e)
        {
            IG_QuickDeposit.Dismissed -= HandleQuickDepositDismissed;

            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);

            ReverseOrQuickDepositPanelOpen = false;


            ResumeAutoSpin();
        }

        /// <summary>
        /// Any pending session-limit subscription is removed first. It is re-added only when
        /// requested and a panel was open, so CheckWithdrawals runs again once that window closes.
        /// The flag is read before it is cleared.
        /// </summary>
        public static void HidePanel(bool reopenAfterSessionLimit = false)
        {
            _instance._reverseWithdrawalRoot.Hide();
            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);

            IGB_SessionLimit.instance.OnPanelClosed -= _instance.HandleOnPanelClosed;
            if (reopenAfterSessionLimit && ReverseOrQuickDepositPanelOpen)
            {
                IGB_SessionLimit.instance.OnPanelClosed += _instance.HandleOnPanelClosed;
            }

            ReverseOrQuickDepositPanelOpen = false;
        }
        #endregion

        /// <summary>
        /// With no listener the update is dropped, and a warning is logged only in debug mode.
        /// </summary>
        protected static void RelayCreditUpdated(int cashCredit, int bonusCredit)
        {
            if (CreditUpdated != null)
                CreditUpdated(null, new IG_Event_CreditUpdated(cashCredit, bonusCredit));
            else
            {
                if (IG_MainGame.DebugMode)
                    Debug.LogWarning("IG_QuickDeposit > Warning: no listener for CreditUpdated.");
            }
        }

        private static void HandleExitToMenu(string lobbyDestination)
        {
            // Passes the destination through; it is an empty string when the page sent none.
            IG_MainGame.LoadLobby(lobbyDestination);
        }

        /// <summary>
        /// The null check covers IGB_SessionLimit.instance being absent at teardown. Every
        /// subscription made in Awake is removed and the singleton is cleared.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if(IGB_SessionLimit.instance != null)
            {
                IGB_SessionLimit.instance.OnPanelClosed -= HandleOnPanelClosed;
            }
            IGB_ReverseWithdrawalWebViewHandler.Dismissed -= CloseReverseWithdrawalDialogue;
            IG_QuickDeposit.Dismissed -= HandleQuickDepositDismissed;

            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            IG_SlotNetworker.AmountWonUpdated -= HandleAmountWonUpdated;
            IGB_ReverseWithdrawalWebViewHandler.CreditUpdated -= RelayCreditUpdated;
            CreditUpdated -= CreditWasUpdated;
            IGB_ReverseWithdrawalWebViewHandler.ExitToMenu -= HandleExitToMenu;

            _instance = null;
        }
    }
}
