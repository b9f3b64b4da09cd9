/*
 * Immutable event data holding a paytable and its entry count, which the demo resume sets to the
 * table's length.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_PaytableReceived : EventArgs {

		public IG_Event_PaytableReceived(int count, int[][] array) {
			this.nEntries = count;
			this.reelsPaytable = array;
		}

		public readonly int nEntries;
		public readonly int[][] reelsPaytable;
	}
}
