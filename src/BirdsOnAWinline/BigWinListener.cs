/*
 * Shows the big-win overlays requested by IGB_BigWinsManager and times how long they stay up.
 * Awake registers the single static instance and its handler. Each request picks a BigWinData
 * entry by its animation index, fills in its message and amount text and plays its sound. A
 * coroutine then waits for the stage's duration or a dismiss, hides the entry and runs the
 * request's callback. DismissWinAnimation, reached through DismissBigWin clicks, cuts that wait
 * short, and ForceBigWin lets debug buttons raise any stage on demand.
 */
using UnityEngine;
using System;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.BirdsOnAWinline
{
    public class BigWinListener : MonoBehaviour
    {
        public const float ANY_SMALL_WIN_TIME = 2f;
        public const float MEDIUM_LARGE_WIN_TIME = 5f;
        public const float JACKPOT_WIN_TIME = 8f;

        /// <summary>
        /// These are indices into _bigWins and values of a request's animation field;
        /// AnimationToDuration maps them to the times above.
        /// </summary>
        public const int JACKPOT_WIN_ID = 0;
        public const int LARGE_WIN_ID = 4;
        public const int MEDIUM_WIN_ID = 3;
        public const int SMALL_WIN_ID = 2;
        public const int ANY_WIN_ID = 1;

        public static BigWinListener instance;

        private IGB_BigWinsManager _bigWinManager;

        [SerializeField]
        private BigWinData[] _bigWins = new BigWinData[5];

        [Tooltip("The sound for the line win sfx.")]
        [SerializeField]
        private AudioClip _lineWin;

        private int _currentBigWin;
        private bool _isBigWinActive;

        /// <summary>
        /// Copied from each request; DismissWinAnimation does nothing while it is false.
        /// </summary>
        private bool _canDismissCurrentBigWin;

        /// <summary>
        /// Index of the entry whose sound is still playing, or -1 when none, so a dismiss stops
        /// that sound only once.
        /// </summary>
        private int _lastBigWinSFXPlayed = -1;

        [SerializeField]
        private bool _useFullCapitals = false;
        [SerializeField]
        private bool _useFullLowerCase = false;

        protected void Awake()
        {
            instance = this;
            _bigWinManager = IGB_BigWinsManager.instance;
            _isBigWinActive = false;
            // Removing first keeps a second Awake from registering the handler twice.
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
            var message = evt.message;

            // Capitals take precedence when both flags are set.
            if (_useFullCapitals)
            {
                message = message.ToUpper();
            }
            else if (_useFullLowerCase)
            {
                message = message.ToLower();
            }

            _bigWins[_currentBigWin].obj.SetActive(true);

            if (_bigWins[_currentBigWin].messageTextMesh.Length == 1)
            {
                _bigWins[_currentBigWin].messageTextMesh[0].text = message;
            }
            else
            {
                // Splits on whitespace into at most one piece per text mesh, with the last piece
                // keeping the rest, so "YOU WON BIG" over two meshes gives "YOU" and "WON BIG".
                var words = message.Split(null, _bigWins[_currentBigWin].messageTextMesh.Length);
                for (var i = 0; i < _bigWins[_currentBigWin].messageTextMesh.Length; i++)
                {
                    _bigWins[_currentBigWin].messageTextMesh[i].text = words[i];
                }
            }

            _bigWins[_currentBigWin].amountTextMesh.text = IG_CreditManager.FormatCurrency(evt.amountWon, false);

            if (_bigWins[_currentBigWin].duckAllSounds)
            {
                IGB_SoundManager.DuckAndPlaySFX(_bigWins[_currentBigWin].sfx);
            }
            else
            {
                IGB_SoundManager.PlaySFX(_bigWins[_currentBigWin].sfx);
            }

            _lastBigWinSFXPlayed = _currentBigWin;

            IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
        }

        protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, Action callback = null)
        {
            _isBigWinActive = true;
            var endTime = Time.time + duration;
            // Ends after duration seconds, or earlier once DismissWinAnimation clears
            // _isBigWinActive; for the jackpot that is up to 8 seconds.
            yield return new WaitWhile(() => { return (Time.time < endTime) && _isBigWinActive; });
            EndWinAnimation(bigWinIndex);
            if (callback != null)
            {
                callback();
            }

            _isBigWinActive = false;
        }

        public void DismissWinAnimation()
        {
            if (_canDismissCurrentBigWin)
            {
                _isBigWinActive = false;
                if (_lastBigWinSFXPlayed != -1)
                {
                    IGB_SoundManager.StopSFX(_bigWins[_lastBigWinSFXPlayed].sfx);
                    _lastBigWinSFXPlayed = -1;
                }
            }
        }

        private void EndWinAnimation(int bigWinIndex)
        {
            _bigWins[bigWinIndex].obj.SetActive(false);
        }

        /// <summary>
        /// Default callback for forced wins: it leaves the big-win state and resumes a paused
        /// autospin with the last total win, except while the paytable, exit or in-game UI state is
        /// current.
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

        /// <summary>
        /// Needs instance to have been set by Awake. Without a callback the stage's descriptor is
        /// used unchanged and OnBigWinDismissed runs afterwards. With a callback, a copy is sent
        /// with dismissable set to false, so clicks cannot end that win early.
        /// </summary>
        public static void ForceBigWin(BigWinStage winState, int amountWon = 1337, Action callback = null)
        {
            var descriptor = IGB_BigWinsManager.instance.GetDescriptor((int)winState);

            IG_BigWinDescriptor forceDescriptor;
            if (callback == null)
            {
                callback = instance.OnBigWinDismissed;
                forceDescriptor = descriptor;
            }
            else
            {
                forceDescriptor = new IG_BigWinDescriptor
                {
                    animation = descriptor.animation,
                    dismissable = false,
                    id = descriptor.id,
                    message = descriptor.message,
                    stage = descriptor.stage,
                    threshold = descriptor.threshold,
                };
            }

            IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(forceDescriptor, amountWon, callback);
        }

        /// <summary>
        /// The jackpot lasts 8 s, large and medium wins 5 s, and any other index 2 s.
        /// </summary>
        protected float AnimationToDuration(int animation)
        {
            if (animation == JACKPOT_WIN_ID)
            {
                return JACKPOT_WIN_TIME;
            }
            else if (animation == LARGE_WIN_ID || animation == MEDIUM_WIN_ID)
            {
                return MEDIUM_LARGE_WIN_TIME;
            }
            return ANY_SMALL_WIN_TIME;
        }

        protected void PlayVerySmallWinSound()
        {
            IGB_SoundManager.PlaySFX(_lineWin);
        }
    }
}
