using System;
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// Demo-only button that steps through the configured time scales. A duration of -1 keeps that
	/// scale until the next press.
	/// </summary>
	public class PSFB_DevTimescaleSwitcher : IGB_Button
	{
		#region SERIALIZED STRUCTS

		[Serializable]
		public struct TimescaleAndDuration
		{
			public float timeScale;
			public float duration;
		}
		#endregion
		
		#region SERIALIZED FIELDS

		[SerializeField]
		TimescaleAndDuration[] _timescales;
		[SerializeField]
		TextMesh _text;
		#endregion
		
		#region NON_SERIALIZED FIELDS

		// Which timescale selection is active out of the timescales field
		int _currentTimescaleSelection;
		// Reference just so we can check if the coroutine is running or not
		Coroutine _coroutine;
		#endregion

		#region METHODS

		/// <summary>
		/// Init this class.
		/// </summary>
		protected override void Awake()
		{
			// Destroyed unless in demo and testing mode with at least one entry. An empty array
			// would make the modulo below divide by zero.
			if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode || _timescales.Length.Equals(0))
			{
				Destroy(gameObject);
			} else
			{
				// Calls base awake method before continuing
				base.Awake();
				
				// Starts at -1 so the first press selects index 0. With three entries the presses
				// go 0, 1, 2, 0.
				_currentTimescaleSelection = -1;
				_coroutine = null;
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Sets the timescale appropriately.
		/// </summary>
		protected override void MouseReleased()
		{
			// Calls base MouseReleased beore continuing
			base.MouseReleased();
			
			// Increments selection, and if it goes past the end then just jump to beginning
			_currentTimescaleSelection = ++_currentTimescaleSelection % _timescales.Length;
			// Sets timescale
			Time.timeScale = _timescales[_currentTimescaleSelection].timeScale;
			// Sets text
			_text.text = "Time\n" + _timescales[_currentTimescaleSelection].timeScale;
			
			// Stops delay coroutine if it is already running
			if (_coroutine != null)
			{
				IG_MainGame.RemoteStopCoroutine(_coroutine);
				_coroutine = null;
			}
			
			// If there is a duration
			if (!_timescales[_currentTimescaleSelection].duration.Equals(-1f))
			{
				// Time is adjusted to account for time scale so that the game is active for the duration time set in the inspector regardless of the time scale
				float timer = _timescales[_currentTimescaleSelection].duration * _timescales[_currentTimescaleSelection].timeScale;
				
				// Counts the duration in real time and resets timescale after all the time has passed (note that duration is multiplied by the selected time scale
				_coroutine = IG_MainGame.RemoteStartCoroutine(ResetTimescale(timer));
			}
		}
		#region COROUTINES

		/// <summary>
		/// Resets the timescale back to 1 after the amount of time set in the inspector triggers.
		/// </summary>
		IEnumerator ResetTimescale(float delay)
		{
			yield return new WaitForSeconds(delay);
			Time.timeScale = 1;
			_coroutine = null;
			_text.text = "Time\n1";
		}

		#endregion

		#endregion
	}
}
