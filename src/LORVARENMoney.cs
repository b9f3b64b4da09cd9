using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * This class is instantiated in LORVARENData, so to access its contents use
 * LORVARENData.money.
 * 
 * Here you will find things like the value and currency of money in the system,
 * and also lists of available deposit and withdraw methods for the user.
 * 
 * You actually tell the system which withdraw or deposit method should be used.
 */
public class LORVARENMoney
{
	/// <summary>
	/// Constructor
	/// </summary>
	public LORVARENMoney() 
	{
		
	}

	/// <summary>
	/// Price of the last deposit operation (set in LORVARENDeposit.cs)
	/// </summary>
	public int					lastTransactionAmount = 0;
	/// <summary>
	/// Returns whether or not the player has deposited money
	/// </summary>
	public bool					hasDeposited { get { return string.IsNullOrEmpty(this.firstDepositText);  } }
	/// <summary>
	/// Ukash quote number
	/// </summary>
	public string				depositUkashNumber;
	/// <summary>
	/// Currency types that the system works with
	/// </summary>
	public enum _currency { CURR_POUND = 101, CURR_EURO, CURR_DOLLAR, CURR_RAND};
	/// <summary>
	/// Current currency ID
	/// </summary>
	public _currency			currencyID = _currency.CURR_POUND;
	/// <summary>
	/// Currency symbol (should be coming from TextWithReplacedTokens)
	/// </summary>
	public string				sCurrency = "£";
	/// <summary>
	/// Cards/debits that the user can use as deposit methods
	/// </summary>
    public LORVARENCardCollection	cards = new LORVARENCardCollection();
	/// <summary>
	/// Withdrawal methods
	/// </summary>
	public LORVARENWithdrawals		withdrawals = new LORVARENWithdrawals();
	/// <summary>
	/// List of billing prices the user can select from when depositing
	/// </summary>
	public string[]				billingAmounts;
	/// <summary>
	/// First money deposit text
	/// </summary>
	public string				firstDepositText;
	/// <summary>
	/// ID of local mobile network provider (for payment)
	/// </summary>
	public byte					phoneBillProvider;

	//
	// Banking permissions (as received via login)
	//
    public LORVARENBankingPermissions bankingPermissions = new LORVARENBankingPermissions();
    /// <summary>
    /// Created with each LORVARENMoney, so these are never null unless replaced.
    /// </summary>
    public LORVARENBankingUIFlags     bankingUIFlags = new LORVARENBankingUIFlags();
    public LORVARENBetSettings        betSettings = new LORVARENBetSettings();
    public LORVARENBookKeeping        bookKeeping = new LORVARENBookKeeping();

    // This is sent to us in login reply, using MF_BANKING_SERVICE_* enums
    // to determine which services are available in the miniapp
    /// <summary>
    /// Credit card/direct debit permissions (deposit/withdraw)
    /// </summary>
    public class LORVARENBankingPermissions
    {
        /// <summary>
        /// Each constant is a bit position: service n is on when bit 1 &lt;&lt; n is set in the
        /// flags.
        /// </summary>
        const int MF_BANKING_SERVICE_DEPOSIT_CC = 1;
        const int MF_BANKING_SERVICE_DEPOSIT_PHONEBILL = 2;
        const int MF_BANKING_SERVICE_DEPOSIT_CASHVOUCH = 3;
        const int MF_BANKING_SERVICE_DEPOSIT_SCRATCHCARD = 4;
		const int MF_BANKING_SERVICE_DEPOSIT_PAYPAL = 5;
		const int MF_BANKING_SERVICE_DEPOSIT_MBOOK = 6;
		const int MF_BANKING_SERVICE_DEPOSIT_PAYSAFE = 7;

        const int MF_BANKING_SERVICE_WITHDRAW_CC = 9;
        const int MF_BANKING_SERVICE_WITHDRAW_CHEQ = 10;
        const int MF_BANKING_SERVICE_WITHDRAW_BANKTRANSFER = 11;
        const int MF_BANKING_SERVICE_WITHDRAW_PAYPAL = 12;

		const int MF_BANKING_SERVICE_REVERSE_WITHDRAW = 17;

        public bool depositCard;
        public bool depositPaysafe;
        public bool depositScratchCard;
		public bool depositPhoneBill;
		public bool depositPaypal;
		public bool depositSkrill;

        public bool withdrawCard;
        public bool withdrawCheque;
        public bool withdrawBankTransfer;
        public bool withdrawPaypal;

		public bool reverseWithdraw;

		public LORVARENBankingPermissions() {}

		public void SetupFromFlags(int flags) {
			// Flags 2 | 512 turn on depositCard (bit 1) and withdrawCard (bit 9) and leave the
			// rest false. The > 0 test holds because the highest bit used, 17, is below the int
			// sign bit.
			this.depositCard = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_CC)) > 0) ? true : false;
			this.depositPaysafe = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_PAYSAFE)) > 0) ? true : false;
			this.depositScratchCard = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_SCRATCHCARD)) > 0) ? true : false;
			this.depositPhoneBill = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_PHONEBILL)) > 0) ? true : false;
			this.depositPaypal = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_PAYPAL)) > 0) ? true : false;
			this.depositSkrill = ((flags & (1 << MF_BANKING_SERVICE_DEPOSIT_MBOOK)) > 0) ? true : false;

			this.withdrawCard = ((flags & (1 << MF_BANKING_SERVICE_WITHDRAW_CC)) > 0) ? true : false;
			this.withdrawCheque = ((flags & (1 << MF_BANKING_SERVICE_WITHDRAW_CHEQ)) > 0) ? true : false;
			this.withdrawBankTransfer = ((flags & (1 << MF_BANKING_SERVICE_WITHDRAW_BANKTRANSFER)) > 0) ? true : false;
			this.withdrawPaypal = ((flags & (1 << MF_BANKING_SERVICE_WITHDRAW_PAYPAL)) > 0) ? true : false;

			this.reverseWithdraw = ((flags & (1 << MF_BANKING_SERVICE_REVERSE_WITHDRAW)) > 0) ? true : false;
		}
    }

    // These come from a separate login reply field (ff_flags_3), similar to the permissions
    // These are used to determine if web site deposit/withdraw
    // method forms are available in the miniapp
    /// <summary>
    /// Deposit/withdraw method availability
    /// </summary>
    public class LORVARENBankingUIFlags
    {
        public static int MF_TRANSDEPOSIT_CREDITCARD_UI_WEB = 1;
        public static int MF_TRANSDEPOSIT_PHONEBILL_UI_WEB = 2;
        
        public static int MF_TRANSWITHDRAW_CREDITCARD_UI_WEB = 17;
        const int MF_TRANSWITHDRAW_BANKTRANSFER_UI_SORTCODE = 19;
        const int MF_TRANSWITHDRAW_BANKT_UI_SWIFTCODE = 20;

        public bool depositCardWeb;
        public bool depositPhonebillWeb;
        public bool withdrawCardWeb;
        public bool hasSortCode;
        public bool hasSwiftCode;

        public LORVARENBankingUIFlags() {}

        public void SetupFromFlags(long flags)
        {
            // Same scheme on a 64-bit value; 1L keeps the shifts in long arithmetic. Bit 19, value
            // 524288, sets hasSortCode.
            this.depositCardWeb = ((flags & (1L << MF_TRANSDEPOSIT_CREDITCARD_UI_WEB)) > 0L) ? true : false;
            this.depositPhonebillWeb = ((flags & (1L << MF_TRANSDEPOSIT_PHONEBILL_UI_WEB)) > 0L) ? true : false;
            this.withdrawCardWeb = ((flags & (1L << MF_TRANSWITHDRAW_CREDITCARD_UI_WEB)) > 0L) ? true : false;
            this.hasSortCode = ((flags & (1L << MF_TRANSWITHDRAW_BANKTRANSFER_UI_SORTCODE)) > 0L) ? true : false;
            this.hasSwiftCode = ((flags & (1L << MF_TRANSWITHDRAW_BANKT_UI_SWIFTCODE)) > 0L) ? true : false;
        }
    }

    /// <summary>
    /// Sets the global currency
    /// </summary>
    /// <param name="id">Currency type ID</param>
	public void SetCurrency(int id)
	{
		// Any int is cast without a check; ids outside 101 to 104 set currencyID but leave
		// sCurrency as it was.
		currencyID = (_currency)id;
		if (currencyID == _currency.CURR_POUND)
		{
			sCurrency = "£";
		}
		else if (currencyID == _currency.CURR_EURO)
		{
			sCurrency = "€";
		}
		else if (currencyID == _currency.CURR_DOLLAR)
		{
			sCurrency = "$";
		}
		else if (currencyID == _currency.CURR_RAND)
		{
			sCurrency = "R";
		}
	}

    /// <summary>
    /// Replace placeholder() with currency symbol
    /// </summary>
    /// <param name="s">String to replace</param>
    /// <returns>String with currency symbols</returns>
	public string TextWithReplacedTokens(string s)
	{
		if (s == null)
		{
			return null;
		}

		// "$" is replaced after "{curr}" and before "{dollar}", so a dollar sign produced by
		// "{dollar}" survives even when the current symbol differs.
		string res = s.Replace("{curr}", sCurrency);
		
		res = res.Replace("$", sCurrency);
		res = res.Replace("{pound}", "£");
		res = res.Replace("{euro}", "€");
		res = res.Replace("{dollar}", "$");

		// Every "#" and "<" in the text is replaced, not only tokens.
		res = res.Replace("#", "£");
		res = res.Replace("<", "€");

		return res;
	}

    /// <summary>
    /// Formats the amount with the current currency symbol
    /// </summary>
    /// <param name="amt">Money amount</param>
	public string MoneyAmount(int amt)
	{
		// amt is in hundredths: with the pound set, 1234 gives "£12.34" and -5 gives "£-0.05".
		// "F2" follows the current culture, so the separator may be a comma.
		decimal decimalAmount = amt;
		decimalAmount /= 100;
		decimalAmount = decimal.Round(decimalAmount, 2);
		return sCurrency+decimalAmount.ToString("F2");
	}

    // CAUTION ALLERT! This is not sent to us in login, but in the settings request message (message id 11)
    /// <summary>
    /// Betting settings
    /// </summary>
    public class LORVARENBetSettings
    {
        public int minBet;
        public int maxBet;
        public int betStep;
        public int defaultBet;

        public class LORVARENRouletteRestrictions
        {
            public int maxBetPerNumber = 100;
            public int maxBetPerOther  = 1000;
        }

        public LORVARENRouletteRestrictions rouletteRestrictions = new LORVARENRouletteRestrictions();
    }

    /// <summary>
    /// Keeps track of cash/bonus since we can never be sure
    /// </summary>
    public class LORVARENBookKeeping
    {
        public int cashCredit;
        public int bonusCredit;

        public LORVARENBookKeeping() {}

        /// <summary>
        /// Read from network field
        /// </summary>
        /// <param name="fld">Database Network Field</param>
        public void Read(LORVARENField fld)
        {
            // Two big-endian ints, cash then bonus; needs 8 bytes, and a shorter buffer gives -1
            // for the missing value. A null fld throws.
            this.cashCredit = fld.GetInt(0);
            this.bonusCredit = fld.GetInt(1);
        }
    }
}
