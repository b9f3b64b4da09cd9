/*
 * Immutable event data carrying the minimum, maximum and default bet, given to the constructor in
 * that order.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_BetSettingsUpdated : EventArgs {

		public IG_Event_BetSettingsUpdated(int minb, int maxb, int defaultb) {
			minBet = minb;
			maxBet = maxb;
			defaultBet = defaultb;
		}

		public readonly int minBet;
		public readonly int maxBet;
		public readonly int defaultBet;
	}
}
