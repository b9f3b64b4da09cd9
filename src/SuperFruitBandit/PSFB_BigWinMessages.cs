/*
 * Extends the shared big-win listener with a dedicated camera, a big-win music theme and a
 * hand-off to free spins. TriggerWinAnimation turns the camera on and, except for jackpots, starts
 * the theme for a duration set per stage. WaitForAnimation starts a timer that turns the theme off
 * after 2, 5 or 8 seconds, then defers to the base wait. When the wait ends or the win is
 * dismissed, delayed free spins are released and the theme is stopped. The static helpers reach
 * the last awakened instance through _instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_BigWinMessages
        public class PSFB_BigWinMessages : IGB_BigWinListener {
          #region prefields
          [SerializeField]
          [Tooltip("The camera used to render the big wins.")]
          #endregion
          private Camera _bigWinCamera;
          private IEnumerator _particleEndDelay;
          private bool _isPlayingJackpot;
          [SerializeField]
          private PSFB_ThemeManager _themeManager;
          [SerializeField]
          private PSFB_FreeSpinsChanges _freeSpinsManager;
          /// <summary>
          /// Indexed through BigWinStageToIndex, so the five slots run from any win at 0 to jackpot
          /// at 4.
          /// </summary>
          [SerializeField]
          private float[] _bigWinThemeDurations = new float[5];
          private static PSFB_BigWinMessages _instance = null;
          protected override void Awake() {
            base.Awake();
            _instance= this;
            _isPlayingJackpot = false;
          }//..fn Awake
          protected override void TriggerWinAnimation( BigWinStages Win, int TotalWin, string TotalWinText) {
            base.TriggerWinAnimation(Win, TotalWin, TotalWinText);
            _bigWinCamera.enabled = true;
            if ( Win != BigWinStages.JACKPOT_WIN ) {
              // Jackpots skip the themed music here.
              _themeManager.PlayBigWinTheme(true, _bigWinThemeDurations[BigWinStageToIndex(Win) ]);
            }//..if
            _isPlayingJackpot = false;
          }//..fn TriggerWinAnimation
          protected override IEnumerator WaitForAnimation(BigWinStages Win) {
            float winTime = 0f;
            switch(Win) {
              case BigWinStages.ANY_WIN:
              case BigWinStages.SMALL_WIN:
                winTime = 2f;
              break;
              case BigWinStages.MEDIUM_WIN:
              case BigWinStages.LARGE_WIN:
                winTime = 5f;
              break;
              case BigWinStages.JACKPOT_WIN:
                winTime = 8f;
              break;
            }//..swtch
            // Only one theme-off timer runs at a time: a new win stops the previous timer, so an
            // earlier timer cannot cut the new theme short.
            if (_particleEndDelay != null) {
              IG_MainGame.RemoteStopCoroutine(_particleEndDelay);
            }//..if
            _particleEndDelay = ParticleEndDelay(winTime);
            IG_MainGame.RemoteStartCoroutine(_particleEndDelay);
            // Returns the base coroutine without starting it; the caller decides how to run it.
            return base.WaitForAnimation(Win);
          }//..fn WaitForAnimation
          protected override void OnWaitForAnimationEnded() {
            _freeSpinsManager.StopDelayingPreFreeSpins();
            _bigWinCamera.enabled = false;
            _isPlayingJackpot = false;
            _themeManager.PlayBigWinTheme(false, 0f);
          }//..fn OnWaitForAnimationEnded
          /// <summary>
          /// Static so PSFB_ForceBigWins can start it as well. After the delay it stops the theme
          /// on the last awakened instance.
          /// </summary>
          public static IEnumerator ParticleEndDelay (float delay) {
            yield return new WaitForSeconds(delay);
            _instance._themeManager.PlayBigWinTheme(false, 0f);
          }//..fn ParticleEndDelay
          public override void DismissWinAnimation() {
            base.DismissWinAnimation();
            _freeSpinsManager.StopDelayingPreFreeSpins();
            if (_isPlayingJackpot == false) {
              _themeManager.PlayBigWinTheme(false, 0f);
            }//..if
          }//..fn DismissWinAnimation
          public static void DismissCurrentWinAnimation() {
            _instance.DismissWinAnimation();
          }//..fn DismissCurrentWinAnimation
          /// <summary>
          /// Shows a stage directly with a fixed total of 99999, bypassing the shared manager's
          /// request.
          /// </summary>
          public static void ForceBigWin( BigWinStages Win) {
            int totalWin = 99999;
              _instance.TriggerWinAnimation(Win, totalWin,  IG_CurrencyManager.FormatDecimal(totalWin));
          }//..fn ForceBigWin
          /// <summary>
          /// Stages not listed here, such as ANY_WIN, fall through to index 0.
          /// </summary>
          private int BigWinStageToIndex( BigWinStages win) {
            switch( win) {
              case BigWinStages.SMALL_WIN:
              return 1;
              case BigWinStages.MEDIUM_WIN:
              return 2;
              case BigWinStages.LARGE_WIN:
              return 3;
              case BigWinStages.JACKPOT_WIN:
              return 4;
            }//..switch
            return 0;
          }//..fn BigWinStageToIndex
          protected override void PlayVerySmallWinSound() {
            base.PlayVerySmallWinSound();
            _freeSpinsManager.StopDelayingPreFreeSpins();
          }//..fn PlayVerySmallWinSound
        }
}
