/*
 * Instance wrappers that forward one- and three-second pulses, start and stop to Vibrate,
 * discarding Pulse's bool result.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrateTest : MonoBehaviour {

	public VibrateTest()
	{
	}

	public void PulseOneSecond()
	{
		Vibrate.Pulse(1.0f);
	}

	public void PulseThreeSecond()
	{
		Vibrate.Pulse(3.0f);
	}

	public void StartVibrate()
	{
		Vibrate.StartVibrate();
	}

	public void StopVibrate()
	{
		Vibrate.StopVibrate();
	}
}
