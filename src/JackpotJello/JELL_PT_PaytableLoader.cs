using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello {
	/// <summary>
	/// Unity callbacks of this component also run in the editor.
	/// </summary>
	[ExecuteInEditMode]
	public class JELL_PT_PaytableLoader : IGB_PaytableDataLoader {

		#region Fields

		#region Serialized Fields

		[SerializeField]
		protected List<TextMesh> _baseMultis;

		#endregion

		#endregion



		#region Protected Methods

		// Loading win data from the IGB_PaytableDataLoader class to the paytable
		protected override void LoadWinsData() {
			// Each symbol lists payouts for 5, 4, 3 and 2 of a kind, top down. Zero payouts are
			// left out, and symbol 11 never shows the 5 line.
			if (_paytableSymbolWins != null) {
				for (int i = 0; i < _paytableSymbolWins.Length; i++) {
					if (_paytableSymbolWins[i]._symbolText != null) {
						// Reset text
						string _winsText = string.Empty;
						// go thorugh each paylines
						for (int j = 4; j >= 1; j--) {
							int _winVal = GetPaylineValue(i, j + 1, false);
							// Show no win on the top line for second jello logic
							if (i != 11 || j < 4) {
								if (_winVal > 0) {
									// Add new formatting to the next line if not last line
									// Replace the %1 with the payline value (+1 so the first payline is 2 and last is 5)
									// Replace the %2 with the paylines winnings value
									_winsText += (j < 4 ? "\n" : string.Empty) + _symbolWinsTextFormat.Replace("%1", (j + 1).ToString()).Replace("%2", "x" + _winVal.ToString());
								}
							}
						}
						// Apply the text to the paytable
						_paytableSymbolWins[i]._symbolText.text = _winsText;
					}
				}
			}
		}

		// Loading data for the minigame
		protected override void LoadMinigameData(int minigameNumber, MinigameField[] _minigameFields) {
			IGB_PaytableMinigamePageLoad.instance.LoadData();

			// Cleared first so no earlier text survives if this method throws before the new text
			// is set.
			_minigamePaytables[0]._minigameFieldsList[0]._paytableMinigameWins.text = string.Empty;

			// Getting the json data regarding multipliers form the base logic file
			int[][] multipliers = IGB_PaytableMinigamePageLoad.Get2DIntArray("JackpotJello_JelloWheel_Multipliers");

			// Finding the maximum number of multipliers for each jello
			int[] multiplierMaximums = new int[multipliers.Length];
			for (int i = 0; i < multipliers.Length; ++i) {
				for (int j = 0; j < multipliers[i].Length; ++j) {
					if (multiplierMaximums[i] < multipliers[i][j]) {
						multiplierMaximums[i] = multipliers[i][j];
					}
				}
			}

			// Calculating and formattings the win lines by multiplying the stakes with the multipliers found above
			string wins = string.Empty;
			int[] stakes = IGB_PaytableMinigamePageLoad.GetIntArray("JackpotJello_JelloWheel_Stakes");
			// Runs from the last stake down to index 1, so stake 0 is never listed. The label is i
			// + 1. _baseMultis needs stakes.Length - 1 entries, and multipliers needs at least
			// stakes.Length rows.
			for (int i = stakes.Length - 1; i >= 1; --i) {
				wins += string.Format(" x{0} pays up to x{1} \n", i + 1, stakes[i] * multiplierMaximums[i]);

				// Base Multi Info
				if (_baseMultis[i - 1] != null) {
					_baseMultis[i - 1].text = string.Format("X{0}", stakes[i]);
				}
			}
			_minigamePaytables[0]._minigameFieldsList[0]._paytableMinigameWins.text = wins;


			// Getting the max multiplier for all jellos
			wins = string.Empty;
			// Starts at 0, so rows holding only values of 0 or below give "x0".
			int masterMaximum = 0;
			for (int i = 0; i < multipliers.Length; ++i) {
				for (int j = 0; j < multipliers[i].Length; ++j) {
					if (masterMaximum < multipliers[i][j]) {
						masterMaximum = multipliers[i][j];
					}
				}
			}
			_minigamePaytables[0]._minigameFieldsList[1]._paytableMinigameWins.text = 
																string.Format("Win up to x{0} your stake", masterMaximum);
		}

		// No other minigames, leave unchanged
		protected override void LoadMinigame1Data(MinigameField[] _minigameFields) { }

		#endregion

	}
}
