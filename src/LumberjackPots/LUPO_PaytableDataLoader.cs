/*
 * Builds minigame paytable text by appending one row per symbol count from 5 down to 2, with %1
 * set to the count and %3 set to a value read through IGB_PaytableMinigamePageLoad.
 */
using System;

using UnityEngine;

namespace LordeLix.LumberjackPots {
	public class LUPO_PaytableDataLoader : IGCommon_2_48.IGB_PaytableDataLoader {
		/// <summary>
		/// Needs at least two fields: entry 0 gives the pay data and the text target, and entry 1
		/// gives the free spin counts.
		/// </summary>
		protected override void LoadMinigame1Data (IGCommon_2_48.MinigameField[] _minigameFields) {
			_minigameFields [0]._paytableMinigameWins.text = string.Empty;
			int freeSpins;

			// Overwrites the shared format field, so every row here, and any later use of the
			// field in this object, has no line breaks.
			_minigameWinsTextFormat = _minigameWinsTextFormat.Replace ("\n", string.Empty);

			for (int i = 5; i >= 2; i--) {
				int[] paytableMinigamePayArray = IGCommon_2_48.IGB_PaytableMinigamePageLoad.GetMinMaxForArray (IGCommon_2_48.IGB_PaytableMinigamePageLoad.GetArrayForSymbols (_minigameFields [0]._minigameFieldName, i));
				freeSpins = IGCommon_2_48.IGB_PaytableMinigamePageLoad.GetValueForSymbols (_minigameFields [1]._minigameFieldName, i);

				_minigameFields [0]._paytableMinigameWins.text += _minigameWinsTextFormat;
				// Earlier rows already had their placeholders replaced, so only the newly appended
				// row changes; %3 takes element 1 of the GetMinMaxForArray result.
				_minigameFields [0]._paytableMinigameWins.text = _minigameFields [0]._paytableMinigameWins.text.Replace ("%1", i.ToString ()).Replace ("%3", paytableMinigamePayArray [1].ToString ());
				_minigameFields [0]._paytableMinigameWins.text += " <color=#8A0909FF>OR</color> " + freeSpins.ToString () + " FREE SPINS\n";
			}
		}

		protected override void LoadMinigame2Data (IGCommon_2_48.MinigameField[] _minigameFields) {
			if ((_minigameFields != null) && (_minigameFields.Length > 0) && (_minigameFields [0]._paytableMinigameWins != null)) {
				_minigameFields [0]._paytableMinigameWins.text = string.Empty;
				for (int i = 5; i >= 2; i--) {
					int sum = 0;

					int[] result = IGCommon_2_48.IGB_PaytableMinigamePageLoad.GetArrayForSymbols (_minigameFields [0]._minigameFieldName, i);

					if (result != null) {
						for (int j = 0; j < result.Length; j++) {
							// Only positive entries are added, so {3, -1, 5} sums to 8.
							if (result [j] > 0) {
								sum += result [j];
							}
						}

						_minigameFields [0]._paytableMinigameWins.text += _minigameWinsTextFormat;
						_minigameFields [0]._paytableMinigameWins.text = _minigameFields [0]._paytableMinigameWins.text.Replace ("%1", i.ToString ()).Replace ("%3", sum.ToString ());

						_minigameFields [0]._paytableMinigameWins.text += "\n";
					}

					else {
						// A null result skips the row for that count, and the loop goes on with
						// the next count.
						Debug.LogError ("Something went wrong with LoadMinigame2Data() method");
					}
				}
			}
		}
	}
}
