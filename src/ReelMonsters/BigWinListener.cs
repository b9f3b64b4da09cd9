/*
 * Plays big win animations requested through IGB_BigWinsManager.RequestPlayBigWin by showing the
 * BigWinData entry at the event's animation index, filling its texts and enabling the big win
 * camera. A coroutine then waits a time chosen by animation id or until a dismissal, hides the
 * entry and runs the event's callback. ForceBigWin builds such a request from a manager
 * descriptor.
 */
using System.Collections;
using System;

using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
    public class BigWinListener: MonoBehaviour
    {
        /// <summary>
        /// These are the seconds each animation stays up before it closes itself;
        /// AnimationToDuration maps the *_WIN_ID constants below onto them.
        /// </summary>
        public const float ANY_SMALL_WIN_TIME = 2.0f;
        public const float MEDIUM_LARGE_WIN_TIME = 5.0f;
        public const float JACKPOT_WIN_TIME = 8.0f;

        /// <summary>
        /// Animation ids double as indices into _bigWins, so ids 0 to 4 need five entries in that
        /// order.
        /// </summary>
        public const int JACKPOT_WIN_ID = 0;
        public const int LARGE_WIN_ID = 4;
        public const int MEDIUM_WIN_ID = 3;
        public const int SMALL_WIN_ID = 2;
        public const int ANY_WIN_ID = 1;

        /// <summary>
        /// Set in Awake, so the last instance to wake is the one ForceBigWin uses for its default
        /// callback.
        /// </summary>
        public static BigWinListener instance;

        [SerializeField]
        private BigWinData[] _bigWins = new BigWinData[5];
        [SerializeField]
        private Camera _bigWinsCamera;

        [Tooltip("The sound for the line win ")]
        [SerializeField]
        private AudioClip _lineWin;

        private IGB_BigWinsManager _bigWinManager;
        private int _currentBigWin;
        private bool _isBigWinActive;
        private int _lastBigWinSFXPlayed = -1;
        /// <summary>
        /// Copied from each request, this decides whether DismissWinAnimation may end the animation
        /// early.
        /// </summary>
        private bool _canDismissCurrentBigWin;

        protected void Awake()
        {
            instance = this;

            _bigWinManager = IGB_BigWinsManager.instance;
            _isBigWinActive = false;

            // Removing before adding keeps this handler registered only once for this object.
            IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
            IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;
        }

        protected void OnDestroy()
        {
            IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
        }

        protected void HandleRequestPlayBigWin(object sender, IG_Event_RequestPlayBigWin evt)
        {

            _currentBigWin = evt.animation;
            _canDismissCurrentBigWin = evt.dismissable;

            // evt.animation is used directly as an index, so it must lie within _bigWins.
            _bigWins[_currentBigWin].obj.SetActive(true);
            _bigWins[_currentBigWin].animator.Play(_bigWins[_currentBigWin].animationName);

            _bigWins[_currentBigWin].messageTextMesh.text = evt.message.ToUpper();
            _bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon, false);
            _lastBigWinSFXPlayed = _currentBigWin;
            _bigWinsCamera.enabled = true;

            IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
        }

        protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, System.Action callback = null)
        {
            _isBigWinActive = true;

            var endTime = Time.time + duration;
            // Polls every frame and stops when the duration passes or when DismissWinAnimation
            // sets _isBigWinActive to false.
            yield return new WaitWhile(() => { return (Time.time < endTime && _isBigWinActive); });

            EndWinAnimation(bigWinIndex);

            if(callback != null)
            {
                callback();
            }

            _isBigWinActive = false;
        }

        /// <summary>
        /// Does nothing for non-dismissable requests; otherwise the camera goes off at once, and
        /// the waiting coroutine hides the entry and calls back on its next check.
        /// </summary>
        public void DismissWinAnimation()
        {
            if(_canDismissCurrentBigWin)
            {
                _isBigWinActive = false;

                if (_lastBigWinSFXPlayed != -1)
                {
                    _lastBigWinSFXPlayed = -1;
                }

                _bigWinsCamera.enabled = false;
            }
        }

        private void EndWinAnimation(int bigWinIndex)
        {
            _bigWins[bigWinIndex].obj.SetActive(false);
            _bigWinsCamera.enabled = false;
        }

        /// <summary>
        /// Always clears BIG_WIN_ANIMATION, but resumes autospin with the last total win only
        /// outside the paytable, exit and in-game UI states, and only when autospin is both active
        /// and paused.
        /// </summary>
        protected virtual void OnBigWinDismissed()
        {
            IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);

            if (IG_MainGame.GetCurrentState() != GameState.PAYTABLE && IG_MainGame.GetCurrentState() != GameState.EXIT_GAME && IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI)
            {
                if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
                {
                    IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
                }
            }
        }

        protected float AnimationToDuration(int animation)
        {
            // Ids 4 and 3 share 5 seconds; ids 2 and 1, and any unknown id, fall through to 2
            // seconds.
            switch (animation)
            {
                case JACKPOT_WIN_ID:
                    return JACKPOT_WIN_TIME;
                case LARGE_WIN_ID:
                case MEDIUM_WIN_ID:
                    return MEDIUM_LARGE_WIN_TIME;
                case SMALL_WIN_ID:
                case ANY_WIN_ID:
                default:
                    return ANY_SMALL_WIN_TIME;
            }
        }

        protected void PlayVerySmallWinSound()
        {
            IGB_SoundManager.PlaySFX(_lineWin);
        }

        public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, System.Action callback = null)
        {
            IG_BigWinDescriptor descriptor = IGB_BigWinsManager.instance.GetDescriptor((int)winState);
            IG_BigWinDescriptor data;

            if (callback == null)
            {
                // Without a caller callback, the descriptor is passed unchanged and
                // OnBigWinDismissed runs afterwards, which needs instance to be set.
                callback = instance.OnBigWinDismissed;
                data = descriptor;
            }
            else
            {
                // A caller callback gets a field-by-field copy with dismissable forced to false,
                // so DismissWinAnimation cannot end it early and the manager's descriptor stays
                // untouched.
                data = new IG_BigWinDescriptor();
                data.animation = descriptor.animation;
                data.dismissable = false;
                data.id = descriptor.id;
                data.message = descriptor.message;
                data.stage = descriptor.stage;
                data.threshold = descriptor.threshold;
            }

            IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(data, amountWon, callback);
        }
    }
}
