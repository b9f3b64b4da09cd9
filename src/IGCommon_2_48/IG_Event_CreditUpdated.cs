/*
 * Immutable event data pairing the cash credit and bonus credit balances, given to the constructor
 * in that order.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_CreditUpdated : EventArgs {

		public readonly int cashCredit;
		public readonly int bonusCredit;

		public IG_Event_CreditUpdated(int _cashCredit, int _bonusCredit) {
			cashCredit = _cashCredit;
			bonusCredit = _bonusCredit;
		}
	}
}
