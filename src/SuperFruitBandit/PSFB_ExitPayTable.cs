/*
 * Closes the paytable and hands control back to the main game. ExitPayTable does the immediate
 * work: it stops the paytable's pending button-enable coroutine, deactivates the buttons,
 * optionally restores the camera and main screen, hides any visible highlights and fires the
 * animator's "Exit" trigger. Two coroutines then wait _paytableCloseDuration, matching the close
 * animation. One re-shows each hidden highlight. The other hides the paytable screen, swaps the
 * PAYTABLE state for MAIN_GAME and resumes autospin if it was paused.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_ExitPayTable : IGB_ExitPayTable {
        [SerializeField] private Animator _paytableAnimator;
        [SerializeField] private float _paytableCloseDuration = 0.75f;
        [SerializeField] private GameObject[] _highlights;
        [SerializeField] private IGB_Button[] _buttons;
        [SerializeField] private PSFB_Paytable _payTable;

        protected override void ExitPayTable() {
            _payTable.PageClosed();
            for (int i = 0; i < _buttons.Length; i++) {
                _buttons[i].DeactivateButton();
            }
            if (_moveCameraToMainScreen) {
                Camera.main.transform.position = _mainScreenCameraPosition;
            } if (_turnOnMainScreen) {
                _mainScreen.SetActive(true);
            } if(_highlights != null) {
                for (int i = 0; i < _highlights.Length; i++) {
                    // Only highlights that are currently visible are hidden and queued to come
                    // back, so ones that were already off stay off after the close.
                    if (_highlights[i].activeInHierarchy) {
                        _highlights[i].SetActive(false);
                        IG_MainGame.RemoteStartCoroutine(ReenableHighlightedButton(_highlights[i]));
                    }
                }
            }
            _paytableAnimator.SetTrigger("Exit");
            IG_MainGame.RemoteStartCoroutine(ClosePaytable());
        }
        private IEnumerator ReenableHighlightedButton(GameObject highlightButton) {
            yield return new WaitForSeconds(_paytableCloseDuration);
            highlightButton.SetActive(true);
        }
        private IEnumerator ClosePaytable() {
            yield return new WaitForSeconds(_paytableCloseDuration);
            _payTableScreen.SetActive(false);
            IG_MainGame.DeactivateState(GameState.PAYTABLE);
            IG_MainGame.ActivateState(GameState.MAIN_GAME);

            // Autospin resumes only when it is both active and paused, so an autospin that was
            // never running is not started here.
            if(IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
                IG_AutospinManager.ResumeAutospin(); 
        }
    }
}
