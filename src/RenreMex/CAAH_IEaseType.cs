/*
 * Three easing curves that map elapsed time over total time to a value clamped to 0 to 1: a sine
 * ease-in, a smootherstep ease-in-out (6t^5 - 15t^4 + 10t^3) and a sine ease-out.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_EaseIn : CAAH_IEaseTypeable
	{
		public float GetPercentage(float currentLerpTime, float lerpTime)
		{
			float percentage = currentLerpTime / lerpTime;
			
			// Example: t = 0.5 gives 1 - cos(π/4), about 0.293.
			percentage = 1.0f - Mathf.Cos(percentage * Mathf.PI * 0.5f);
			
			return percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
		}
	}
	
	public class CAAH_EaseInOut : CAAH_IEaseTypeable
	{
		public float GetPercentage(float currentLerpTime, float lerpTime)
		{
			float percentage = currentLerpTime / lerpTime;

			// Example: t = 0.5 gives 0.125 * (0.5 * (3 - 15) + 10) = 0.125 * 4 = 0.5.
			percentage = percentage * percentage * percentage * (percentage * (6.0f * percentage - 15.0f) + 10.0f);
			
			return percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
		}
	}
	
	public class CAAH_EaseOut : CAAH_IEaseTypeable
	{
		public float GetPercentage(float currentLerpTime, float lerpTime)
		{
			float percentage = currentLerpTime / lerpTime;
			
			// Example: t = 0.5 gives sin(π/4), about 0.707.
			percentage = Mathf.Sin(percentage * Mathf.PI * 0.5f);
			
			return percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
		}
	}

}
