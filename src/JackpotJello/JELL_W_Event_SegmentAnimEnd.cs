/*
 * Event data for the end of a segment animation, with its index and multiplier.
 */
using System;

namespace LordeLix.JackpotJello
{
    public class JELL_W_Event_SegmentAnimEnd : EventArgs
	{
		public readonly int multi;

		public readonly int index;

        public JELL_W_Event_SegmentAnimEnd (int index, int multi)
		{
			this.index = index;
			this.multi = multi;
		}
	}
}
