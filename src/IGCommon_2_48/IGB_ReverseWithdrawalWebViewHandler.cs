/*
 * Drives the web view that hosts the reverse-withdrawal page and turns the page's messages into
 * static events for other components. Awake records this component as the static instance, hooks
 * the web view callbacks and sizes the view to a RectTransform. Load builds the page address from
 * the PROTOCOL config plus the amount, mode and current credit. A successful load shows the view
 * and tells the page it is visible. A failed load raises Dismissed and then ConnectionError.
 */
using System;
using System.Collections.Generic;
using IG_LobbyWeb;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Handles interaction with the WebView for Reverse Withdrawal
    /// </summary>
    public class IGB_ReverseWithdrawalWebViewHandler : WebViewHandler
    {
        #region Event Declaration
        /// <summary>
        /// This event is triggered when credit is updated.
        /// </summary>
        public static Action<int, int> CreditUpdated;
        /// <summary>
        /// This event is triggered when the user exits to menu.
        /// </summary>
        public static Action<string> ExitToMenu;
        /// <summary>
        /// This event is triggered when the reverse withdrawal panel is dismissed.
        /// </summary>
        public static Action Dismissed;
        /// <summary>
        /// This event is triggered when there is a connection error.
        /// </summary>
        public static Action ConnectionError;
        #endregion
        #region Public Static Variables
        /// <summary>
        /// Base address taken from the reverseWithdrawalURL entry of the PROTOCOL config and
        /// replaced on every Load. Query arguments go onto webView.url, not into this field.
        /// </summary>
        public static string URL = string.Empty;
        #endregion
        #region Protected Variables
        /// <summary>
        /// UI area for the web view.
        /// </summary>
        [SerializeField]
        protected RectTransform webViewInsetsRect = null;

        /// <summary>
        /// Set in Awake. The static InterpretWebViewMessage passes it to
        /// StorageUtils.ReadFromPrefs, so storage reads go to the most recently awakened handler.
        /// </summary>
        protected static IGB_ReverseWithdrawalWebViewHandler instance;
        /// <summary>
        /// True from Load until OnLoadComplete fires, whether or not the load succeeded.
        /// </summary>
        protected bool loading = false;
        protected float loadProgress = 0f;
        #endregion

        #region Start
        /// <summary>
        /// Insets are computed here and again at the start of every Load, so the view follows the
        /// RectTransform's layout at the time of loading.
        /// </summary>
        protected void Awake()
        {
            instance = this;
            Setup();
            webView.immersiveMode = true;
            RegisterListeners();
            SetupInsets(webViewInsetsRect);
        }
        #endregion

        #region WebView Setup
        /// <summary>
        /// Turns the rect into margins from each screen edge, measured against the monitor
        /// resolution. Top and right are the resolution minus the rect's max edge; bottom and left
        /// are its min edge. Example: height 1080 with yMin 100 and yMax 900 gives top 180 and
        /// bottom 100. Values are truncated to int.
        /// </summary>
        protected void SetupInsets(RectTransform rtWebBounds)
        {
            Rect rRect = LORVARENUtils.GetScreenRect(rtWebBounds);

            webView.insets.top = (int)((Screen.currentResolution).height - rRect.yMax);
            webView.insets.right = (int)((Screen.currentResolution).width - rRect.xMax);
            webView.insets.bottom = (int)(rRect.yMin);
            webView.insets.left = (int)(rRect.xMin);
        }

        /// <summary>
        /// Each argument is appended with an ampersand, and a bool formats as True or False.
        /// Example: amount 500, automatic true, cash 1000 and bonus 200 gives URL +
        /// &amp;amountToReverse=500&amp;automaticReverse=True&amp;reverseCredit=1200.
        /// </summary>
        public void Load(bool automaticReverse, string messageReverse, int amountToReverse)
        {
            SetupInsets(webViewInsetsRect);
            // The dictionary indexer throws KeyNotFoundException if reverseWithdrawalURL is
            // missing.
            Dictionary<string, string> protocolData = LORVARENDataStore.GetConfigData<Dictionary<string, string>>("PROTOCOL");
            URL = protocolData["reverseWithdrawalURL"];

            int reverseCredit = LORVARENNetworker.GetFieldInt("BookKeeping_CashCredit") + LORVARENNetworker.GetFieldInt("BookKeeping_BonusCredit");

            Debug.Log("ReverseWithdrawal: ReverseWithdrawalWebViewHandler.Load > url = " + URL);

            webView.url = URL + "&amountToReverse=" + amountToReverse +
                "&automaticReverse=" + automaticReverse + "&reverseCredit=" + reverseCredit;

            webView.Load();

            loading = true;
            loadProgress = 0f;
        }
        #endregion



        #region Web View Listeners 

        /// <summary>
        /// Registers all UniWebView listeners.
        /// </summary>
        protected void RegisterListeners()
        {
            // Each handler is removed before it is added, so it stays subscribed once even if
            // RegisterListeners runs more than once.
            webView.OnReceivedMessage -= OnReceivedWebViewMessage;
            webView.OnReceivedMessage += OnReceivedWebViewMessage;

            webView.OnLoadComplete -= OnLoadComplete;
            webView.OnLoadComplete += OnLoadComplete;

            webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            webView.OnWebViewShouldClose += OnWebViewShouldClose;

            webView.OnReceivedKeyCode -= OnKeyReceived;
            webView.OnReceivedKeyCode += OnKeyReceived;
        }

        /// <summary>
        /// Called when Reverse Withdrawal web view has finished loading.
        /// </summary>
        /// <param name="webView">UniWebView instance.</param>
        /// <param name="success">Whether of not the web view page was loaded successfully.</param>
        /// <param name="errorMessage">Error message.</param>
        protected void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            loading = false;

            if (success)
            {
                Debug.Log("ReverseWithdrawal | ReverseWithdrawalWebViewHandler: Loaded successfully");
                // The view becomes visible only after a successful load. The JavaScript call then
                // tells the page it is on screen.
                Show(true);
                RunJS("reverseWithdrawal.webViewLoadedAndShowing();");
            }
            else
            {
                HandleLoadError(errorMessage);
            }
        }

        /// <summary>
        /// Dismissed is raised before ConnectionError. IGB_WebReverseWithdrawal handles Dismissed
        /// by closing its panel and resuming autospin.
        /// </summary>
        protected void HandleLoadError(string errorMessage)
        {
            Debug.Log("ReverseWithdrawal | ReverseWithdrawalWebViewHandler: Error launching, error message: " + errorMessage);

            if (Dismissed != null)
                Dismissed();

            if (ConnectionError != null)
                ConnectionError();
        }

        /// <summary>
        /// Called when a message is received from the web view
        /// </summary>
        /// <param name="webView">WebView</param>
        /// <param name="message">Web view message.</param>
        protected void OnReceivedWebViewMessage(UniWebView webView, UniWebViewMessage message)
        {
            Debug.Log("ReverseWithdrawal | ReverseWithdrawalWebViewHandler: Web view message - " + message.rawMessage + ", path = " + message.path);

            //Interpret message
            InterpretWebViewMessage(webView, message);
        }

        /// <summary>
        /// Dispatches on message.path. Paths other than the six listed are ignored.
        /// </summary>
        public static void InterpretWebViewMessage(UniWebView webView, UniWebViewMessage message)
        {
            if (message.path == "writeToAppStorage")
            {
                StorageUtils.WriteToPrefs(message.args);
            }

            else if (message.path == "readFromAppStorage")
            {
                StorageUtils.ReadFromPrefs(message.args, instance);
            }

            else if (message.path == "updateBookKeeping")
            {
                RelayCreditUpdated(message.args);
            }

            else if (message.path == "closeReverseWithdraw")
            {
                if (Dismissed != null)
                    Dismissed();
            }

            else if (message.path == "exitToMenu")
            {
                if (ExitToMenu != null)
                {
                    // A missing lobbyDestination becomes an empty string. Nothing happens when
                    // ExitToMenu has no subscriber.
                    string lobbyDestination = string.Empty;
                    if(message.args.ContainsKey("lobbyDestination"))
                        lobbyDestination = message.args["lobbyDestination"];

                    ExitToMenu(lobbyDestination);
                }
            }

            else if (message.path == "openurl")
            {
                Protocol.OpenURL(message.args);
            }
        }

        /// <summary>
        /// Both cashCredit and bonusCredit must be present, or the message is dropped. int.Parse
        /// throws on non-numeric text. Example: cashCredit 1500 and bonusCredit 0 raise
        /// CreditUpdated(1500, 0).
        /// </summary>
        public static void RelayCreditUpdated (Dictionary<string, string> args)
        {
            string cashField = "cashCredit";
            string bonusField = "bonusCredit";

            int cashCredit, bonusCredit;
            if (args.ContainsKey(cashField) && args.ContainsKey(bonusField))
            {
                cashCredit = int.Parse(args[cashField]);
                bonusCredit = int.Parse(args[bonusField]);
                if (CreditUpdated != null)
                    CreditUpdated(cashCredit, bonusCredit);
            }
        }
        #endregion
    }
}
