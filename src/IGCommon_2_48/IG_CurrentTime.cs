/*
 * Publishes the local hour and minute through TimeUpdated. Initialise reads the clock at once,
 * waits until the next whole minute, then re-reads every 30 seconds; each RefreshTime run starts
 * the next one as a new coroutine.
 */
using System.Collections;
using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class TimeUpdatedEventArgs : EventArgs
	{
		protected int _hour;
		protected int _minute;

		public TimeUpdatedEventArgs(int hour, int minute)
		{
			_hour = hour;
			_minute = minute;
		}
		public int Hour { get { return _hour; } }
		public int Minute { get { return _minute; } }
	}

	public static class IG_CurrentTime
	{

		public static event EventHandler<TimeUpdatedEventArgs> TimeUpdated;

		private static DateTime _dateTime;
		private static int _hour;
		private static int _minute;

		private static float _refreshRate = 30.0f;


		public static void Initialise()
		{
            Refresh();
            // At 10:15:42 the first re-read comes 18 seconds later, when the minute changes.
            IG_MainGame.RemoteStartCoroutine(RefreshTime(60 - _dateTime.Second));
        }

        private static void Refresh()
        {
            _dateTime = DateTime.Now.ToLocalTime();
            _hour = _dateTime.Hour;
            _minute = _dateTime.Minute;
            UpdateGUI();
        }

		private static IEnumerator RefreshTime(float UpdateDelay)
		{
			yield return new WaitForSeconds(UpdateDelay);

            Refresh();

            IG_MainGame.RemoteStartCoroutine(RefreshTime(_refreshRate));

		}

		/// <summary>
		/// With no listener the update is dropped without any log.
		/// </summary>
		private static void UpdateGUI()
		{
			if (TimeUpdated != null)
			{
				TimeUpdated(null, new TimeUpdatedEventArgs(_hour, _minute));
			}
		}
	}
}
