/*
 * Immutable event data carrying an amount won, fixed at construction.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_AmountWonUpdated : EventArgs {
	
		public IG_Event_AmountWonUpdated(int amount) {
			amountWon = amount;
		}

		public readonly int amountWon;
        public readonly int bonusCredit;
	}
}
