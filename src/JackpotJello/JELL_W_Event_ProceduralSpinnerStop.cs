/*
 * Event data carrying the anchor index the spinner stopped on.
 */
using System;

namespace LordeLix.JackpotJello
{
    public class JELL_W_Event_ProceduralSpinnerStop : EventArgs
	{
        public readonly int index;

        public JELL_W_Event_ProceduralSpinnerStop(int index)
		{
			this.index = index;
		}
	}
}
