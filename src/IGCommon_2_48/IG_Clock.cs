/*
 * Base clock that subscribes to IG_CurrentTime.TimeUpdated and, each time it is enabled, pushes
 * the local hour and minute through UpdateGUI at once. UpdateGUI does nothing here; subclasses
 * override it to draw the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
	public class IG_Clock : MonoBehaviour
	{
		protected virtual void Awake()
        {
			//Remove before Adding so no duplicates.
			IG_CurrentTime.TimeUpdated -= UpdateGUI;
			IG_CurrentTime.TimeUpdated += UpdateGUI;
        }

		protected virtual void OnEnable()
        {
			int HH = DateTime.Now.ToLocalTime().Hour;
			int MM = DateTime.Now.ToLocalTime().Minute;

			UpdateGUI(null, new TimeUpdatedEventArgs(HH, MM));
        }

		protected virtual void UpdateGUI(object sender, TimeUpdatedEventArgs e)
        {

        }

		protected virtual string FormatTime(int hour, int minute)
        {
			// Pads both parts to two digits: 9 and 5 give 09:05.
			string formattedTime = hour.ToString("00") + ":" + minute.ToString("00");

			return formattedTime;
        }

		protected virtual void OnDestroy()
        {
			IG_CurrentTime.TimeUpdated -= UpdateGUI;
		}
	}
}
