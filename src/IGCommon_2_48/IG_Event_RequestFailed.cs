/*
 * Immutable event data for a failed request: a message plus the bKick flag, both fixed at
 * construction.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_RequestFailed : EventArgs {

		public IG_Event_RequestFailed(string msg, bool kick) {
			this.message = msg;
			this.bKick = kick;
		}

		public readonly string message;
		public readonly bool bKick;
	}
}
