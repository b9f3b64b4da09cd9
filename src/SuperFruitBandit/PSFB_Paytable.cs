/*
 * Coordinates the paytable pages. Each page change closes the previously shown page, shows the
 * current one and briefly locks navigation. On enable, all page buttons and the exit button are
 * deactivated and the theme switches to GAMBLE. After _pageLoadDuration, EnablePageButtons hides
 * the main screen, reactivates the buttons and highlights the current page. Later page changes
 * repeat the lock for _pageSwapDuration; the initial change in Start skips it. Disabling restores
 * the MAIN_GAME theme.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_Paytable : IGB_Paytable {
        /// <summary>
        /// Starts at 0, so the first ChangePageUpdate closes and then shows page 0. ShowPage
        /// cancels the close that ClosePage just scheduled, so the page stays visible.
        /// </summary>
        private int _previousPage = 0;

        [SerializeField] private IGB_Button _exitButton;
        [SerializeField] private PSFB_ThemeManager _themeManager;
        [SerializeField] private GameObject _mainScreen;

        private Coroutine _coroutine;

        private float _pageSwapDuration = 0.2f;
        private float _pageLoadDuration = 0.8f;

        protected override void Start() {
            if(_paytablePageLoader != null) {
                _paytablePageLoader.LoadData();
            }
            _currentPage = 0;
            ChangePageUpdate(true);
        }

        private void OnEnable() {
            _exitButton.DeactivateButton();
            for (int i = 0; i < _pages.Length; i++) {
                // Every entry in _pages must be a PSFB_Page, because the cast is unchecked and any
                // other page type throws InvalidCastException here.
                PSFB_Page page = (PSFB_Page)_pages[i];
                page.GetButton().DeactivateButton();
                _exitButton.DeactivateButton();
            }
            _themeManager.ChangeTheme(GameState.GAMBLE);
            if (_coroutine != null) {
                IG_MainGame.RemoteStopCoroutine(_coroutine);
            }
            // Only this coroutine's handle is stored, so PageClosed can stop the opening lock but
            // not the shorter lock that page changes start.
            _coroutine = IG_MainGame.RemoteStartCoroutine(EnablePageButtons(_pageLoadDuration));
        }

        private void OnDisable() {
            _themeManager.ChangeTheme(GameState.MAIN_GAME);
        }

        protected override void ChangePageUpdate() {
            ChangePageUpdate(false);
        }

        protected void ChangePageUpdate(bool skipButtonDisable) {
            if (_pages != null) {
                _pages[_previousPage].ClosePage();
                _pages[_currentPage].ShowPage();
                _previousPage = _currentPage;
                // Start passes true, so the first page shows without relocking buttons that
                // OnEnable has already locked.
                if (!skipButtonDisable) {
                    for (int i = 0; i < _pages.Length; i++) {
                        PSFB_Page _page = (PSFB_Page)_pages[i];
                        _page.GetButton().DeactivateButton();
                    }
                    _exitButton.DeactivateButton();
                    IG_MainGame.RemoteStartCoroutine(EnablePageButtons(_pageSwapDuration));
                }
            }
        }

        private IEnumerator EnablePageButtons(float delay) {
            yield return new WaitForSeconds(delay);
            _mainScreen.SetActive(false);
            for (int i = 0; i < _pages.Length; i++) {
                PSFB_Page page = (PSFB_Page)_pages[i];
                page.GetButton().ActivateButton();
                // Only the page whose index equals _currentPage keeps its highlight, so a page
                // clicked during the lock ends up as the only highlighted page.
                page.Highlight(i.Equals(_currentPage));
                _exitButton.ActivateButton();
            }
        }

        public void PageClosed() {
            if(_coroutine != null) {
                IG_MainGame.RemoteStopCoroutine(_coroutine);
            }
            
        }
    }
}
