/*
 * Shows the potential win on a TextMesh with a pulse animation, through a static singleton. The
 * amount is the stake times the current multiplier, rounded up. It updates on every multiplier
 * selection, and gamble buttons also push preview amounts through UpdateText.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleSpinToWin : MonoBehaviour
    {
        private static PSFB_GambleSpinToWin _instance;

        private TextMesh _text;
        private Animator _animator;

        private void Awake()
        {
            _instance = this;
            _animator = GetComponent<Animator>();
            _text = GetComponent<TextMesh>();
            // Blank until the first amount is set.
            _text.text = string.Empty;
            IG_GambleManager.GambleMutiplierSelected -= HandleGambleMultiplierSelected;
            IG_GambleManager.GambleMutiplierSelected += HandleGambleMultiplierSelected;
        }

        private void HandleGambleMultiplierSelected(object sender, IG_Event_GambleMultiplierSelectedEventArgs e)
        {

            // Reads the multiplier from GambleSettings at the current position. Example: stake 5 ×
            // 1.5 = 7.5, rounded up to 8.
            int amount = (int)System.Math.Ceiling((IG_GambleManager.Stake * IG_GambleManager.GambleSettings[(int)IG_GambleManager.CurrentGambleMultiplierPosition]));
            UpdateText(amount);
        }

        public static void UpdateText(int amount)
        {
            _instance._animator.SetTrigger("Pulse");
            // The amount goes through FormatCurrency before display, and every update fires the
            // Pulse trigger.
            _instance._text.text = IG_CreditManager.FormatCurrency(amount, false);
        }

        private void OnDestroy()
        {
            IG_GambleManager.GambleMutiplierSelected -= HandleGambleMultiplierSelected;
        }
    }
}
