/*
 * Defines the payload types carried by the static events that IG_SlotNetworker raises after each
 * server response. Every payload derives from one abstract base and holds plain public fields that
 * its constructor sets. Array arguments are stored by reference, so a listener sees the same array
 * the raiser built.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Shared base type for the networker payloads. It adds nothing to EventArgs, but it ties all
    /// the payload types to a single hierarchy.
    /// </summary>
    public abstract class IG_Event:EventArgs
    {
	}

	/// <summary>
	/// Raised after resume, gamble, collect and reel-stop handling, with values read from the cash
	/// and bonus bookkeeping fields.
	/// </summary>
	public class IG_Event_CreditUpdated : IG_Event
    {
		public int cash;
		public int bonus;
		public IG_Event_CreditUpdated(int cash, int bonus)
		{
			this.cash = cash;
			this.bonus = bonus;
        }
	}

	public class IG_Event_FreeSpinsReceived : IG_Event
    {
		/// <summary>
		/// The value comes from a byte field in the response, so it arrives in the range 0 to 255.
		/// </summary>
		public int freeSpins;
		public IG_Event_FreeSpinsReceived(int freeSpins)
		{
			this.freeSpins = freeSpins;
        }
	}

	/// <summary>
	/// The jackpot value is raised on every resume response and on every spin response.
	/// </summary>
	public class IG_Event_JackpotValueReceived : IG_Event
    {
		public int jackpot;
		public IG_Event_JackpotValueReceived(int jackpot)
		{
			this.jackpot = jackpot;
        }
	}

	public class IG_Event_GambleThresholdsUpdated : IG_Event
    {
		/// <summary>
		/// This array is never null when the event fires, because ReadGambleThresholds logs and
		/// raises nothing when the array is null.
		/// </summary>
		public int[] thresholds;
		public IG_Event_GambleThresholdsUpdated(int[] thresholds)
		{
			this.thresholds = thresholds;
        }
	}

	public class IG_Event_PaytableReceived : IG_Event
    {
		public int symbols;
		/// <summary>
		/// The array has one row per symbol (the symbols count), and the resume handler reads each
		/// row as 6 integers.
		/// </summary>
		public int[][] paytable;
		public IG_Event_PaytableReceived(int symbols, int[][] paytable)
		{
			this.symbols = symbols;
			this.paytable = paytable;
		}
	}

	public class IG_Event_RequestFailed : IG_Event
    {
		public string message;
		/// <summary>
		/// This is true when the server could not be reached at all, or when the server's logout
		/// field parses to a non-zero number.
		/// </summary>
		public bool kick;
		public IG_Event_RequestFailed(string message, bool kick)
		{
			this.message = message;
			this.kick = kick;
        }
	}

	public class IG_Event_SpinResponded : IG_Event
    {
		/// <summary>
		/// The array is indexed as [reel][row], where row 0 is the top line, row 1 the middle line
		/// and row 2 the bottom line.
		/// </summary>
		public int[][] results;
		public int linesUsed;
		public byte bonusSymbol;
		public byte bonusSymbolCount;
        public int betAmount;

		public IG_Event_SpinResponded(int[][] results, 
										int linesUsed,
                                        int betAmount,
										byte bonusSymbol, 
										byte bonusSymbolCount)
		{		
			this.results = results;
			this.linesUsed = linesUsed;
			this.bonusSymbol = bonusSymbol;
			this.bonusSymbolCount = bonusSymbolCount;
            this.betAmount = betAmount;
        }
	}

	public class IG_Event_GameStageChanged : IG_Event
    {
		/// <summary>
		/// This holds the raw stage byte from the game-state stage field. No meaning is attached to
		/// it here.
		/// </summary>
		public byte stage;
		public IG_Event_GameStageChanged(byte stage)
		{
			this.stage = stage;
        }
	}

	public class IG_Event_StageBecameGamble : IG_Event
    {
		public int amount;
		public IG_Event_StageBecameGamble(int amount)
		{
			this.amount = amount;
        }
	}

	public class IG_Event_ResumeResponded : IG_Event
    {
		public byte gambleOption;
		public int bet;
		public byte lines;
		/// <summary>
		/// These are the server's per-row byte arrays as received, not the per-reel layout that
		/// SpinResponded carries.
		/// </summary>
		public byte[] topLine;
		public byte[] middleLine;
		public byte[] bottomLine;
		public IG_Event_ResumeResponded(byte gambleOption, 
										int bet, 
										byte lines, 
                                        byte[] topLine, 
                                        byte[] middleLine, 
                                        byte[] bottomLine)
		{
			this.gambleOption = gambleOption;
			this.bet = bet;
			this.lines = lines;
			this.topLine = topLine;
			this.middleLine = middleLine;
			this.bottomLine = bottomLine;
        }
	}

	/// <summary>
	/// Has the same fields as IG_Event_GambleCollected. Listeners tell a gamble outcome from a
	/// collect only by which event fired.
	/// </summary>
	public class IG_Event_GambleResponded : IG_Event
    {
		public int amount;
		public int bet;
		public int lines;
		public IG_Event_GambleResponded(int amount, int bet, int lines)
		{
			this.amount = amount;
			this.bet = bet;
			this.lines = lines;
        }
	}

	public class IG_Event_GambleCollected : IG_Event
    {
		public int amount;
		public int bet;
		public int lines;
		public IG_Event_GambleCollected(int amount, int bet, int lines)
		{
			this.amount = amount;
			this.bet = bet;
			this.lines = lines;
		}
	}

	public class IG_Event_AmountWonUpdated : IG_Event
    {
		public int amount;
		public IG_Event_AmountWonUpdated(int amount)
		{
			this.amount = amount;
        }
	}

	/// <summary>
	/// Carries no data. The spin handler raises it after the credit and free-spin events and before
	/// AmountWonUpdated.
	/// </summary>
	public class IG_Event_ReelsStopped : IG_Event
    {
	}

	public class IG_Event_BetSettingsUpdated : IG_Event
    {
		public int minBet;
		public int maxBet;
		public int defaultBet;
		public IG_Event_BetSettingsUpdated(int minBet, int maxBet, int defaultBet)
		{
			this.minBet = minBet;
			this.maxBet = maxBet;
			this.defaultBet = defaultBet;
        }
	}

	public class IG_Event_FreeSpinsBonusReceived : IG_Event
    {
		public int freespins;
		public int bet;
		public byte lines;
		public IG_Event_FreeSpinsBonusReceived(int freespins, int bet, byte lines)
		{
			this.freespins = freespins;
			this.bet = bet;
			this.lines = lines;
        }
	}
}
