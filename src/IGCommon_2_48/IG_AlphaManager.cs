/*
 * Drives the strip of alpha messages. Initialise parses YAML into a dictionary of configured
 * messages keyed by ID and a pool of messages with no ID. It then splits the pool into timed
 * messages (ShowAfter > 0), which a coroutine chain that reschedules itself replays, and non-timed
 * ones, picked at random whenever the current message is dismissed. After a resume response it
 * subscribes to bet, line, reel, autospin, gamble and state events, and each handler sends its own
 * message, taking the YAML entry for that ID when one exists and a built-in default text
 * otherwise. Every message leaves through the AlphaUpdated event, and Initialise must run first
 * because it creates the dictionary that all lookups use.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Globalization;

using LordeLix.IGCommon_2_48;
using YamlDotNet.RepresentationModel;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// All members are static, so every caller shares one set of message lists, timers and flags.
	/// </summary>
	public class IG_AlphaManager
	{
		//===========================================================================
		// MEMBERS
		//===========================================================================
		protected const string JACKPOT_MESSAGE = "Jackpot: {0}";
		/// <summary>
		/// Each of these two strings is both a format template and a marker: in demo mode, messages
		/// whose text contains either one are dropped, and a pooled message whose whole text equals
		/// either one is filled with the live jackpot in GetRandomMessage.
		/// </summary>
		protected const string LEGACY_JACKPOT_MESSAGE = "JACKPOT_MESSAGE";
		/// <summary>
		/// Gamestate codes read by CanDisplayMessage: -1 matches any state, 9999 matches a group of
		/// five main-game states, and 1001 to 1049 select mini game 1 to 49 by subtracting 1000.
		/// </summary>
		protected const int ALL_STATES = -1;
		protected const int MAIN_GAME_STATES = 9999;
		protected const int MINIGAMES_MIN_STATE = 1000;
		protected const int MINIGAMES_MAX_STATE = 1049;
		/// <summary>
		/// Seconds; SetNewRandomAlphaMessage uses the 4 s jackpot time for every random message,
		/// not only jackpot ones.
		/// </summary>
		public const float STATIC_MESSAGE_DISPLAY_TIME = 2.0f;
		public const float JACKPOT_MESSAGE_DISPLAY_TIME = 4.0f;
		public const float WIN_MESSAGE_DISPLAY_TIME = 10.0f;

		/// <summary>
		/// Configured messages with a nonzero messageid, read by the SetNewAlphaMessage overloads
		/// and GetMessage; it is null until Initialise creates it.
		/// </summary>
		protected static Dictionary<int, IG_AlphaMessage> _messageDictionary;

		/// <summary>
		/// Raw YAML text for LoadData, taken from yamlData when set and otherwise from the data
		/// file's text.
		/// </summary>
		protected static string	MessageData	= null;

		/// <summary>
		/// Messages with messageid 0 plus the extra hint messages; both the timed and non-timed
		/// lists are built from this pool.
		/// </summary>
		public static List<IG_AlphaMessage>	_alphaMessages			= new List<IG_AlphaMessage>();

		public static string					WelcomeMessage;
		protected static string					GambleMessage;
		protected static string					AutospinMessage;
		protected static string					JackpotMessage;

		/// <summary>
		/// Pool entries with ShowAfter 0 that suit the current state, rebuilt on every state
		/// change.
		/// </summary>
		protected static List<IG_AlphaMessage>	_nonTimedMessages		= new List<IG_AlphaMessage>();
		/// <summary>
		/// Entries with ShowAfter &gt; 0, sorted before each scheduling step so that index 0 is the
		/// next one due.
		/// </summary>
		protected static List<IG_AlphaMessage>	_timedMessages			= new List<IG_AlphaMessage>();
		/// <summary>
		/// Seconds of queue wait added up since Initialise; NextDisplayed values use the same
		/// scale, so the next wait is NextDisplayed minus this.
		/// </summary>
		protected static float					_alphaTimer				= 0.0f;
		/// <summary>
		/// Set when a lines message was sent, so that the bet update which follows it is swallowed
		/// instead of overwriting it.
		/// </summary>
		protected static bool					_linesUpdated			= false;

		/// <summary>
		/// Once set, a timed message flagged DontShowAfterAutospin or DontShowAfterGamble is
		/// removed unshown when it next comes due; nothing in this class clears these two flags.
		/// </summary>
		protected static bool					_hasAutospinOpened		= false;
		protected static bool					_hasGambleOpened			= false;
	
		/// <summary>
		/// Limits AddExtraAlphaMessages to one run per Initialise.
		/// </summary>
		protected static bool					_extraMessagesAdded		= false;

		public static bool						DisplayWelcomeMessage	= true;
		/// <summary>
		/// Last bet announced outside the autospin panel; an update with the same integer bet sends
		/// nothing.
		/// </summary>
		protected static int					_cachedBetValue			= 0;

		//===========================================================================
		// EVENTS
		//===========================================================================
		public static event EventHandler<IG_Event_AlphaMessageEventArgs> AlphaUpdated;

		// message is dismissed -> random message will appear
		public static event EventHandler<IG_Event_DismissAlphaMessageEventArgs> AlphaMessageDismissed;

		//=========================================================================== 
		// CODE 
		//===========	================================================================
		public static void Initialise(AlphaManagerValues Values)
		{
			// Removing before adding keeps a single subscription when Initialise is called more
			// than once.
			IG_SlotNetworker.ResumeResponded		-= HandleResumeResponded;
			IG_SlotNetworker.ResumeResponded		+= HandleResumeResponded;

			// New collections discard anything from an earlier Initialise, because LoadData only
			// adds to whatever collections exist.
			_alphaMessages		= new List<IG_AlphaMessage>();
			_timedMessages  	= new List<IG_AlphaMessage>();
			_nonTimedMessages	= new List<IG_AlphaMessage>();
			_messageDictionary	= new Dictionary<int, IG_AlphaMessage>();
			_extraMessagesAdded	= false;
			_alphaTimer			= 0.0f;

			// yamlData takes precedence over the data file; if the chosen text is null or empty,
			// LoadData is skipped and only the built-in defaults remain.
			if( Values.yamlData != null )
			{
				MessageData = Values.yamlData;
			}
			else
			{
				MessageData = Values.DataFile.text;
			}

			if( !String.IsNullOrEmpty(MessageData) )
			{
				LoadData();
			}

			// For these IDs, text configured in YAML replaces the text passed in Values, and the
			// static fields below are then read from Values.
			if (MessageExists(AlphaMessageID.WELCOME))
			{
				Values._welcomeAlphaMessage = GetMessage(AlphaMessageID.WELCOME).Message;
			}

			if (MessageExists(AlphaMessageID.GAMBLE_HINT))
			{
				Values.GambleAlphaMessageText = GetMessage(AlphaMessageID.GAMBLE_HINT).Message;
			}

			if (MessageExists(AlphaMessageID.AUTOSPIN_HINT))
			{
				Values.AutospinAlphaMessageText = GetMessage(AlphaMessageID.AUTOSPIN_HINT).Message;
			}

			if (MessageExists(AlphaMessageID.JACKPOT_INSTRUCTION))
			{
				Values.JackpotAlphaMessageText = GetMessage(AlphaMessageID.JACKPOT_INSTRUCTION).Message;
			}

			WelcomeMessage			= Values._welcomeAlphaMessage;
			GambleMessage			= Values.GambleAlphaMessageText;
			AutospinMessage			= Values.AutospinAlphaMessageText;
			JackpotMessage			= Values.JackpotAlphaMessageText;
			DisplayWelcomeMessage	= Values.DisplayWelcomeMessage;

			// Order matters: demo filtering runs before the hints are added, and both run before
			// the pool is split into timed and non-timed lists, so the split sees the final pool.
			RemoveJackpotMessagesInDemo();
			AddExtraAlphaMessages();
			SetUpTimedMessages();
			SetupNonTimedMessages();
		}

		//===========================================================================
		protected static void RemoveJackpotMessagesInDemo()
		{
			//remove jackpot instructions and any other jackpot win messages
			if (IG_MainGame.DemoMode)
			{
				// Removes the configured jackpot entries, so lookups by these IDs find nothing in
				// demo mode.
				_messageDictionary.Remove(AlphaMessageID.JACKPOT_INSTRUCTION);
				_messageDictionary.Remove(AlphaMessageID.JACKPOT_WIN);

				// Stepping i back after RemoveAt re-checks the element that shifted into slot i,
				// so two jackpot messages side by side are both removed.
				for (int i=0; i < _alphaMessages.Count; ++i)
				{
					if (_alphaMessages[i].Message.Contains(JACKPOT_MESSAGE) || _alphaMessages[i].Message.Contains(LEGACY_JACKPOT_MESSAGE))
					{
						_alphaMessages.RemoveAt(i);
						--i;
					}
				}
			}
		}

		/// <summary>
		/// Adds the autospin, gamble and jackpot hints to the pool, preferring the configured entry
		/// for each ID and otherwise building one from the text in Values. With the built defaults,
		/// the autospin hint first shows 60 s after start and then every 300 s, and the gamble hint
		/// at 90 s and then every 300 s. The jackpot default has ShowAfter 0, so it joins the
		/// random non-timed pool.
		/// </summary>
		protected static void AddExtraAlphaMessages()
		{
			//add autospin and jackpot message if they exist
			if(!_extraMessagesAdded)
			{
				IG_AlphaMessage AutoSpinAlpha = GetMessage(AlphaMessageID.AUTOSPIN_HINT, new IG_AlphaMessage(MAIN_GAME_STATES, AutospinMessage, AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_LOW, 0.0f, 60.0f, 300.0f));
				// The flag is set on the returned object, which may be the dictionary's own
				// instance, so the configured message changes too.
				AutoSpinAlpha.DontShowAfterAutospin = true;

				// IG_AlphaMessage does not override Equals, so Contains compares references and
				// only stops the same instance from being added twice.
				if (!_alphaMessages.Contains(AutoSpinAlpha))
				{
					_alphaMessages.Add(AutoSpinAlpha);
				}

				if (IG_GambleManager.HasGamble) //Add Gamble Hint only if gamble exists
				{
					IG_AlphaMessage GambleAlpha = GetMessage(AlphaMessageID.GAMBLE_HINT, new IG_AlphaMessage(MAIN_GAME_STATES, GambleMessage, AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_LOW, 0.0f, 90.0f, 300.0f));
					GambleAlpha.DontShowAfterGamble = true;

					if (!_alphaMessages.Contains(GambleAlpha))
					{
						_alphaMessages.Add(GambleAlpha);
					}
				}

				if(!IG_MainGame.DemoMode)//Add jackpot hint only if it exist
				{
					IG_AlphaMessage JackpotAlpha = GetMessage(AlphaMessageID.JACKPOT_INSTRUCTION, new IG_AlphaMessage(MAIN_GAME_STATES, JackpotMessage, AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_NONE, 0.0f, 0.0f, 0.0f));

					if (!_alphaMessages.Contains(JackpotAlpha))
					{
						_alphaMessages.Add(JackpotAlpha);
					}
				}

				_extraMessagesAdded = true;
			}
		}

		//===========================================================================
		protected static void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
		{
			// Runs on every resume response; removing each handler first keeps one subscription
			// per event however many resumes arrive.
			IG_BetManager.BetUpdated				-= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated			-= HandleWinLinesUpdated;
			IG_AutospinManager.AutospinOpenClose	-= HandleAutospinOpenClose;
			IG_AutospinManager.AutospinStartStop	-= HandleAutospinStartStop;
			IG_GambleManager.GamblePanelOpenClose	-= HandleGamblePanelOpenClose;
			IG_ReelManager.StopSpinComplete			-= HandleStopSpinComplete;
			IG_MainGame.CurrentStateHasChanged		-= HandleCurrentStateHasChanged;
			IG_ReelManager.RequestStartSpin			-= HandleRequestStartSpin;

			IG_BetManager.BetUpdated				+= HandleBetUpdated;
			IG_LineManager.WinLinesUpdated			+= HandleWinLinesUpdated;
			IG_AutospinManager.AutospinOpenClose	+= HandleAutospinOpenClose;
			IG_AutospinManager.AutospinStartStop	+= HandleAutospinStartStop;
			IG_GambleManager.GamblePanelOpenClose	+= HandleGamblePanelOpenClose;
			IG_ReelManager.StopSpinComplete			+= HandleStopSpinComplete;
			IG_MainGame.CurrentStateHasChanged		+= HandleCurrentStateHasChanged;
			
			// The per-spin jackpot announcement is only wired outside demo mode, in line with the
			// removal of jackpot messages there.
			if(!IG_MainGame.DemoMode)
				IG_ReelManager.RequestStartSpin			+= HandleRequestStartSpin;
		}
		
		//===========================================================================
		internal static bool MessageExists(int messageID)
		{
			return _messageDictionary.ContainsKey(messageID);
		}

		/// <summary>
		/// Lowest-level send: raises AlphaUpdated with the text exactly as given; with no listener
		/// it only logs, and the message is lost.
		/// </summary>
		internal static void SetNewAlphaMessage(int msgID, string Message, AlphaAnimationType AnimationId, AlphaPriority Priority, float DisplayTime)
		{
			if(AlphaUpdated != null)
			{
				AlphaUpdated(null, new IG_Event_AlphaMessageEventArgs(msgID, Message, AnimationId, Priority, DisplayTime));
			}
			else
				UnityEngine.Debug.Log("IG_AlphaManager > warning: no listener for Alpha Updated.");
		}

		/// <summary>
		/// Passes a null args array, so the configured text is sent unformatted and any
		/// placeholders stay literal.
		/// </summary>
		internal static void SetNewAlphaMessage(int messageID)
		{
			SetNewAlphaMessage(messageID, null);
		}

		/// <summary>
		/// Prefers the YAML entry for messageID, using its text, animation, priority and time with
		/// the text formatted by args; without an entry the default text and settings are used
		/// instead. Example: with no MAIN_REELS_WIN entry a win sends "You win: " plus the
		/// formatted amount, while an entry's own text would receive the same argument.
		/// </summary>
		internal static void SetNewAlphaMessage(int messageID, string defaultMessage, AlphaAnimationType defaultAnimationId, AlphaPriority defaultPriority, float defaultDisplayTime, params string[] args)
		{
			if (MessageExists(messageID))
			{
				SetNewAlphaMessage(messageID, args);
			}
			else
			{
				SetNewAlphaMessage(messageID, string.Format(defaultMessage, args), defaultAnimationId, defaultPriority, defaultDisplayTime);
			}
		}

		/// <summary>
		/// Sends a message with no ID (NONE).
		/// </summary>
		internal static void SetNewAlphaMessage(string Message, AlphaAnimationType AnimationId, AlphaPriority Priority, float DisplayTime)
		{			
			SetNewAlphaMessage(AlphaMessageID.NONE, Message, AnimationId, Priority, DisplayTime);
		}

		/// <summary>
		/// Sends a configured message by ID; an unknown ID only logs an error. Any non-null args
		/// array, even an empty one, goes through string.Format, which throws FormatException if
		/// the text refers to more arguments than are given.
		/// </summary>
		internal static void SetNewAlphaMessage(int messageID, params string[] args)
		{
			IG_AlphaMessage AlphaMsg = new IG_AlphaMessage();
			if (_messageDictionary.TryGetValue(messageID, out AlphaMsg))
			{
				if (AlphaUpdated != null)
				{	
					if (args != null)
					{
						//note that this is not thread safe...
						AlphaUpdated(null, new IG_Event_AlphaMessageEventArgs(messageID, string.Format(AlphaMsg.Message, args), AlphaMsg.AnimationID, AlphaMsg.Priority, AlphaMsg.DisplayTime));
					}
					else
					{
						AlphaUpdated(null, new IG_Event_AlphaMessageEventArgs(messageID, AlphaMsg.Message, AlphaMsg.AnimationID, AlphaMsg.Priority, AlphaMsg.DisplayTime));
					}
				}
				else
					UnityEngine.Debug.Log("IG_AlphaManager > warning: no listener for Alpha Updated.");
			}
			else
			{
				UnityEngine.Debug.LogError("Cannot find message with ID of " + messageID + " (" + messageID.ToString() + ")");
			}
		}

		/// <summary>
		/// Returns the configured instance itself, not a copy, or _default when the ID has no
		/// entry.
		/// </summary>
		public static IG_AlphaMessage GetMessage(int messageID, IG_AlphaMessage _default = null)
		{
			IG_AlphaMessage AlphaMsg = new IG_AlphaMessage();
			if (_messageDictionary.TryGetValue(messageID, out AlphaMsg))
			{
				return AlphaMsg;
			}
			
			return _default;
		}

		/// <summary>
		/// Listeners are told to dismiss first and a random pool message is sent straight after;
		/// with no dismiss listener neither happens.
		/// </summary>
		public static void ClearCurrentAlphaMessage(bool ClearScrolling = true)
		{
			if(AlphaMessageDismissed != null)
			{
				AlphaMessageDismissed(null, new IG_Event_DismissAlphaMessageEventArgs(ClearScrolling));
				SetNewRandomAlphaMessage();
			}
			else
			{
				UnityEngine.Debug.Log("IG_AlphaManager > warning: no listener for Dismiss current alpha message.");
			}
		}

		/// <summary>
		/// Expects a root mapping whose alpha-messages key holds a sequence. Each item may set
		/// state, messageid, message, animation, priority, displaytime, showafter and repeatafter,
		/// and a missing key leaves 0 or empty text. Integers are parsed with the current culture
		/// and floats with the invariant culture; a value that does not parse throws and stops the
		/// load.
		/// </summary>
		protected static void LoadData()
		{
			//Load up the alpha messages
			StringReader input = new StringReader( MessageData );
			
			YamlStream yaml = new YamlStream();
			yaml.Load( input );

			//Retrieve the root node of the YAML document
			YamlMappingNode mapping = (YamlMappingNode)yaml.Documents[0].RootNode;

			//alphamessages name list is called "alpha-messages"
			YamlSequenceNode alphaMessages = (YamlSequenceNode)mapping.Children[new YamlScalarNode("alpha-messages")];
			// The foreach casts each item, so any item that is not a mapping throws
			// InvalidCastException.
			foreach (YamlMappingNode messageData in alphaMessages.Children)
			{
				int gameState		= 0;
				int animationID		= 0;
				int messageID		= 0;
				int priority		= 0;
				float displaytime	= 0.0f;
				float showAfter		= 0.0f;
				float repeatAfter	= 0.0f;
				
				YamlScalarNode state;
				YamlScalarNode message;
				YamlScalarNode alphaMessageID;
				YamlScalarNode animation;
				YamlScalarNode alphaPriority;
				YamlScalarNode displayTime;
				YamlScalarNode showafter;
				YamlScalarNode repeatafter;

				//run through each message and handle potentially missing entries
				if (messageData.Children.ContainsKey(new YamlScalarNode("state")))
				{
					state = (YamlScalarNode)messageData.Children[new YamlScalarNode("state")];
					gameState = int.Parse(state.Value);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("messageid")))
				{
					alphaMessageID = (YamlScalarNode)messageData.Children[new YamlScalarNode("messageid")];
					messageID = int.Parse(alphaMessageID.Value);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("message")))
				{
					message = (YamlScalarNode)messageData.Children[new YamlScalarNode("message")];
				}
				else
				{
					message = new YamlScalarNode();
					message.Value = string.Empty;
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("animation")))
				{
					animation = (YamlScalarNode)messageData.Children[new YamlScalarNode("animation")];
					animationID = int.Parse(animation.Value);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("priority")))
				{
					alphaPriority = (YamlScalarNode)messageData.Children[new YamlScalarNode("priority")];
					priority = int.Parse(alphaPriority.Value);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("displaytime")))
				{
					displayTime = (YamlScalarNode)messageData.Children[new YamlScalarNode("displaytime")];
					// Decimal values are read with the invariant culture's separator.
					displaytime = float.Parse(displayTime.Value, CultureInfo.InvariantCulture);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("showafter")))
				{
					showafter = (YamlScalarNode)messageData.Children[new YamlScalarNode("showafter")];
					showAfter = float.Parse(showafter.Value, CultureInfo.InvariantCulture);
				}

				if (messageData.Children.ContainsKey(new YamlScalarNode("repeatafter")))
				{
					repeatafter = (YamlScalarNode)messageData.Children[new YamlScalarNode("repeatafter")];
					repeatAfter = float.Parse(repeatafter.Value, CultureInfo.InvariantCulture);
				}

				// Only animation types 1 and 2 get the 2 s default; an entry with another
				// animation and no displaytime keeps 0.
				if (displaytime == 0.0f) 
				{
					if (animationID == 1 || animationID == 2) // flashing or static
					{
						displaytime = 2.0f;
					}
				}

				IG_AlphaMessage _alphaMessage = new IG_AlphaMessage(gameState, messageID, message.Value, (AlphaAnimationType)animationID, (AlphaPriority)priority, displaytime, showAfter, repeatAfter);

				// Example: an item with messageid 1 goes to the dictionary and serves ID lookups,
				// while an item without messageid joins the pool used for timed and random
				// messages. A repeated nonzero ID makes Dictionary.Add throw.
				if (messageID != 0)
				{
					_messageDictionary.Add(messageID, _alphaMessage);
				}
				else
				{
					_alphaMessages.Add(_alphaMessage);
				}
			}

			input.Close();
		}
		
		//===========================================================================
		public static void SetNewRandomAlphaMessage()
		{
			IG_AlphaMessage _message = null;
			_message = GetRandomMessage();

			if(_message != null)
			{
				// The pooled message keeps its ID, text and animation, but its priority is forced
				// to none and its time to the 4 s jackpot time.
				SetNewAlphaMessage(_message.messageID, _message.Message, _message.AnimationID, AlphaPriority.PRIORITY_NONE, JACKPOT_MESSAGE_DISPLAY_TIME);
			}
			else
			{
				SetNewAlphaMessage(AlphaMessageID.NONE, string.Empty, AlphaAnimationType.ALPHA_STATIC, AlphaPriority.PRIORITY_NONE, 1.0f);
			}
		}

		//===========================================================================
		protected static void SetupNonTimedMessages()
		{
			// Rebuilt from the whole pool each time, so it reflects only the current state;
			// messages with ShowAfter > 0 never enter it.
			_nonTimedMessages.Clear();
			foreach (IG_AlphaMessage msg in _alphaMessages)
			{
				if (msg.ShowAfter == 0 && CanDisplayMessage(msg))
				{
					_nonTimedMessages.Add(msg);
				}
			}
		}
		
		/// <summary>
		/// Checks run in order and the first match wins. Examples: Gamestate -1 always passes; 9999
		/// passes in MAIN_GAME, FREE_SPIN, AUTOPLAY_PANEL, AUTOPLAY or SPINNING_REELS; 1003 passes
		/// only while mini game 3 is current (1003 - 1000).
		/// </summary>
		protected static bool CanDisplayMessage(IG_AlphaMessage Message)
		{
			//if the gamestates match
			if(Message.Gamestate == (int)IG_MainGame.GetCurrentState())
			{
				return true;
			}
			
			//or if all states match
			if(Message.Gamestate == ALL_STATES)
			{
				return true;
			}
			
			//or if main game and a state in the main game..
			if(Message.Gamestate == MAIN_GAME_STATES)
			{
				GameState CurState = IG_MainGame.GetCurrentState();
				if(CurState  == GameState.MAIN_GAME || 
				   CurState == GameState.FREE_SPIN ||
				   CurState == GameState.AUTOPLAY_PANEL ||
				   CurState == GameState.AUTOPLAY ||
				   CurState == GameState.SPINNING_REELS )
				{
					return true;
				}
				return false;
			}
			
			//or if state is a mini game...
			if(Message.Gamestate > MINIGAMES_MIN_STATE &&
			   Message.Gamestate <= MINIGAMES_MAX_STATE)
			{
				int minigameNum = IG_MainGame.GetCurrentMiniGameNumber();
				if(Message.Gamestate - MINIGAMES_MIN_STATE == minigameNum)
				{
					return true;
				}
				return false;
			}
			
			//otherwise no show...
			return false;
		}
		
		//===========================================================================
		protected static void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			// A state change only refreshes the random pool; the timed queue checks state as each
			// message comes due.
			SetupNonTimedMessages();
		}

		//===========================================================================
		protected static IG_AlphaMessage FindNonTimedMessage()
		{
			// An empty pool yields a blank static 1 s message, so callers always get an object.
			if (_nonTimedMessages.Count > 0)
			{
				return (_nonTimedMessages[IG_Random.RandomInt(_nonTimedMessages.Count)]);
			}
			else
			{
				return new IG_AlphaMessage(ALL_STATES, string.Empty, AlphaAnimationType.ALPHA_STATIC, AlphaPriority.PRIORITY_NONE, 1.0f, 0.0f, 0.0f);
			}
		}
		
		//===========================================================================
		protected static IG_AlphaMessage GetRandomMessage()
		{
			IG_AlphaMessage _message = null;
			
			_message = FindNonTimedMessage();
			if (_message != null)
			{
				// Exact match only: a pooled message whose whole text is a jackpot marker is sent
				// as a copy formatted with the live jackpot, so the template in the pool stays
				// intact for the next pick. The copy has ID 0, because that constructor sets none.
				if (_message.Message == JACKPOT_MESSAGE || _message.Message == LEGACY_JACKPOT_MESSAGE)
				{
					if (!IG_MainGame.DemoMode)
					{
						return new IG_AlphaMessage(_message.Gamestate, _message.Message, _message.AnimationID, _message.Priority, _message.DisplayTime, _message.ShowAfter, _message.RepeatAfter) { Message = string.Format(JACKPOT_MESSAGE, IG_CreditManager.FormatCurrency(IG_WinManager.JackpotValue, false))};
					}
				}
			}

			if(_message != null)
			{
				return _message;
			}
			
			return new IG_AlphaMessage(ALL_STATES, string.Empty, AlphaAnimationType.ALPHA_STATIC, AlphaPriority.PRIORITY_NONE, 1.0f, 0.0f, 0.0f);
		}

		//===========================================================================
		protected static void HandleRequestStartSpin(object sender, IG_Event_ReelStartSpinArgs e)
		{
			// Each spin start shows the jackpot for 4 s, using the JACKPOT_AMOUNT entry if one is
			// configured.
			SetNewAlphaMessage(AlphaMessageID.JACKPOT_AMOUNT, JACKPOT_MESSAGE, AlphaAnimationType.ALPHA_STATIC, AlphaPriority.PRIORITY_LOW, JACKPOT_MESSAGE_DISPLAY_TIME, IG_CreditManager.FormatCurrency(IG_WinManager.JackpotValue, false));
		}
		
		//===========================================================================
		protected static void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs evt)
		{
			// A zero win sends nothing. In the gamble stage the amount is shown as the stake for
			// as long as the reel win animation; otherwise it is a 10 s win message.
			if (evt.totalWin > 0)
			{
				if (IGB_GameStageHandler.CurrentStage != IGB_GameStageHandler.Stage.Gamble)
				{
					SetNewAlphaMessage(AlphaMessageID.MAIN_REELS_WIN, "You win: {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, WIN_MESSAGE_DISPLAY_TIME, IG_CreditManager.FormatCurrency(evt.totalWin, false));
				}
				else
				{
					SetNewAlphaMessage(AlphaMessageID.GAMBLE_STAKE, "Stake: {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_HIGH, IGB_ReelSet.main.GetWinAnimationTime(), IG_CreditManager.FormatCurrency(evt.totalWin, false));
				}
			}
		}
		
		//===========================================================================
		protected static void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			//DONT HANDLE DURING MINIGAME
			if(!IG_MainGame.IsStateActive(GameState.MINI_GAME))
			{
				// The bet update that follows a lines change only clears _linesUpdated, so the
				// lines message is kept. Otherwise every update is announced in the autospin
				// panel; elsewhere only a change of the integer bet is announced. Example: cached
				// 100 and new 100 sends nothing, while new 200 sends and caches 200.
				if (!_linesUpdated)
				{
					if (IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL)
					{
						SetNewAlphaMessage(AlphaMessageID.AUTOSPIN_BET_SET, "Auto Spin bet set to {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f, evt.currentBet.ToString());
					}
					else if (_cachedBetValue != evt.currentBetInt)
					{
						SetNewAlphaMessage(AlphaMessageID.BETBAR_BET_SET, "Bet has been set to {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f, evt.currentBet.ToString());
						_cachedBetValue = evt.currentBetInt;
					}
					
				}
				else
				{
					_linesUpdated = false;
				}
			}
		}

		//===========================================================================
		protected static void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
		{
			//DONT HANDLE DURING MINIGAME
			if(!IG_MainGame.IsStateActive(GameState.MINI_GAME))
			{	
				// Only updates flagged DisplayAllLines are announced, and each one sets
				// _linesUpdated for HandleBetUpdated.
				if (IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL && evt.DisplayAllLines)
				{
					SetNewAlphaMessage(AlphaMessageID.AUTOSPIN_LINE_SET, "Auto Spin lines set to {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f, evt.LineNumber.ToString());
					_linesUpdated = true;
				}
				else if (evt.DisplayAllLines)
				{
					SetNewAlphaMessage(AlphaMessageID.BETBAR_LINES_SET, "Lines played set to {0}", AlphaAnimationType.ALPHA_FLASH, AlphaPriority.PRIORITY_MEDIUM, 2.0f, evt.LineNumber.ToString());
					_linesUpdated = true;
				}
			}
		}

		//===========================================================================
		protected static void HandleAutospinOpenClose(object sender, IG_Event_AutospinOpenCloseEventArgs evt)
		{
			if (evt.AutospinisOpen)
			{
				// The empty array still routes a configured entry through string.Format, with no
				// arguments.
				SetNewAlphaMessage(AlphaMessageID.AUTOSPIN_PREFERENCES, "Select your Auto Spin preferences", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_HIGH, 0.0f, new string[0]);
				// Marks the autospin panel as opened; see the note on the two flags above.
				_hasAutospinOpened = true;
			}
		}

		//===========================================================================
		protected static void HandleAutospinStartStop(object sender, IG_Event_AutospinStartStopEventArgs evt)
		{
			if (evt.AutospinStartPressed)
			{
				SetNewAlphaMessage(AlphaMessageID.AUTOSPIN_START, "Auto Spin has been started", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_HIGH, 0.0f, new string[0]);
			}
		}

		//===========================================================================
		protected static void HandleGamblePanelOpenClose(object sender, IG_Event_GamblePanelOpenCloseEventArgs evt)
		{
			if (evt.GambleIsOpen)
			{
				SetNewAlphaMessage(AlphaMessageID.GAMBLE_SETUP, "Set your preferred Gamble amount, if your win is above this amount you will enter Gamble.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 0.0f, new string[0]);
				// Marks the gamble panel as opened, for the same gating as autospin.
				_hasGambleOpened = true;
			}
		}

		/// <summary>
		/// Orders by ascending NextDisplayed; List.Sort is not stable, so messages due at the same
		/// time may come out in either order.
		/// </summary>
		protected static int SortMessagesByNextDisplayed(IG_AlphaMessage Msg1, IG_AlphaMessage Msg2)
		{
			return Msg1.NextDisplayed.CompareTo(Msg2.NextDisplayed);
		}

		/// <summary>
		/// NextDisplayed starts at ShowAfter on the _alphaTimer scale, which Initialise sets to
		/// zero. Messages are queued whatever their Gamestate, and state is checked only when each
		/// one comes due. One coroutine is started for the earliest message, and each run schedules
		/// the next itself.
		/// </summary>
		protected static void SetUpTimedMessages ()
		{
			foreach(IG_AlphaMessage Message in _alphaMessages)
			{
				if (Message.ShowAfter > 0)
				{
					Message.NextDisplayed = Message.ShowAfter;
					_timedMessages.Add(Message);
					if (IG_MainGame.DebugMode)
					{
						UnityEngine.Debug.Log("Name: " + Message.Message + "Show after: " + Message.ShowAfter + "Next Displayed: " + Message.NextDisplayed);
					}
				}
			}

			//smallest NextDisplayed msg first
			_timedMessages.Sort(SortMessagesByNextDisplayed);

			if (_timedMessages.Count > 0 && _timedMessages[0] != null)
			{
				if (IG_MainGame.DebugMode)
				{
					UnityEngine.Debug.Log("Next Message Time: " + _timedMessages[0].NextDisplayed + " Message: " + _timedMessages[0].Message);
				}
				IG_MainGame.RemoteStartCoroutine(WaitForNextMessage(_timedMessages[0].NextDisplayed));
			}
		}

		/// <summary>
		/// The wait is relative: the next due time minus the time already on _alphaTimer. Trace
		/// with the default hints: autospin is due at 60 and gamble at 90. After the 60 s wait the
		/// timer is 60 and autospin moves to 360, so the next wait is 90 - 60 = 30, and after that
		/// 360 - 90 = 270.
		/// </summary>
		private static void PickNextTimedMessage()
		{
			_timedMessages.Sort(SortMessagesByNextDisplayed);
			// An empty queue ends the chain, and only SetUpTimedMessages starts a new one.
			if (_timedMessages.Count > 0 && _timedMessages[0] != null)
			{
				if (IG_MainGame.DebugMode)
				{
					UnityEngine.Debug.Log("Next Message Time: " + _timedMessages[0].NextDisplayed + " Message: " + _timedMessages[0].Message);
				}
				IG_MainGame.RemoteStartCoroutine(WaitForNextMessage((_timedMessages[0].NextDisplayed) - _alphaTimer));

			}
		}

		/// <summary>
		/// Handles the head of the sorted queue after WaitTime seconds. A flagged hint whose
		/// feature has been opened is removed unshown; any other message goes to
		/// DisplayTimedMessage. A message that was not removed is rescheduled RepeatAfter later, or
		/// dropped if RepeatAfter is 0, and the timer advances by WaitTime before the next one is
		/// picked.
		/// </summary>
		protected static System.Collections.IEnumerator WaitForNextMessage(float WaitTime)
		{
			if (IG_MainGame.DebugMode)
			{
				UnityEngine.Debug.Log("CoRoutine Waiting For: " + WaitTime);
			}
			yield return new UnityEngine.WaitForSeconds(WaitTime);
			bool removed = false;
			// The autospin flag is tested first, so a message with both flags follows only the
			// autospin rule.
			if (_timedMessages[0].DontShowAfterAutospin) //autospin
			{
				if (!_hasAutospinOpened)
				{
					DisplayTimedMessage(_timedMessages[0]);							
				}
				else
				{
					_timedMessages.RemoveAt(0);
					removed = true;
				}
			}
			else if (_timedMessages[0].DontShowAfterGamble) //gamble
			{
				if (!_hasGambleOpened)
				{
					DisplayTimedMessage(_timedMessages[0]);
				}
				else
				{
					_timedMessages.RemoveAt(0);
					removed = true;
				}
			}
			//neither auto nor gamble 
			else
			{
				DisplayTimedMessage(_timedMessages[0]);
			}

			if (removed)
			{
			}
			else if (_timedMessages[0].RepeatAfter > 0.0f)
			{
				// The message stays in the list; the re-sort in PickNextTimedMessage moves it
				// behind messages due earlier.
				_timedMessages[0].NextDisplayed += _timedMessages[0].RepeatAfter;
			}
			else
			{
				_timedMessages.RemoveAt(0);
			}

			// After this the timer equals the due time of the message just handled, which keeps it
			// in step with NextDisplayed.
			_alphaTimer += WaitTime;

			if (IG_MainGame.DebugMode)
			{
				UnityEngine.Debug.Log("Alpha Timer: " + _alphaTimer);
			}
			PickNextTimedMessage();
		}

		protected static void DisplayTimedMessage(IG_AlphaMessage Message)
		{
			// Uses the message's own animation, priority and time; a message for another state is
			// skipped here, but the caller still reschedules or removes it.
			if (CanDisplayMessage(Message))
			{	
				SetNewAlphaMessage(Message.messageID, Message.Message, Message.AnimationID, Message.Priority, Message.DisplayTime);
			}
		}
	}
}
