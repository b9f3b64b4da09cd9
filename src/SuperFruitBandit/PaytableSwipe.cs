/*
 * Turns a mouse drag on the paytable into page navigation with a sound. A release counts as a
 * swipe only when the pointer has moved more than a ninth of the screen width from _startPos. The
 * direction along the configured axis then picks the next or previous page.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PaytableSwipe : IGB_PaytableSwipe {
        [SerializeField] private AudioClip _swipeSFX;

        protected int _widthByScreenSection;

        protected virtual void Awake() {
            // Integer division, taken once at Awake; for a 1920-pixel-wide screen the threshold is
            // 213 pixels. The threshold applies to the full 2D distance, even for vertical
            // swiping.
            _widthByScreenSection = Screen.width / 9;
        }

        protected override void OnMouseUp() {
            if (_isActive && Vector2.Distance(_startPos, Input.mousePosition) > _widthByScreenSection) {
                if (_verticalSwiping) {
                    // Screen y grows upward, so a drag that ends lower than it started counts as
                    // forward.
                    Swipe(_startPos.y > Input.mousePosition.y);
                }
                else {
                    Swipe(_startPos.x > Input.mousePosition.x);
                }
            }
        }

        protected void Swipe(bool forward = true) {
            IGB_SoundManager.PlaySFX(_swipeSFX);
            if (forward) {
                IGB_Paytable.NextPage();
            }
            else {
                IGB_Paytable.LastPage();
            }
        }
    }
}
