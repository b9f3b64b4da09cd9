/*
 * Immutable event data for a gamble reply: the amount, bet and lines used, in constructor order.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_GambleResponded : EventArgs {
	
		public IG_Event_GambleResponded(int amt, int bet, int lines) {
			amount = amt;
			betAmount = bet;
			linesUsed = lines;
		}

		public readonly int amount;
		public readonly int betAmount;
		public readonly int linesUsed;
	}
}
