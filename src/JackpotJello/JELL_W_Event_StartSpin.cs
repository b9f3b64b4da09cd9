/*
 * Event data for the start of a spin; it carries no values.
 */
using System;

namespace LordeLix.JackpotJello
{
	public class JELL_W_Event_StartSpin : EventArgs
	{
		public JELL_W_Event_StartSpin()
		{
		}
	}
}
