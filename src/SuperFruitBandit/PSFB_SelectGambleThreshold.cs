/*
 * Sets each threshold button label to the threshold multiplied by the current bet, formatted as
 * currency, and stores the threshold and its index. When the gamble limit is positive, a product
 * equal to the limit shows the limit itself, and a product above it shows "None". A limit of 0 or
 * less leaves the plain product. Each of the three text fields is optional.
 */
using UnityEngine;


using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_SelectGambleThreshold : IGB_SelectGambleThreshold
    {
        public override void UpdateThreshold(int Threshold, int ThreshholdIndex)
        {
            // For threshold 5 and a bet of 2, the labels show 10 in currency format.
            if (_activeText != null)
                _activeText.text = IG_CreditManager.FormatCurrency((Threshold * IG_BetManager.CurrentBet), true);
            if (_pressedText != null)
                _pressedText.text = IG_CreditManager.FormatCurrency((Threshold * IG_BetManager.CurrentBet), true);
            if (_highlightText != null)
                _highlightText.text = IG_CreditManager.FormatCurrency((Threshold * IG_BetManager.CurrentBet), true);
            // The raw threshold is stored even when the label below is replaced with "None".
            _gambleThreshold = Threshold;
            _gambleThresholdIndex = ThreshholdIndex;

            // With a limit of 10, a bet of 2 and threshold 5, the product equals the limit and the
            // label shows the limit; threshold 6 gives 12, above the limit, so the label shows
            // "None".
            if ((IG_GambleManager.GambleLimit > 0) && (Threshold * IG_BetManager.CurrentBet == IG_GambleManager.GambleLimit))
            {
                if (_activeText != null)
                    _activeText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, true);
                if (_pressedText != null)
                    _pressedText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, true);
                if (_highlightText != null)
                    _highlightText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, true);
            }
            else if ((IG_GambleManager.GambleLimit > 0) && (Threshold * IG_BetManager.CurrentBet > IG_GambleManager.GambleLimit))
            {
                if (_activeText != null)
                    _activeText.text = "None";
                if (_pressedText != null)
                    _pressedText.text = "None";
                if (_highlightText != null)
                    _highlightText.text = "None";
            }
        }
    }
}
