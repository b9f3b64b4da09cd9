/*
 * Immutable event data carrying an amount won, fixed at construction.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_StageBecameGamble : EventArgs {
	
		public IG_Event_StageBecameGamble(int amount) {
			amountWon = amount;
		}

		public readonly int amountWon;
	}
}
