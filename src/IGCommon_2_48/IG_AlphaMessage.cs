/*
 * Holds the numeric IDs that configured messages are keyed by and the record each alpha message is
 * kept in. The manager shares these objects by reference between its dictionary, its pool and its
 * timed queue, so changes to NextDisplayed or the DontShowAfter flags are seen everywhere the
 * object is held.
 */
namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Integer constants matched against the YAML messageid field; NONE (0) marks a message with no
	/// ID, which goes to the pool instead of the dictionary.
	/// </summary>
	public class AlphaMessageID
	{
		public const int NONE = 0;

		//Normal
		public const int WELCOME 				= 1;
		public const int JACKPOT_INSTRUCTION 	= 2;
		
		//MainGame
		public const int MAIN_REELS_WIN			= 10;
		public const int JACKPOT_WIN			= 11;
		public const int JACKPOT_AMOUNT			= 12;
		public const int MAIN_REELS_WAIT_SPIN	= 13;
		public const int FREE_SPIN_COUNT		= 14;
		public const int LAST_FREE_SPIN			= 15;
		
		//Gamble
		public const int GAMBLE_COLLECT 		= 100;
		public const int GAMBLE_LOSE 			= 101;
		public const int GAMBLE_STAKE 			= 102;
		public const int GAMBLE_SETUP 			= 103;
		public const int GAMBLE_HINT 			= 104;
		public const int GAMBLE_AMOUNT_SET 		= 105;
		public const int GAMBLE_WIN 			= 106;
		
		//BetBar
		public const int BETBAR_BET_SET 		= 200;
		public const int BETBAR_LINES_SET 		= 201;
		public const int BETBAR_MIN_BET_LIMIT	= 202;
		public const int BETBAR_MAX_BET_LIMIT 	= 203;
		public const int BETBAR_MIN_LINE_LIMIT 	= 204;
		public const int BETBAR_MAX_LINE_LIMIT 	= 205;
		
		//MiniGame
		public const int MINIGAMES_WIN 			= 300;
		public const int MINIGAMES_LOSE 		= 301;
		
		public const int MINIGAMES_NAMED_WIN 				= 302;
		public const int MINIGAMES_NAMED_WIN_FREESPIN 		= 303;
		public const int MINIGAMES_NAMED_WIN_CASH_FREESPIN 	= 304;
		
		//AutoSpin
		public const int AUTOSPIN_PREFERENCES 	= 400;
		public const int AUTOSPIN_START 		= 401;
		public const int AUTOSPIN_BET_SET 		= 402;
		public const int AUTOSPIN_LINE_SET 		= 403;
		public const int AUTOSPIN_HINT			= 404;
	}
	
	public class IG_AlphaMessage
	{
		public IG_AlphaMessage()
		{
			messageID = 0;
		}
		/// <summary>
		/// Leaves messageID at 0, so copies built with this constructor, such as the formatted
		/// jackpot copy, carry no ID.
		/// </summary>
		public IG_AlphaMessage(int gamestate, string message, AlphaAnimationType animationID, AlphaPriority priority, float displayTime, float showAfter, float repeatAfter)
		{
			messageID = 0;
			Gamestate = gamestate;
			Message = message;
			AnimationID = animationID;
			Priority = priority;
			DisplayTime = displayTime;
			ShowAfter = showAfter;
			RepeatAfter = repeatAfter;
		}

		public IG_AlphaMessage(int gamestate, int msgID, string message, AlphaAnimationType animationID, AlphaPriority priority, float displayTime, float showAfter, float repeatAfter)
		{
			messageID = msgID;
			Gamestate = gamestate;
			Message = message;
			AnimationID = animationID;
			Priority = priority;
			DisplayTime = displayTime;
			ShowAfter = showAfter;
			RepeatAfter = repeatAfter;
		}

		/// <summary>
		/// Compared by CanDisplayMessage with the current state or mini game number; -1 means any
		/// state.
		/// </summary>
		public int Gamestate;
		public string Message;
		public int messageID;
		public AlphaAnimationType AnimationID;
		public AlphaPriority Priority;
		public float DisplayTime;
		public float ShowAfter;
		public float RepeatAfter;
		/// <summary>
		/// Due time in seconds on the manager's _alphaTimer scale; it starts at ShowAfter and grows
		/// by RepeatAfter after each run.
		/// </summary>
		public float NextDisplayed;
		public bool DontShowAfterAutospin;
		public bool DontShowAfterGamble;
	}
}
