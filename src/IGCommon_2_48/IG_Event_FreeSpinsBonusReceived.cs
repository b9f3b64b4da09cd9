/*
 * Immutable event data for a free-spins bonus: the spins awarded, plus the bet and the line count.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_FreeSpinsBonusReceived : EventArgs {

		public IG_Event_FreeSpinsBonusReceived (int freespins, int bet, byte lines) {
			this.freespins = freespins;
			this.bet = bet;
			this.lines = lines;
		}

		public readonly int freespins;
		public readonly int bet;
		public readonly byte lines;
	}
}
