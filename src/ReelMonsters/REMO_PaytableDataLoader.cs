/*
 * Fills the two mini game sections of the paytable text. For the first field of each mini game, it
 * clears the wins text, then for symbol counts 5 down to 2 appends a line format and substitutes
 * the count for %1 and the prize for %3. Mini game 1's prize is twice the last entry of the symbol
 * array, and its 5-symbol prize also fills a separate mystery prize text. Mini game 2's prize is
 * the sum of the array's positive entries.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_PaytableDataLoader : IGB_PaytableDataLoader
	{
		#region Inspector Variables
		[SerializeField] public TextMesh _minigame1MysteryPrize = null;
		[SerializeField] public string _minigame1MysteryPrizeTextFormat;
		[SerializeField] public string _minigame2PrizeTextFormat;
		#endregion

		#region Protected Methods
		protected override void LoadMinigame1Data(MinigameField[] _minigameFields)
		{
			if (_minigameFields != null &&
				_minigameFields.Length > 0 &&
				_minigameFields[0]._paytableMinigameWins != null)
			{

				_minigameFields[0]._paytableMinigameWins.text = string.Empty;

				int[] prizes;
				int prize = 0;
				int mysteryPrize = 0;

				for (int i = 5; i >= 2; i--)		// Loop through all real sizes
				{
					prize = 0;
					// The prize array is looked up by the field's name and symbol count. A null
					// result logs an error and adds no line for that count; if the 5-symbol lookup
					// fails, the mystery prize shows 0.
					prizes = IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameFieldName, i);
					if (prizes != null)
					{
						// Example: an array ending in 50 gives a prize of 100. At count 5 that
						// value is also kept as the mystery prize.
						prize = prizes[prizes.Length-1] * 2;
						if (i == 5)
						{
							mysteryPrize = prize;
						}
						_minigameFields[0]._paytableMinigameWins.text += _minigameWinsTextFormat;	// Add a new line
						// Replace runs over the whole accumulated text, but earlier lines already
						// had their placeholders substituted, so only the newly appended line
						// changes.
						_minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text.Replace("%1", i.ToString()).Replace("%3", prize.ToString());

					}
					else
					{
						Debug.LogError("Something went wrong with LoadMinigame1Data() method");
					}
				}

				// We also need to show the mystery prize
				_minigame1MysteryPrize.text = _minigame1MysteryPrizeTextFormat.Replace("%1", mysteryPrize.ToString());

			}
		}
		protected override void LoadMinigame2Data(MinigameField[] _minigameFields)
		{
			if (_minigameFields != null &&
				_minigameFields.Length > 0 &&
				_minigameFields[0]._paytableMinigameWins != null)
			{

				_minigameFields[0]._paytableMinigameWins.text = string.Empty;

				int[] prizes;
				int prize = 0;

				for (int i = 5; i >= 2; i--)		// Loop through all real sizes
				{
					prize = 0;
					prizes = IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameFieldName, i);
					if (prizes != null)
					{
						// Example: {0, 10, -1, 20} sums to 30, because zero and negative entries
						// are skipped.
						for (int j = 0; j < prizes.Length; j++)
						{
							if (prizes[j] > 0)
							{
								prize += prizes[j];
							}
						}
						// Unlike mini game 1, this section appends a newline explicitly after the
						// format.
						_minigameFields[0]._paytableMinigameWins.text += _minigame2PrizeTextFormat + "\n";	// Add a new line
						_minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text.Replace("%1", i.ToString()).Replace("%3", prize.ToString());
					}
					else
					{
						Debug.LogError("Something went wrong with LoadMinigame1Data() method");
					}
				}
			}
		}
		#endregion
	}
}
