/*
 * Event argument type that adds no data of its own to System.EventArgs.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_Event_LineNumberUpdatedEventArgs : System.EventArgs
	{
		
	}
}
