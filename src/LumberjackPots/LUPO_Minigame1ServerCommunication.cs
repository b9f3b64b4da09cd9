/*
 * Holds the minigame's paytable and pick-result values and moves them between the controller and
 * IG_MiniGameClient, using the serialized strings as the client's data field keys. UpdateAllFields
 * loads everything on resume, UpdateFields rereads only the result after a response, and
 * RequestSpin writes the chosen tree and asks for a spin. In demo mode the controller fills these
 * properties first and RequestSpin copies them into the client data so the response returns them.
 */
using System;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
	public class LUPO_Minigame1ServerCommunication : MonoBehaviour
	{
		public int[] AllMultipliers { get; private set; }

		public int FreeSpins { get; private set; }

		public int[] Multipliers { get; set; }

		public int CurrentMultiplierPick { get; set; }

		public sbyte CurrentFreeSpinsPick { get; set; }

		public int AmountWon { get; set; }

		public byte PickLocationIndex { get; set; }

		[SerializeField] private string _allMultipliersField = String.Empty;
		[SerializeField] public string _freeSpinsField = String.Empty;
		[SerializeField] private string _multipliersField = String.Empty;
		[SerializeField] private string _currentMultiplierPickField = String.Empty;
		[SerializeField] private string _currentFreeSpinsPickField = String.Empty;
		[SerializeField] private string _amountWonField = String.Empty;
		[SerializeField] private string _pickLocationIndexField = String.Empty;

		private void Awake()
		{
			CurrentMultiplierPick = 0;
			CurrentFreeSpinsPick = 0;
			AmountWon = 0;
			PickLocationIndex = 0;
		}

		public void UpdateAllFields()
		{
			//Get the number of bonus symbols won to pick the right paytables
			int NumberOfBonusSymbols = IGB_GameStageHandler.GetNumberOfBonusSymbolsWon();

			// Demo mode reads both tables from the client and stores the free-spins table in
			// LUPO_GameStageHandler; otherwise the table already held there is used.
			if (IG_MainGame.DemoMode)
			{
				//Get possible multipliers available for the number of bonus symbols
				AllMultipliers = IG_MiniGameClient.GetData<int[][]>(_allMultipliersField)[NumberOfBonusSymbols - 1];
				LUPO_GameStageHandler.LumberjackPots_Picker_FreeSpinsPaytable = IG_MiniGameClient.GetData<int[]>(_freeSpinsField);
			}
			
			// Tables are indexed by bonus symbols minus one, e.g. three bonus symbols select entry
			// 2.
			FreeSpins = LUPO_GameStageHandler.LumberjackPots_Picker_FreeSpinsPaytable[NumberOfBonusSymbols - 1];

			Multipliers = IG_MiniGameClient.GetData<int[]>(_multipliersField);
			CurrentMultiplierPick = IG_MiniGameClient.GetData<int>(_currentMultiplierPickField);
			CurrentFreeSpinsPick = IG_MiniGameClient.GetData<sbyte>(_currentFreeSpinsPickField);
			AmountWon = IG_MiniGameClient.GetData<int>(_amountWonField);
		}

		public void UpdateFields()
		{
			CurrentMultiplierPick = IG_MiniGameClient.GetData<int>(_currentMultiplierPickField);
			CurrentFreeSpinsPick = IG_MiniGameClient.GetData<sbyte>(_currentFreeSpinsPickField);
			AmountWon = IG_MiniGameClient.GetData<int>(_amountWonField);
		}

		public void RequestSpin(byte TreeID)
		{
			if (IG_MainGame.DemoMode)
			{
				// Writing the dummy result before the request means the demo response carries back
				// what the controller fabricated.
				SetDummyRequest();
			}
			IG_MiniGameClient.SetData(_pickLocationIndexField, TreeID);
			IG_MiniGameClient.RequestSpin();
		}

		private void SetDummyRequest()
		{
			IG_MiniGameClient.SetData(_multipliersField, Multipliers);
			IG_MiniGameClient.SetData(_currentMultiplierPickField, CurrentMultiplierPick);
			IG_MiniGameClient.SetData(_currentFreeSpinsPickField, CurrentFreeSpinsPick);
			IG_MiniGameClient.SetData(_amountWonField, AmountWon);
		}
	}
}
