/*
 * Bridges quick-deposit web view messages into the slot game's free-spin flow. Initialise hooks
 * the handlers when deposits are allowed, and CheckForServerMessage then decodes bookkeeping
 * payloads, updates the spin message and raises free-spin events. A bonus found in a message waits
 * in FreeSpinsBonus until GetFreeSpinsBonusData takes it. Dismissing the deposit screen hands
 * control back to the game and to any running autoplay.
 */
using System.Collections.Generic;
using IG_LobbyWeb;
using LordeLix.IGCommon_2_48.IG_QD;
using SimpleJSON;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public static class IG_QuickDepositManager
    {
        /// <summary>
        /// Keys looked up in the decoded server response; each one, when present, overrides the
        /// matching default bet, line count or free-spin count.
        /// </summary>
        public const string DEPOSIT_FREESPINS_FIELD = "DepositFreeSpins";
        public const string DEPOSIT_BET_FIELD = "DepositFreeSpinBet";
        public const string DEPOSIT_LINE_FIELD = "DepositFreeSpinLines";

        /// <summary>
        /// Pending deposit bonus, or null when none is waiting; it is set by a message carrying the
        /// free-spins key or by SetFreeSpinsBonusData, and cleared on read.
        /// </summary>
        private static FreeSpinsBonusData FreeSpinsBonus = null;

        public static void Initialise()
        {
            if (IG_QuickDeposit.IsDepositAllowed())
            {
                // Removing each handler before adding it keeps a repeated Initialise from
                // attaching it twice, which would run it twice per event.
                IG_QuickDeposit.ExitToMenu -= HandleExitToMenu;
                IG_QuickDeposit.ExitToMenu += HandleExitToMenu;

                IG_QuickDeposit.Dismissed -= HandleDismissed;
                IG_QuickDeposit.Dismissed += HandleDismissed;

                IG_LobbyWeb.QuickDepositWebViewHandler.WebViewMessageReceived -= CheckForServerMessage;
                IG_LobbyWeb.QuickDepositWebViewHandler.WebViewMessageReceived += CheckForServerMessage;

                FreeSpinsBonus = null;
            }
        }

        public static void CheckForServerMessage(UniWebViewMessage message)
        {
            if (IG_MainGame.DebugMode)
            {
                Debug.Log("Webview message received. Path: " + message.path);
                foreach (KeyValuePair<string, string> pair in message.args)
                {
                    Debug.Log("---->" + pair.Key + ":" + pair.Value);
                }
            }

            // Only bookkeeping updates are acted on; every other path is just logged in debug
            // mode.
            if (message.path == "updateBookKeeping")
            {
                if (message.args.ContainsKey("serverResponseData") && message.args["serverResponseData"] != null)
                {
                    if (IG_MainGame.DebugMode)
                    {
                        Debug.Log("Contents of serverResponseData:" + message.args["serverResponseData"]);
                    }

                    // The payload arrives base64-encoded and holds JSON, which is parsed below
                    // into key/value string pairs.
                    string returnedMessage = ITGUtils.Base64Decode(message.args["serverResponseData"]);

                    if (IG_MainGame.DebugMode)
                    {
                        Debug.Log("Decoded: " + returnedMessage);
                    }

                    if (string.IsNullOrEmpty(returnedMessage) == false)
                    {
                        var serverMessage = ITGUtils.StoreJSONData(JSONNode.Parse(returnedMessage, false), null);

                        if (serverMessage.ContainsKey("GameData_SpinMsg"))
                        {
                            ITGNetworker.SetDummyString("GameData_SpinMsg", serverMessage["GameData_SpinMsg"]);
                            IG_ServerMessage.SetMessage();
                        }

                        // First set up default FreeSpin bonus behaviour
                        int freeSpinBonus = IG_FreeSpinManager.FreeSpins;
                        // Defaults come from the current game, so a message with only the
                        // free-spins key, say 10 at a current bet of 20 on 25 lines, yields a
                        // bonus of 10 spins, bet 20, 25 lines.
                        int bet = IG_BetManager.CurrentBet;
                        byte numLines = IG_LineManager.GetActiveWinLines();

                        // Then check if we have a custom one from the message
                        if (serverMessage.ContainsKey(DEPOSIT_BET_FIELD))
                        {
                            // Parse throws on a non-numeric value, and byte.Parse also throws on a
                            // line count above 255, so the events below are then not raised.
                            bet = int.Parse(serverMessage[DEPOSIT_BET_FIELD]);
                        }
                        if (serverMessage.ContainsKey(DEPOSIT_LINE_FIELD))
                        {
                            numLines = byte.Parse(serverMessage[DEPOSIT_LINE_FIELD]);
                        }
                        if (serverMessage.ContainsKey(DEPOSIT_FREESPINS_FIELD))
                        {
                            freeSpinBonus = int.Parse(serverMessage[DEPOSIT_FREESPINS_FIELD]);

                            // We set this to the new one
                            FreeSpinsBonus = new FreeSpinsBonusData();
                            FreeSpinsBonus.freespins = freeSpinBonus;
                            FreeSpinsBonus.lines = numLines;
                            FreeSpinsBonus.bet = bet;
                        }

                        // Both events fire whether or not the message carried a free-spin count;
                        // without one they report the current free spins, bet and lines.
                        IG_SlotNetworker.ZZ_RaiseFreeSpinsBonusReceivedEvent(freeSpinBonus, bet, numLines);
                        IG_SlotNetworker.ZZ_RaiseFreeSpinsReceivedEvent(freeSpinBonus);

                        if (IG_MainGame.DebugMode)
                        {
                            Debug.Log("serverResponseData fields:");
                            foreach (KeyValuePair<string, string> pair in serverMessage)
                            {
                                Debug.Log("---->" + pair.Key + ":" + pair.Value);
                            }
                        }
                    }
                }
                else
                    if (IG_MainGame.DebugMode)
                {
                    // Reached only in debug mode; otherwise a missing or null response field is
                    // ignored.
                    Debug.LogError("There was no serverResponseData field");
                }
            }
        }



        private static void HandleExitToMenu(object sender, Event_ExitToMenu e)
        {
            IG_MainGame.LoadLobby(e.lobbyDestination);
        }

        private static void HandleDismissed(object sender, Event_Dismissed e)
        {
            // The in-game UI state is cleared first; autoplay, if active, resumes with the amount
            // won on the current feature, then any server message is shown.
            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);

            //If we are Auto spinning, resume autospinning
            if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
            {
                IG_AutospinManager.ResumeAutospin(IGB_GameStageHandler.GetAmountWonOnFeature());
            }

            IG_ServerMessage.AutoDisplay();
        }

        public static bool AllowQuickDeposit()
        {
            return IG_QuickDeposit.IsDepositAllowed();
        }

        public static void SetFreeSpinsBonusData(FreeSpinsBonusData data)
        {
            FreeSpinsBonus = data;
        }

        /// <summary>
        /// When this is called, FreeSpinsBonus gets reset to null
        /// </summary>
        public static FreeSpinsBonusData GetFreeSpinsBonusData()
        {
            // Reading consumes the bonus: a second call returns null until a new one is stored.
            FreeSpinsBonusData temp = FreeSpinsBonus;
            FreeSpinsBonus = null;

            return temp;
        }

        public static void Decommission()
        {
            // Only the web view handler is removed; the ExitToMenu and Dismissed handlers stay
            // attached.
            IG_LobbyWeb.QuickDepositWebViewHandler.WebViewMessageReceived -= CheckForServerMessage;
        }
    }

    public class FreeSpinsBonusData
    {
        public int bet;
        public byte lines;
        public int freespins;
    }
}
