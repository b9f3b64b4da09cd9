// NAMESPACES
using System.Collections;
using System;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.UI;

// :: NAMESPACES ::

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// Runs a three-bowl pick round. Resume rebuilds the scene from stored data. PickBowl and
    /// Collect send requests, and HandleMiniGameRequestResponded reads the results back and starts
    /// coroutines that reveal the bowls and end the round. The static methods all act through
    /// _instance, so Awake must have run before any of them is called.
    /// </summary>
    public class BOAW_MiniGame1 : MonoBehaviour
    {
        /// <summary>
        /// Signature for OnGameEnded. The event takes no arguments and is raised near the end of
        /// WaitForWinMessage, after the exit animations and the end-game delay.
        /// </summary>
        public delegate void GameEnded();

        /// <summary>
        /// Picks which message branch WaitForWinMessage plays. ShowResult passes Win or Lose, and
        /// the collect response passes Collect.
        /// </summary>
        private enum EndState
        {
            Win,
            Lose,
            Collect
        }

        /// <summary>
        /// Animator trigger names; each must match a parameter name in the animator it is sent to.
        /// Left, Middle and Right are sent to the bowl, bird and multiplier animators alike.
        /// </summary>
        private const string TRIGGER_LEFT = "Left";
        private const string TRIGGER_MIDDLE = "Middle";
        private const string TRIGGER_RIGHT = "Right";
        private const string TRIGGER_WIN = "Win";
        private const string TRIGGER_LOSE = "Lose";
        private const string TRIGGER_COLLECT = "Collect";
        private const string TRIGGER_CONTINUE = "Continue";
        private const string TRIGGER_SHOW = "Show";
        private const string TRIGGER_RESUME_SHOW = "Resume Show";
        private const string TRIGGER_ENTER = "Enter";
        private const string TRIGGER_EXIT = "Exit";
        private const string TRIGGER_FORCE_TAKEOFF = "Force Takeoff";

        private const string BOOL_IDLE = "Idle";
        /// <summary>
        /// Shares its text with TRIGGER_WIN, but this one is a bool set on the bowl animator, while
        /// the trigger is sent to the win message animator.
        /// </summary>
        private const string BOOL_WIN = "Win";
        private const string BOOL_IS_FIRST_PICK = "Is First Pick";

        /// <summary>
        /// Static, so subscribers outlive any single instance; raised only when it has at least one
        /// subscriber.
        /// </summary>
        public static event GameEnded OnGameEnded;

        /// <summary>
        /// Scene references assigned in the inspector; the code assumes every one of them is set.
        /// </summary>
        [SerializeField] private Animator _bowlAnimator = null;
        [SerializeField] private Animator _birdAnimator = null;
        [SerializeField] private Animator _winMessageAnimator = null;
        [SerializeField] private Animator _multiplierAnimator = null;
        [SerializeField] private Animator _uiAnimator = null;

        [SerializeField] private BOAW_MiniGameBowl _leftBowl = null;
        [SerializeField] private BOAW_MiniGameBowl _middleBowl = null;
        [SerializeField] private BOAW_MiniGameBowl _rightBowl = null;

        [SerializeField] private BOAW_MiniGame1InfoButton _infoButton = null;
        [SerializeField] private BOAW_MiniGame1InfoPanel _infoPanel = null;

        [SerializeField] private GameObject _leftFull = null;
        [SerializeField] private GameObject _middleFull = null;
        [SerializeField] private GameObject _rightFull = null;

        [SerializeField] private GameObject _leftEmpty = null;
        [SerializeField] private GameObject _middleEmpty = null;
        [SerializeField] private GameObject _rightEmpty = null;

        [SerializeField] private GameObject _leftFruit = null;
        [SerializeField] private GameObject _middleFruit = null;
        [SerializeField] private GameObject _rightFruit = null;

        [SerializeField] private GameObject _leftPick = null;
        [SerializeField] private GameObject _middlePick = null;
        [SerializeField] private GameObject _rightPick = null;

        [SerializeField] private GameObject _leftCover = null;
        [SerializeField] private GameObject _middleCover = null;
        [SerializeField] private GameObject _rightCover = null;

        [SerializeField] private TextMesh _leftLoseMultiplier = null;
        [SerializeField] private TextMesh _middleLoseMultiplier = null;
        [SerializeField] private TextMesh _rightLoseMultiplier = null;

        [SerializeField] private GameObject _leftLoseText = null;
        [SerializeField] private GameObject _middleLoseText = null;
        [SerializeField] private GameObject _rightLoseText = null;

        [SerializeField] private TextMesh _betText = null;
        [SerializeField] private TextMesh _multiplierText = null;
        [SerializeField] private TextMesh _winText = null;
        [SerializeField] private TextMesh _collectedText = null;
        [SerializeField] private BOAW_PulseCurrency _currentWinText = null;
        [SerializeField] private BOAW_PulseCurrency _currentMultiplierText = null;

        [SerializeField] private BOAW_MiniGame1CollectButton _collectButton = null;

        [SerializeField] private GameObject _instructions = null;
        [SerializeField] private GameObject _orClick = null;
        [SerializeField] private GameObject _fruitParticles = null;
        [SerializeField] private GameObject _loseText = null;

        /// <summary>
        /// Delays in seconds, waited on by the coroutines below; several of them run at the same
        /// time, so changing one can reorder what the player sees.
        /// </summary>
        [SerializeField] private float _beginDelay = 2.0f;
        [SerializeField] private float _waitForUIDelay = 0.5f;
        [SerializeField] private float _waitForContinueDelay = 1.0f;
        [SerializeField] private float _showEmptyBowlDelay = 1.0f;
        [SerializeField] private float _showMultiplierDelay = 0.25f;
        [SerializeField] private float _afterMultiplierWinDelay = 1.5f;
        [SerializeField] private float _afterMultiplierLoseDelay = 0.25f;
        [SerializeField] private float _winMessageDelay = 1.0f;
        [SerializeField] private float _endBirdWinDelay = 2.0f;
        [SerializeField] private float _loseMessageDelay = 0.5f;
        [SerializeField] private float _endGameDelay = 1.0f;
        [SerializeField] private float _otherResultsDelay = 1.0f;

        /// <summary>
        /// Sound ids passed to IGB_SoundManager.PlaySFX. The ducked variants are chosen when
        /// another message sound plays at the same time.
        /// </summary>
        private string _collectMessageSound = "BOAW_MG1_COLLECT_MESSAGE";
        private string _loseMessageSound = "BOAW_MG1_LOSE_MESSAGE";
        private string _pickLoseSound = "BOAW_MG1_PICK_LOSE";
        private string _pickWinSound = "BOAW_MG1_PICK_WIN";
        private string _duckedPickWinSound = "BOAW_MG1_PICK_WIN_DUCKED";
        private string _winMessageSound = "BOAW_MG1_WIN_MESSAGE";
        private string _multiplierCountUpSound = "BOAW_MG1_MULTI_COUNT_UP_CLICK";
        private string _duckedMultiplierCountUpSound = "BOAW_MG1_MULTI_COUNT_UP_CLICK_DUCKED";

        /// <summary>
        /// Thresholds compared against IG_Random.RandomFloat() in GenerateResult, which only runs
        /// in demo mode: the first pick uses 0.666, later picks use 0.5.
        /// </summary>
        private float _chanceOfMultiplierFirst = 0.666f;
        private float _chanceOfMultiplierSecond = 0.5f;

        /// <summary>
        /// Set in Awake; if more than one instance wakes, the last one is the one every static
        /// method drives.
        /// </summary>
        private static BOAW_MiniGame1 _instance = null;
        /// <summary>
        /// Bet times _multiplierTotal after a win, and 0 after any losing pick, so a loss also
        /// wipes out earlier wins.
        /// </summary>
        private int _amountWon = 0;
        /// <summary>
        /// The values a winning bowl can draw from when results are generated locally.
        /// </summary>
        private int[] _multipliers = null;
        /// <summary>
        /// One entry per bowl, indexed by (int)BowlSide (0 left, 1 middle, 2 right). Negative means
        /// unpicked, 0 means empty, and a positive value is that bowl's multiplier.
        /// </summary>
        private int[] _bowlResults = null;
        /// <summary>
        /// Running multiplier across picks. For example, a first pick of 3 and a second of 2 give
        /// 5.
        /// </summary>
        private int _multiplierTotal;
        private BowlSide _pickedSide = BowlSide.Left;
        /// <summary>
        /// True until ShowResult has handled the first pick's result; it decides whether Collect is
        /// offered and how responses are read.
        /// </summary>
        private bool _isFirstPick;
        /// <summary>
        /// The info panel opens by itself on at most this many BeginDelay runs; the counter is
        /// never reset in this class.
        /// </summary>
        private int _infoPanelTimesOpenMax = 3;
        private int _infoPanelTimesOpen;

        /// <summary>
        /// Stores the instance the static entry points use; no static call may come before this
        /// runs.
        /// </summary>
        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Entry point when the round is shown or restored. It resets every bowl to full and
        /// covered, disables all input, loads the stored state, then starts BeginDelay, which
        /// reveals any opened bowl and re-enables input.
        /// </summary>
        public static void Resume()
        {
            // Removing before adding keeps a repeated Resume from subscribing the handler twice;
            // removing a handler that is not subscribed does nothing.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= _instance.HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += _instance.HandleMiniGameRequestResponded;

            _instance._betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false);

            // All input stays off until BeginDelay has finished its wait.
            _instance._collectButton.DeactivateButton();
            _instance._infoButton.DeactivateButton();
            _instance._leftBowl.DeactivateButton();
            _instance._middleBowl.DeactivateButton();
            _instance._rightBowl.DeactivateButton();

            _instance._leftFull.SetActive(true);
            _instance._middleFull.SetActive(true);
            _instance._rightFull.SetActive(true);

            _instance._leftFruit.SetActive(true);
            _instance._middleFruit.SetActive(true);
            _instance._rightFruit.SetActive(true);

            _instance._leftEmpty.SetActive(false);
            _instance._middleEmpty.SetActive(false);
            _instance._rightEmpty.SetActive(false);

            _instance._leftCover.SetActive(true);
            _instance._middleCover.SetActive(true);
            _instance._rightCover.SetActive(true);

            _instance._leftPick.SetActive(false);
            _instance._middlePick.SetActive(false);
            _instance._rightPick.SetActive(false);

            _instance._leftLoseMultiplier.text = string.Empty;
            _instance._middleLoseMultiplier.text = string.Empty;
            _instance._rightLoseMultiplier.text = string.Empty;

            _instance._leftLoseText.SetActive(false);
            _instance._middleLoseText.SetActive(false);
            _instance._rightLoseText.SetActive(false);

            _instance._bowlAnimator.SetBool(BOOL_IDLE, true);

            // State is loaded after the visual reset, so BeginDelay can overlay it. For example,
            // PickedBowls {-1,4,-1} with Stage 1 restores a second round with the middle bowl
            // opened.
            _instance._multipliers = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_Multipliers");
            _instance._multiplierTotal = IG_MiniGameClient.GetData<int>("BirdsOnAWinline_Picker_Current_Pick");
            _instance._bowlResults = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");

            // This game can be restored at any stage, so we need to restore the UI to what it would've been if it was displayed just before the player left.
            _instance._isFirstPick = IG_MiniGameClient.GetData<byte>("BirdsOnAWinline_Picker_Stage") == 0;

            // Example: bet 100 and a stored total of 3 give 300, so a restored second round shows
            // the same win as before.
            _instance._amountWon = IG_BetManager.CurrentBet * _instance._multiplierTotal;

            if (_instance._isFirstPick == false)
            {
                // Second round, begin to show the win amount
                _instance._uiAnimator.SetTrigger(TRIGGER_RESUME_SHOW);
                // The collect button stays off here even in the second round; BeginDelay turns it
                // on after its wait.
                _instance._collectButton.DeactivateButton();
                _instance._currentMultiplierText.gameObject.SetActive(true);
                _instance._currentWinText.gameObject.SetActive(true);
                // No pulse or count-up sound when restoring, only the current totals.
                _instance.UpdateCurrentWinText(false);
            }
            else
            {
                _instance._currentMultiplierText.gameObject.SetActive(false);
                _instance._currentWinText.gameObject.SetActive(false);
            }

            _instance._fruitParticles.SetActive(false);
            _instance._orClick.SetActive(false);


            // Started through IG_MainGame.RemoteStartCoroutine, like every coroutine in this
            // class, rather than through this component.
            IG_MainGame.RemoteStartCoroutine(_instance.BeginDelay());
        }

        /// <summary>
        /// First applies the restored picks without delay, then waits _beginDelay, hides the main
        /// screen, plays the bowl entrance and enables input for the bowls that are still unpicked.
        /// </summary>
        private IEnumerator BeginDelay()
        {
            // The first bowl with a positive result becomes _pickedSide. For {-1,4,-1} that is
            // Middle. If no entry is positive, _pickedSide keeps its current value, which starts
            // as Left.
            for (int i = 0; i < _bowlResults.Length; i++)
            {
                if (_bowlResults[i] > 0)
                {
                    _pickedSide = (BowlSide)i;
                    break;
                }
            }

            // Only bowls with a positive result are shown empty; a bowl holding 0 stays full and
            // covered. The fixed indexes 0 to 2 assume the array has three entries.
            if (_bowlResults[0] > 0)
            {
                _leftFull.SetActive(false);
                _leftFruit.SetActive(false);
                _leftEmpty.SetActive(true);
                _leftCover.SetActive(false);
            }

            if (_bowlResults[1] > 0)
            {
                _middleFull.SetActive(false);
                _middleFruit.SetActive(false);
                _middleEmpty.SetActive(true);
                _middleCover.SetActive(false);
            }

            if (_bowlResults[2] > 0)
            {
                _rightFull.SetActive(false);
                _rightFruit.SetActive(false);
                _rightEmpty.SetActive(true);
                _rightCover.SetActive(false);
            }

            yield return new WaitForSeconds(_beginDelay);

            BOAW_GameStageHandler.ToggleMainScreen(false);

            _bowlAnimator.SetTrigger(TRIGGER_ENTER);

            _infoButton.ActivateButton();

            // Only negative (unpicked) bowls become clickable and get a pick marker, so a restored
            // second round offers just the two untouched bowls.
            if (_bowlResults[0] < 0)
            {
                _instance._leftBowl.ActivateButton();
                _leftPick.SetActive(true);
            }

            if (_bowlResults[1] < 0)
            {
                _instance._middleBowl.ActivateButton();
                _middlePick.SetActive(true);
            }

            if (_bowlResults[2] < 0)
            {
                _instance._rightBowl.ActivateButton();
                _rightPick.SetActive(true);
            }

            // Collect is offered only from the second pick on, since before the first pick there
            // is nothing to collect.
            if (_isFirstPick == false)
            {
                _collectButton.ActivateButton();
            }

            // The counter goes up on every run, even when the panel is not shown, so the panel
            // opens on the first three runs only.
            if (_infoPanelTimesOpen < _infoPanelTimesOpenMax)
            {
                _infoPanel.gameObject.SetActive(true);
            }
            _infoPanelTimesOpen++;
        }

        /// <summary>
        /// Called with true when the info panel opens and false when it closes; it blocks and then
        /// restores bowl, marker and collect input around the panel.
        /// </summary>
        public static void InfoPanelActive(bool isActive)
        {
            if (isActive)
            {
                _instance._leftBowl.DeactivateButton();
                _instance._middleBowl.DeactivateButton();
                _instance._rightBowl.DeactivateButton();

                _instance._leftPick.SetActive(false);
                _instance._middlePick.SetActive(false);
                _instance._rightPick.SetActive(false);

                _instance._instructions.SetActive(false);

                // The collect button was only active after the first pick, so it is only turned
                // off in that case.
                if (_instance._isFirstPick == false)
                {
                    _instance._collectButton.DeactivateButton();
                }
            }
            else
            {
                // On the first pick all three bowls are enabled. After that only the two sides
                // other than _pickedSide are enabled; _bowlResults is not consulted here.
                if (_instance._isFirstPick)
                {
                    _instance._leftBowl.ActivateButton();
                    _instance._middleBowl.ActivateButton();
                    _instance._rightBowl.ActivateButton();
                }
                else
                {
                    _instance.ActivateUnpickedBowls();
                }

                // A marker is hidden only for the already-picked side after the first pick. For
                // example, Middle picked in round two leaves the left and right markers on.
                _instance._leftPick.SetActive(_instance._pickedSide != BowlSide.Left || _instance._isFirstPick);
                _instance._middlePick.SetActive(_instance._pickedSide != BowlSide.Middle || _instance._isFirstPick);
                _instance._rightPick.SetActive(_instance._pickedSide != BowlSide.Right || _instance._isFirstPick);

                _instance._instructions.SetActive(true);

                if (_instance._isFirstPick == false)
                {
                    _instance._collectButton.ActivateButton();
                }
            }

            // The bowl idle animation is paused while the panel is open and resumes when it
            // closes.
            _instance._bowlAnimator.SetBool(BOOL_IDLE, !isActive);
        }

        /// <summary>
        /// Handles a bowl click: plays that bowl's animation, records the side, disables all input,
        /// stores the side as a byte index and requests a spin. The outcome arrives later in
        /// HandleMiniGameRequestResponded.
        /// </summary>
        public static void PickBowl(BowlSide side)
        {
            switch (side)
            {
                case BowlSide.Left:
                    _instance._bowlAnimator.SetTrigger(TRIGGER_LEFT);
                    break;
                case BowlSide.Middle:
                    _instance._bowlAnimator.SetTrigger(TRIGGER_MIDDLE);
                    break;
                case BowlSide.Right:
                    _instance._bowlAnimator.SetTrigger(TRIGGER_RIGHT);
                    break;
            }

            _instance._pickedSide = side;

            // In demo mode the result is generated here and written to the same data keys before
            // RequestSpin, so the response handler reads it the same way in both modes.
            if (IG_MainGame.DemoMode)
            {
                _instance.GenerateResult();
            }

            if (_instance._isFirstPick == false)
            {
                _instance._collectButton.DeactivateButton();
            }
            _instance._infoButton.DeactivateButton();

            _instance._leftBowl.DeactivateButton();
            _instance._middleBowl.DeactivateButton();
            _instance._rightBowl.DeactivateButton();

            // The byte is the enum's underlying value, so BowlSide must keep Left, Middle, Right
            // as 0, 1, 2 to match _bowlResults.
            IG_MiniGameClient.SetData("MinigameOption_PickLocationIdx", (byte)_instance._pickedSide);
            IG_MiniGameClient.RequestSpin();
        }

        public static void Collect()
        {
            // We are no longer able to collect
            _instance._collectButton.DeactivateButton();

            // The info panel can no longer be opened
            _instance._infoButton.DeactivateButton();

            // Disable all bowls
            _instance._leftBowl.DeactivateButton();
            // All input is turned off before RequestCollect, so no pick can be sent while the
            // collect request is pending.
            _instance._middleBowl.DeactivateButton();
            _instance._rightBowl.DeactivateButton();

            _instance._bowlAnimator.SetBool(BOOL_IDLE, false);

            _instance._leftPick.SetActive(false);
            _instance._middlePick.SetActive(false);
            _instance._rightPick.SetActive(false);

            // In demo mode the remaining bowls are filled locally before the collect request, so
            // ShowOtherResults has values to show.
            if (IG_MainGame.DemoMode)
            {
                _instance.GenerateCollectResults();
            }
            IG_MiniGameClient.RequestCollect();
        }

        /// <summary>
        /// Demo-only result generation. It writes a cumulative Current_Pick value and the updated
        /// PickedBowls array, which HandleMiniGameRequestResponded then reads back.
        /// </summary>
        private void GenerateResult()
        {
            // Generate results for this game
            // *-1 means not picked
            // *0 means loss
            // *positive values are win amounts

            // 2/3 chance of multiplier on first pick.

            var chanceOfMultiplier = _isFirstPick ? _chanceOfMultiplierFirst : _chanceOfMultiplierSecond;
            // The forced state overrides chance. Win always enters the multiplier branch and wins
            // there. Lose always ends in a loss, either through the inner failure branch or the
            // outer one. Any other state leaves it to the random roll.
            var forcedOutcome = BOAW_MiniGame1ForceButton.GetState();

            if (IG_Random.RandomFloat() < chanceOfMultiplier || forcedOutcome == MiniGame1ForceState.Win)
            {
                // Got the multiplier
                if (forcedOutcome != MiniGame1ForceState.Lose)
                {
                    // Got the multiplier and successfully won
                    _bowlResults[((int)_pickedSide)] = _multipliers[IG_Random.RandomInt(_multipliers.Length)];

                    // After a second-pick win, the remaining unpicked bowl is set to 0, so the
                    // last bowl shows as empty.
                    if (_isFirstPick == false)
                    {
                        // Sort other bowls. If they're still unpicked, they should be empty
                        for (int i = 0; i < _bowlResults.Length; i++)
                        {
                            if (_bowlResults[i] < 0)
                            {
                                _bowlResults[i] = 0;
                            }
                        }
                    }
                }
                else
                {
                    // Got the multiplier and failed
                    _bowlResults[((int)_pickedSide)] = 0;

                    // Ramdomly generate other bowl results
                    for (int i = 0; i < _bowlResults.Length; i++)
                    {
                        // On a loss every still-unpicked bowl draws a multiplier, so
                        // ShowOtherResults can show what the other bowls held.
                        if (_bowlResults[i] < 0)
                        {
                            _bowlResults[i] = _multipliers[IG_Random.RandomInt(_multipliers.Length)];
                        }
                    }
                }
            }
            else
            {
                // Did not get the multiplier
                _bowlResults[((int)_pickedSide)] = 0;

                // Ramdomly generate other bowl results
                for (int i = 0; i < _bowlResults.Length; i++)
                {
                    // Same fill as the failure branch: unpicked bowls get a random multiplier,
                    // while already opened bowls keep their values.
                    if (_bowlResults[i] < 0)
                    {
                        _bowlResults[i] = _multipliers[IG_Random.RandomInt(_multipliers.Length)];
                    }
                }
            }

            // This pick's value: 0 on a loss, or the drawn multiplier on a win.
            int totalWin = _bowlResults[((int)_pickedSide)];

            // A first-pick loss is stored as -1 rather than 0; HandleMiniGameRequestResponded
            // turns a negative first result into a total of 0. On later picks a loss adds 0, and
            // the unchanged total is then read as a loss.
            if (_isFirstPick && totalWin == 0)
            {
                totalWin = -1; //Avoid returning server success (as a big win)
            }

            // The stored value is cumulative. For example, a total of 3 plus a draw of 2 stores 5,
            // and the handler subtracts the old total to get this pick's 2.
            IG_MiniGameClient.SetData("BirdsOnAWinline_Picker_Current_Pick", _multiplierTotal + totalWin);
            IG_MiniGameClient.SetData("BirdsOnAWinline_Picker_PickedBowls", _bowlResults);
        }

        /// <summary>
        /// Demo-only fill used on collect. It places exactly one multiplier among the unpicked
        /// bowls. Each unpicked bowl wins with probability remaining multipliers divided by
        /// remaining unpicked bowls, which gives every bowl an equal chance.
        /// </summary>
        private void GenerateCollectResults()
        {
            // Generate results to auto pick if the game state is left in collect
            // *-1 means not picked
            // *0 means loss
            // *positive values are win amounts

            int unpickedBowlCount = _bowlResults.Length - 1;
            // The count starts at Length - 1, which assumes one bowl is already opened. With two
            // unpicked bowls, the first wins with probability 1/2; if it loses, the second wins
            // with 1/1, and if it wins, the second gets 0/1.
            int numberOfMultipliers = 1;

            for (int i = 0; i < _bowlResults.Length; i++)
            {
                if (_bowlResults[i] < 0)
                {
                    if (IG_Random.RandomFloat() < (float)(numberOfMultipliers) / (float)(unpickedBowlCount))
                    {
                        _bowlResults[i] = _multipliers[IG_Random.RandomInt(_multipliers.Length)];
                        numberOfMultipliers -= 1;
                    }
                    else
                    {
                        _bowlResults[i] = 0;
                    }

                    unpickedBowlCount -= 1;
                }
            }

            IG_MiniGameClient.SetData("BirdsOnAWinline_Picker_PickedBowls", _bowlResults);
        }

        /// <summary>
        /// Handles both responses; the spin and collect flags are checked independently. Results
        /// are always read back from the stored data rather than from local fields.
        /// </summary>
        private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            if (e.SpinResponded == true)
            {
                int result = IG_MiniGameClient.GetData<int>("BirdsOnAWinline_Picker_Current_Pick");
                _bowlResults = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");

                int pickAmout;

                // First pick: result is the multiplier, or -1 on a loss. A result of 4 gives pick
                // 4 and total 4; a result of -1 gives pick -1, shown as a loss, and total 0.
                if (_isFirstPick)
                {
                    pickAmout = result;
                    if (result < 0)
                    {
                        _multiplierTotal = 0;
                    }
                    else
                    {
                        _multiplierTotal = result;
                    }
                }
                else
                {
                    // Later picks: the result is cumulative, so this pick's value is the
                    // difference. A total of 4 with result 7 gives 3; result 4 gives 0, a loss.
                    pickAmout = result - _multiplierTotal;
                    _multiplierTotal = result;
                }
                // BOOL_WIN is set before ShowResult fires the bowl's Show trigger. On a loss the
                // bird's Lose trigger is fired here, because ShowResult moves the bird only on a
                // win.
                if (pickAmout > 0)
                {
                    _bowlAnimator.SetBool(BOOL_WIN, true);
                }
                else
                {
                    _bowlAnimator.SetBool(BOOL_WIN, false);
                    _birdAnimator.SetTrigger(TRIGGER_LOSE);
                }

                ShowResult(pickAmout);
            }

            // On collect, the other bowls are revealed and the collect ending plays, using the
            // _amountWon from the last win.
            if (e.CollectResponded == true)
            {
                _bowlResults = IG_MiniGameClient.GetData<int[]>("BirdsOnAWinline_Picker_PickedBowls");
                IG_MainGame.RemoteStartCoroutine(ShowOtherResults());
                IG_MainGame.RemoteStartCoroutine(_instance.WaitForWinMessage(EndState.Collect));
                IGB_GameStageHandler.UpdateAmountWonOnFeature(_amountWon, 0);

                if (IG_MainGame.DemoMode)
                {
                    IG_MiniGameClient.EndMiniGame();
                }
            }
        }

        /// <summary>
        /// The parameter holds this pick's value, not the total. The method sets _amountWon, then
        /// starts the bowl reveal, the multiplier display and either the ending or the continue
        /// sequence, all running side by side.
        /// </summary>
        private void ShowResult(int multiplier)
        {
            bool isWin = multiplier > 0;

            _bowlAnimator.SetTrigger(TRIGGER_SHOW);
            _birdAnimator.SetBool(BOOL_IS_FIRST_PICK, _isFirstPick);

            // The bird flies to the picked bowl only on a win, and that side's pick marker is
            // always hidden.
            switch (_pickedSide)
            {
                case BowlSide.Left:
                    if (isWin == true)
                    {
                        _birdAnimator.SetTrigger(TRIGGER_LEFT);
                    }
                    _leftPick.SetActive(false);
                    break;
                case BowlSide.Middle:
                    if (isWin == true)
                    {
                        _birdAnimator.SetTrigger(TRIGGER_MIDDLE);
                    }
                    _middlePick.SetActive(false);
                    break;
                case BowlSide.Right:
                    if (isWin == true)
                    {
                        _birdAnimator.SetTrigger(TRIGGER_RIGHT);
                    }
                    _rightPick.SetActive(false);
                    break;
                default:
                    break;
            }

            IG_MainGame.RemoteStartCoroutine(ShowEmptyBowl());

            // A win uses the cumulative total (bet 100, total 7 gives 700). Any loss sets the
            // amount to 0, including the wins from earlier picks.
            if (multiplier > 0)
            {
                _amountWon = IG_BetManager.CurrentBet * _multiplierTotal;
            }
            else
            {
                _amountWon = 0;
            }
            IG_MainGame.RemoteStartCoroutine(ShowMultiplier(multiplier, _isFirstPick));

            // The round ends on any loss or after a win on a later pick; only a first-pick win
            // leads to WaitForContinue.
            if (multiplier <= 0 || _isFirstPick == false)
            {
                IGB_GameStageHandler.UpdateAmountWonOnFeature(_amountWon, 0);
                IG_MainGame.RemoteStartCoroutine(WaitForWinMessage(multiplier > 0 ? EndState.Win : EndState.Lose));
                IG_MainGame.RemoteStartCoroutine(ShowOtherResults());

                if (IG_MainGame.DemoMode)
                {
                    IG_MiniGameClient.EndMiniGame();
                }
            }
            else
            {
                IG_MainGame.RemoteStartCoroutine(WaitForContinue());
            }

            // Cleared last, after the branch above has used it and ShowMultiplier has received it
            // as an argument.
            _isFirstPick = false;
        }

        /// <summary>
        /// After _otherResultsDelay, labels every bowl except the picked one: a positive value
        /// shows as "X" plus the value, and anything else shows the lose text. It reads
        /// _bowlResults when it runs, not when it is started.
        /// </summary>
        private IEnumerator ShowOtherResults()
        {
            yield return new WaitForSeconds(_otherResultsDelay);

            int leftResult = _bowlResults[0];
            int middleResult = _bowlResults[1];
            int rightResult = _bowlResults[2];

            if (_pickedSide != BowlSide.Left)
            {
                if (leftResult > 0)
                {
                    _leftLoseMultiplier.text = "X" + leftResult;
                    _leftLoseText.SetActive(false);
                }
                else
                {
                    _leftLoseMultiplier.text = string.Empty;
                    _leftLoseText.SetActive(true);
                }
            }

            if (_pickedSide != BowlSide.Middle)
            {
                if (middleResult > 0)
                {
                    _middleLoseMultiplier.text = "X" + middleResult;
                    _middleLoseText.SetActive(false);
                }
                else
                {
                    _middleLoseMultiplier.text = string.Empty;
                    _middleLoseText.SetActive(true);
                }
            }

            if (_pickedSide != BowlSide.Right)
            {
                if (rightResult > 0)
                {
                    _rightLoseMultiplier.text = "X" + rightResult;
                    _rightLoseText.SetActive(false);
                }
                else
                {
                    _rightLoseMultiplier.text = string.Empty;
                    _rightLoseText.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Swaps the picked bowl to empty after _showEmptyBowlDelay, the same swap BeginDelay
        /// applies to restored picks.
        /// </summary>
        private IEnumerator ShowEmptyBowl()
        {
            yield return new WaitForSeconds(_showEmptyBowlDelay);

            switch (_pickedSide)
            {
                case BowlSide.Left:
                    _leftFull.SetActive(false);
                    _leftFruit.SetActive(false);
                    _leftEmpty.SetActive(true);
                    _leftCover.SetActive(false);
                    break;
                case BowlSide.Middle:
                    _middleFull.SetActive(false);
                    _middleFruit.SetActive(false);
                    _middleEmpty.SetActive(true);
                    _middleCover.SetActive(false);
                    break;
                case BowlSide.Right:
                    _rightFull.SetActive(false);
                    _rightFruit.SetActive(false);
                    _rightEmpty.SetActive(true);
                    _rightCover.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// isFirstPick is passed in because ShowResult sets _isFirstPick to false before this
        /// coroutine resumes from its first wait.
        /// </summary>
        private IEnumerator ShowMultiplier(int multiplier, bool isFirstPick)
        {
            yield return new WaitForSeconds(_showMultiplierDelay);

            if (multiplier > 0)
            {
                _multiplierText.text = "X" + multiplier;
                _loseText.SetActive(false);

                // The ducked win sound is used on later picks, where the win message sound plays
                // as well.
                IGB_SoundManager.PlaySFX(isFirstPick ? _pickWinSound : _duckedPickWinSound);
                if (isFirstPick == false)
                {
                    IGB_SoundManager.PlaySFX(_winMessageSound);
                }
            }
            else
            {
                _multiplierText.text = string.Empty;
                _loseText.SetActive(true);

                IGB_SoundManager.PlaySFX(_pickLoseSound);
            }

            switch (_pickedSide)
            {
                case BowlSide.Left:
                    _multiplierAnimator.SetTrigger(TRIGGER_LEFT);
                    break;
                case BowlSide.Middle:
                    _multiplierAnimator.SetTrigger(TRIGGER_MIDDLE);
                    break;
                case BowlSide.Right:
                    _multiplierAnimator.SetTrigger(TRIGGER_RIGHT);
                    break;
                default:
                    break;
            }

            // A win refreshes the counters after _afterMultiplierWinDelay; a loss plays the UI
            // lose animation after _afterMultiplierLoseDelay.
            if (multiplier > 0)
            {
                yield return new WaitForSeconds(_afterMultiplierWinDelay);
                UpdateCurrentWinText(true);
            }
            else
            {
                yield return new WaitForSeconds(_afterMultiplierLoseDelay);
                _uiAnimator.SetTrigger(TRIGGER_LOSE);
            }
        }

        /// <summary>
        /// Resets both counters to 0 and then sets their targets, so each update counts up from
        /// zero. The shown multiplier comes from _amountWon divided by the current bet: 700 with
        /// bet 100 gives 7.
        /// </summary>
        private void UpdateCurrentWinText(bool pulseText = true)
        {
            string amount = IG_CreditManager.FormatCurrency(_amountWon, false);
            _currentMultiplierText.gameObject.SetActive(true);
            _currentWinText.gameObject.SetActive(true);

            _currentMultiplierText.UpdateAmount(0, false);
            _currentWinText.UpdateAmount(0, false);

            _currentMultiplierText.UpdateAmount((int)Math.Ceiling((float)(_amountWon / IG_BetManager.CurrentBet)), pulseText);
            _currentWinText.UpdateAmount(_amountWon, pulseText);

            _winText.text = amount;
            _collectedText.text = amount;

            // The ducked count-up sound is chosen while the win message sound is still playing.
            if (pulseText)
            {
                IGB_SoundManager.PlaySFX(IGB_SoundManager.IsSFXPlaying(_winMessageSound) ?
                    _duckedMultiplierCountUpSound : _multiplierCountUpSound);
            }
        }

        /// <summary>
        /// Runs only after a first-pick win: shows the win UI, then re-enables the two other bowls,
        /// collect and info, and plays the bowl continue animation.
        /// </summary>
        private IEnumerator WaitForContinue()
        {
            yield return new WaitForSeconds(_waitForUIDelay);

            _uiAnimator.SetTrigger(TRIGGER_SHOW);

            yield return new WaitForSeconds(_waitForContinueDelay);

            ActivateUnpickedBowls();

            _collectButton.ActivateButton();
            _infoButton.ActivateButton();

            _orClick.SetActive(true);

            _bowlAnimator.SetTrigger(TRIGGER_CONTINUE);
        }

        /// <summary>
        /// Enables the two bowls other than _pickedSide. With a single earlier pick these are
        /// exactly the unpicked bowls.
        /// </summary>
        private void ActivateUnpickedBowls()
        {
            switch (_pickedSide)
            {
                case BowlSide.Left:
                    _leftBowl.DeactivateButton();
                    _middleBowl.ActivateButton();
                    _rightBowl.ActivateButton();
                    break;
                case BowlSide.Middle:
                    _leftBowl.ActivateButton();
                    _middleBowl.DeactivateButton();
                    _rightBowl.ActivateButton();
                    break;
                case BowlSide.Right:
                    _leftBowl.ActivateButton();
                    _middleBowl.ActivateButton();
                    _rightBowl.DeactivateButton();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ending sequence. Win and Lose wait before their message, while Collect shows its message
        /// at once. All three then hide the markers, play the exit animations, restore the main
        /// screen, wait and raise OnGameEnded.
        /// </summary>
        private IEnumerator WaitForWinMessage(EndState state)
        {
            switch (state)
            {
                case EndState.Win:
                    {
                        yield return new WaitForSeconds(_winMessageDelay);
                        _fruitParticles.SetActive(true);
                        _winMessageAnimator.SetTrigger(TRIGGER_WIN);
                        break;
                    }
                case EndState.Lose:
                    {
                        yield return new WaitForSeconds(_loseMessageDelay);
                        _winMessageAnimator.SetTrigger(TRIGGER_LOSE);
                        _birdAnimator.SetTrigger(TRIGGER_FORCE_TAKEOFF);
                        IGB_SoundManager.PlaySFX(_loseMessageSound);
                        break;
                    }
                case EndState.Collect:
                    {
                        _winMessageAnimator.SetTrigger(TRIGGER_COLLECT);
                        IGB_SoundManager.PlaySFX(_collectMessageSound);
                        break;
                    }
                default:
                    break;
            }

            _leftPick.SetActive(false);
            _middlePick.SetActive(false);
            _rightPick.SetActive(false);

            // The extra wait happens only on a win, leaving time for the bird's win animation
            // before the exit triggers.
            if (state == EndState.Win)
            {
                yield return new WaitForSeconds(_endBirdWinDelay);
            }

            _bowlAnimator.SetTrigger(TRIGGER_EXIT);
            _birdAnimator.SetTrigger(TRIGGER_EXIT);
            _uiAnimator.SetTrigger(TRIGGER_EXIT);

            BOAW_GameStageHandler.ToggleMainScreen(true);

            yield return new WaitForSeconds(_endGameDelay);

            // Shown whenever nothing was won, which includes every loss.
            if (_amountWon == 0)
            {
                IG_AlphaManager.SetNewAlphaMessage("Better luck next time!", AlphaAnimationType.ALPHA_STATIC, AlphaPriority.PRIORITY_HIGH, 5f);
            }

            if (OnGameEnded != null)
            {
                OnGameEnded();
            }

            // Unsubscribes so later responses are ignored until the next Resume subscribes again.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= _instance.HandleMiniGameRequestResponded;
        }

        /// <summary>
        /// The handler is an instance method on a static event, so it is removed here too, in case
        /// the object is destroyed before a round ends.
        /// </summary>
        private void OnDestroy()
        {
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }
    }
}
