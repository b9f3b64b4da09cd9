/*
 * Shows a big-win overlay when the shared big-win manager raises its play request, and hides it
 * after a fixed time or on dismissal. Awake subscribes HandleRequestPlayBigWin to the static
 * RequestPlayBigWin event, and OnDestroy removes it. The handler picks an entry of _bigWins by the
 * event's animation index, fills in its message and amount text, plays its sound, and starts
 * WaitForAnimation through IG_MainGame. That coroutine and DismissWinAnimation share
 * _isBigWinActive: clearing it ends the wait early, after which the overlay is hidden and the
 * event's callback runs. ForceBigWin sends a request through the manager, so it comes back into
 * the same handler.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! BigWinListener
        public class BigWinListener : MonoBehaviour {
          public const float ANY_SMALL_WIN_TIME = 2f;
          public const float MEDIUM_LARGE_WIN_TIME = 5f;
          public const float JACKPOT_WIN_TIME = 8f;
          /// <summary>
          /// These values are compared with the event's animation in AnimationToDuration, and the
          /// same value indexes _bigWins, which holds five entries by default.
          /// </summary>
          public const int JACKPOT_WIN_ID = 0;
          public const int LARGE_WIN_ID = 4;
          public const int MEDIUM_WIN_ID = 3;
          public const int SMALL_WIN_ID = 2;
          public const int ANY_WIN_ID = 1;
          #region prefields
          [Tooltip("The sound for the line win sfx.")]
          #endregion
          [SerializeField]
          private AudioClip _lineWin;
          /// <summary>
          /// Set to the last instance to run Awake; ForceBigWin and PSFB_DismissBigWin read it.
          /// </summary>
          public static BigWinListener instance;
          IGB_BigWinsManager _bigWinManager;
          private int _currentBigWin;
          private bool _isBigWinActive;
          /// <summary>
          /// -1 means there is no sound to stop, so a dismissal stops a win's sound at most once.
          /// </summary>
          private int _lastBigWinSFXPlayed = -1;
          /// <summary>
          /// Copied from each request's dismissable flag; DismissWinAnimation does nothing while it
          /// is false.
          /// </summary>
          private bool _canDismissCurrentBigWin;
          [SerializeField]
          private BigWinData[] _bigWins = new BigWinData[5];
          [SerializeField]
          private bool _useFullCapitals;
          [SerializeField]
          private bool _useFullLowerCase;
          protected void Awake () {
            //Callback for when a big win happens
            instance = this;
            _bigWinManager = IGB_BigWinsManager.instance;
            _isBigWinActive = false;
            // Removing the handler before adding it keeps a repeated Awake from subscribing it
            // twice.
            IGB_BigWinsManager.RequestPlayBigWin-=HandleRequestPlayBigWin;
            IGB_BigWinsManager.RequestPlayBigWin+=HandleRequestPlayBigWin;
          }//..fn Awake
          protected void OnDestroy() {
            // The event is static and would keep calling this handler after the object is gone, so
            // it is removed here.
            IGB_BigWinsManager.RequestPlayBigWin-=HandleRequestPlayBigWin;
          }
//- OnDestroy
          protected void HandleRequestPlayBigWin (System.Object sender, IG_Event_RequestPlayBigWin evt) {
            _currentBigWin = evt.animation;
            _canDismissCurrentBigWin = evt.dismissable;
            string text = evt.message;
            // If both flags are set, capitals win over lower case.
            if (_useFullCapitals) {
              text = text.ToUpper();
            }//..if
            else if (_useFullLowerCase) {
              text = text.ToLower();
            }//..elseif
            // evt.animation is used directly as an index, so it must be less than the length of
            // _bigWins.
            _bigWins[_currentBigWin].obj.SetActive(true);
            if (_bigWins[_currentBigWin].messageTextMesh.Length == 1) {
              _bigWins[_currentBigWin].messageTextMesh[0].text = text;
            }//..if
            else {
              // A null separator array splits on whitespace, capped at the number of text meshes,
              // and the last piece keeps the rest of the string. For example, "BIG WIN AHEAD"
              // across two meshes gives "BIG" and "WIN AHEAD".
              string[] msgSplit = text.Split((char[])null, _bigWins[_currentBigWin].messageTextMesh.Length);
              for (int i = 0; i < _bigWins[_currentBigWin].messageTextMesh.Length; ++i) {
                bool isLast = i == _bigWins[_currentBigWin].messageTextMesh.Length - 1;
                // Meshes past the pieces produced are cleared. For example, "WIN" across three
                // meshes leaves the second and third empty.
                string segment = i < msgSplit.Length ? msgSplit[i] : string.Empty;
                // On the last mesh the inner loop covers only index i, so this just trims
                // whitespace from the remaining piece.
                if (!segment.Equals(string.Empty) && isLast) {
                  segment = string.Empty;
                  for (int j = i; j < _bigWins[_currentBigWin].messageTextMesh.Length; ++j) {
                    segment += msgSplit[j] + " ";
                  }//..for
                  segment = segment.Trim();
                }//..if
                _bigWins[_currentBigWin].messageTextMesh[i].text = segment;
              }//..for
            }//..else
            _bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon);
            if (_bigWins[_currentBigWin].duckAllSounds) {
              IGB_SoundManager.DuckAndPlaySFX(_bigWins[_currentBigWin].sfx);
            }//..if
            else {
              IGB_SoundManager.PlaySFX(_bigWins[_currentBigWin].sfx);
            }//..else
            // Remembers which entry's sound DismissWinAnimation should stop.
            _lastBigWinSFXPlayed = _currentBigWin;
            // The coroutine runs on IG_MainGame rather than on this component, and its length
            // comes from the animation index.
            IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
          }//..fn HandleRequestPlayBigWin
          /// <summary>
          /// Waits until the duration passes or DismissWinAnimation clears the flag, then hides
          /// that entry's overlay and runs the callback. The flag is cleared only after the
          /// callback returns.
          /// </summary>
          protected IEnumerator WaitForAnimation (int bigWinIndex, float duration, Action callback = null) {
            _isBigWinActive = true;
            float endTime = Time.time + duration;
            yield return new WaitWhile(
              new System.Func<bool>(
                () => {
                  return Time.time < endTime && _isBigWinActive;
                }
              )//- func
            );//. WaitWhile
            EndWinAnimation(bigWinIndex);
            if (callback != null) {
              callback();
            }//..if
            _isBigWinActive = false;
          }//.. IE WaitForAnimation
          public void DismissWinAnimation () {
            if (_canDismissCurrentBigWin) {
              _isBigWinActive = false;
              if (_lastBigWinSFXPlayed != -1) {
                IGB_SoundManager.StopSFX(_bigWins[_lastBigWinSFXPlayed].sfx);
                _lastBigWinSFXPlayed = -1;
              }//..if
            }//..if
          }//.. fn DismissWinAnimation
          private void EndWinAnimation (int bigWinIndex) {
            _bigWins[bigWinIndex].obj.SetActive(false);
          }//..fn EndWinAnimation
          /// <summary>
          /// Default callback for ForceBigWin. It leaves the big-win state and, unless the game is
          /// on the paytable, the exit screen or the in-game UI, resumes a paused autospin with the
          /// last total win.
          /// </summary>
          protected virtual void OnBigWinDismissed () {
            IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);
            if (IG_MainGame.GetCurrentState() != GameState.PAYTABLE
              && IG_MainGame.GetCurrentState() != GameState.EXIT_GAME
              && IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI
            ) {
              if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused) {
                IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
              }//..if
            }//..if
          }//..fn OnBigWinDissmissed
          /// <summary>
          /// With no callback, the stored descriptor is sent as is and OnBigWinDismissed becomes
          /// the callback. With a callback, a field-by-field copy is sent with dismissable set to
          /// false, so that win cannot be cut short by a click. The stored descriptor is never
          /// changed.
          /// </summary>
          public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, Action callback = null) {
            IG_BigWinDescriptor bigWin = IGB_BigWinsManager.instance.GetDescriptor((int)winState);
            IG_BigWinDescriptor bigWinCopy;
            if (callback == null) {
              callback = instance.OnBigWinDismissed;
              bigWinCopy = bigWin;
            } else {
              bigWinCopy = new IG_BigWinDescriptor();
              bigWinCopy.animation = bigWin.animation;
              bigWinCopy.dismissable = false;
              bigWinCopy.id = bigWin.id;
              bigWinCopy.message = bigWin.message;
              bigWinCopy.stage = bigWin.stage;
              bigWinCopy.threshold = bigWin.threshold;
            }
            IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(bigWinCopy, amountWon, callback);
          }//. .fn ForceBigWin
          /// <summary>
          /// Example: 0 gives 8 seconds, 3 or 4 give 5 seconds, and any other value such as 1 or 2
          /// gives 2 seconds.
          /// </summary>
          protected float AnimationToDuration (int animation) {
            if (animation == JACKPOT_WIN_ID)
              return JACKPOT_WIN_TIME;
            if (animation == LARGE_WIN_ID || animation == MEDIUM_WIN_ID)
              return MEDIUM_LARGE_WIN_TIME;
            return ANY_SMALL_WIN_TIME;
          }//..fn AnimationToDuration
          protected void PlayVerySmallWinSound() {
            IGB_SoundManager.PlaySFX(_lineWin);
          }//..fn PlayVerySmallWinSound
        }
}
