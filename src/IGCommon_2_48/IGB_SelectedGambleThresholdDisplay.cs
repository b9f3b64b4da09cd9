/*
 * Shows the selected gamble threshold as text on a TextMesh or TextMeshPro on the same object. It
 * records each threshold raised through IGB_Gamble.GambleThresholdSelected, but while free spins
 * remain it shows None and does not record the selection. When a free-spin change reports zero or
 * fewer spins, it restores the recorded value. Ordinary thresholds are shown as money: the
 * threshold is multiplied by the current bet and checked against the gamble limit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LordeLix.IGCommon_2_48
{
    public class IGB_SelectedGambleThresholdDisplay : MonoBehaviour
    {
        protected TextMeshPro _gambleThresholdTextMeshPro = default;
        protected TextMesh _gambleThresholdTextMesh = default;
        /// <summary>
        /// Last threshold accepted outside free spins; restored when free spins end. It starts at
        /// 0, which displays as All.
        /// </summary>
        protected int SelectedThresholdValue = 0;

        protected virtual void Awake()
        {
            //Remove before Adding so no duplicates.
            IGB_Gamble.GambleThresholdSelected -= HandleGambleThresholdSelected;
            IGB_Gamble.GambleThresholdSelected += HandleGambleThresholdSelected;

            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

            // If both components exist, both are cleared here, but UpdateGambleThresholdDisplay
            // writes only to the TextMeshPro.
            if (GetComponent<TextMesh>() != null)
            {
                _gambleThresholdTextMesh = GetComponent<TextMesh>();
                _gambleThresholdTextMesh.text = string.Empty;
            }
            if (GetComponent<TextMeshPro>() != null)
            {
                _gambleThresholdTextMeshPro = GetComponent<TextMeshPro>();
                _gambleThresholdTextMeshPro.text = string.Empty;
            }
        }

        protected virtual void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            // A positive count blanks the display with the None marker; zero or less brings back
            // the recorded selection.
            if(e.FreeSpins > 0)
            {
                UpdateGambleThresholdDisplay(int.MaxValue);
            }
            else
            {
                UpdateGambleThresholdDisplay(SelectedThresholdValue);
            }
        }

        protected virtual void HandleGambleThresholdSelected(object sender, IG_Event_GambleThresholdSelectedEventArgs e)
        {
            // A selection made during free spins is shown as None and not stored, so it is lost
            // when free spins end.
            if(IG_FreeSpinManager.FreeSpins == 0)
			{
                SelectedThresholdValue = e.SelectedThreshold;
                UpdateGambleThresholdDisplay(e.SelectedThreshold);
            }
            else
			{
                UpdateGambleThresholdDisplay(int.MaxValue);
            }
        }

        protected virtual void UpdateGambleThresholdDisplay(int ThresholdValue)
        {
            // 0 and int.MaxValue are markers, not multipliers: 0 shows All and int.MaxValue shows
            // None. The handlers pass int.MaxValue to blank the display during free spins.
            if (ThresholdValue == 0)
            {
                if (_gambleThresholdTextMeshPro != null)
                {
                    _gambleThresholdTextMeshPro.text = "All";
                }
                else if (_gambleThresholdTextMesh != null)
                {
                    _gambleThresholdTextMesh.text = "All";
                }
            }
            else if (ThresholdValue == int.MaxValue)
            {
                if (_gambleThresholdTextMeshPro != null)
                {
                    _gambleThresholdTextMeshPro.text = "None";
                }
                else if (_gambleThresholdTextMesh != null)
                {
                    _gambleThresholdTextMesh.text = "None";
                }
            }
            else
            {
                // A GambleLimit of 0 or less turns off the limit checks. Example with a bet of 20
                // and a limit of 1000: threshold 50 gives 1000 and shows the limit, 60 gives 1200
                // and shows None, and 25 gives 500 and shows that amount.
                if (_gambleThresholdTextMeshPro != null)
                {
                    //If the bet multiplied by the value equals the limit, display the limit
                    if (IG_GambleManager.GambleLimit > 0 && ThresholdValue * IG_BetManager.CurrentBet == IG_GambleManager.GambleLimit)
                    {
                        _gambleThresholdTextMeshPro.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit);
                    }
                    //If the bet multiplied by the value is more than the limit, set to "None"
                    else if (IG_GambleManager.GambleLimit > 0 && ThresholdValue * IG_BetManager.CurrentBet > IG_GambleManager.GambleLimit)
                    {
                        _gambleThresholdTextMeshPro.text = "None";
                    }
                    //Otherwise multiply the bet with the value to get the correct display value.
                    else
                    {
                        _gambleThresholdTextMeshPro.text = IG_CreditManager.FormatCurrency(ThresholdValue * IG_BetManager.CurrentBet);
                    }
                }
                else if (_gambleThresholdTextMesh != null)
                {
                    //If the bet multiplied by the value equals the limit, display the limit
                    if (IG_GambleManager.GambleLimit > 0 && ThresholdValue * IG_BetManager.CurrentBet == IG_GambleManager.GambleLimit)
                    {
                        _gambleThresholdTextMesh.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit);
                    }
                    //If the bet multiplied by the value is more than the limit, set to "None"
                    else if (IG_GambleManager.GambleLimit > 0 && ThresholdValue * IG_BetManager.CurrentBet > IG_GambleManager.GambleLimit)
                    {
                        _gambleThresholdTextMesh.text = "None";
                    }
                    //Otherwise multiply the bet with the value to get the correct display value.
                    else
                    {
                        _gambleThresholdTextMesh.text = IG_CreditManager.FormatCurrency(ThresholdValue * IG_BetManager.CurrentBet);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from both static events so they stop calling into a destroyed object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            IGB_Gamble.GambleThresholdSelected -= HandleGambleThresholdSelected;
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
        }
    }
}
