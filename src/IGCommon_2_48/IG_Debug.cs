/*
 * Parameterless Log and LogError methods whose bodies perform no work.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public static class IG_Debug
	{
		public static void Log()
		{
		}

		public static void LogError()
		{
		}
	}
}
