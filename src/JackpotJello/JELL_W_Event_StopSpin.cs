/*
 * Event data for a spin result: the win amount and the multiplier index to stop on.
 */
using System;

namespace LordeLix.JackpotJello
{
    public class JELL_W_Event_StopSpin : EventArgs
	{
        public readonly int win;

        public readonly int index;

        public JELL_W_Event_StopSpin(int win, int index)
		{
            this.win = win;
			this.index = index;
		}
	}
}
