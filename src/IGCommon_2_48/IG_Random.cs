using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// The generator is seeded lazily on the first call to any Random method.
	/// </summary>
	public static class IG_Random
	{
		#region Variables
		private static bool _hasInitialised;
		private static MersenneTwister _randomNumberGenerator = null;
		#endregion

		#region Methods
		public static void Initialise()
		{
			// The seed is whole seconds since the Unix epoch, so initialisations within the same
			// second produce identical sequences.
			TimeSpan span = (DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
			int seconds = (int)span.TotalSeconds;

			_randomNumberGenerator = new MersenneTwister(unchecked((ulong)seconds));
		}
		#endregion

		/// <summary>
		/// This method returns an int between 0 and NonInclusiveMax
		/// </summary>
		/// <param name="NonInclusiveMax">The non-inclusive max of the returned random value.</param>
		public static int RandomInt(int NonInclusiveMax)
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}
	
			return _randomNumberGenerator.genrand_N(NonInclusiveMax);
		}

		/// <summary>
		/// This method returns a random value that is in the range of InclusiveMin and NonInclusiveMax.
		/// </summary>
		/// <param name="InclusiveMin">The inclusive minimum: the values returned are GREATER than OR EQUAL to the inclusive minimum.</param>
		/// <param name="NonInclusiveMax">The non-inclusive max: the values returned are LESS than the non-inclusive maximum.</param>
		public static int RandomRangeInt(int InclusiveMin, int NonInclusiveMax)
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}
			
			// Shifts the range to start at InclusiveMin; for example, 3 and 10 give genrand_N(7) +
			// 3.
			int valueRange = NonInclusiveMax - InclusiveMin;
			
			return _randomNumberGenerator.genrand_N(valueRange) + InclusiveMin;
		}

		/// <summary>
		/// This method returns a random number between 0 and 1
		/// </summary>
		public static double RandomDouble()
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}
			
			return _randomNumberGenerator.genrand_real1();
		}

		/// <summary>
		/// This method returns a value that is in the range of InclusiveMin and InclusiveMax based on a double.
		/// </summary>
		/// <param name="InclusiveMin">The inclusive minimum: the values returned are GREATER than OR EQUAL to the inclusive minimum.</param>
		/// <param name="InclusiveMax">The inclusive max: the values returned are LESS than OR EQUAL to the inclusive maximum.</param>
		public static double RandomRangeDouble(double InclusiveMin, double InclusiveMax)
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}

			double valueRange = InclusiveMax - InclusiveMin;

			// Scales and shifts the unit value; for example, 2 and 5 give real1 * 3 + 2.
			return (_randomNumberGenerator.genrand_real1() * valueRange) + InclusiveMin;
		}

		/// <summary>
		/// This method returns a random number between 0.0 and 1.0
		/// </summary>
		public static float RandomFloat()
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}

			return (float)_randomNumberGenerator.genrand_real1();
		}

		/// <summary>
		/// This method returns a float that is in the range of InclusiveMin and InclusiveMax.
		/// </summary>
		/// <param name="InclusiveMin">The inclusive minimum: the values returned are GREATER than OR EQUAL to the inclusive minimum.</param>
		/// <param name="InclusiveMax">The inclusive max: the values returned are LESS than OR EQUAL to the inclusive maximum.</param>
		public static float RandomRangeFloat(float InclusiveMin, float InclusiveMax)
		{
			if(!_hasInitialised)
			{
				Initialise();
				_hasInitialised = true;
			}

			float valueRange = InclusiveMax - InclusiveMin;

			return ((float)_randomNumberGenerator.genrand_real1() * valueRange) + InclusiveMin;
		}
	}
}
