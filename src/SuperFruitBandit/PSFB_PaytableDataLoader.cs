/*
 * Fills paytable text for minigame 1 and for an extra set of free-spin labels. For symbol counts 5
 * down to 2, it fetches the reward array, doubles its last entry and stores the result by count.
 * Index 0 holds the 2-symbol value and index 3 the 5-symbol value, and the largest value is
 * tracked as it goes. These values replace %4 to %1 in the minigame text, and the largest replaces
 * %1 in the mystery text.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_PaytableDataLoader : IGB_PaytableDataLoader {
        private const int HIGHEST_NO_SYMBOLS = 5;
        private const int MIN_SYMBOLS_FOR_MINIGAME_WIN = 2;
        private const int TOTAL_NO_WIN_SYMBOLS = 4;

        [SerializeField] public TextMesh _paytableMG1HighestMystery;
        [SerializeField] protected TextMesh[] _additionalFreeSpinsRewardsText;

        protected override void LoadMinigame1Data(MinigameField[] _minigameFields) {
            if (_minigameFields != null && _minigameFields.Length > 0) {
                if (_minigameFields[0]._paytableMinigameWins != null) {
                    int[] winSymbolNumber = new int[TOTAL_NO_WIN_SYMBOLS];
                    int highest = 0;
                    for (int i = HIGHEST_NO_SYMBOLS; i >= MIN_SYMBOLS_FOR_MINIGAME_WIN; i--) {
                        int[] rewards = IGB_PaytableMinigamePageLoad.GetArrayForSymbols(_minigameFields[0]._minigameFieldName, i);
                        // Only the last reward for each symbol count is used, multiplied by
                        // MIN_SYMBOLS_FOR_MINIGAME_WIN (2). For example, a last entry of 10 for 3
                        // symbols gives 20, stored at index 1.
                        int val = (MIN_SYMBOLS_FOR_MINIGAME_WIN * rewards[rewards.Length - 1]);
                        if(val > highest) {
                            highest = val;                            
                        }
                        winSymbolNumber[i - MIN_SYMBOLS_FOR_MINIGAME_WIN] = val;
                    }
                    // The index-0 value (2 symbols) goes into %4 and the index-3 value (5 symbols)
                    // into %1. The text is overwritten, so a second load finds no placeholders
                    // left.
                    _minigameFields[0]._paytableMinigameWins.text = _minigameFields[0]._paytableMinigameWins.text 
                        .Replace("%4", winSymbolNumber[0].ToString())
                        .Replace("%3", winSymbolNumber[1].ToString())
                        .Replace("%2", winSymbolNumber[2].ToString())
                        .Replace("%1", winSymbolNumber[3].ToString());

                    if(_paytableMG1HighestMystery != null) {                        
                        _paytableMG1HighestMystery.text = _paytableMG1HighestMystery.text.Replace("%1", highest.ToString());
                    }
                }
            }
        }

        protected override void LoadFreeSpinData() {
            // The base loader fills the standard free-spin labels first; this override then fills
            // the additional labels from the same template.
            base.LoadFreeSpinData();

            int[] freeSpinAwards = IG_Paytable.GetFreeSpinAmountTable();
            if (freeSpinAwards != null && _freeSpinsRewardsText != null) {
                for (int i = 0; i < _freeSpinsRewardsText.Length; i++) {
                    if (_additionalFreeSpinsRewardsText[i] != null) {
                        // Label i shows the award for i + 2 symbols; for example, label 0 reads
                        // freeSpinAwards[2].
                        _additionalFreeSpinsRewardsText[i].text = _freeSpinsRewardsTextFormat.Replace("%1", freeSpinAwards[i + MIN_SYMBOLS_FOR_MINIGAME_WIN].ToString());
                    }
                }
            }
        }
    }
}
