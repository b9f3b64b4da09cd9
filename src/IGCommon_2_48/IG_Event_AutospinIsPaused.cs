using System;

namespace LordeLix.IGCommon_2_48
{
	//================================================================================
	// Base event to share Pause state when Autospin is running
	// Value type TRUE is that Autospin is paused
	//================================================================================
	public class IG_Event_AutospinIsPaused : EventArgs
	{
		//-----------------------------------------------------------
		public readonly bool AutospinIsPaused;

		//-----------------------------------------------------------
		public IG_Event_AutospinIsPaused(bool isPaused)
		{
			// The field is readonly and set only here, so each pause change needs a new event args
			// object.
			AutospinIsPaused = isPaused;
		}
	}
}
