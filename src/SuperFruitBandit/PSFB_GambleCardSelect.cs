/*
 * Card-select gamble button. On an allowed release it runs the full gamble-button selection, then
 * passes its card positions to the gamble screen. Its sprite changes also drive the Pressed flag
 * of a separate card Animator, which ForcePressed and SetPressed drive directly for the idle flash
 * and the lucky picker.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleCardSelect : PSFB_GambleButton
    {
        /// <summary>
        /// Positions passed to SetSingleCards. The lucky-picker subclass fills four of them with
        /// 1-based numbers before each release.
        /// </summary>
        [SerializeField]
        protected int[] _cardPositions;

        [SerializeField]
        private Animator _cardAnimator;

        protected override void MouseReleased()
        {
            if (PSFB_Gamble.CanPressButtons())
            {
                base.MouseReleased();
                // Called after the base release, so the gamble type and multiplier are already set
                // when the card positions arrive.
                PSFB_Gamble.SetSingleCards(_cardPositions);
            }
        }

        public override void SpriteChangeActive()
        {
            base.SpriteChangeActive();
            // Like the linked-card mirroring in the base class, the card Animator only follows the
            // button while presses are allowed.
            if (PSFB_Gamble.CanPressButtons() && _cardAnimator != null)
                _cardAnimator.SetBool("Pressed", false);
        }

        public override void SpriteChangePressed()
        {
            base.SpriteChangePressed();
            if (PSFB_Gamble.CanPressButtons() && _cardAnimator != null)
                _cardAnimator.SetBool("Pressed", true);
        }

        public void ForcePressed()
        {
            if (_cardAnimator != null)
                _cardAnimator.SetTrigger("Force Pressed");
        }

        public void SetPressed(bool enabled)
        {
            if (_cardAnimator != null)
                _cardAnimator.SetBool("Pressed", enabled);
        }
    }
}
