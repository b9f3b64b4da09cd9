/*
 * Routes the slot game's requests to the game server and turns each response into typed static
 * events. Resume and spin requests go to a fake server in demo mode and to handler objects
 * otherwise. A handler writes request fields into ITGNetworker, sends the request with a callback,
 * and on reply checks the result with ResponseOK. It then reads response fields and raises events
 * through the ZZ_Raise methods, always with a null sender. A spin takes two calls: the spin
 * response raises the reel results, and MainReelsSpinEnded, called once the reels stop, raises
 * credit, free spins and amount won. The response field names are static and can be changed, and
 * Decommission restores the defaults.
 */
using System;
using UnityEngine;
using ITGCommon.ITGCommon_ITGenetic;

namespace LordeLix.IGCommon_2_48
{
    public class IG_SlotNetworker
	{
		public static event EventHandler<IG_Event_CreditUpdated> CreditUpdated;
		public static event EventHandler<IG_Event_FreeSpinsReceived> FreeSpinsReceived;
		public static event EventHandler<IG_Event_JackpotValueReceived> JackpotValueReceived;
		public static event EventHandler<IG_Event_GambleThresholdsUpdated> GambleThresholdsUpdated;
		public static event EventHandler<IG_Event_PaytableReceived> PaytableReceived;
		public static event EventHandler<IG_Event_RequestFailed> RequestFailed;
		public static event EventHandler<IG_Event_SpinResponded> SpinResponded;
		public static event EventHandler<IG_Event_GameStageChanged> GameStageChanged;
		public static event EventHandler<IG_Event_StageBecameGamble> StageBecameGamble;
		public static event EventHandler<IG_Event_ResumeResponded> ResumeResponded;
		public static event EventHandler<IG_Event_GambleResponded> GambleResponded;
		public static event EventHandler<IG_Event_GambleCollected> GambleCollected;
		public static event EventHandler<IG_Event_AmountWonUpdated> AmountWonUpdated;
		public static event EventHandler<IG_Event_ReelsStopped> ReelsStopped;
		public static event EventHandler<IG_Event_BetSettingsUpdated> BetSettingsUpdated;
		public static event EventHandler<IG_Event_FreeSpinsBonusReceived> FreeSpinsBonusReceived;

		public static bool ShouldLogOut = false;

		/// <summary>
		/// Set only through Initialise. It decides whether resume and spin requests go to
		/// IG_FakeServer or to the handlers.
		/// </summary>
		public static bool bDemoMode { get; protected set; }
		/// <summary>
		/// The three handlers are public static and assignable, so a subclass instance can replace
		/// one to override its virtual request and response steps.
		/// </summary>
		public static IG_ResumeHandler _resumeHandler = new IG_ResumeHandler();
		public static IG_SpinHandler _spinHandler = new IG_SpinHandler();
		public static IG_GambleHandler _gambleHandler = new IG_GambleHandler();

		public static void Initialise(bool bDemoMode)
		{
			IG_SlotNetworker.bDemoMode = bDemoMode;
		}

		public static void RequestResume()
		{
			if(bDemoMode)
				IG_FakeServer.SetupResume();
			else
				_resumeHandler.Request();
		}

		public static void RequestSpin(int lineBet,
										byte linesNumber,
										byte autoSpin, 
										byte gambleThresholdIndex, 
										byte gambleTrigger, 
										byte maxBet)
		{
			if(bDemoMode)
				IG_FakeServer.SetupSpin();
			else
			    _spinHandler.Request(lineBet, linesNumber, autoSpin, gambleThresholdIndex, gambleTrigger, maxBet);
		}

		/// <summary>
		/// Unlike resume and spin, this has no demo branch, so the spin handler's reel-stop reading
		/// runs in both modes. The gamble calls below work the same way.
		/// </summary>
		public static void MainReelsSpinEnded()
		{
			_spinHandler.ReelsStopped();
		}

		public static void RequestGamble(byte option)
		{
			_gambleHandler.RequestGamble(option);
		}

		public static void RequestGambleCollect()
		{
			_gambleHandler.RequestCollect();
		}

		/// <summary>
		/// Each ZZ_Raise method builds its payload only when the event has a listener. With no
		/// listener it logs a warning, and the data is dropped without being queued.
		/// </summary>
		internal static void ZZ_RaiseCreditUpdatedEvent(int credit, int bonusCredit)
		{
			if(CreditUpdated != null)
				CreditUpdated(null, new IG_Event_CreditUpdated(credit, bonusCredit));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for CreditUpdated.");
		}

		internal static void ZZ_RaiseFreeSpinsReceivedEvent(int freeSpins)
		{
			if(FreeSpinsReceived != null)
				FreeSpinsReceived(null, new IG_Event_FreeSpinsReceived(freeSpins));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for FreeSpinsReceived.");
		}

		internal static void ZZ_RaiseJackpotValueReceivedEvent(int jackpot)
		{
			if(JackpotValueReceived != null)
				JackpotValueReceived(null, new IG_Event_JackpotValueReceived(jackpot));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for JackpotValueReceived.");
		}

		internal static void ZZ_RaiseGambleThresholdsUpdatedEvent(int[] thresholds)
		{
			if(GambleThresholdsUpdated != null)
				GambleThresholdsUpdated(null, new IG_Event_GambleThresholdsUpdated(thresholds));	
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for GambleThresholdsUpdated.");
		}

		internal static void ZZ_RaisePaytableReceivedEvent(int nItems, int[][] paytable)
		{
			if(PaytableReceived != null)
				PaytableReceived(null, new IG_Event_PaytableReceived(nItems, paytable));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for PaytableReceived.");
		}

		internal static void ZZ_RaiseRequestFailedEvent(string message, bool kick)
		{
			if(RequestFailed != null)
				RequestFailed(null, new IG_Event_RequestFailed(message, kick));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for RequestFailed. Please handle network errors in your project.");
		}

		internal static void ZZ_RaiseSpinRespondedEvent(int[][] results, int linesUsed, int betAmount, 
														byte bonusSymbol, byte bonusSymbolCount)
		{
			if(SpinResponded != null)
				SpinResponded(null, new IG_Event_SpinResponded(results, linesUsed, betAmount,
																bonusSymbol, bonusSymbolCount));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for SpinResponded.");
		}

		internal static void ZZ_RaiseGameStageChangedEvent(byte stage)
		{
			if(GameStageChanged != null)
				GameStageChanged(null, new IG_Event_GameStageChanged(stage));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for GameStageChanged.");
		}

		internal static void ZZ_RaiseStageBecameGambleEvent(int amount)
		{
			if(StageBecameGamble != null)
				StageBecameGamble(null, new IG_Event_StageBecameGamble(amount));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for StageBecameGamble.");
		}

		internal static void ZZ_RaiseResumeRespondedEvent(byte gambleOption, int bet, byte lines, 
															byte[] topLine, byte[] middleLine, byte[] bottomLine)
		{
			if(ResumeResponded != null)
				ResumeResponded(null, new IG_Event_ResumeResponded(gambleOption, bet, lines, 
																	topLine, middleLine, bottomLine));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for ResumeResponded.");
		}

		internal static void ZZ_RaiseGambleRespondedEvent(int amount, int bet, int lines)
		{
			if(GambleResponded != null)
				GambleResponded(null, new IG_Event_GambleResponded(amount, bet, lines));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for GambleResponded.");
		}

		internal static void ZZ_RaiseGambleCollectedEvent(int amount, int bet, int lines)
		{
			if(GambleCollected != null)
				GambleCollected(null, new IG_Event_GambleCollected(amount, bet, lines));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for GambleCollected.");
		}

		internal static void ZZ_RaiseAmountWonUpdatedEvent(int amount)
		{
			if(AmountWonUpdated != null)
				AmountWonUpdated(null, new IG_Event_AmountWonUpdated(amount));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for AmountWonUpdated.");
		}

		internal static void ZZ_RaiseReelsStoppedEvent()
		{
			if(ReelsStopped != null)
				ReelsStopped(null, new IG_Event_ReelsStopped());
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for ReelsStopped.");
		}

		internal static void ZZ_RaiseBetSettingsUpdatedEvent(int minBet, int maxBet, int defaultBet)
		{
			if(BetSettingsUpdated != null)
				BetSettingsUpdated(null, new IG_Event_BetSettingsUpdated(minBet, maxBet, defaultBet));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for BetSettingsUpdated.");
		}

		internal static void ZZ_RaiseFreeSpinsBonusReceivedEvent(int freespins, int bet, byte lines)
		{
			if(FreeSpinsBonusReceived != null)
				FreeSpinsBonusReceived(null, new IG_Event_FreeSpinsBonusReceived(freespins, bet, lines));
			else
				Debug.Log("IG_ClientNetworker > Warning: no listener for FreeSpinsBonusReceived.");
		}
	
		/// <summary>
		/// Each handler's base Decommission resets the same static field-name strings, so the
		/// defaults return even if one call is overridden, as long as another base call still runs.
		/// </summary>
		internal static void Decommission()
		{
			_resumeHandler.Decommission();
			_spinHandler.Decommission();
			_gambleHandler.Decommission();
		}
	}

	public class IG_GambleHandler : IG_RequestHandler
	{
		/// <summary>
		/// Action IDs are sent in the action ID field: 11 for spin, 12 for gamble, 13 for mini game
		/// and 14 for resume. Gamble requests add the sub-action 21 for gamble or 22 for collect.
		/// </summary>
		public const byte GAME_ACTION_ID_GAMBLE = 12;

		public const byte GAMBLE_ACTION_ID_GAMBLE = 21;
		public const byte GAMBLE_ACTION_ID_COLLECT = 22;


		protected virtual void SetGambleActionType(byte optionType, byte option)
		{
			ITGNetworker.SetFieldByte("SlotMachineGambleActionID", optionType);
			ITGNetworker.SetFieldByte("SlotMachineGambleOption", option);
		}

		/// <summary>
		/// Sends nothing while ITGNetworker is busy. The call returns with no event, so the caller
		/// gets no sign that the request was dropped.
		/// </summary>
		public virtual void RequestGamble(byte option)
		{
			if(ITGNetworker.busy)
				return;

			Debug.Log("Sending Gamble Request");

			SetRequestType(GAME_ACTION_ID_GAMBLE);

			SetGambleActionType(GAMBLE_ACTION_ID_GAMBLE, option);
			ITGNetworker.Request(RespondGamble);
		}

		public virtual void RequestCollect()
		{
			if(ITGNetworker.busy)
				return;

			Debug.Log("Sending Gamble Collect Request");

			SetRequestType(GAME_ACTION_ID_GAMBLE);

			// A collect sends option 0, because only the gamble sub-action carries a player
			// choice.
			SetGambleActionType(GAMBLE_ACTION_ID_COLLECT, 0);
			ITGNetworker.Request(RespondCollect);
		}

		protected virtual void RespondGamble(ITGNetworker._responseCodes responseCode)
		{
			if(!ResponseOK(responseCode))
				return;

			Debug.Log("Received Gamble Response.");

			// The amount is the gamble feature's running win. Lines comes from a byte field and is
			// widened to an int for the payload.
			int amount = ITGNetworker.GetFieldInt("GameState_GambleFeatureWonAmount");
			int lines = ITGNetworker.GetFieldByte("GameState_Lines");
			int bet = ITGNetworker.GetFieldInt("GameState_BetAmount");

			// Raises the gamble outcome first, then the updated credits, then the new stage.
			// Listeners can rely on this order.
			IG_SlotNetworker.ZZ_RaiseGambleRespondedEvent(amount, bet, lines);

			ReadBookKeeping();
		
			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(CurrentGameStage());
		}

		protected virtual void RespondCollect(ITGNetworker._responseCodes responseCode)
		{
			if(!ResponseOK(responseCode))
				return;

			Debug.Log("Received Gamble Collect Response.");

			int amount = ITGNetworker.GetFieldInt("GameState_GambleFeatureWonAmount");
			int lines = ITGNetworker.GetFieldByte("GameState_Lines");
			int bet = ITGNetworker.GetFieldInt("GameState_BetAmount");

			IG_SlotNetworker.ZZ_RaiseGambleCollectedEvent(amount, bet, lines);

			ReadBookKeeping();

			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(CurrentGameStage());
		}
	}

	public class IG_RequestHandler
	{
		public const byte GAME_ACTION_ID_MINI_GAME = 13;

		public const byte MINI_GAME_ACTION_ID_SPIN = 31;
		public const byte MINI_GAME_ACTION_ID_COLLECT = 32;

		public const string DEFAULT_REQUEST_TYPE_STRING = "Game";
		public const string DEFAULT_FIELD_ACTION_ID = "SlotMachineActionID";
		public const string DEFAULT_FIELD_MINIGAME_ACTION_ID = "SlotMachineMiniGameActionID";
		public const string DEFAULT_FIELD_SERVER_MESSAGE = "x-elvalia-status-message";
		public const string DEFAULT_FIELD_SERVER_LOGOUT = "x-elvalia-logout";
		public const string DEFAULT_FIELD_BOOKKEEPING_CASH_CREDIT = "BookKeeping_CashCredit";
		public const string DEFAULT_FIELD_BOOKKEEPING_BONUS_CREDIT = "BookKeeping_BonusCredit";
		public const string DEFAULT_FIELD_GAME_STATE_FREE_SPINS_AVAILABLE = "GameState_FreeSpinsAvailable";
		public const string DEFAULT_FIELD_GAME_STATE_GAMBLE_THRESHOLD = "GameState_GambleThresholds";
		public const string DEFAULT_FIELD_MIN_BET = "MinBet";
		public const string DEFAULT_FIELD_MAX_BET = "MaxBet";
		public const string DEFAULT_FIELD_DEFAULT_BET = "DefaultBet";
		public const string DEFAULT_FIELD_GAME_STATE_AMOUNT_WON_ON_REELS = "GameState_AmountWonOnReels";
		public const string DEFAULT_FIELD_GAME_STATE_STAGE = "GameState_Stage";

		public static string serverMessageField = DEFAULT_FIELD_SERVER_MESSAGE;
		public static string serverLogoutField = DEFAULT_FIELD_SERVER_LOGOUT;

		public static string bookKeeping_CashCreditField = DEFAULT_FIELD_BOOKKEEPING_CASH_CREDIT;
		public static string bookKeeping_BonusCreditField = DEFAULT_FIELD_BOOKKEEPING_BONUS_CREDIT;
		public static string gameState_FreeSpinsAvailableField = DEFAULT_FIELD_GAME_STATE_FREE_SPINS_AVAILABLE;
		public static string gameState_GambleThresholdsField = DEFAULT_FIELD_GAME_STATE_GAMBLE_THRESHOLD;

		public static string minBetField = DEFAULT_FIELD_MIN_BET;
		public static string maxBetField = DEFAULT_FIELD_MAX_BET;
		public static string defaultBetField = DEFAULT_FIELD_DEFAULT_BET;

		public static string gameState_AmountWonOnReelsField = DEFAULT_FIELD_GAME_STATE_AMOUNT_WON_ON_REELS;
		public static string gameState_StageField = DEFAULT_FIELD_GAME_STATE_STAGE;

		/// <summary>
		/// Shared check for every response. It raises RequestFailed and returns false on any
		/// failure, and it updates IG_ServerMessage first, whatever the outcome.
		/// </summary>
		protected virtual bool ResponseOK(ITGNetworker._responseCodes responseCode)
		{
			IG_ServerMessage.SetMessage();
			
			if(responseCode != ITGCommon.ITGCommon_ITGenetic.ITGNetworker._responseCodes.Success)
			{
				// A transport-level failure always asks the client to kick, with a fixed message,
				// because no server fields can be read.
				IG_SlotNetworker.ZZ_RaiseRequestFailedEvent("Sorry, could not reach the game server", true);
				return false;	
			}

			// Server code 1 means success. For any other code the server supplies the message and
			// the logout flag, a decimal string like the status, where any non-zero value means kick.
			if(ITGNetworker.ServerResponseCode() != 1)
			{
				string message = ITGNetworker.GetFieldString(serverMessageField);
				bool Kick = int.TryParse(ITGNetworker.GetFieldString(serverLogoutField), out int logout) && logout != 0;

				// Falls back to a generic text when the server sends no message, so RequestFailed
				// never carries an empty message.
				if(string.IsNullOrEmpty(message))
					message = "Sorry, there was a problem getting a server response. Please try again later";

				IG_SlotNetworker.ZZ_RaiseRequestFailedEvent(message, Kick);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Every game request is tagged with the "Game" request type plus a numeric action ID.
		/// Subtype fields such as the gamble action are written after this call.
		/// </summary>
		protected virtual void SetRequestType(byte rt)
		{
			ITGNetworker.SetFieldString("x-elvalia-request", DEFAULT_REQUEST_TYPE_STRING);
			ITGNetworker.SetFieldByte(DEFAULT_FIELD_ACTION_ID, rt);
		}

		protected virtual void ReadBookKeeping()
		{
			int cash = ITGNetworker.GetFieldInt(bookKeeping_CashCreditField);
			int bonus = ITGNetworker.GetFieldInt(bookKeeping_BonusCreditField);

			IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(cash, bonus);
		}

		protected virtual void ReadFreeSpins()
		{
			// Read as a byte, so the count that FreeSpinsReceived carries is limited to 0 to 255.
			int freeSpins = ITGNetworker.GetFieldByte(gameState_FreeSpinsAvailableField);
	
			IG_SlotNetworker.ZZ_RaiseFreeSpinsReceivedEvent(freeSpins);
		}

		protected virtual void ReadGambleThresholds()
		{
			int[] thresholds = ITGNetworker.GetFieldIntArray(gameState_GambleThresholdsField);
			
			if(thresholds != null)
				IG_SlotNetworker.ZZ_RaiseGambleThresholdsUpdatedEvent(thresholds);
			else
				Debug.Log("IG_ResumeHandler > Could not read gamble thresholds array");
		}

		protected virtual void ReadBetSettings()
		{
			int min = ITGNetworker.GetFieldInt(minBetField);
			int max = ITGNetworker.GetFieldInt(maxBetField);
			int defaultv = ITGNetworker.GetFieldInt(defaultBetField);

			IG_SlotNetworker.ZZ_RaiseBetSettingsUpdatedEvent(min, max, defaultv);
		}
		protected virtual int AmountWonOnReels()
		{
			int amount = ITGNetworker.GetFieldInt(gameState_AmountWonOnReelsField);
		
			return amount;
		}

		protected virtual byte CurrentGameStage()
		{
			byte stage = ITGNetworker.GetFieldByte(gameState_StageField);
		
			return stage;
		}

		/// <summary>
		/// Mini-game requests use action ID 13 with the sub-action in its own field, such as 31 for
		/// spin or 32 for collect.
		/// </summary>
		protected virtual void SetMinigameRequestFields(byte action)
		{
			ITGNetworker.SetFieldString("x-elvalia-request", DEFAULT_REQUEST_TYPE_STRING);
			ITGNetworker.SetFieldByte(DEFAULT_FIELD_ACTION_ID, GAME_ACTION_ID_MINI_GAME);
			ITGNetworker.SetFieldByte(DEFAULT_FIELD_MINIGAME_ACTION_ID, action);
		}

		/// <summary>
		/// Resets the static field names to their defaults. Because they are static, this affects
		/// every handler instance, not just this one.
		/// </summary>
		public virtual void Decommission ()
		{
			serverMessageField = DEFAULT_FIELD_SERVER_MESSAGE;
			serverLogoutField = DEFAULT_FIELD_SERVER_LOGOUT;
			bookKeeping_CashCreditField = DEFAULT_FIELD_BOOKKEEPING_CASH_CREDIT;
			bookKeeping_BonusCreditField = DEFAULT_FIELD_BOOKKEEPING_BONUS_CREDIT;
			gameState_FreeSpinsAvailableField = DEFAULT_FIELD_GAME_STATE_FREE_SPINS_AVAILABLE;
			gameState_GambleThresholdsField = DEFAULT_FIELD_GAME_STATE_GAMBLE_THRESHOLD;
			minBetField = DEFAULT_FIELD_MIN_BET;
			maxBetField = DEFAULT_FIELD_MAX_BET;
			defaultBetField = DEFAULT_FIELD_DEFAULT_BET;
			gameState_AmountWonOnReelsField = DEFAULT_FIELD_GAME_STATE_AMOUNT_WON_ON_REELS;
			gameState_StageField = DEFAULT_FIELD_GAME_STATE_STAGE;
		}
	}

	public class IG_ResumeHandler : IG_RequestHandler
	{
		public const byte GAME_ACTION_ID_RESUME_GAME = 14;

		/// <summary>
		/// Resume is only sent when the networker is idle. Otherwise the call does nothing and
		/// raises no event.
		/// </summary>
		public virtual void Request()
		{	
			if(ITGNetworker.busy)
				return;

			Debug.Log("Sending Resume Request");
			SetRequestType(GAME_ACTION_ID_RESUME_GAME);
			ITGNetworker.Request(Respond);
		}

		protected virtual void Respond(ITGNetworker._responseCodes responseCode)
		{
			if(!ResponseOK(responseCode))
				return;

			Debug.Log("Received Resume Response.");

			int paytablesymbolcount = ITGNetworker.GetFieldInt("SlotMachinePaytableSymbolCount");
			// Reads a grid of symbol-count rows, each with 6 integer columns. For example, a count
			// of 10 gives a 10 by 6 paytable.
			int[][] paytable = ITGNetworker.GetFieldIntArray2D("SlotMachinePaytable", paytablesymbolcount, 6);

			IG_SlotNetworker.ZZ_RaisePaytableReceivedEvent(paytablesymbolcount, paytable);

			int jackpotValue = ITGNetworker.GetFieldInt("GameState_JackpotValue");
			IG_SlotNetworker.ZZ_RaiseJackpotValueReceivedEvent(jackpotValue);

			// Bet and lines are read here but only raised later, inside ResumeResponded, after
			// credits, free spins, thresholds and bet settings have been raised.
			int bet = ITGNetworker.GetFieldInt("GameState_BetAmount");
			byte lines = ITGNetworker.GetFieldByte("GameState_Lines");
	
			ReadBookKeeping();
			ReadFreeSpins();
			ReadGambleThresholds();
			ReadBetSettings();

			byte gambleOption = ITGNetworker.GetFieldByte("GameState_GambleFeatureThreshold");
			byte[] topLine = ITGNetworker.GetFieldByteArray("GameState_TopLine");
			byte[] middleLine = ITGNetworker.GetFieldByteArray("GameState_MiddleLine");
			byte[] bottomLine = ITGNetworker.GetFieldByteArray("GameState_BottomLine");

			IG_SlotNetworker.ZZ_RaiseResumeRespondedEvent(gambleOption, bet, lines, topLine, middleLine, bottomLine);

			// The stage event comes last, so listeners have already received the full resumed
			// state when the stage changes.
			byte stage = CurrentGameStage();
			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(stage);
		}
	}

	public class IG_SpinHandler : IG_RequestHandler
	{
		public const byte GAME_ACTION_ID_SPIN = 11;

		/// <summary>
		/// Writes bet amount, lines, autospin, max-bet and gamble-threshold fields, then sends.
		/// Nothing is sent while the networker is busy.
		/// </summary>
		public virtual void Request(int lineBet, 
									byte linesNumber, 
									byte autoSpin, 
									byte gambleThreshold, 
									byte gambleTrigger, 
									byte maxBet)
		{
			if(ITGNetworker.busy)
				return;

			if(IG_MainGame.DebugMode)
				Debug.Log("Sending Spin Request");

			SetRequestType(GAME_ACTION_ID_SPIN);
			ITGNetworker.SetFieldInt("BetInfo_BetAmount", lineBet);
			ITGNetworker.SetFieldByte("BetInfo_Lines", linesNumber);
			ITGNetworker.SetFieldByte("BetInfo_AutoSpin", autoSpin);
			ITGNetworker.SetFieldByte("BetInfo_MaximizedBet", maxBet);
			ITGNetworker.SetFieldByte("BetInfo_GambleThreshold", gambleThreshold);

			if(IG_MainGame.DebugMode)
				Debug.Log("Spin Sent: Lines: " + linesNumber + " Bet:" + lineBet + " Max Bet: " + maxBet);

			// The auto-gamble trigger field is added only when IG_GambleManager.GambleTrigger is
			// 1. The gambleTrigger argument is the value written, but the manager's static decides
			// whether it is sent.
			if(IG_GambleManager.GambleTrigger == 1)
				ITGNetworker.SetFieldByte("SlotMachineAutoGambleTrigger", gambleTrigger);

			ITGNetworker.Request(Respond);
		}

		protected virtual void Respond(ITGNetworker._responseCodes responseCode)
		{
			if(!ResponseOK(responseCode))
				return;

			if(IG_MainGame.DebugMode)
				Debug.Log("Received Spin Response.");

			byte bonusSymbol = ITGNetworker.GetFieldByte("GameState_BonusSymbol");
			byte bonusSymbolCount = ITGNetworker.GetFieldByte("GameState_BonusSymbolCount");
			
			// The jackpot and the gamble thresholds are raised before SpinResponded, so their
			// listeners run before the reel results arrive.
			int jackpotValue = ITGNetworker.GetFieldInt("GameState_JackpotValue");
			IG_SlotNetworker.ZZ_RaiseJackpotValueReceivedEvent(jackpotValue);

			int linesUsed = ITGNetworker.GetFieldByte("GameState_Lines");
			int betAmount = ITGNetworker.GetFieldInt("GameState_BetAmount");

			if(IG_MainGame.DebugMode)
			{
				Debug.Log("IG_SpinHandler:Respond/linesUsed - "+linesUsed);
				Debug.Log("IG_SpinHandler:Respond/betAmount - "+betAmount);
			}

			ReadGambleThresholds();

			byte[] topLine = ITGNetworker.GetFieldByteArray("GameState_TopLine");
			byte[] middleLine = ITGNetworker.GetFieldByteArray("GameState_MiddleLine");
			byte[] bottomLine = ITGNetworker.GetFieldByteArray("GameState_BottomLine");

			int i;
			// Turns the three row arrays into per-reel columns. With a top row of {1,2,3}, a
			// middle row of {4,5,6} and a bottom row of {7,8,9}, results[0] is {1,4,7}. The
			// topLine length sets the reel count, so the other two arrays must be at least that
			// long.
			var results = new int[topLine.Length][];
			for(i = 0; i < results.Length; i++)
			{		
				results[i] = new int[3];
				results[i][0] = topLine[i];
				results[i][1] = middleLine[i];
				results[i][2] = bottomLine[i];
			}
			
			IG_SlotNetworker.ZZ_RaiseSpinRespondedEvent(results, linesUsed, betAmount, 
														bonusSymbol, bonusSymbolCount);

			// Reads the stage field directly, which gives the same value as CurrentGameStage
			// unless a subclass overrides that method.
			IG_SlotNetworker.ZZ_RaiseGameStageChangedEvent(ITGNetworker.GetFieldByte(gameState_StageField));
		}
	
		/// <summary>
		/// Called after the reels finish, separately from Respond. It raises credits and free spins
		/// before ReelsStopped, and only then raises the amount won on the reels.
		/// </summary>
		public virtual void ReelsStopped()
		{
			ReadBookKeeping();
			ReadFreeSpins();

			IG_SlotNetworker.ZZ_RaiseReelsStoppedEvent();
			IG_SlotNetworker.ZZ_RaiseAmountWonUpdatedEvent(AmountWonOnReels());
		}
	}
}
