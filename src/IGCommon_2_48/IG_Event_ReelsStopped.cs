/*
 * Event data with no fields; raising the event is the whole message.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_ReelsStopped : EventArgs {
	}
}
