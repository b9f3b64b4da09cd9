/*
 * Produces fight results locally for demo play through the same IG_MiniGameClient keys that MFCore
 * reads. Each public call loads the paytables and fight data into _currentMFNetworkGameState,
 * changes that copy and writes selected keys back with SetData. ProduceResumeData resets the state
 * to no picked guard, zero winnings and the three paytables as multipliers. RunSimulation uses the
 * picked guard's paytable to choose a wheel index and compute the win. In debug mode the chosen
 * index can be forced through DEBUG_ForceSpinResult.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.GulliversReels.Collections;
using UnityEngine;

namespace LordeLix.GulliversReels
{
	public class MFFakeServer : MonoSingleton<MFFakeServer>
	{
		protected MFNetworkGameState _currentMFNetworkGameState;
		/// <summary>
		/// 0 means no forced result; a value n of 1 or more forces wheel index n−1 while debug mode
		/// is on.
		/// </summary>
		protected byte __forceValue;

		public virtual void ProduceResumeData()
		{
			LoadData();

			// Runs between load and push so the reset values replace the loaded ones before they
			// are written.
			ResetData();

			PushData();
		}

		public virtual void RunSimulation()
		{
			LoadData();

			CalculateRandomSpin();

			PushData();
		}

		protected virtual void LoadData()
		{
			_currentMFNetworkGameState.MinigameOption_PickLocationIdx = IG_MiniGameClient.GetData<byte>("MinigameOption_PickLocationIdx");
			_currentMFNetworkGameState.GulliversReels_Fight_Multipliers = IG_MiniGameClient.GetData<int[][]>("GulliversReels_Fight_Multipliers");
			_currentMFNetworkGameState.MinigameState_AmountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
			_currentMFNetworkGameState.GulliversReels_Fight_WeakPaytable = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_WeakPaytable");
			_currentMFNetworkGameState.GulliversReels_Fight_MediumPaytable = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_MediumPaytable");
			_currentMFNetworkGameState.GulliversReels_Fight_StrongPaytable = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_StrongPaytable");
			_currentMFNetworkGameState.GulliversReels_Fight_WheelStructure = IG_MiniGameClient.GetData<byte[][]>("GulliversReels_Fight_WheelStructure");
		}

		/// <summary>
		/// Only these five keys are written; the pick location and paytables are read but never
		/// written back.
		/// </summary>
		protected virtual void PushData()
		{
			// Overwrite the state with the new spin stuff
			IG_MiniGameClient.SetData("GulliversReels_Fight_Multipliers", _currentMFNetworkGameState.GulliversReels_Fight_Multipliers);
			IG_MiniGameClient.SetData("GulliversReels_Fight_WheelIndex", _currentMFNetworkGameState.GulliversReels_Fight_WheelIndex);
			IG_MiniGameClient.SetData("GulliversReels_Fight_PickedGuard", _currentMFNetworkGameState.GulliversReels_Fight_PickedGuard);
			IG_MiniGameClient.SetData("GulliversReels_Fight_WheelStructure", _currentMFNetworkGameState.GulliversReels_Fight_WheelStructure);
			IG_MiniGameClient.SetData("MinigameState_AmountWon", _currentMFNetworkGameState.MinigameState_AmountWon);
		}

		protected virtual void CalculateRandomSpin()
		{
			byte pickedGuard = _currentMFNetworkGameState.MinigameOption_PickLocationIdx;

			// Replaced in cases 0–2; for any other pick it stays as eight zeros after the error is
			// logged, so any win computed from it is 0.
			int[] guardMult = new int[8];
			switch (pickedGuard)
			{
				case 0:
					guardMult = _currentMFNetworkGameState.GulliversReels_Fight_WeakPaytable;
					break;

				case 1:
					guardMult = _currentMFNetworkGameState.GulliversReels_Fight_MediumPaytable;
					break;

				case 2:
					guardMult = _currentMFNetworkGameState.GulliversReels_Fight_StrongPaytable;
					break;

				default:
					Debug.LogError("Unknown guard type + " + pickedGuard);
					break;
			}

			// Calculate a random wheel result
			var landedIndex = GetRandomSpinResult(guardMult.Length);

			// Apply as a new state
			_currentMFNetworkGameState.GulliversReels_Fight_PickedGuard = pickedGuard;
			_currentMFNetworkGameState.GulliversReels_Fight_WheelIndex = landedIndex;
			// For example, a bet of 10, the paytable [0, 2, 5] and landed index 2 give 10 × 5 =
			// 50.
			_currentMFNetworkGameState.MinigameState_AmountWon = IG_BetManager.CurrentBet * guardMult[landedIndex];
		}

		protected virtual void ResetData()
		{
			// 255 lies outside the 0–2 guard range used by CalculateRandomSpin.
			_currentMFNetworkGameState.GulliversReels_Fight_PickedGuard = 255;

			int[] weakGuard = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_WeakPaytable");
			int[] mediumGuard = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_MediumPaytable");
			int[] strongGuard = IG_MiniGameClient.GetData<int[]>("GulliversReels_Fight_StrongPaytable");
			// Row order weak, medium, strong matches the rows MFCore reads as guards 0, 1 and 2.
			_currentMFNetworkGameState.GulliversReels_Fight_Multipliers = new int[][] { weakGuard, mediumGuard, strongGuard };

			_currentMFNetworkGameState.GulliversReels_Fight_WheelStructure = IG_MiniGameClient.GetData<byte[][]>("GulliversReels_Fight_WheelStructure");
			_currentMFNetworkGameState.MinigameState_AmountWon = 0;
		}

		protected virtual byte GetRandomSpinResult(int maxValue)
		{
			// A random index is used unless a force value is set and debug mode is on.
			if (__forceValue == 0 || !IG_MainGame.DebugMode)
			{
				return (byte)IG_Random.RandomInt(maxValue);
			}

			// For example, a force value of 3 with 8 entries gives index 2; a force value of 9
			// gives 8, which is not below 8, so index 0 is used.
			return ((byte)(__forceValue - 1) < (byte)maxValue) ? (byte)(__forceValue - 1) : (byte)0;
		}

		public virtual void DEBUG_ForceSpinResult(byte value)
		{
			// Outside debug mode any request clears the forced value.
			if (IG_MainGame.DebugMode)
			{
				__forceValue = value;
			}
			else
			{
				__forceValue = 0;
			}
		}
	}
}
