/*
 * Boots a slot game scene and then acts as its shared state hub. Awake applies the inspector
 * on/off object lists, registers the single instance, reads player preferences and caches login
 * and company data. Start then resolves the main, extra and minigame YAML texts and hands them to
 * the static managers in a fixed order. Each text comes from a downloaded file, an embedded asset
 * or, in testing mode, an override, and Start ends by requesting a resume from the server. After
 * that, static methods keep a list of active GameStates whose highest-valued entry is the current
 * state, and they raise an event whenever that top entry changes. The instance also runs
 * coroutines for other code, loads the lobby scene and shows a welcome message on the first game
 * stage change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using ValviRelUtilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LordeLix.IGCommon_2_48
{
	public class IG_MainGame : MonoBehaviour
    {
        /// <summary>
        /// Used as the session ID whenever demo mode is on; Start sets it before any networking is
        /// initialised.
        /// </summary>
        protected const string DEMO_MODE_CLIENT_ID = "ClientDemoMode";
        /// <summary>
        /// Prepended to every downloaded YAML text (main, extra and minigame) before it is passed
        /// on. Embedded and override assets are used as they stand, so they must carry their own
        /// header.
        /// </summary>
        protected const string YAML_HEADER_DOCUMENT_START = "---\nversion: 1\n";

        public const float DEMO_SERVER_DELAY_TIME = 0.1f;

		// --- Inner Classs ---
		[Serializable]
		protected struct OldLobbyData
		{
			/// <summary>
			/// These four values are passed in this order to ITGNetworker.Initialize in Start, and
			/// only when _usingOldLobby is set.
			/// </summary>
			public string _gameName;
			public string _version;
			public string _company;
			public string _serverAddress;
		}

		[Serializable]
		protected struct CustomWelcomeMessage
		{
			[Header( "-- Only use this if you have been told to use a custom welcome message: --" )]
			public bool UseCustomDemoWelcomeMessage;
			public string FirstTimeDemoWelcomeMessage;
			/// <summary>
			/// Shown on repeat demo visits only when UseCustomDemoWelcomeMessage is set and the
			/// message box YAML has no RepeatWelcomeMessage preset.
			/// </summary>
			public string RecurringDemoWelcomeMessage;
		}
		// --- end Inner Classes

		protected static IG_MainGame _instance;

		[SerializeField]
		protected bool _debugMode;
		/// <summary>
		/// Cache of the sound preference. Mute rewrites it from PlayerPrefs on every read, so
		/// PlayerPrefs, not this field, holds the real setting.
		/// </summary>
		protected bool _mute;

		[SerializeField]
		protected bool _autoShowServerMessage = true;

		/// <summary>
		/// Holds the lobby-loading coroutine. LoadLobby starts a new load only while this is null,
		/// and nothing here clears it, so each instance loads the lobby at most once.
		/// </summary>
		protected Coroutine _lobbyCoroutine;

        // ---- Turning things on and off ----
        [SerializeField, Header("-- Things that need to be turned on or off before anything else happens: --")]
        protected GameObject[] _toTurnOnFirst;
        /// <summary>
        /// Both lists are applied at the very start of Awake, and null entries are skipped. Because
        /// the off list runs second, an object in both lists ends up inactive.
        /// </summary>
        [SerializeField]
        protected GameObject[] _toTurnOffFirst;

		// -- Line Manager --
        [SerializeField]
        protected bool UseGlobalColour;
        [SerializeField]
        protected Color GlobalColour;
        [SerializeField]
        protected bool UseColouredHighlighting;
        [SerializeField]
        protected Color HighlightColour;
        [SerializeField]
        protected bool ThickHighlight;
		// - end line manager

        [SerializeField, Header("-- Alpha Manager: --")]
        protected AlphaManagerValues _alphaManagerValues;

		// -- Bet Manager --
		[HideInInspector]
		public string SessionID = string.Empty;
		/// <summary>
		/// These three defaults are replaced in Start by any values stored under the Config_Demo_
		/// bet keys in PlayerPrefs. The results then go to IG_DemoClient and IG_BetManager.
		/// </summary>
		[Header( "-- Bet Manager: --" )]
		protected int MinimumBet = 2;
		protected int MaximumBet = 9500;
		protected int CurrentBet = 500;
		// --- end Bet Manager

		// -- Win Manager --
        [SerializeField, Header("-- Win Manager: --")]
        protected TextAsset _winDataFile;

		// -- Line Manager --
		[SerializeField, Header( "-- Line Manager: --" )]
		protected byte MaxWinLines = 20;

		// -- Reel Manager --
		[SerializeField, Header("-- Main Reels: --")]
		protected IGB_ReelSet _mainReels;

		// -- Welcome Message Box --
		[SerializeField, Header( "-- Welcome Message Boxes: --" )]
		protected bool _displayWelcomeMessage = true;
		[SerializeField]
		protected string _brandID = "elvaLia";
		[SerializeField]
		protected string _gameName = "Template";
		[SerializeField]
		protected CustomWelcomeMessage _customWelcomeMessage;

		// -- Message Box Manager --
		[SerializeField, Header( "-- Message Boxes Yaml: --" )]
		protected TextAsset _messagesDataFile;

		/// <summary>
		/// Main YAML text filled in Start. The line, gamble, reel, paytable, win, big win and max
		/// bet managers all parse it, and WinDataFileText exposes it.
		/// </summary>
		protected string _dataFileText = string.Empty;

		// -- MiniGames --
		[SerializeField, Header( "-- MiniGames: --" )]
		protected TextAsset _miniGamesDataFile;
		[SerializeField]
		protected YamlMappingData[] _minigameMappingData;
		[SerializeField]
		protected IG_MinigameYamlUpdater MinigameYamlUpdater;

		/// <summary>
		/// Minigame YAML text passed to IG_Paytable and IG_MiniGameClient. It stays empty when the
		/// minigame override is on but no override asset is assigned.
		/// </summary>
		protected string _minigameDataFileText = string.Empty;

		// -- Lobby Data (use this instead of the IGCommunicator prefab if you have a game downloaded like this) --
		[SerializeField, Header( "-- Use these if you are using the old lobby: --" )]
		protected bool _usingOldLobby;
		[SerializeField]
		protected OldLobbyData _oldLobbyData;

		// ---- DEMO ONLY ----
		protected static Dictionary<string, string> _loginDictionary;
		/// <summary>
		/// Static, so both dictionaries outlive the scene. Awake replaces them only when the config
		/// store has the matching key, and otherwise makes sure each is a non-null dictionary.
		/// </summary>
		protected static Dictionary<string, string> _companyDetailsDictionary;
		// --- end DEMO ONLY ----

		[SerializeField, Header("-- DEBUG ONLY: Yaml Overrides --"), Tooltip("Overrides downloaded YAML too.")]
		protected bool _useOverriddenMainYaml;
		[SerializeField]
		protected TextAsset _mainYamlOverride;
		[SerializeField, Space]
		protected bool _useOverriddenMGYaml;
		[SerializeField]
		protected TextAsset _mgYamlOverride;
		[SerializeField, Space]
		protected bool _useOverriddenExtraYaml;
		[SerializeField]
		protected TextAsset _extraYamlOverride;
		/// <summary>
		/// Extra YAML text. It feeds the alpha manager and reel manager, and it also feeds the
		/// message boxes when it contains a messages key.
		/// </summary>
		protected string _extraYamlDataString = string.Empty;

        /// <summary>
        /// Static, so once the first demo welcome has been shown it stays false for the rest of the
        /// app session, even across new IG_MainGame instances.
        /// </summary>
        public static bool ShowFirstTimeDemoMessage = true;

		// -- CurrentState : STATIC --
		protected static List<GameState> _currentState = new List<GameState>();
		/// <summary>
		/// Mini-game number from the most recent ActivateState call. GetCurrentMiniGameNumber
		/// reports it only while MINI_GAME is the top state.
		/// </summary>
		protected static int _miniGameNumber = 0;


        // ---- GETS ---- //
        public static bool DebugMode
        {
			// Dereferences _instance, so it can only be read after Awake has run on the scene's
			// IG_MainGame.
			get { return _instance._debugMode; }
        }

        public static bool DemoMode
        {
            // Read from LobbyClient on every access rather than cached.
            get { return LobbyClient.game.bDemo; }
        }

        /// <summary>
        /// Set false in Awake and true in Start just after InitializationHasFinished is raised, so
        /// handlers of that event still read false.
        /// </summary>
        public static bool InitialisationFinised
        {
            get;
            private set;
        }

        public static bool Mute
        {
            get
            {
				// With no instance, sound is reported as muted.
				if( _instance == null ) { return true; }
                // A stored 0 means unmuted and any other value means muted; a missing key counts
                // as unmuted.
                if( PlayerPrefs.GetInt( "soundMuted", 0 ) == 0 )
                {
                    _instance._mute = false;
                }
                else
                {
                    _instance._mute = true;
                }
                return _instance._mute;
            }
            set
            {
                if( !value )
                {
                    PlayerPrefs.SetInt( "soundMuted", 0 );
                    _instance._mute = false;
                }
                else
                {
                    PlayerPrefs.SetInt( "soundMuted", 1 );
                    _instance._mute = true;
                }
                // Both the preference and the cached field are updated before the sound manager
                // re-reads the mute status.
                IGB_SoundManager.UpdateMuteStatus();
            }
        }

        /// <summary>
        /// Decided once in Awake from PlayerPrefs and not re-read afterwards.
        /// </summary>
        public static bool Vibrate
        {
            get;
            private set;
        }

        /// <summary>
        /// Read once in Awake. ResetOpenQuickDepositOnLoad clears both the stored preference and
        /// this flag.
        /// </summary>
        public static bool OpenQuickDepositOnLoadGame
        {
            get;
            private set;
        }

		public static string WinDataFileText
		{
			get { return _instance._dataFileText; }
		}
        // ---- end GETS ---- //

		#region Event

		public static event EventHandler<IG_Event_CurrentStateChangedEventArgs> CurrentStateHasChanged;
		public static event EventHandler<EventArgs> InitializationHasFinished;

		#endregion Event

		/// <summary>
		/// Does only work that needs no other manager: object toggles, instance registration,
		/// preference reads, cached config data and alpha message defaults. YAML loading and
		/// manager set-up wait for Start.
		/// </summary>
		protected virtual void Awake()
		{
			bool noErrors = false;
			InitialisationFinised = false;

            // ---- Turning things on and off ----
            #region Things to turn on and off

			if( _toTurnOnFirst.Length > 0 )
            {
                foreach( GameObject go in _toTurnOnFirst )
                {
                    if( go != null )
                    {
                        go.SetActive( true );
                    }
                }
            }

            if( _toTurnOffFirst.Length > 0 )
            {
                foreach( GameObject go in _toTurnOffFirst )
                {
                    if( go != null )
                    {
                        go.SetActive( false );
                    }
                }
            }

            #endregion Things to turn on and off

			// Static getters such as DebugMode, Mute, GetGameName and WinDataFileText read through
			// this reference. A later IG_MainGame replaces it.
			_instance = this;

            // Only a stored value of -1 turns vibration off. The default of 1, a stored 0 and any
            // other value all leave it on.
            if( PlayerPrefs.GetInt( "vibrationOn", 1 ) == -1 )
            {
                Vibrate = false;
            }
            else
            {
                Vibrate = true;
            }

            if( PlayerPrefs.GetInt( "openQuickDeposit", 0 ) == 0 )
            {
                OpenQuickDepositOnLoadGame = false;
            }
            else
            {
                OpenQuickDepositOnLoadGame = true;
            }
		
			// ----- Block stores -----
            #region block stores
			if( !noErrors )
			{
				// Store login data
				if( ITGDataStore.ConfigDataContains( "loginResponse" ) )
				{
					_loginDictionary = ITGDataStore.GetConfigData<Dictionary<string, string>>( "loginResponse" );
				}

				if( ITGDataStore.ConfigDataContains( "companyDetailsResponse" ) )
				{
					_companyDetailsDictionary = ITGDataStore.GetConfigData<Dictionary<string, string>>( "companyDetailsResponse" );
				}
				

				if( _loginDictionary == null )
				{
					_loginDictionary = new Dictionary<string, string>();
				}
				if( _companyDetailsDictionary == null )
				{
					_companyDetailsDictionary = new Dictionary<string, string>();
				}
			}
            #endregion block stores

			// Runs in Awake so the alpha texts are filled before Start passes _alphaManagerValues
			// to IG_AlphaManager.
			SetUpAlphaMessages();
		}

		/// <summary>
		/// Fills only the alpha texts left empty, so any text set in the inspector is kept.
		/// </summary>
		protected virtual void SetUpAlphaMessages()
		{
			if( string.IsNullOrEmpty( _alphaManagerValues._welcomeAlphaMessage ) )
			{
				// With the default fields this gives "Welcome to elvaLia Template".
				_alphaManagerValues._welcomeAlphaMessage = "Welcome to " + _brandID + " " + _gameName;
			}
			if( string.IsNullOrEmpty( _alphaManagerValues.AutospinAlphaMessageText ) )
			{
				_alphaManagerValues.AutospinAlphaMessageText = "Press the Auto Spin button below to play automatically!";
			}
			if( string.IsNullOrEmpty( _alphaManagerValues.GambleAlphaMessageText ) )
			{
				_alphaManagerValues.GambleAlphaMessageText = "Press the Gamble button below to Gamble wins for higher amounts!";
			}
			if( string.IsNullOrEmpty( _alphaManagerValues.JackpotAlphaMessageText ) )
			{
				_alphaManagerValues.JackpotAlphaMessageText = "Get x5 Jackpot symbols to hit the Jackpot!";
			}
		}

		/// <summary>
		/// The order matters: canvas objects and session ID first, then the three YAML texts, then
		/// the managers that parse them. After those come the welcome-message hook, the
		/// initialisation event and finally the resume request.
		/// </summary>
		protected virtual void Start()
		{
            // -----------------------------------------------
            // Set up all necessary objects
            // -----------------------------------------------
			SetupCanvasObjects();

			if( DemoMode )
			{
				SessionID = DEMO_MODE_CLIENT_ID;
			}

			// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen awake while the game
			// runs.
			Screen.sleepTimeout = -1;
			// A fresh list on every scene start, so states left active in an earlier scene do not
			// carry over.
			_currentState = new List<GameState>();

			// A null result means there is no downloaded copy, and the embedded asset is used
			// instead.
			string downloadedMainYaml = IG_FileUtility.LoadDecryptedFile( "NewYAML.yaml", true );
			if( downloadedMainYaml == null )
			{
				Debug.Log( "Using embedded main YAML" );
				_dataFileText = _winDataFile.text;
			}
			else
			{
				_dataFileText = YAML_HEADER_DOCUMENT_START + downloadedMainYaml;
				Debug.Log( "Using downloaded main YAML" );
			}

			// In testing mode the override replaces both the downloaded and the embedded text.
			// With no override asset it falls back to the embedded file, not the downloaded one.
			if( ITGGameAttributes.isTestingMode )
			{
				if( _useOverriddenMainYaml )
				{
					if( _mainYamlOverride != null )
					{
						_dataFileText = _mainYamlOverride.text;
					}
					else
					{
						_dataFileText = _winDataFile.text;
					}
					Debug.LogError( "YAML OVERRIDE IS ENABLED FOR MAIN REELS! This is only active for Development builds. Server-sent data will not be used." );
				}
			}

			// Same choice as for the main YAML, falling back to the data file held in the alpha
			// manager values.
			string downloadedYaml = IG_FileUtility.LoadDecryptedFile( "NewYAMLExtra.yaml", true );
			if( downloadedYaml == null )
			{
				Debug.Log( "Using embedded alpha YAML" );
				_extraYamlDataString = _alphaManagerValues.DataFile.text;
			}
			else
			{
				_extraYamlDataString = YAML_HEADER_DOCUMENT_START + downloadedYaml;
				Debug.Log( "Using downloaded alpha YAML" );
			}

			if( ITGGameAttributes.isTestingMode )
			{
				if( _useOverriddenExtraYaml )
				{
					_extraYamlDataString = _extraYamlOverride.text;
					Debug.LogError( "YAML OVERRIDE IS ENABLED FOR EXTRA YAML! This is only active for Development builds. Server-sent data will not be used." );
				}
			}

			if( DebugMode )
			{
				Debug.Log( "Extra Yaml: \n" + _extraYamlDataString );
			}
			// Stored before IG_AlphaManager.Initialise below, which receives these values.
			_alphaManagerValues.yamlData = _extraYamlDataString;

			#region minigames yaml

			// The minigame override skips the updater entirely. If no override asset is set, the
			// text keeps its previous value.
			if( ITGGameAttributes.isTestingMode && _useOverriddenMGYaml )
			{
				if( _mgYamlOverride != null )
				{
					_minigameDataFileText = _mgYamlOverride.text;
				}

				Debug.LogError( "YAML OVERRIDE IS ENABLED FOR MINIGAME! This is only active for Development builds. Server-sent data will not be used." );
			}
			else
			{
				// Uses the assigned updater, else one found in the scene, else a new one on a
				// fresh GameObject, so ReplaceYamlFields always has a target.
				if( MinigameYamlUpdater == null )
				{
					MinigameYamlUpdater = FindObjectOfType<IG_MinigameYamlUpdater>();
					if( MinigameYamlUpdater == null )
					{
						GameObject MinigameYAMLUpdaterObject = new GameObject( "MiniGameYAMLUpdater" );
						MinigameYamlUpdater = MinigameYAMLUpdaterObject.AddComponent<IG_MinigameYamlUpdater>();
					}
				}

				// ReplaceYamlFields receives the embedded minigame YAML, the downloaded
				// Multipliers file and the mapping data. A null result selects the embedded text
				// unchanged.
				string downloadedMinigameYaml = MinigameYamlUpdater.ReplaceYamlFields( _miniGamesDataFile.text,
					IG_FileUtility.LoadDecryptedFile( "Multipliers.yaml", true ), _minigameMappingData );

				if( downloadedMinigameYaml == null )
				{
					Debug.Log( "Using embedded minigame YAML" );
					_minigameDataFileText = _miniGamesDataFile.text;
				}
				else
				{
					_minigameDataFileText = YAML_HEADER_DOCUMENT_START + downloadedMinigameYaml;
					Debug.Log( "Using downloaded minigame YAML" );
				}
			}

			if( DebugMode )
			{
				Debug.Log( _minigameDataFileText );
			}
			#endregion minigames yaml

            // -----------------------------------------------
            // Initialize all (singleton) Classes
            // -----------------------------------------------
            #region Initialising Classes
			MaxWinLines = IG_LineManager.LoadLineData( _dataFileText );

			// Old-lobby builds set up ITGNetworker here, after the session ID has been decided.
			if( _usingOldLobby )
			{
				ITGNetworker.Initialize( _oldLobbyData._gameName, _oldLobbyData._version, _oldLobbyData._company, SessionID, _oldLobbyData._serverAddress );
			}
			
			// Stored values override the defaults above, and these keys are read whether or not
			// demo mode is on.
			MinimumBet = PlayerPrefs.GetInt( "Config_Demo_Min_Bet", MinimumBet );
			MaximumBet = PlayerPrefs.GetInt( "Config_Demo_Max_Bet", MaximumBet );
			CurrentBet = PlayerPrefs.GetInt( "Config_Demo_Default_Bet", CurrentBet );

			// MaxWinLines was just taken from LoadLineData, so the line data must be loaded before
			// this call.
			IG_DemoClient.SetDefaultValues( MaxWinLines, CurrentBet );

			// -- Random -- (not I.G. specific, just need it for Fabricator)
			IG_Random.Initialise();

			// -- IG_GambleManager --
			IG_GambleManager.Initialise( _dataFileText );

			// ---- IG_SlotNetworker ----
			IG_SlotNetworker.Initialise( DemoMode );

			// -- Current Time --
			IG_CurrentTime.Initialise();

            // The extra YAML's messages take precedence, but only when a default message file is
            // assigned. Without one, the message box manager is not initialised here at all.
            if( _messagesDataFile != null )
            {
				if( YAMLHelpers.YamlContainsKey( _extraYamlDataString, "messages" ) )
				{
					IG_MessageBoxManager.Initialise( _extraYamlDataString );
					Debug.Log( "Using downloaded Message Box YAML from Extra YAML." );
				}
				else
				{
					IG_MessageBoxManager.Initialise( _messagesDataFile.text );
					Debug.Log( "Using default message box YAML" );
				}
            }
            else
            {
                Debug.LogError( "Message box manager failed to initialize! Assign the Message Box YAML in the editor!" );
            }

            // -- IG_LineManager --
            IG_LineManager.Initialise( MaxWinLines, UseGlobalColour, GlobalColour, UseColouredHighlighting, HighlightColour, ThickHighlight );
			
			// -- IG_BetManager --
			IG_BetManager.Initialise( MinimumBet, MaximumBet, CurrentBet );

			// -- IG_AlphaManager --
			IG_AlphaManager.Initialise( _alphaManagerValues );
            
			// -- IG_CreditManager --
			IG_CreditManager.Initialise();

			// -- IG_AutospinManager --
			IG_AutospinManager.Initialise();

			// -- IG_ReelManager --
			IGB_ReelSet.Initialise( _mainReels, _dataFileText );
			// The reel manager gets the main text plus the extra YAML as the single entry of an
			// array.
			IG_ReelManager.Initialise( _dataFileText, new []{ _extraYamlDataString } );

			// -- IG_Paytable --
			IG_Paytable.Initialise( _dataFileText, _minigameDataFileText );

			// Only one big win path parses the main YAML, chosen by whether a big win manager
			// exists.
			if( IGB_BigWinsManager.hasBigWinManager )
			{
				IGB_BigWinsManager.instance.Initialize( _dataFileText );
			}
			else
			{
				IGB_BigWinListener.Initialise( _dataFileText );
			}

			// -- IG_WinManager --
			IG_WinManager.Initialise( _dataFileText );

            // -- IG_FreeSpinManager --
            IG_FreeSpinManager.Initialise();

            // -- IG_QuickDepositManager --
            IG_QuickDepositManager.Initialise();

            // -- IG_ServerMessage --
            IG_ServerMessage.Initialise( _autoShowServerMessage );

            // -- IGB_MaxBet_Manager --
            IGB_MaxBet_Manager.Initialise( _dataFileText );

			// -- IG_MiniGameClient - last thing as it will be sending a request via IG_SlotNetworker --
			#region MinigameClientInitialzer
			IG_MiniGameClient.Initialise( _minigameDataFileText );
			#endregion MinigameClientInitialzer
            #endregion Initializing Classes
			
			// -- IG_MainGame --
            #region Local Events
			// ---- WelcomeMessageBox ----
			IG_SlotNetworker.GameStageChanged -= ( HandleGameStageChanged );
			// Removing first keeps the handler from being added twice if Start runs again on the
			// same object.
			IG_SlotNetworker.GameStageChanged += ( HandleGameStageChanged );

			RaiseInitializationHasFinishedEvent();
			InitialisationFinised = true;
            #endregion Local Events

            #region Server Resume Handling
			// ---- Local Resuming (DEMO MODE) ----
			if( DemoMode )
			{
				// Demo resume data and the spin fabricator are set up before RequestResume below,
				// using the gamble thresholds and paylines parsed during initialisation.
				IG_DemoClient.SetupServerResume( 
					IG_GambleManager.GambleThresholds, 
					IG_Paytable.GetPaylinesAsArray(), 
					MaxWinLines );
				    
				    IG_SpinFabricator.Initialize( IG_DemoClient.activeWinLines, IG_DemoClient.bet );
			}
            #endregion Server Resume Handling

            // ---- REQUEST RESUME ----
            #region Request Server Reset
			IG_SlotNetworker.RequestResume();
			if( !DemoMode )
			{
				// Only live play shows a loading box while the resume request is pending.
				IG_MessageBoxManager.NewMessageBox( "Resuming Game", string.Empty, "Loading game...", string.Empty );
			}
			#endregion Request Server Reset
		}

		/// <summary>
		/// Unsubscribes on its first call, so it reacts to one game stage change only. If that
		/// stage is not INTRO, or the welcome box is disabled, nothing is shown and
		/// _displayWelcomeMessage still becomes false.
		/// </summary>
		protected virtual void HandleGameStageChanged( object sender, IG_Event_GameStageChanged e )
		{
			IG_SlotNetworker.GameStageChanged -= ( HandleGameStageChanged );

			if( _displayWelcomeMessage && (GameState)e.gameStage == GameState.INTRO )
			{
				if( DemoMode )
				{
					if( ShowFirstTimeDemoMessage )
					{
						// Presets from the message box YAML take precedence over built-in text,
						// and the game and brand names are passed along with the preset key.
						if( IG_MessageBoxManager.Messages.ContainsKey( "WelcomeMessage" ) )
						{
							IG_MessageBoxManager.NewPresetMessageBox( "WelcomeMessage", _gameName, _brandID );
						}
						else
						{
							IG_MessageBoxManager.NewMessageBox( "Welcome Message", "Welcome to " + _gameName + " by " + _brandID + " - Demo Mode! If you run out of credit return to the main menu to top it up." );
						}

						ShowFirstTimeDemoMessage = false;
					}
					else
					{
						if( IG_MessageBoxManager.Messages.ContainsKey( "RepeatWelcomeMessage" ) )
						{
							IG_MessageBoxManager.NewPresetMessageBox( "RepeatWelcomeMessage", _gameName, _brandID );
						}
						else
						{
							if( _customWelcomeMessage.UseCustomDemoWelcomeMessage )
							{
								IG_MessageBoxManager.NewMessageBox( "Welcome Message", _customWelcomeMessage.RecurringDemoWelcomeMessage );
							}
							else
							{
								IG_MessageBoxManager.NewMessageBox( "Welcome Message", "You are playing in Demo Mode." );
							}
						}
					}
				}
				else
				{
					// Live play shows the lobby's motivational message with tokens replaced by the
					// credit manager. When that message is empty, it falls back to a plain
					// welcome.
					string motivationalMessage = LobbyClient.the.motivationalMessage;
					if( !string.IsNullOrEmpty( motivationalMessage ) )
                    {
						motivationalMessage = IG_CreditManager.TextWithReplacedTokens( motivationalMessage );
						IG_MessageBoxManager.NewMessageBox( "Welcome Message", motivationalMessage );
					}
                    else
					{
                        IG_MessageBoxManager.NewMessageBox( "Welcome Message", "Welcome to " + _gameName + " by " + _brandID + "." );
					}

				}
			}

			_displayWelcomeMessage = false;
		}

		#region MainGameManager
		/// <summary>
		/// MINI_GAME is refused here because it needs a number; every other state is forwarded with
		/// -1.
		/// </summary>
		public static void ActivateState( GameState State )
		{
			if( State != GameState.MINI_GAME )
			{
				ActivateState( State, -1 );
			}
			else
			{
				Debug.LogError( "When changing the state to minigame, you need to also pass a minigame number" );
			}
		}

		/// <summary>
		/// Adds a state only once, and a duplicate is ignored. The event fires only if the
		/// highest-valued active state changes. For example, with a state of int value 5 active,
		/// adding one worth 3 leaves 5 on top and raises nothing, though _miniGameNumber is still
		/// overwritten with the passed number.
		/// </summary>
		public static void ActivateState( GameState State, int MiniGameNumber )
		{
			if( !_currentState.Contains( State ) )
			{
				GameState _activeState = GetCurrentState();

				_currentState.Add( State );

				GameState _thisState = GetCurrentState();

				_miniGameNumber = MiniGameNumber;

				if( _activeState != _thisState )
				{
					RaiseStateChangedEvent( _thisState, _activeState, MiniGameNumber );
					// Only debug logs every change of state, not if same state is activated.
					if( DebugMode )
					{
						if( State == GameState.MINI_GAME )
						{
							Debug.Log( "State has changed to: " + _thisState + " " + MiniGameNumber );
						}
						else
						{
							Debug.Log( "State has changed to: " + _thisState );
						}
					}
				}
				// Sorting will always make highest value at 0
				_currentState.Sort( delegate( GameState a, GameState b )
				{
					return ( ( int )a ).CompareTo( ( int )b ) * -1;
				} );
			}
		}

		/// <summary>
		/// Removing an inactive state does nothing. Otherwise the event reports -1 as the mini-game
		/// number and fires only if the top state after removal differs from the one before.
		/// </summary>
		public static void DeactivateState( GameState State )
		{
			if( _currentState.Contains( State ) )
			{
				GameState _activeState = GetCurrentState();

				_currentState.Remove( State );

				if( _activeState != GetCurrentState() )
				{
					RaiseStateChangedEvent( GetCurrentState(), _activeState, -1 );
					if( DebugMode )
					{
						Debug.Log( "State has changed to: " + GetCurrentState() );
					}
				}

				_currentState.Sort( delegate( GameState a, GameState b )
				{
					return ( ( int )a ).CompareTo( ( int )b ) * -1;
				} );
			}
		}

		public static bool IsStateActive( GameState State )
		{
			return _currentState.Contains( State );
		}

		/// <summary>
		/// Sorts in descending order of the enum's integer value so index 0 is the highest. With no
		/// active states it returns INTRO, so an empty list and an active INTRO look the same to
		/// callers.
		/// </summary>
		public static GameState GetCurrentState()
		{
			_currentState.Sort( delegate( GameState a, GameState b )
			{
				return ( ( int )a ).CompareTo( ( int )b ) * -1;
			} );

			if( _currentState.Count > 0 )
			{
				return _currentState[0];
			}
			else
			{
				return GameState.INTRO;
			}
		}

		/// <summary>
		/// Returns 0, not the stored number, whenever MINI_GAME is not on top.
		/// </summary>
		public static int GetCurrentMiniGameNumber()
		{
			if( GetCurrentState() == GameState.MINI_GAME )
			{
				return _miniGameNumber;
			}
			else
			{
				return 0;
			}
		}

		// ---- Events ----
		protected static void RaiseStateChangedEvent( GameState State, GameState Previous, int MiniGameNumber )
		{
			// The sender is always null. With no subscriber, only a log line is written.
			if( CurrentStateHasChanged != null )
			{
				CurrentStateHasChanged( null, new IG_Event_CurrentStateChangedEventArgs( State, Previous, MiniGameNumber ) );
			}
			else
			{
				Debug.Log( "IG_MainGame > Warning: No listner for Current State Has Changed." );
			}
		}

		/// <summary>
		/// Raised once per Start, before InitialisationFinised is set.
		/// </summary>
		protected static void RaiseInitializationHasFinishedEvent()
		{
			if( InitializationHasFinished != null )
			{
				InitializationHasFinished( null, new EventArgs() );
			}
		}
		#endregion MainGameManager

        #region Quick Deposit Manager
        public static void ResetOpenQuickDepositOnLoad()
        {
            PlayerPrefs.SetInt( "openQuickDeposit", 0 );
            OpenQuickDepositOnLoadGame = false;
        }
        #endregion Quick Deposit Manager

		#region Coroutine Starting
		/// <summary>
		/// Lets static code run coroutines on the scene's instance. When no instance exists it
		/// returns null and starts nothing.
		/// </summary>
		public static Coroutine RemoteStartCoroutine( IEnumerator CoroutineToStart )
		{
			if( _instance != null )
			{
				return _instance.StartCoroutine( CoroutineToStart );
			}
            return null;
		}

		/// <summary>
		/// Unity stops the coroutine only if this is the same enumerator object that was passed to
		/// StartCoroutine.
		/// </summary>
		public static void RemoteStopCoroutine( IEnumerator CoroutineToStop )
		{
			_instance.StopCoroutine( CoroutineToStop );
		}

		public static void RemoteStopCoroutine( Coroutine CoroutineToStop )
		{
			_instance.StopCoroutine( CoroutineToStop );
		}

		#endregion Coroutine Starting

        #region Lobby Loading
		/// <summary>
		/// Sets the lobby destination before the load starts. Free spins are reset here and again
		/// inside LoadLobby().
		/// </summary>
		public static void LoadLobby( string lobbyDestination )
		{
			IG_FreeSpinManager.ResetFreeSpins();
			LobbyUI.DestinationString = lobbyDestination;
			LoadLobby();
		}

		public static void LoadLobby()
        {
			IG_FreeSpinManager.ResetFreeSpins();

			if( _instance._lobbyCoroutine == null )
			{				
				_instance._lobbyCoroutine = _instance.StartCoroutine(_instance.LoadLobbyAsync());
			}
		}
        #endregion Lobby Loading

        /// <summary>
        /// Runs first in Start. It instantiates the New Canvas Objects prefab from Resources and
        /// then initialises the session limit.
        /// </summary>
        protected virtual void SetupCanvasObjects()
        {
            GameObject InstantiatedCanvasObjects;

            UnityEngine.Object CanvasObjectsPanel = Resources.Load( "New Canvas Objects" );
            InstantiatedCanvasObjects = (GameObject)Instantiate( CanvasObjectsPanel );

            if( InstantiatedCanvasObjects == null )
            {
                Debug.LogError( "Error instantiating Canvas Object panel. Make sure it exists in a Resources folder." );
            }

			IGB_SessionLimit.instance.Initialize();
        }

        #region GetLogin and stuff
        /// <summary>
        /// Returns the static dictionary filled in Awake; after any Awake it is non-null.
        /// </summary>
        public static Dictionary<string, string> GetLoginDictionary()
        {
            return _loginDictionary;
        }

		public static Dictionary<string, string> GetCompanyDetailsDictionary()
		{
			return _companyDetailsDictionary;
		}

        public static string GetGameName()
        {
            return _instance._gameName;
        }

		/// <summary>
		/// Comes from ITGGameAttributes, not from _brandID, which is only used in the welcome and
		/// alpha texts.
		/// </summary>
		public static string GetBrandName()
		{
			return ITGGameAttributes.GetBrandName();
		}
#endregion GetLogin and stuff

        #region Lobby loading iterator
		/// <summary>
		/// Polls once per frame until the mainMenu scene has finished loading, then logs in debug
		/// mode.
		/// </summary>
		protected virtual IEnumerator LoadLobbyAsync()
		{
			AsyncOperation async = SceneManager.LoadSceneAsync("mainMenu");
			
			while(!async.isDone)
			{
				yield return 0;
			}
			
			if(DebugMode)
			{
				Debug.Log("Lobby Loaded!");
			}
		}
		#endregion Lobby loading iterator

		#region OnDestroy

		/// <summary>
		/// Removes the subscription made in Start and decommissions the quick deposit manager, slot
		/// networker and big win manager.
		/// </summary>
		protected virtual void OnDestroy()
		{
			IG_SlotNetworker.GameStageChanged -= ( HandleGameStageChanged );
			IG_QuickDepositManager.Decommission();
			IG_SlotNetworker.Decommission();
			IGB_BigWinsManager.Decommission();
		}
		#endregion OnDestroy
	}

	/// <summary>
	/// Carries a message box's identifier, title, message and instruction, all fixed at
	/// construction.
	/// </summary>
	public class IG_Event_DisplayMessageBoxEventArgs : EventArgs
	{
		public readonly string Indentifier;
		public readonly string Title;
		public readonly string Message;
		public readonly string Instruction;

		public IG_Event_DisplayMessageBoxEventArgs( string MessageIdentifier, string TitleToDisplay, string MessageToDisplay, string InstructionToDisplay )
		{
			Indentifier = MessageIdentifier;
			Title = TitleToDisplay;
			Message = MessageToDisplay;
			Instruction = InstructionToDisplay;
		}
	}

	/// <summary>
	/// Carries only the identifier of the message box to close.
	/// </summary>
	public class IG_Event_CloseMessageBoxEventArgs : EventArgs
	{
		public readonly string ID;

		public IG_Event_CloseMessageBoxEventArgs( string MessageIdentifier )
		{
			ID = MessageIdentifier;
		}
	}
}
