/*
 * One paytable page with a highlight, a navigation button and a set of subpages. ShowPage cancels
 * any pending close, highlights the page and shows its first subpage. Once switching is allowed,
 * it also lifts the renderers to sorting order 1 and plays the swap animation. ClosePage drops the
 * highlight and sorting order at once but hides the subpages only after _pageSwapDuration, and
 * only if the page was not shown again meanwhile. This keeps the outgoing page visible beneath the
 * incoming one during the swap. For 0.1 s after each enable, _allowPageSwitching stays false, so
 * an early ShowPage skips the animation and layering.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_Page : IGB_Page {
        [SerializeField] private IGB_PaytableButton _button;

        [SerializeField] private Animator _pageSwapAnimation;
        [SerializeField] private string _pageSwapAnimationTrigger;
        [SerializeField] private float _pageSwapDuration = 0.2f;

        /// <summary>
        /// Handle to the pending DelayedClosePage. ShowPage stops it and the coroutine clears it
        /// when it finishes, so a re-shown page never loses its subpages.
        /// </summary>
        private Coroutine _coroutine;
        private bool _allowPageSwitching;

        private bool _isActive;

        private void Awake() {
            if(_titleBox != null) {
                _titleBox.text = _titles;
            }
            _currentPage = 0;
            _isActive = false;
            if (_pages != null) {                
                _pages[_currentPage].SetActive(true);
            }
            // With zero delay the close runs on a later frame. Because _isActive is false, every
            // subpage ends up hidden unless ShowPage runs first and cancels it.
            _coroutine = IG_MainGame.RemoteStartCoroutine(DelayedClosePage(0f));
        }

        private void OnEnable() {
            _allowPageSwitching = false;
            IG_MainGame.RemoteStartCoroutine(EnablePageSwitching());
        }

        private IEnumerator EnablePageSwitching () {
            yield return new WaitForSeconds(0.1f);
            _allowPageSwitching = true;
        }

        public override void ShowPage() {
            if (_coroutine != null) {
                IG_MainGame.RemoteStopCoroutine(_coroutine);
            }
            if (_titleBox != null) {
                _titleBox.text = _titles;
            }
            Highlight(true);
            if (_allowPageSwitching) {
                Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; i++) {
                    renderers[i].sortingOrder = 1;
                }
            }

            // Showing a page always restarts at its first subpage, whichever subpage was open when
            // it was last closed.
            _currentPage = 0;
            _isActive = true;
            if (_pages != null) {                
                _pages[_currentPage].SetActive(true);
                if(_pageSwapAnimation != null && _allowPageSwitching) {
                    _pageSwapAnimation.SetTrigger(_pageSwapAnimationTrigger);
                }
            }
        }
        public override void ClosePage() {
            Highlight(false);
            _isActive = false;
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].sortingOrder = 0;
            }
            _coroutine = IG_MainGame.RemoteStartCoroutine(DelayedClosePage(_pageSwapDuration));
        }

        public void Highlight(bool enable) {
            if(_highlight != null) {
                _highlight.SetActive(enable);
            }
        }

        private IEnumerator DelayedClosePage(float delay) {
            yield return new WaitForSeconds(delay);
            // The _isActive check covers the case where ShowPage ran during the delay but the
            // close had already been scheduled, so a re-shown page is never emptied.
            if (_pages != null && !_isActive) {
                for (int i = 0; i < _pages.Length; i++) {                    
                    _pages[i].SetActive(false);
                }
            }
            _coroutine = null;
        }

        public IGB_PaytableButton GetButton() {
            return _button;
        }
    }
}
