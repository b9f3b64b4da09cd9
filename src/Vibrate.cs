/*
 * Routes vibration requests to one lazily created VibrateAndroid that every call shares; Pulse and
 * StartVibrate first check the lobby vibrate setting.
 */
using UnityEngine;

public static class Vibrate
{
	private static VibrateBase _vibrator;
	
	private static void Init()
	{
		if (_vibrator == null)
		{
			_vibrator = new VibrateAndroid();
		}
	}
	
	public static bool Pulse(float duration)
	{
		Init();
		if (LobbyGameSettings.the.bVibrate == false)
		{
			return false;
		}
		if (_vibrator != null)
		{
			return _vibrator.Pulse(duration);
		}
		return false;
	}

	public static void StartVibrate()
	{
		Init();
		if (LobbyGameSettings.the.bVibrate == false)
		{
			return;
		}	
		if (_vibrator != null)
		{
			_vibrator.StartVibrate();
		}
	}

	public static void StopVibrate()
	{
		// Stopping skips the setting check, so a vibration started before the setting was turned
		// off can still be ended.
		Init();
	
		if (_vibrator != null)
		{
			_vibrator.StopVibrate();
		}
	}
}
