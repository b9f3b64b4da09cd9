/*
 * Produces a spin result locally for demo mode. It writes the result into the mini-game client
 * data under the same keys the manager reads back. The result is a random index unless a forced
 * value has been set through ForceDieResult.
 */
using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public class JELL_W_DemoServer : MonoBehaviour
	{
		protected const int NONINCLUSIVE_MAX_RANGE = 8;
		private const int NO_FORCE = -1;
		protected static JELL_W_DemoServer _instance;

		protected int _forceValue = NO_FORCE;

		protected int stopIndex;

		protected int winAmount;

		protected byte _baseMulti;

		protected List<byte> baseMultipliers;

        public int GetNonInclusiveMaxRange { get { return NONINCLUSIVE_MAX_RANGE; } }

        public static byte GetBaseMulti { get { return _instance._baseMulti; } }

		public int GetResult()
		{
			return stopIndex;
		}

		protected void Awake()
		{
			_instance = this;
		}

		public void ResumeMiniGame()
		{
            // Copies the stake read from the "Stakes" key to the "Stake" key; the manager calls
            // this before it reads "Stake".
            GetPaytableData();

			IG_MiniGameClient.SetData("JackpotJello_JelloWheel_Stake", GetBaseMulti);
		}

        protected void GetPaytableData()
        {
            _baseMulti = IG_MiniGameClient.GetData<byte>("JackpotJello_JelloWheel_Stakes");
        }

		public void Spin()
		{
            stopIndex = IG_Random.RandomRangeInt(0, NONINCLUSIVE_MAX_RANGE);

			if (_forceValue > NO_FORCE)
			{
				stopIndex = _forceValue;
			}

            // The key is the manager's prefix plus "MultiplierIndex", the same key GetResponseData
            // reads.
            IG_MiniGameClient.SetData(JELL_W_Manager.GetYamlPrefix + "MultiplierIndex", (byte)stopIndex);
            // The win is the chosen multiplier times the manager's base amount. Example:
            // multiplier 5 and base 20 give 100.
            winAmount = JELL_W_Manager.GetMultipliers[stopIndex] * JELL_W_Manager.GetWinAmount;
            IG_MiniGameClient.SetData("MinigameState_AmountWon", winAmount);
		}

		public static void ForceDieResult(int _forceAmount = NO_FORCE)
		{
			if (_instance != null)
			{
				_instance.ForceResult(_forceAmount);
			}
		}

		public void ForceResult(int _forceAmount = NO_FORCE)
		{
			// Keeps values from -1 to 7 and turns anything else into -1. Example: 9 and -3 both
			// become -1.
			_forceValue = _forceAmount < NONINCLUSIVE_MAX_RANGE ? _forceAmount >= NO_FORCE ? _forceAmount : NO_FORCE : NO_FORCE; 
		}
	}
}
