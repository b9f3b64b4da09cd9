/*
 * Immutable event data carrying a number of free spins.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_FreeSpinsReceived : EventArgs {
	
		public IG_Event_FreeSpinsReceived(int spins) {
			freeSpins = spins;
		}

		public readonly int freeSpins;
	}
}
