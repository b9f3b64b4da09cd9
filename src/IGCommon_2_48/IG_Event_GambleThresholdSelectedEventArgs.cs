/*
 * Carries a selected gamble threshold together with its byte index, so listeners receive both its
 * position and its value.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
	public class IG_Event_GambleThresholdSelectedEventArgs : EventArgs
	{
		public readonly byte ThresholdIndex;
		public readonly int SelectedThreshold;

		public IG_Event_GambleThresholdSelectedEventArgs(byte GambleThresholdIndex, int SelectedGambleThreshold)
		{
			ThresholdIndex = GambleThresholdIndex;
			SelectedThreshold = SelectedGambleThreshold;
		}

	}
}
