/*
 * Drives the visual switches between the main game, the gamble screen and minigame 1. Entering
 * gamble moves the message box to the gamble sorting layer, shows the gamble screen and hides the
 * main screen after a delay. MiniGameTransition handles both directions of the minigame switch:
 * curtains cover the screen while the camera and curtains jump between stored positions. Returning
 * to the main game either waits for PSFB_Gamble.OnGambleEnded, runs the reverse curtain
 * transition, or completes at once. The two delayed routes finish in ChangeComplete, which reads
 * _changeFrom to decide whether the gamble screen must be hidden.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_GameStageHandler : IGB_GameStageHandler {
        [SerializeField] private GameObject _mainScreenForceButton;
        [SerializeField] private GameObject _miniGameCurtains;
        [SerializeField] protected Vector3 _miniGameTransform;
        [SerializeField] protected Vector3 _curtainOrigin;
        [SerializeField] protected Vector3 _cameraOrigin;
        [SerializeField] protected Vector3 _miniGameCameraTransform;
        [SerializeField] private GameObject _messageBox;
        [SerializeField] private string _messageBoxMainLayer;
        [SerializeField] private string _messageBoxGambleLayer;
        [SerializeField] private PSFB_ThemeManager _themeManager;

        /// <summary>
        /// Set in ExtraAwakeBehaviour so the static MiniGameTransition can reach this object's
        /// fields; if a second handler wakes, it replaces the first, and using the transition
        /// before any Awake dereferences null.
        /// </summary>
        private static PSFB_GameStageHandler _instance;

        private enum Stage {
            Gamble,
            MiniGame
        };

        /// <summary>
        /// Records which stage the return to the main game came from, so ChangeComplete only hides
        /// the gamble screen when the return came from gamble.
        /// </summary>
        private Stage _changeFrom;

        [SerializeField] private PSFB_BaseLapperMinigame _miniGame;

        /// <summary>
        /// Each transition waits this long twice, once before and once after swapping screens, so a
        /// full curtain pass takes about 1.334 s.
        /// </summary>
        private float _miniGameCurtainTime = 0.667f;
        private float _switchingToGambleDuration = 0.75f;

        protected override void ExtraAwakeBehaviour() {
            _instance = this;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // The gamble event is static, so it is unsubscribed here to stop it calling back into
            // a destroyed handler.
            PSFB_Gamble.OnGambleEnded -= ChangeComplete;
        } 
    
        protected override void ChangeToGamble() {
            ChangeMessageBoxLayer(false);
            _themeManager.ChangeTheme(GameState.GAMBLE);
            _gambleScreen.SetActive(true);
            PSFB_Gamble.Resume();
            if( _mainScreenForceButton != null) {
                _mainScreenForceButton.SetActive(false);
            }
            // The main screen stays active for _switchingToGambleDuration, so it is still visible
            // behind the gamble screen while that screen appears.
            IG_MainGame.RemoteStartCoroutine(DisableMainScreen());
        }

        private IEnumerator DisableMainScreen() {
            yield return new WaitForSeconds(_switchingToGambleDuration);
            _mainScreen.SetActive(false);
        }

        protected override void ChangeToMiniGame(int number) {
            _themeManager.ChangeTheme(GameState.MINI_GAME);
            IG_MainGame.RemoteStartCoroutine(MiniGameTransition(true));
        } 

        public static IEnumerator MiniGameTransition(bool toMiniGame) {
            if(!toMiniGame) {
                // On the way back the curtains do not close until the minigame reports CanExit, so
                // the minigame can finish its own ending first.
                yield return new WaitUntil(() => _instance._miniGame.CanExit());
            }
            _instance._miniGameCurtains.SetActive(true);
            yield return new WaitForSeconds(_instance._miniGameCurtainTime);
            // Only the first minigame screen is toggled; the swap happens while the curtains cover
            // the view.
            _instance._miniGameScreens[0].SetActive(toMiniGame);
            if(toMiniGame) {
                Camera.main.gameObject.transform.position = _instance._miniGameCameraTransform;
                _instance._miniGameCurtains.transform.position = _instance._miniGameTransform;
            } else {                    
                Camera.main.gameObject.transform.position = _instance._cameraOrigin;
                _instance._miniGameCurtains.transform.position = _instance._curtainOrigin;
            }
            if(toMiniGame) {
                // The minigame is resumed only when entering, while the curtains are still
                // covering the screen.
                PSFB_BaseMinigame.OnResume();
            }
            yield return new WaitForSeconds(_instance._miniGameCurtainTime);
            if(!toMiniGame) {
                // On the way back, ChangeComplete runs before the curtains are hidden, so the main
                // theme is already in place when they open.
                _instance.ChangeComplete();
            }
            _instance._miniGameCurtains.SetActive(false);
        }

        protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber) {
            _mainScreen.SetActive(true);
            if(FromGamble) {
                ChangeMessageBoxLayer(true);
                _changeFrom = Stage.Gamble;
                // The handler is removed before it is added, so repeated returns from gamble never
                // subscribe it twice. It then stays subscribed until the next return or OnDestroy.
                PSFB_Gamble.OnGambleEnded -= ChangeComplete;
                PSFB_Gamble.OnGambleEnded += ChangeComplete;
            } else if(MiniGameNumber == 1) {
                _changeFrom = Stage.MiniGame;
                // Only minigame 1 gets the curtain exit. Any other non-gamble return goes straight
                // to ChangeToMainComplete and skips ChangeComplete's theme and force-button steps.
                StartCoroutine(MiniGameTransition(false));
            } else {
                ChangeToMainComplete();
            }
        }
        private void ChangeComplete() {
            if(_changeFrom == Stage.Gamble) {
                _gambleScreen.SetActive(false);
            }
            ChangeToMainComplete();
            _themeManager.ChangeTheme(GameState.MAIN_GAME);
            if( _mainScreenForceButton != null) {
                _mainScreenForceButton.SetActive(true);
            }
        }

        /// <summary>
        /// Includes inactive children, so renderers that become visible later are already on the
        /// right layer.
        /// </summary>
        private void ChangeMessageBoxLayer(bool isMainScreen) {
            Renderer[] renderers = _messageBox.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].sortingLayerName = isMainScreen ? _messageBoxMainLayer : _messageBoxGambleLayer;
            }
        }
    }
}
