/*
 * Event data holding gamble thresholds. The field is read-only, but the array's elements stay
 * mutable.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_GambleThresholdsUpdated : EventArgs {
	
		public IG_Event_GambleThresholdsUpdated(int[] thresholds) {
			gambleThresholds = thresholds;
		}

		public readonly int[] gambleThresholds;
	}
}
