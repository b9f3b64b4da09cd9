/*
 * Fills the first minigame field's paytable text with one line per symbol count, from 5 down to 2.
 * For the first minigame, each line shows the largest value in that count's 2D table; for the
 * second, it shows the sum of the three largest values in that count's array. Each line appends
 * _minigameWinsTextFormat and fills its %1 (symbol count) and %3 (win) placeholders.
 */
using LordeLix.IGCommon_2_48;
using System.Linq;
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KK_PaytableDataLoader : IGB_PaytableDataLoader
    {
        private const int FLY_KATCHER_WHEEL_AMOUNT = 5;

        protected override void LoadMinigame1Data(MinigameField[] _minigameFields)
        {
            int[][] tempData;
            int tempWin = 0;

            if (_minigameFields != null && _minigameFields.Length > 0
                && _minigameFields[0]._paytableMinigameWins != null)
            {
                // The text is cleared first so that repeated loads do not stack lines.
                _minigameFields[0]._paytableMinigameWins.text = string.Empty;

                for (int symbols = 5; symbols >= 2; symbols--)
                {
                    tempWin = 0;

                    tempData = IGB_PaytableMinigamePageLoad.Get2DArrayForSymbols(_minigameFields[0]._minigameFieldName, symbols);

                    if(tempData != null)
                    {
                        for (int x = 0; x < tempData.Length; x++)
                        {
                            // Only columns 0 to 5 of each row are read, so every row needs at
                            // least six entries.
                            for (int y = 0; y <= 5; y++)
                            {
                                if (tempData[x][y] > tempWin)
                                {
                                    tempWin = tempData[x][y];
                                }
                            }
                        }

                        _minigameFields[0]._paytableMinigameWins.text += _minigameWinsTextFormat;
                        // Replace runs on the whole text, but earlier lines have already lost
                        // their placeholders, so only the new line's %1 and %3 change. For
                        // example, count 5 with a maximum of 200 adds a line showing 5 and 200.
                        _minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text.Replace("%1", symbols.ToString()).Replace("%3", tempWin.ToString());
                    }
                    else
                    {
                        // A missing table logs an error and skips that count.
                        Debug.LogError("Something went wrong with LoadMinigame1Data() method");
                    }
                }
            }
        }

        protected override void LoadMinigame2Data(MinigameField[] _minigameFields)
        {
            int[] tempData;
            int tempWin = 0;

            if (_minigameFields != null && _minigameFields.Length > 0
                && _minigameFields[0]._paytableMinigameWins != null)
            {
                _minigameFields[0]._paytableMinigameWins.text = string.Empty;

                for (int symbols = 5; symbols >= 2; symbols--)
                {
                    tempWin = 0;

                    tempData = IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameFieldName, symbols);
                    int firstValue = 0;
                    int secondValue = 0;
                    int thirdValue = 0;

                    var myList = tempData.ToList();
                    // Sorting in descending order puts the three largest values first; for
                    // example, 10, 50, 20, 40 gives 50 + 40 + 20 = 110. At least three values are
                    // needed.
                    myList = tempData.OrderByDescending(x => x).ToList();

                    firstValue = myList[0];
                    secondValue = myList[1];
                    thirdValue = myList[2];
                    tempWin = firstValue + secondValue + thirdValue;

                    _minigameFields[0]._paytableMinigameWins.text += _minigameWinsTextFormat;
                    _minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text.Replace("%1", symbols.ToString()).Replace("%3", tempWin.ToString());
                }
            }
            else
            {
                // Unlike the first loader, this one logs when the guard fails.
                Debug.LogError("Something went wrong with LoadMinigame1Data() method");
            }
        }
    }
}
