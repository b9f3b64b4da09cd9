/*
 * Shows a big-win message when IGB_BigWinsManager raises RequestPlayBigWin and hides it again
 * after a time set by the win tier. The handler uses the event's animation value as an index into
 * _bigWins: it switches that entry's object on, fills in its message and amount text, and turns on
 * the win camera. It then starts WaitForAnimation, which waits for the duration or for a manual
 * dismissal, hides the object and runs the event's callback. DismissWinAnimation and
 * WaitForAnimation share _isBigWinActive, and a click clears it only when the current win was
 * requested as dismissable. ForceBigWin is a test entry that sends a request through the manager.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello {
    public class BigWinListener : MonoBehaviour {
        /// <summary>
        /// Display times in seconds, picked by AnimationToDuration. The IDs below are indexes into
        /// _bigWins, and index 0 gets the longest time.
        /// </summary>
        public const float ANY_SMALL_WIN_TIME = 2f;
        public const float MEDIUM_LARGE_WIN_TIME = 5f;
        public const float JACKPOT_WIN_TIME = 8f;
        public const int JACKPOT_WIN_ID = 0;
        public const int LARGE_WIN_ID = 4;
        public const int MEDIUM_WIN_ID = 3;
        public const int SMALL_WIN_ID = 2;
        public const int ANY_WIN_ID = 1;


        /// <summary>
        /// Awake sets this to the listener that woke most recently. DismissBigWin and ForceBigWin
        /// reach the listener only through this field, so an Awake must have run first.
        /// </summary>
        public static BigWinListener instance;

        #region Private Variables
        private IGB_BigWinsManager _bigWinManager;        
        #endregion



        #region SerializeField Variables
        [SerializeField]
        private Camera _bigWinsCamera;
        [SerializeField, Tooltip("The sound for the line win ")]
        private AudioClip _lineWin;

        [SerializeField]
        private BigWinData[] _bigWins = new BigWinData[5];   
        #endregion

        #region Private Variables
        private int _currentBigWin;
        private bool _isBigWinActive;
        /// <summary>
        /// Copied from each request. DismissWinAnimation does nothing while this is false.
        /// </summary>
        private bool _canDismissCurrentBigWin;

        /// <summary>
        /// Holds the index of the win shown last and goes back to -1 after a manual dismissal.
        /// </summary>
        private int _lastBigWinSFXPlayed = -1;
        #endregion

        #region Functions
        protected void Awake() {

            instance = this;

            _bigWinManager = IGB_BigWinsManager.instance;          
            _isBigWinActive = false;

            //  LISTEN FOR AN EVENT TO PLAY A BIGWIN
            IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
            // Removing the handler before adding it keeps a single subscription if Awake runs
            // twice. OnDestroy removes it again, so the static event no longer holds this object.
            IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;
        }

        protected void OnDestroy() {
            IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
        }

        /// <summary>
        /// Just spawn what you're instructed to
        /// </summary>
        /// <param name="evt"></param>
        protected void HandleRequestPlayBigWin(object sender, IG_Event_RequestPlayBigWin evt) {
            // SAVE THE CURRENT INDEX
            _currentBigWin = evt.animation;

            //  SEE IF WE SHOULD DISMISS THIS WIN MANUALLY OR NO
            _canDismissCurrentBigWin = evt.dismissable;

            //  START THE COROUTINE THINGEEE

            //  SPAWN THE MESSAGE
            _bigWins[_currentBigWin].obj.SetActive(true);
            // The message is uppercased before the letters are built. JELL_BigWinText reuses its
            // letters when the same text arrives again.
            _bigWins[_currentBigWin].messageTextMesh.SpawnText(evt.message.ToUpper());
            _bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon, false);
            _lastBigWinSFXPlayed = _currentBigWin;
            _bigWinsCamera.enabled = true;

            // The wait coroutine runs through IG_MainGame, not on this component. Example:
            // animation 3 waits 5 s, animation 0 waits 8 s and animation 1 waits 2 s.
            IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
        }

        protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, Action callback = null) {
            _isBigWinActive = true;

            //  SET THE END TIME
            float endTime = Time.time + duration;

            // Stops waiting at endTime, or as soon as DismissWinAnimation clears _isBigWinActive.
            // The flag is shared, so one dismissal ends every wait still pending.
            yield return new WaitWhile(() => {
                return Time.time < endTime && _isBigWinActive;
            });

            //  SIGNAL THE END
            EndWinAnimation(bigWinIndex);

            //  CALLBACK
            if (callback != null) {
                // Runs after the win object is hidden. When no callback is given, ForceBigWin
                // passes OnBigWinDismissed here.
                callback();
            }

            //  SET THE FLAG
            _isBigWinActive = false;
        }

        public void DismissWinAnimation() {
            // A win requested with dismissable false ignores clicks and ends only when its time
            // runs out.
            if (_canDismissCurrentBigWin) {
                _isBigWinActive = false;

                if (_lastBigWinSFXPlayed != -1) {
                    _lastBigWinSFXPlayed = -1;
                }

                // The camera turns off at once. WaitForAnimation hides the win object itself at
                // its next check.
                _bigWinsCamera.enabled = false;
            }
        }

        private void EndWinAnimation(int bigWinIndex) {
            //  Enable Animations
            _bigWins[bigWinIndex].obj.SetActive(false);
            _bigWinsCamera.enabled = false;
        }

        protected virtual void OnBigWinDismissed() {
            // Default end-of-win step. It leaves the big-win state, then resumes a paused autospin
            // with the last total win, but only when the current state is not the paytable, the
            // exit screen or the in-game UI.
            IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);

            //  Re-enables Autospin from BW or Symbols Only spin
            if (IG_MainGame.GetCurrentState() != GameState.PAYTABLE &&
                IG_MainGame.GetCurrentState() != GameState.EXIT_GAME &&
                IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI) {
                if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused) {
                    IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
                }
            }
        }

        #region TESTING
        #region Force BigWin from button

        public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, Action callback = null) {
            IG_BigWinDescriptor descriptor = IGB_BigWinsManager.instance.GetDescriptor((int)winState);

            //  CHECK THE CALLBACK
            IG_BigWinDescriptor modifiedDescriptor;

            // With no callback, the descriptor goes out unchanged and OnBigWinDismissed ends the
            // win, which needs instance to be set.
            if (callback == null) {
                //  SET DEFAULT CALLBACK
                callback = instance.OnBigWinDismissed;

                //  JUST RETURN THE ORIGINAL
                modifiedDescriptor = descriptor;
            } else {
                //  MODIFY THE DISMISSABLE FIELD
                modifiedDescriptor = new IG_BigWinDescriptor();

                modifiedDescriptor.animation = descriptor.animation;
                // When the caller supplies a callback, the copy is forced to be non-dismissable.
                // The win then always runs its full time before that callback fires.
                modifiedDescriptor.dismissable = false;
                modifiedDescriptor.id = descriptor.id;
                modifiedDescriptor.message = descriptor.message;
                modifiedDescriptor.stage = descriptor.stage;
                modifiedDescriptor.threshold = descriptor.threshold;

            }

            //  TRIGGER EVENT
            IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(modifiedDescriptor, amountWon, callback);
        }

        #endregion

        #endregion

        #region Helper Functions
        protected float AnimationToDuration(int animation) {
            // Maps a tier index to seconds: 0 gives 8, 3 or 4 give 5, and any other value gives 2.
            return animation == JACKPOT_WIN_ID ? JACKPOT_WIN_TIME : (animation == LARGE_WIN_ID || animation == MEDIUM_WIN_ID) ? MEDIUM_LARGE_WIN_TIME : ANY_SMALL_WIN_TIME;
        }
        #endregion

        #endregion
        #region SFX
        protected void PlayVerySmallWinSound() {
            // Plays the line-win clip through the shared sound manager.
            IGB_SoundManager.PlaySFX(_lineWin, 0f, -1f, null);
        }

        #endregion
    }
}
