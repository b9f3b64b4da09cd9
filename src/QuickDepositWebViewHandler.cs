/*
 * Runs Setup and then attaches its handlers to the web view's message, load, close and key
 * callbacks; Load points the view at LobbyAddress.quickDepositURL before the base load. Load
 * results decide between showing the view and reporting failure, and messages are dispatched on
 * their path to credit updates, dismissal, exit to menu, app storage and opening links.
 */
using System;
using UnityEngine;

namespace IG_LobbyWeb
{
    /// <summary>
    /// The quick-deposit page at LobbyAddress.quickDepositURL. Every page message is passed on
    /// through WebViewMessageReceived, then the known paths raise the static events.
    /// </summary>
    public class QuickDepositWebViewHandler : WebViewHandler
    {
        /// <summary>
        /// Cash credit first, then bonus credit, both parsed with int.Parse, which throws on text
        /// that is not a whole number.
        /// </summary>
        public static event Action<int, int> CreditUpdated;
        public static event Action<string> ExitToMenu;
        public static event Action Dismissed;
        public static event Action ConnectionError;
        public static event Action<UniWebViewMessage> WebViewMessageReceived;

        protected void Awake()
        {
            Setup();

            // Each handler is removed before it is added, so a handler already attached to this
            // view is not attached a second time.
            webView.OnReceivedMessage -= OnReceivedWebViewMessage;
            webView.OnReceivedMessage += OnReceivedWebViewMessage;

            webView.OnLoadComplete -= OnLoadComplete;
            webView.OnLoadComplete += OnLoadComplete;

            webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            webView.OnWebViewShouldClose += OnWebViewShouldClose;

            webView.OnReceivedKeyCode -= OnKeyReceived;
            webView.OnReceivedKeyCode += OnKeyReceived;
        }

        public override void Load()
        {
            // The address is read on every Load, so a change to LobbyAddress.quickDepositURL takes
            // effect on the next load.
            webView.url = LobbyAddress.quickDepositURL;
            base.Load();
        }

        /// <summary>
        /// The view is shown only once the page has loaded. A failed load dismisses the panel and
        /// then reports the connection error.
        /// </summary>
        protected void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            if (success)
            {
                Show(true);
                return;
            }

            Debug.Log("QuickDepositWebViewHandler: load failed: " + errorMessage);

            if (Dismissed != null)
                Dismissed();

            if (ConnectionError != null)
                ConnectionError();
        }

        protected void OnReceivedWebViewMessage(UniWebView webView, UniWebViewMessage message)
        {
            if (WebViewMessageReceived != null)
                WebViewMessageReceived(message);

            // Paths are matched exactly, case included; any other path reaches listeners only
            // through WebViewMessageReceived above.
            if (message.path == "updateBookKeeping")
            {
                // Credit is passed on only when both fields are present.
                if (message.args.ContainsKey("cashCredit") && message.args.ContainsKey("bonusCredit") && CreditUpdated != null)
                    CreditUpdated(int.Parse(message.args["cashCredit"]), int.Parse(message.args["bonusCredit"]));
            }
            else if (message.path == "closeQuickDeposit")
            {
                if (Dismissed != null)
                    Dismissed();
            }
            else if (message.path == "exitToMenu")
            {
                // Without a lobbyDestination argument, ExitToMenu listeners get an empty string.
                string lobbyDestination = string.Empty;
                if (message.args.ContainsKey("lobbyDestination"))
                    lobbyDestination = message.args["lobbyDestination"];

                if (ExitToMenu != null)
                    ExitToMenu(lobbyDestination);
            }
            else if (message.path == "writeToAppStorage")
            {
                StorageUtils.WriteToPrefs(message.args);
            }
            else if (message.path == "readFromAppStorage")
            {
                // Unlike the write path, the read path also passes this handler to StorageUtils.
                StorageUtils.ReadFromPrefs(message.args, this);
            }
            else if (message.path == "openurl")
            {
                // Protocol.OpenURL indexes args["url"], so a message without that argument throws
                // KeyNotFoundException.
                Protocol.OpenURL(message.args);
            }
        }
    }
}
