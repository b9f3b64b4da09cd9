/*
 * Carries a bet change both as currency-formatted strings for display and as raw minor-unit
 * integers, for the per-line bet and the total.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
	public class IG_Event_BetUpdatedEventArgs : EventArgs
	{
		public readonly string currentBet;
		public readonly string totalBet;
		public readonly int currentBetInt;
		public readonly int totalBetInt;

		public IG_Event_BetUpdatedEventArgs(string current, string total, int currentInt, int totalInt)
		{
			currentBet = current;
			totalBet = total;
            currentBetInt = currentInt;
            totalBetInt = totalInt;
		}
	}
}
