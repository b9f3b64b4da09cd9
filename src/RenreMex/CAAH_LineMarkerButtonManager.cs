/*
 * Static hub whose event the line buttons raise after the line count changes; sender and arguments
 * are both passed as null.
 */
using System;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	public static class CAAH_LineMarkerButtonManager
	{
		public static event EventHandler<CAAH_Event_LineNumberUpdatedEventArgs> LineNumberUpdated;

		public static void NumberOfLinesChanged ()
		{
			if (LineNumberUpdated != null) {
				LineNumberUpdated (null, null);
			}
		}
	}
}
