/*
 * Immutable event data carrying a jackpot value as an int.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_JackpotValueReceived : EventArgs {

		public IG_Event_JackpotValueReceived(int jackpot) {
			jackpotValue = jackpot;
		}

		public readonly int jackpotValue;
	}

}
