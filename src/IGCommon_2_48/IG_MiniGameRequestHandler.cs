using System;
using System.Collections;
using UnityEngine;

namespace LordeLix.IGCommon_2_48 {

    /// <summary>
    /// Sends mini-game spin, collect and custom requests to the server, or in demo mode answers
    /// them with a delayed fake reply, and reports each reply through MiniGameRequestResponded.
    /// </summary>
    public class IG_MiniGameRequestHandler : IG_RequestHandler {

        protected bool _spinRequested = false;
        protected bool _collectRequested = false;
        protected bool _customRequest = false;
        protected byte _customRequestID = 0;
        protected int CurrentMiniGameNumber = -1;

        /// <summary>
        /// Raised when a Mini Game Spin, Collect or Custom Request is Responded To.
        /// </summary>
        public static event EventHandler<IG_Event_MiniGameRequestRespondedEventArgs> MiniGameRequestResponded;

        /// <summary>
        /// Request Mini Game Spin.
        /// </summary>
        public virtual void RequestSpin() {
            _spinRequested = true;

            if (IG_MainGame.DebugMode) {
                Debug.Log("IG_MiniGameRequestHandler: Sending Spin Request.");
            }
            
            // Spin, collect and custom requests all go through SetMinigameRequestFields and differ
            // only in the byte passed.
            SetMinigameRequestFields(MINI_GAME_ACTION_ID_SPIN);

            //get number of the mini game for bookkeeping info
            CurrentMiniGameNumber = IGB_GameStageHandler.CurrentStage - 1;

            // CurrentMiniGameNumber is set before dispatch because ResponseSuccessful reports it;
            // e.g. stage 3 gives mini game 2.
            if (IG_MainGame.DemoMode == false) {
                // Respond runs when the server replies; until a successful reply the request flags
                // stay set.
                ITGNetworker.Request(Respond, false, 2, 20f);
            }
            else {
                FakeRequest();
            }
        }

        /// <summary>
        /// Request Mini Game Collect.
        /// </summary>
        public virtual void RequestCollect() {
            _collectRequested = true;
            
            if (IG_MainGame.DebugMode) {
                Debug.Log("IG_MiniGameRequestHandler: Sending Collect Request.");
            }
            
            SetMinigameRequestFields(MINI_GAME_ACTION_ID_COLLECT);

            //get number of the mini game for bookkeeping info
            CurrentMiniGameNumber = IGB_GameStageHandler.CurrentStage - 1;

            if (IG_MainGame.DemoMode == false) {
                ITGNetworker.Request(Respond, false, 2, 20f);
            }
            else {
                FakeRequest();
            }
        }

        /// <summary>
        /// Request Mini Game Custom Action. I.e. Pick a Fruit
        /// </summary>
        /// <param name="ActionID">ActionID</param>
        public virtual void RequestCustom(byte ActionID) {
            _customRequest = true;
            _customRequestID = ActionID;

            if (IG_MainGame.DebugMode) {
                Debug.Log("IG_MiniGameRequestHandler: Sending Custom Request. Action ID: " + ActionID);
            }

            SetMinigameRequestFields(ActionID);

            //get number of the mini game for bookkeeping info
            CurrentMiniGameNumber = IGB_GameStageHandler.CurrentStage - 1;
            
            if (IG_MainGame.DemoMode == false) {
                ITGNetworker.Request(Respond, false, 2, 20f);
            }
            else {
                FakeRequest();
            }
        }

        /// <summary>
        /// The fake reply always arrives on a later frame, after the request method has returned,
        /// as a server reply would.
        /// </summary>
        protected virtual void FakeRequest() {
            if (IG_MainGame.DebugMode) {
                Debug.Log("IG_MiniGameRequestHandler: Delaying fake request for: " +
                IG_MainGame.DEMO_SERVER_DELAY_TIME);
            }

            IG_MainGame.RemoteStartCoroutine(DelayResponse(IG_MainGame.DEMO_SERVER_DELAY_TIME));
        }

        protected virtual IEnumerator DelayResponse(float WaitTime) {
            yield return new WaitForSeconds(WaitTime);
            
            ResponseSuccessful();
        }

        /// <summary>
        /// Respond to the server request.
        /// </summary>
        protected virtual void Respond(ITGNetworker._responseCodes responseCode) {
            // A failed response code stops here without raising the event or clearing the request
            // flags.
            if (!ResponseOK(responseCode)) {
                return;
            }

            ResponseSuccessful();
        }

        protected virtual void ResponseSuccessful() {
            if (IG_MainGame.DebugMode) {
                Debug.Log("IG_MiniGameRequestHandler: Received Response from server.");
            }

            // Bookkeeping is read before the stage check and before listeners are told of the
            // reply.
            ReadBookKeeping();

            //only do this in server mode, as in demo mode this is calculated in the fabricator
            // (the free spins a minigame won, which demo play adds in UpdateAmountWonOnFeature)
            if (IG_MainGame.DemoMode == false) {
                ReadFreeSpins();
                IGB_GameStageHandler.CheckStage();
            }

            int linesUsed = ITGNetworker.GetFieldByte("GameState_Lines");
            int betAmount = ITGNetworker.GetFieldInt("GameState_BetAmount", 0);

            //get info from last spin to send to events
            if (IGB_MaxBet_Manager.isMaxBetSpin && IG_MainGame.DemoMode == true) {
                // Demo max-bet spins report the lines and bet the spin fabricator stored, not the
                // networker fields.
                linesUsed = IG_SpinFabricator.IG_ServerSpinDetails.linesUsed;
                betAmount = IG_SpinFabricator.IG_ServerSpinDetails.betUsed;
            }

            // The flags are passed by value and then cleared, so the next reply starts with all of
            // them false.
            RaiseRequestResponded(_spinRequested, _collectRequested, _customRequest, _customRequestID, linesUsed, betAmount);

            _spinRequested = false;
            _collectRequested = false;
            _customRequest = false;
            _customRequestID = 0;
        }        

        protected virtual void RaiseRequestResponded(bool SpinRequested, bool CollectRequested, bool CustomRequested, byte CustomRequestID, int LinesUsed, int BetAmount) {
            if (MiniGameRequestResponded != null) {
                // The sender is null because the event is static.
                MiniGameRequestResponded(null, new IG_Event_MiniGameRequestRespondedEventArgs(SpinRequested, CollectRequested, CustomRequested, CustomRequestID, CurrentMiniGameNumber, LinesUsed, BetAmount));
            }
            else {
                if (IG_MainGame.DebugMode) {
                    Debug.Log("IG_MiniGameRequestHandler: No listener for MiniGameRequestResponded.");
                }
            }
        }
    }
}
