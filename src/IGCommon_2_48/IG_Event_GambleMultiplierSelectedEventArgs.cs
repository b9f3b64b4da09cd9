/*
 * Carries a selected gamble multiplier, as a float, to event listeners.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
	public class IG_Event_GambleMultiplierSelectedEventArgs : EventArgs
	{
		public readonly float SelectedMultiplier;

		public IG_Event_GambleMultiplierSelectedEventArgs(float GambleMultiplier)
		{
			SelectedMultiplier = GambleMultiplier;
		}

	}
}
