/*
 * Switches the slot between the main reels and two minigame screens by moving the main camera and
 * toggling screen objects, in step with a log transition animation. ChangeToMiniGame and
 * ChangeToMainGame record where to go and start a coroutine. Once the message box is hidden, or
 * the minigame hold flag is cleared, that coroutine starts the transition. The transition's
 * MiddlePositionEvent then does the actual screen swap through a one-shot subscription. It also
 * reads the minigame paytables from the resume response, switches between main-game and free-spin
 * themes, and exposes idle and minigame 2 audio through a static instance set in
 * ExtraAwakeBehaviour.
 */
#region using directives
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;
using LordeLix.IGNetworkEvent_42;
#endregion

namespace LordeLix.LumberjackPots
{
    public class LUPO_GameStageHandler : IGB_GameStageHandler
    {
        /// <summary>
        /// Passed with NUMBER_OF_MG2_MULTIPLIERS as the two dimensions when GetFieldIntArray2D
        /// reads the minigame 2 multipliers paytable.
        /// </summary>
        private const int NUMBER_OF_REELS = 5;
        private const int NUMBER_OF_MG2_MULTIPLIERS = 17;
        [SerializeField]
        private LUPO_MoveTransitionLogs _transitionLogs;

        [SerializeField]
        private LUPO_Minigame1ServerCommunication _minigame1;

        [SerializeField]
        private LUPO_Minigame2ServerCommunication _minigame2;

        [SerializeField]
        private GameObject _messageBoxGameObject;

        /// <summary>
        /// True until the first ChangeToMainGame call; on that first call, unless it comes from
        /// minigame 1 or 2, the main screen is enabled at once with no log transition.
        /// </summary>
        private bool _changeToMainGameFirstTime = true;
        /// <summary>
        /// Tells HandleMiddlePositionEvent which way to swap: true shows the main screen, false
        /// shows the minigame given by _minigameNumber.
        /// </summary>
        private bool _changeToMainGame;
        private int _minigameNumber;
        private Vector3 _mainScreenPosition = new Vector3(0, 0, -5);
        /// <summary>
        /// Camera positions for minigames 1 and 2, indexed by minigame number minus one; the main
        /// screen sits at x 0 and these at x 10 and x 20.
        /// </summary>
        private Vector3[] _minigameScreenPosition = new Vector3[] {new Vector3(10, 0, -5) ,
                                                                   new Vector3(20, 0, -5)};

        /// <summary>
        /// Static so the static EndMinigame2 can clear it; WaitBeforeChangingToMainGame polls it
        /// once per frame.
        /// </summary>
        private static bool _waitBeforeChangingToMainGame;

        /// <summary>
        /// Set by HandleResumeResponded only when not in demo mode.
        /// </summary>
        public static int[] LumberjackPots_Picker_FreeSpinsPaytable;
        public static int[][] LumberjackPots_Trap_Paytable;

        [Header("Ambiental music")]
        [SerializeField]
        protected AudioClip _idleMusicLoop;
        [SerializeField]
        protected AudioClip _idleMusicEnd;
        [SerializeField]
        protected AudioClip _freeSpinMusicEnd;

        [SerializeField]
        private AudioClip _minigame2Music;

        /// <summary>
        /// Set in ExtraAwakeBehaviour; the static audio getters and StopMinigame2Music read through
        /// it, so they need an instance to have awoken first.
        /// </summary>
        private static LUPO_GameStageHandler _lupoInstance = null;


		/// <summary>
		/// Static accessor so other components, such as the logo idle animation, can play the idle
		/// clips without a reference to this handler.
		/// </summary>
		public static AudioClip IdleMusicLoop
		{
			get { return _lupoInstance._idleMusicLoop; }
		}

        public static AudioClip IdleMusicEnd
		{
			get { return _lupoInstance._idleMusicEnd; }
		}

        public static AudioClip FreeSpinMusicEnd
		{
			get { return _lupoInstance._freeSpinMusicEnd; }
		}

		protected override void ExtraAwakeBehaviour()
        {
            _changeToMainGameFirstTime = true;

            _lupoInstance = this;
            IGB_SoundManager.StartTheme("MainGame");

            // register to the resume responded event
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
            // Each handler is removed before it is added, so running this again never registers it
            // twice.
            IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
            IG_SlotNetworker.GameStageChanged += HandleGameStageChanged;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
        }

		protected override void ChangeToMainGame(bool FromGamble, int MiniGameNumber)
        {
            // Example: at start-up with MiniGameNumber 0 the main screen is shown directly;
            // returning from minigame 1 or 2, or any later call, goes through the coroutine and
            // the log transition.
            if (_changeToMainGameFirstTime && MiniGameNumber != 1 && MiniGameNumber != 2)
            {
                _mainScreen.SetActive(true);
                _changeToMainGameFirstTime = false;
                EnableMainScreen();
            }
            else
            {
                _changeToMainGameFirstTime = false;
                _waitBeforeChangingToMainGame = false;

                // Minigames 1 and 2 hold the transition until EndMinigame2 clears the flag, once
                // their result has been shown; otherwise the coroutine goes straight through.
                if (MiniGameNumber == 1 || MiniGameNumber == 2)
                {
                    _waitBeforeChangingToMainGame = true;
                }

                IG_MainGame.RemoteStartCoroutine(WaitBeforeChangingToMainGame());
            }
        }

        /// <summary>
        /// Waits for the minigame to finish, then starts the log transition; the actual screen swap
        /// happens in HandleMiddlePositionEvent.
        /// </summary>
        IEnumerator WaitBeforeChangingToMainGame()
        {
            while (_waitBeforeChangingToMainGame)
            {
                yield return null;
            }

            // Must be set before the transition starts so HandleMiddlePositionEvent swaps to the
            // main screen rather than to a minigame.
            _changeToMainGame = true;
            _mainScreen.SetActive(true);

            // start fs theme
            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                StartFreeSpinTheme();
            }

            // Subscribed just before the transition starts; the handler removes itself after one
            // call, so each transition swaps screens once.
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
            LUPO_MoveTransitionLogs.MiddlePositionEvent += HandleMiddlePositionEvent;
            _transitionLogs.StartTransition();
        }

        /// <summary>
        /// Clears the hold that ChangeToMainGame sets for either minigame, so the waiting coroutine
        /// goes on in its next frame.
        /// </summary>
        public static void EndMinigame2()
        {
            _waitBeforeChangingToMainGame = false;
        }

        protected override void ChangeToMiniGame(int number)
        {
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
            LUPO_MoveTransitionLogs.MiddlePositionEvent += HandleMiddlePositionEvent;
            // Makes the middle-position handler show the minigame screen; _minigameNumber picks
            // which one.
            _changeToMainGame = false;
            _minigameNumber = number;

            IG_MainGame.RemoteStartCoroutine(WaitForMessageBoxToHide());
        }

        IEnumerator WaitForMessageBoxToHide()
        {
            // The transition is held for as long as the message box object is active.
            while (_messageBoxGameObject.activeSelf)
            {
                yield return null;
            }

            _transitionLogs.StartTransition();
        }

        void HandleMiddlePositionEvent(object sender, System.EventArgs e)
        {
            if (_changeToMainGame)
            {
                EnableMainScreen();
            }
            else
            {
                EnableMinigameScreen();
                if (_minigameNumber == 2)
                {
                    IGB_SoundManager.PlaySFX(_minigame2Music);
                }
            }
            // Removes itself, so the next swap needs a fresh subscription from ChangeToMiniGame or
            // WaitBeforeChangingToMainGame.
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
        }

        void EnableMainScreen()
        {
            IGB_GameStageHandler.ChangeToMainComplete();
            // move camera
            Camera.main.transform.localPosition = _mainScreenPosition;
            // Both minigame screens are hidden whichever one was shown.
            _miniGameScreens[0].SetActive(false);
            _miniGameScreens[1].SetActive(false);
        }

        void EnableMinigameScreen()
        {
            // Only numbers 1 and 2 have a screen and a camera position; any other number logs an
            // error, but the main screen is still deactivated below.
            if (_minigameNumber == 1)
            {
                // move camera
                Camera.main.transform.localPosition = _minigameScreenPosition[_minigameNumber - 1];
                _miniGameScreens[_minigameNumber - 1].SetActive(true);
                LUPO_Minigame1Controller.ResumeMiniGame1();
            }
            else if (_minigameNumber == 2)
            {
                // move camera
                Camera.main.transform.localPosition = _minigameScreenPosition[_minigameNumber - 1];
                _miniGameScreens[_minigameNumber - 1].SetActive(true);
                LUPO_Minigame2Controller.ResumeMiniGame2();
            }
            else
            {
                Debug.LogError("This minigame is currently not supported.");
            }
            _mainScreen.SetActive(false);
        }

        void HandleResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            if (!IG_MainGame.DemoMode)
            {
                // The minigame 1 free-spins table and the minigame 2 multipliers table are read
                // from the fields named by the two minigame communication components.
                LumberjackPots_Picker_FreeSpinsPaytable = ITGNetworker.GetFieldIntArray(_minigame1._freeSpinsField);
                LumberjackPots_Trap_Paytable = ITGNetworker.GetFieldIntArray2D(_minigame2._multipliersPaytableField, NUMBER_OF_REELS, NUMBER_OF_MG2_MULTIPLIERS);
            }
        }

        void HandleGameStageChanged(object sender, IG_Event_GameStageChanged e)
        {
            // Subscribes for a single reel stop only while the reels are spinning; the handler
            // unsubscribes itself afterwards.
            if (IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
            {
                IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
                IG_ReelManager.StopSpinComplete += HandleStopSpinComplete;
            }
        }

        void HandleStopSpinComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            // After a reel stop, switches back to the main theme when the stage is above 1 and
            // free spins remain.
            if (IGB_GameStageHandler.CurrentStage > 1 && IG_FreeSpinManager.FreeSpins > 0)
            {
                StartMainGameTheme();
            }

            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
        }

        void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
                // Adds the low-pass filter when the paytable state is entered during free spins.
                if (IG_FreeSpinManager.FreeSpins > 0 && e.CurrentState == GameState.PAYTABLE)
                {
                    LUPO_FilterManager.AddLowPassFilter();
                }
        }

        public static void StartMainGameTheme()
        {
            IGB_SoundManager.StartTheme("MainGame");
        }

        public static void StartFreeSpinTheme()
        {
            IGB_SoundManager.StartTheme("FreeSpin");
        }

        public static void StopMinigame2Music()
        {
            // Stops the minigame 2 clip only if one is assigned.
            if (_lupoInstance._minigame2Music != null)
            {
                IGB_SoundManager.StopSFX(_lupoInstance._minigame2Music);
            }
        }

        /// <summary>
        /// Removes every static event subscription so the static events hold no reference to this
        /// destroyed handler.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            LUPO_MoveTransitionLogs.MiddlePositionEvent -= HandleMiddlePositionEvent;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.GameStageChanged -= HandleGameStageChanged;
            IG_ReelManager.StopSpinComplete -= HandleStopSpinComplete;
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
        }
    }
}
