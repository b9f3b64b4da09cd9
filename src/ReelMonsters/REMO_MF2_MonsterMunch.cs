/*
 * Runs a wheel bonus round. ResumeMiniGame2 loads the slot multipliers, landed flags and amount
 * won, sorts the multipliers into a UI row and resets the wheel; each button click then calls
 * SpinWheel, which starts the spinner and requests a spin. The response handler reads the server's
 * pick and schedules StopSpin. When the wheel stops, SwapCollect animates the landed food through
 * the machine, refreshes the totals via MachineLoop and RefreshValues, and swaps that slot for a
 * bomb. Landing on a flagged slot ends the round in WinMessage, which sets the flag
 * WaitForMiniGame polls. Every static entry point goes through _instance, which Awake sets.
 */
using LordeLix.IGCommon_2_48;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.ReelMonsters
{
    public class REMO_MF2_MonsterMunch : MonoBehaviour
    {
        // ---SET IN INSPECTOR---
        [Tooltip("How many seconds to spin for before stopping automatically.")]
        [SerializeField] protected float _spinTime = 1.0f;
        /// <summary>
        /// The wheel instance that SpinWheel and StopSpin drive. ResetSpinner, SetTrap and
        /// GetFoodTransform are static calls on the same class.
        /// </summary>
        [SerializeField] protected REMO_MF2_ProceduralSpinner _spinner;
        [Tooltip("Turn on to output the debug information for this spin.")]
        [SerializeField] protected bool _debug;

        // ---WHEEL EVENTS---
        [SerializeField] private Sprite[] _foodSprites;
        [SerializeField] private Sprite _bombSprite;
        [SerializeField] private Sprite _gameOverSprite;

        // ---GAME STATS---
        [SerializeField] private Transform[] _foodUI;             // Parent holding all foodUI.
        [SerializeField] private TextMesh[] _multiplierUIText;
        [SerializeField] private Transform[] _bombUI;             // Parent holding all bombUI.
        /// <summary>
        /// Full scale of a row icon. SwapUI and RefreshValues lerp between zero and this.
        /// </summary>
        [SerializeField] private float _UIScale;

        [SerializeField] TextMesh _amountWonText;
        [SerializeField] TextMesh _totalMultiplierText;
        [SerializeField] TextMesh _betAmountText;

        /// <summary>
        /// All four arrays are handed to FoodBlink, which switches each object on for
        /// _foodBlinkTime seconds at random intervals.
        /// </summary>
        [SerializeField] GameObject[] _foodUIEyes;
        [SerializeField] GameObject[] _bombUIEyes;
        [SerializeField] GameObject[] _foodSpinnerEyes;
        [SerializeField] GameObject[] _bombSpinnerEyes;

        // All the cogs on the machine.
        [SerializeField] Transform[] _machineCogs;

        // ---ANIMATIONS---
        [SerializeField] Color _amountWonPulsingColour;

        /// <summary>
        /// _machineFood slides through the machine in MachineLoop. _machineResult then shows
        /// _goodResult or _badResult for a second. _droppedFood falls out of the left pipe at the
        /// end of SwapCollect.
        /// </summary>
        [SerializeField] SpriteRenderer _machineFood;
        [SerializeField] SpriteRenderer _machineResult;
        [SerializeField] SpriteRenderer _droppedFood;
        [SerializeField] Sprite _goodResult;
        [SerializeField] Sprite _badResult;

        /// <summary>
        /// _machineFood rests at _machineFoodStartPos between spins. _droppedFood follows
        /// _dropSpeedCurve from its start to its end position while growing to
        /// _droppedFoodMaxScale.
        /// </summary>
        [SerializeField] Vector3 _machineFoodStartPos;
        [SerializeField] Vector3 _machineFoodEndPos;
        [SerializeField] Vector3 _droppedFoodStartPos;
        [SerializeField] Vector3 _droppedFoodEndPos;
        [SerializeField] float _droppedFoodMaxScale = 0.5f;
        [SerializeField] AnimationCurve _dropSpeedCurve;

        /// <summary>
        /// Gets the Eat trigger for a fresh slot and Fail for a flagged one.
        /// </summary>
        [SerializeField] Animator _hungryMonsterAnimator;


        [SerializeField] private TextMesh _winMessageText;
        [SerializeField] private TextMesh _winMessageAmountWinText;
        [SerializeField] private Vector3 _winMessageMaxScale;
        [SerializeField] private Vector3 _winMessageAmountWonMaxScale;
        /// <summary>
        /// Element 0 is for the win message text and element 1 for the amount text; WinMessage
        /// reads both, so each array needs two entries.
        /// </summary>
        [SerializeField] private Vector3[] _winMessageStartPosition;
        [SerializeField] private Vector3[] _winMessageEndPosition;
        [SerializeField] private ParticleSystem[] _winParticles;
        [SerializeField] private SpriteRenderer _winBackground;
        [SerializeField] private GameObject[] _winDragons;

        /// <summary>
        /// Wandering characters. SwitchCharacterExpression picks their face sprites from the face
        /// arrays, reading index 0 for normal, 1 for worried and 2 for happy.
        /// </summary>
        [SerializeField] private Transform _waiter;
        [SerializeField] private Transform _chef;
        [SerializeField] private Animator _waiterAnimator;
        [SerializeField] private Animator _chefAnimator;
        [SerializeField] private SpriteRenderer _waiterFaceRenderer;
        [SerializeField] private SpriteRenderer _chefFaceRenderer;
        [SerializeField] private Sprite[] _waiterFaces;
        [SerializeField] private Sprite[] _chefFaces;
        /// <summary>
        /// Local positions CharacterLoop walks between. Each array needs at least two, since
        /// picking the next waypoint retries until it differs from the current one.
        /// </summary>
        [SerializeField] private Vector3[] _waiterWaypoints;
        [SerializeField] private Vector3[] _chefWaypoints;
        /// <summary>
        /// Units per second passed to Vector3.MoveTowards.
        /// </summary>
        [SerializeField] private float _characterMoveSpeed = 1.0f;

        /// <summary>
        /// The walk loops are kept in the first two handles. The blink handles let a repeated
        /// ResumeMiniGame2 skip starting a second blink loop, and OnDisable stops and nulls them.
        /// </summary>
        private Coroutine _waiterRoutine;
        private Coroutine _chefRoutine;
        private Coroutine _waiterBlinkRoutine;
        private Coroutine _chefBlinkRoutine;

        // --- PIPE STUFF ---
        [SerializeField] Transform _machineBody;
        [SerializeField] Transform _machineBodyOverlay;
        [SerializeField] Transform _leftPipe;
        [SerializeField] Transform _rightPipe;
        [SerializeField] TextMesh _machineText;
        /// <summary>
        /// Sorted row position of the last landed slot, set in SwapCollect. The next SpinWheel
        /// grows the bomb there when that slot is now flagged.
        /// </summary>
        [SerializeField] private int _currentFoodIndex;
        /// <summary>
        /// Drives where the machine text sits as it slides toward the camera in MultiplierTextLoop;
        /// its scale still grows linearly.
        /// </summary>
        [SerializeField] AnimationCurve _machineTextCurve;
        /// <summary>
        /// Radius of the random per-frame jitter applied to the pipes and the machine body.
        /// </summary>
        [SerializeField] float _shakeRadius = 0.01f;
        /// <summary>
        /// How long FoodBlink keeps an object active. The next field feeds the random wait between
        /// blinks as RandomInt(_foodBlinkMaxDelay + 1).
        /// </summary>
        [SerializeField] float _foodBlinkTime = 0.5f;
        [SerializeField] int _foodBlinkMaxDelay = 5;

        /// <summary>
        /// Selects the face sprite index in SwitchCharacterExpression; the index order there
        /// (normal 0, worried 1, happy 2) is not the declaration order.
        /// </summary>
        private enum EmotionState
        {
            normal,
            worried,
            happy
        }
        /// <summary>
        /// Peak scale of the machine text when it pops out toward the camera.
        /// </summary>
        [SerializeField] float _machineTextMaxScale = 5.0f;

        /// <summary>
        /// True when the resumed amount won is zero. While it is true, demo spins do not flag the
        /// previous pick and RefreshValues skips turning a row icon into a bomb; SpinWheel clears
        /// it.
        /// </summary>
        private bool _firstSpin = true;

        private EmotionState _emotion;

        // ---VISUAL SHIT---
        protected bool _canLeaveMiniGame;
        /// <summary>
        /// Enabled when the pick lands on a flagged slot, before the losing animation plays.
        /// </summary>
        [SerializeField] GameObject _transitionCollider;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The static resume and response handlers reach
        /// every field through it, so they fail with a null reference if no instance is awake.
        /// </summary>
        private static REMO_MF2_MonsterMunch _instance;

        // Awake baby
        private void Awake()
        {
            _instance = this;

            // Attaches the listener for the spin request's return.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            // Removing before adding keeps exactly one copy of the static handler on the event,
            // however many times Awake runs.
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

            // Attaches the listener for when the button is clicked.
            REMO_MF2_SpinnerButton.OnClick -= SpinWheel;
            // SpinWheel is an instance method, so the removal only drops a delegate bound to this
            // same instance.
            REMO_MF2_SpinnerButton.OnClick += SpinWheel;
        }

        // ---NEW STUFF---
        // ---INSTANTIATE A GAME---
        public static void ResumeMiniGame2()
        {
            // Blocks WaitForMiniGame until WinMessage finishes.
            _instance._canLeaveMiniGame = false;

            // Deactivating and blanking out the text of the spin button.
            REMO_MF2_SpinnerButton.DeactivateButtons();

            // Data gathering.
            _instance._currentWheelIndex = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Spinner_CurrentPickIdx");
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._spinnerMultipliers = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Spinner_Multipliers");
            _instance._functionalMultipliers = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Spinner_Landed");
            // Read before CalculateTotalMultiplier, which divides by it.
            _instance._currentBetAmount = IG_BetManager.CurrentBet;
            _instance._totalMultiplier = _instance.CalculateTotalMultiplier();

            // A nonzero amount means earlier spins of this round already landed, so the first-spin
            // handling is skipped.
            if (_instance._amountWon == 0)
            {
                _instance._firstSpin = true;
            }
            else
            {
                _instance._firstSpin = false;
            }

            // Demo mode shuffles before SortMultipliers, so _indexList is built from the shuffled
            // wheel order.
            if (IG_MainGame.DemoMode)
            {
                _instance.ShuffleMultipliers();
            }

            // Must run before RefreshValues and ResetSpinner, because both read _UIMultipliers or
            // _indexList.
            _instance.SortMultipliers();

            // Calls the refreshing numbers routine.
            _instance._refreshValuesRoutine = _instance.StartCoroutine(_instance.RefreshValues(_instance._currentWheelIndex, true));

            // Resets the spinner.
            REMO_MF2_ProceduralSpinner.ResetSpinner(_instance._indexList);

            _instance._emotion = EmotionState.normal;
            _instance.SwitchCharacterExpression();

            // Grow each bomb.
            for (int i = 0; i < _instance._functionalMultipliers.Length; i++)
            {
                if (_instance._functionalMultipliers[i] == 1)
                {
                    _instance.StartCoroutine(REMO_MF2_ProceduralSpinner.SetTrap(i, 10f));
                    // Wheel slot i and its row position differ; the row, food and bomb arrays all
                    // use the sorted position.
                    int uiIndex = _instance._indexList[i];
                    _instance.StartCoroutine(_instance.SwapUI(uiIndex, 10f));

                    _instance._foodParents[uiIndex].localScale = Vector3.zero;
                    _instance._foodItems[uiIndex].gameObject.SetActive(false);

                    _instance._bombItems[uiIndex].gameObject.SetActive(true);
                    _instance.StartCoroutine(_instance.GrowBomb(uiIndex, 1f));
                }
            }

            // Characters only wander on screens at least 16:10 wide. A 16:9 screen gives 1.78 and
            // shows them; 4:3 gives 1.33 and hides them. The chef passes canFlip false, so only
            // the waiter mirrors when walking.
            float ratio = 16.0f / 10.0f;
            if (Camera.main.aspect >= ratio)
            {
                _instance._waiterRoutine = _instance.StartCoroutine(_instance.CharacterLoop(_instance._waiter, _instance._waiterAnimator, _instance._waiterWaypoints));
                _instance._chefRoutine = _instance.StartCoroutine(_instance.CharacterLoop(_instance._chef, _instance._chefAnimator, _instance._chefWaypoints, false));
            }
            else
            {
                _instance._waiter.gameObject.SetActive(false);
                _instance._chef.gameObject.SetActive(false);
            }

            // Started only when not already running; OnDisable resets these handles.
            if (_instance._waiterBlinkRoutine == null)
            {
                _instance._waiterBlinkRoutine = _instance.StartCoroutine(_instance.Blink(_instance._waiterAnimator));
            }
            if (_instance._chefBlinkRoutine == null)
            {
                _instance._chefBlinkRoutine = _instance.StartCoroutine(_instance.Blink(_instance._chefAnimator));
            }

            // One loop blinks all four eye arrays, and it is not kept in a handle.
            _instance.StartCoroutine(_instance.FoodBlink(_instance._foodBlinkTime, _instance._foodBlinkMaxDelay, _instance._foodUIEyes, _instance._bombUIEyes, _instance._foodSpinnerEyes, _instance._bombSpinnerEyes));

            IGB_SoundManager.PlaySFX("RM_Mini_2_Ambience");

            // The buttons were disabled at the top, so no spin can start while the state above is
            // loading.
            REMO_MF2_SpinnerButton.ActivateButtons();
        }

        
        /// <summary>
        /// The current total as a whole multiple of the bet, using integer division: 550 won on a
        /// 100 bet gives 5. A zero bet throws DivideByZeroException.
        /// </summary>
        private int CalculateTotalMultiplier()
        {
            return (_amountWon / _currentBetAmount);
        }


        // ---SPINNER STUFF SHOULD BE SEPERATE TO THE "PICKY" STUFF---
        //-----------WHEEL STUFF-------------
        // This is what gets called to spin.
        private void SpinWheel()
        {
            // Snapshots the totals before they change, so that RefreshValues later counts up from
            // these to the new values.
            _prevTotalMultiplier = _totalMultiplier;
            // Deactivating the buttons while the wheel is spinning.
            REMO_MF2_SpinnerButton.DeactivateButtons();

            IGB_SoundManager.PlaySFX("RM_Mini_2_Spin_Start");

            // Faces go back to neutral for each spin; SwapCollect sets happy or worried when the
            // spin lands.
            _emotion = EmotionState.normal;
            SwitchCharacterExpression();

            // Calls the function to close the "spinny" part of the wheel.
            _spinner.StartSpinning();
            _prevAmountWon = _amountWon;

            // Calculations are to be done here when the spin starts.
            if (IG_MainGame.DemoMode)
            {
                // All the local stuff that is done to fake a response.

                if (!_instance._firstSpin)
                {
                    // From the second spin on, the slot picked last time is flagged as landed and
                    // written back to the client data that the re-read below picks up.
                    _functionalMultipliers[_currentWheelIndex] = Convert.ToByte(1);
                    IG_MiniGameClient.SetData("Reel_Monster_Slots_Spinner_Landed", _functionalMultipliers);
                }

                // Sets new current.
                _currentWheelIndex = IG_Random.RandomInt(_spinner.anchors.Length);
                if (REMO_MF2_ForceResult.forcedResult != -1)
                {
                    // A value of 8 forces a bomb by picking the first slot already flagged 1. If
                    // no slot is flagged, the random pick stays.
                    if (REMO_MF2_ForceResult.forcedResult == 8)
                    {
                        for (int i = 0; i < _functionalMultipliers.Length; i++)
                        {
                            if (_functionalMultipliers[i] == 1)
                            {
                                _currentWheelIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any other value is a sorted row position: the first wheel slot whose
                        // _indexList entry matches is picked, so 0 forces the lowest multiplier.
                        // With no match the random pick stays.
                        for (int i = 0; i < _indexList.Length; i++)
                        {
                            if (_indexList[i] == REMO_MF2_ForceResult.forcedResult)
                            {
                                _currentWheelIndex = i;
                                break;
                            }
                        }
                    }
                }



                // Saving the new result to the public variables.
                IG_MiniGameClient.SetData("Reel_Monster_Slots_Spinner_CurrentPickIdx", Convert.ToByte(_currentWheelIndex));

                // No money awarded when landing on a bomb.
                if (_functionalMultipliers[_currentWheelIndex] != 1)
                {
                    _amountWon += IG_BetManager.CurrentBet * _spinnerMultipliers[_currentWheelIndex];
                }
                
                IG_MiniGameClient.SetData("MinigameState_AmountWon", _amountWon);
            }

            // Re-read so that both modes use the client's landed flags from here on.
            _functionalMultipliers = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Spinner_Landed");

            // lastIndex is the slot where the spinner last stopped. When that slot is now flagged,
            // the bomb left at _currentFoodIndex by the last SwapCollect grows back over about one
            // second. The bounds check runs this only for indices 0 to 7.
            if (_spinner.lastIndex >= 0 && _spinner.lastIndex < 8 && _functionalMultipliers[_spinner.lastIndex] == 1)
            {
                StartCoroutine(GrowBomb(_currentFoodIndex, 1f));
            }

            // Requests a spin from the server.
            IG_MiniGameClient.RequestSpin();

            _firstSpin = false; // da first spin is over lmao
        }

        // When the server has responded to the miniGame settings.
        private static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Best to check its the correct type of request being sent.
            if (e.CurrentMiniGameNumber == 2 &&
                e.SpinResponded)
            {
                // Only spin responses for minigame 2 reach here. The server's amount and pick
                // overwrite any local demo values.
                _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
                _instance._currentWheelIndex = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Spinner_CurrentPickIdx");

                // Updating the value of the player's potential amount won.
                IGB_GameStageHandler.UpdateAmountWonOnFeature(_instance._amountWon, 0);

                // Stops the wheel after its spin-up time plus _spinTime. StopSpin reads
                // _currentWheelIndex, which is set just above.
                _instance.StartCoroutine(_instance.DelayedStop(_instance._spinner, _instance._spinner.speedUpTime + _instance._spinTime));

                // Recomputed here so that the RefreshValues started after the machine animation
                // counts up to the new total.
                _instance._totalMultiplier = _instance.CalculateTotalMultiplier();
            }
        }

        //---NEW PICKY STUFF---

        ////////////////////////////////////////
        /////Text/Amount Variables///////////
        ///////////////////////////////////////

        [SerializeField] private int _amountWon;
        [SerializeField] private int _currentWheelMultiplier;
        /// <summary>
        /// Wheel slot of the current pick, taken from client data. StopSpin lands on it and
        /// MachineLoop reads its flag.
        /// </summary>
        [SerializeField] private int _currentWheelIndex;
        [SerializeField] private int _totalMultiplier;

        /// <summary>
        /// The first array holds one multiplier per wheel slot. The second holds 1 for each slot
        /// already landed; landing there again ends the round.
        /// </summary>
        [SerializeField] private byte[] _spinnerMultipliers;
        [SerializeField] private byte[] _functionalMultipliers;

        /// <summary>
        /// _UIMultipliers is the ascending row of multipliers; _indexList maps each wheel slot to
        /// its position in that row.
        /// </summary>
        [SerializeField] private List<int> _UIMultipliers;
        [SerializeField] private int[] _indexList;

        /// <summary>
        /// Totals from before the current spin, set in SwapCollect's caller chain via SpinWheel as
        /// the starting point for RefreshValues.
        /// </summary>
        int _prevAmountWon;
        int _prevTotalMultiplier;
        int _currentBetAmount;

        /// <summary>
        /// All three arrays are indexed by row position. SwapCollect and GrowBomb animate the
        /// parent's scale and position, while the food and bomb objects are only toggled.
        /// </summary>
        [SerializeField] Transform[] _foodItems;
        [SerializeField] Transform[] _bombItems;

        [SerializeField] Transform[] _foodParents;
        /// <summary>
        /// World position the food shrinks into during SwapCollect.
        /// </summary>
        [SerializeField] Transform _pipeLocation;

        /// <summary>
        /// Non-null while RefreshValues runs. MachineLoop starts a new refresh only when it is
        /// null, so two count-ups never overlap.
        /// </summary>
        Coroutine _refreshValuesRoutine;

        private IEnumerator RefreshValues(int wheelResult, bool updateUI = false)
        {
            // Scale the amount text grows to while it counts.
            float multiplerUITextScale = 2.34f;


            // The totals are copied at the start, so values changed by a later spin during the
            // animation do not move this count's end point.
            int newAmountWon = _amountWon;
            int newPrevAmountWon = _prevAmountWon;
            int newTotalMultiplier = _totalMultiplier;
            int newPrevTotalMultiplier = _prevTotalMultiplier;

            // The resume call shows every food icon at full scale with its x-label and hides every
            // bomb icon; later calls only play the increase sound.
            if (updateUI)
            {
                _betAmountText.text = IG_CreditManager.FormatCurrency(_currentBetAmount);

                for (int i = 0; i < _instance._foodUI.Length; i++)
                {
                    _foodUI[i].gameObject.SetActive(true);
                    _foodUI[i].transform.localScale = Vector3.one * _UIScale;
                    _multiplierUIText[i].text = "x" + _UIMultipliers[i];

                    _bombUI[i].gameObject.SetActive(false);
                }

            }
            else
            {
                IGB_SoundManager.PlaySFX("RM_Mini_2_Multiplier_Increase");
            }
            // Editing the text.
            int amountWonIncrement = LerpTextValues(newPrevAmountWon, newAmountWon);
            int multiplierIncrement = LerpTextValues(newPrevTotalMultiplier, newTotalMultiplier);

            // The steps are at least 1 so the count always finishes. Counting 0 to 30 at 50 fps
            // gives 0.6, which truncates to 0 and is raised to 1, so the count takes 30 frames.
            if (amountWonIncrement < 1)
            {
                amountWonIncrement = 1;
            }

            if (multiplierIncrement < 1)
            {
                multiplierIncrement = 1;
            }

            // Kept so the text returns to this scale after the count.
            Vector3 amountWonScale = _amountWonText.transform.localScale;

            float timer = 0.0f;

            int refreshSpeedScale = 5;
            // Grows the amount text to its counting scale in about 0.2 seconds, since the timer
            // advances five times real time.
            while (timer <= 1.0f)
            {
                _amountWonText.transform.localScale = Vector3.Lerp(amountWonScale, Vector3.one * multiplerUITextScale, timer);
                timer += Time.deltaTime * refreshSpeedScale;
                yield return null;
            }

            timer = 0.0f;
            int numberOfPulses = 5;
            int numberOfColourPulses = numberOfPulses * 2;
            // Both counters step every frame and clamp at their targets. The loop ends only when
            // both are reached, and it is skipped if nothing changed. While counting, the amount
            // text pulses in scale and between white and the pulsing colour.
            while (newPrevAmountWon < newAmountWon || newPrevTotalMultiplier < newTotalMultiplier)
            {
                // Amount won.
                newPrevAmountWon += amountWonIncrement;
                if (newPrevAmountWon >= newAmountWon)
                {
                    newPrevAmountWon = newAmountWon;
                }

                _amountWonText.text = IG_CreditManager.FormatCurrency(newPrevAmountWon);

                _amountWonText.transform.localScale = Vector3.Lerp(Vector3.one * multiplerUITextScale, new Vector3((Mathf.PingPong(Time.time * numberOfPulses, 0.2f) + multiplerUITextScale), (Mathf.PingPong(Time.time * numberOfPulses, 0.2f) + multiplerUITextScale), 1.0f), timer);
                _amountWonText.color = Color.Lerp(Color.white, _amountWonPulsingColour, Mathf.PingPong(Time.time * (numberOfColourPulses), 1.0f));
                timer += Time.deltaTime;
                // Multiplier.
                newPrevTotalMultiplier += multiplierIncrement;
                if (newPrevTotalMultiplier >= newTotalMultiplier)
                {
                    newPrevTotalMultiplier = newTotalMultiplier;
                }
                _totalMultiplierText.text = "x" + newPrevTotalMultiplier;

                yield return null;
            }

            // Zero clears the text rather than showing a formatted zero.
            if (newAmountWon != 0)
            {
                _amountWonText.text = IG_CreditManager.FormatCurrency(newAmountWon);
            }
            else
            {
                _amountWonText.text = string.Empty;
            }

            timer = 0.0f;
            // Shrinks back and fades to white over the same 0.2 seconds.
            while (timer <= 1.0f)
            {
                _amountWonText.transform.localScale = Vector3.Lerp(Vector3.one * multiplerUITextScale, amountWonScale, timer);
                _amountWonText.color = Color.Lerp(_amountWonPulsingColour, Color.white, timer);
                timer += Time.deltaTime * refreshSpeedScale;
                yield return null;
            }

            if (newTotalMultiplier != 0)
            {
                _totalMultiplierText.text = "x" + newTotalMultiplier;
            }
            else
            {
                _totalMultiplierText.text = string.Empty;
            }

            // Needs to update the UI of the multipliers.
            if (!_firstSpin)
            {
                yield return StartCoroutine(SwapUI(_indexList[wheelResult], 2f));
            }

            // Every label is given the last label's character size.
            float characterSize = _multiplierUIText[_multiplierUIText.Length - 1].characterSize;
            for (int i = 0; i < _multiplierUIText.Length; i++)
            {
                _multiplierUIText[i].characterSize = characterSize;
            }

            yield return null;
            // Cleared last so that MachineLoop can start the next refresh.
            _refreshValuesRoutine = null;
        }


        // Swaps the UI and sets the spinner.
        private IEnumerator SwapUI(int index, float speedModifier = 1.0f)
        {
            IGB_SoundManager.PlaySFX("RM_Mini_2_Top_Multipliers");

            // Shrinks the food icon at this row position if it is shown, then grows the bomb icon
            // if it is not already shown. Each phase takes about 1/speedModifier seconds, so a
            // speed of 10 takes 0.1 s.
            float timer = 0.0f;
            if (_foodUI[index].gameObject.activeSelf)
            {
                while (timer <= 1.0f)
                {
                    _foodUI[index].localScale = Vector3.Lerp(Vector3.one * _UIScale, Vector3.zero, timer);
                    timer += Time.deltaTime * speedModifier;
                    yield return null;
                }
            }

            // An icon already showing a bomb is left as it is, so the resume replay and a later
            // RefreshValues can target the same index.
            if (!_bombUI[index].gameObject.activeSelf)
            {
                _foodUI[index].gameObject.SetActive(false);
                _bombUI[index].gameObject.SetActive(true);

                timer = 0.0f;
                while (timer <= 1.0f)
                {
                    _bombUI[index].localScale = Vector3.Lerp(Vector3.zero, Vector3.one * _UIScale, timer);
                    timer += Time.deltaTime * speedModifier;
                    yield return null;
                }
                // Snaps to full scale because the loop can stop just short of timer 1.
                _bombUI[index].transform.localScale = Vector3.one * _UIScale;
            }
        }

        // Multiplies the value of the totals.
        private int LerpTextValues(int oldValue, int newValue, float duration = 1.0f)
        {
            // The per-frame step that would cover the difference in duration seconds at the
            // current frame time: 0 to 600 at 0.02 s per frame is 50 calls, so 12 per frame. The
            // result is truncated and can be 0 or negative; RefreshValues raises it to 1.
            int difference = (newValue - oldValue);
            float numberOfCalls = (duration / Time.deltaTime);
            float incrementValue = difference / numberOfCalls;

            return (int)incrementValue;
        }

        // Shuffles the multiplers around if it is the first demo spin.
        private void ShuffleMultipliers()
        {
            // Builds a random permutation by rejection: each value draws target indices until it
            // hits one not yet used, and i-- retries the same value. The result holds the same
            // values as the input, each at a distinct index.
            int newIndex;
            List<int> indexUsed = new List<int>();
            byte[] shuffled = new byte[_spinnerMultipliers.Length];
            for (int i = 0; i < _spinnerMultipliers.Length; i++)
            {
                newIndex = IG_Random.RandomInt(_spinnerMultipliers.Length);
                if (!indexUsed.Contains(newIndex))
                {
                    shuffled[newIndex] = _spinnerMultipliers[i];
                    indexUsed.Add(newIndex);
                }
                else
                {
                    i--;
                }
            }

            _spinnerMultipliers = shuffled;
        }

        // Sorts the multipliers from highest to lowest
        private void SortMultipliers()
        {
            // Builds _UIMultipliers in ascending order by insertion, then maps each wheel slot to
            // its row position in _indexList. For [5,2,10,2] the row goes [5], [2,5], [2,5,10],
            // then [2,2,5,10], and _indexList becomes [2,1,3,1], since a repeated value maps to
            // its last match.
            _UIMultipliers = new List<int>();
            _indexList = new int[_spinnerMultipliers.Length];

            int tempMultiplier = (int)_spinnerMultipliers[0];
            _UIMultipliers.Add(tempMultiplier);

            for (int i = 1; i < _spinnerMultipliers.Length; i++)
            {
                tempMultiplier = (int)_spinnerMultipliers[i];
                for (int j = 0; j < _UIMultipliers.Count; j++)
                {
                    if (tempMultiplier < _UIMultipliers[j])
                    {
                        _UIMultipliers.Insert(j, tempMultiplier);
                        break;
                    }
                }

                // Values not smaller than any entry are appended. A value equal to the current
                // largest is neither inserted nor appended, so the row can be shorter than the
                // wheel.
                if (!_UIMultipliers.Contains(tempMultiplier))
                {
                    _UIMultipliers.Add(tempMultiplier);
                }
            }

            for (int i = 0; i < _spinnerMultipliers.Length; i++)
            {
                for (int j = 0; j < _UIMultipliers.Count; j++)
                {
                    if (_spinnerMultipliers[i] == _UIMultipliers[j])
                    {
                        _indexList[i] = j;
                    }
                }
            }
        }

        // ---SPINNER RELATED STUFF---
        protected IEnumerator DelayedStop(REMO_MF2_ProceduralSpinner spinner, float time)
        {
            // Runs after the spin response; the wait covers the spinner's spin-up plus _spinTime.
            yield return new WaitForSeconds(time);
            StopSpin(spinner);
        }
        protected virtual void StopSpin(REMO_MF2_ProceduralSpinner spinner)
        {
            // Removing first keeps one subscription even if StopSpin runs twice;
            // HandleSpinComplete also removes itself after it fires.
            spinner.OnStopSpin -= HandleSpinComplete;
            spinner.OnStopSpin += HandleSpinComplete;
            // Lands the wheel on the slot the server chose.
            spinner.StopSpinning(_currentWheelIndex);
        }

        protected virtual void HandleSpinComplete(object sender, REMO_MF2_ProceduralSpinnerEventArgs evt)
        {
            if (_debug)
            {
                Debug.Log("Spin stopped with result: " + evt.index);
            }

            // evt.index is the wheel slot the spinner reports stopping on.
            StartCoroutine(SwapCollect(evt.index));

            // Detaches the event listener after it is done.
            ((REMO_MF2_ProceduralSpinner)sender).OnStopSpin -= HandleSpinComplete;
        }

        /// <summary>
        /// Swaps a food sprite onto the wheel and brings it inside of the machine.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private IEnumerator SwapCollect(int index)
        {
            // Runs in phases. The landed food grows 10% in about a third of a second, then shrinks
            // into the pipe while the cogs turn and the right pipe shakes. Next the slot becomes a
            // bomb, the machine shows the result, and the food parent moves to the bomb position
            // while the body shakes. Finally food drops from the left pipe for about a second
            // before the round either ends or the buttons come back.
            float timer = 0.0f;

            float movementSpeedModifier = 3.0f;
            float scalingSpeedModifier = 1.0f;
            float previewScaleModifier = 1.1f;


            // Converts the wheel slot to the row position that all food arrays use.
            _currentFoodIndex = _indexList[index];

            Vector3 foodOrigPos = _foodParents[_currentFoodIndex].transform.position;

            // topRot and bottomRot are shared by all cogs of one parity and step 5 degrees per cog
            // per frame. Odd and even cogs therefore turn opposite ways, and each cog of a parity
            // sits at a different angle.
            Vector3 topRot = Vector3.zero;
            Vector3 bottomRot = Vector3.zero;
            int rotationModifer = 5;

            // Rest positions kept so that the shakes below can be undone.
            Vector3 leftPipePos = _leftPipe.localPosition;
            Vector3 rightPipePos = _rightPipe.localPosition;

            Vector3 machineBodyPos = _machineBody.localPosition;
            Vector3 machineOverlayPos = _machineBodyOverlay.localPosition;

            // The wheel slot is trapped at speed 3, in step with the movement phases.
            StartCoroutine(REMO_MF2_ProceduralSpinner.SetTrap(index, movementSpeedModifier));

            IGB_SoundManager.PlaySFX("RM_Mini_2_Result_Pop");
            // Landing on a flagged slot cuts the music and plays the round-ending sound before any
            // animation.
            if (_functionalMultipliers[index] == 1)
            {
                _transitionCollider.SetActive(true);

                IGB_SoundManager.StopTheme();
                IGB_SoundManager.StopSFX("RM_Mini_2_Ambience");
                IGB_SoundManager.PlaySFX("RM_Mini_2_Win");
            }

            while (timer <= 1.0f)
            {
                // Scales from the spinner's stored food scale to 1.1 times it. Movement and
                // scaling speeds multiply to 3, so this takes about a third of a second.
                _foodParents[_currentFoodIndex].localScale = Vector3.Lerp(REMO_MF2_ProceduralSpinner.GetFoodTransform(index).scale, REMO_MF2_ProceduralSpinner.GetFoodTransform(index).scale * previewScaleModifier, timer);
                timer += (Time.deltaTime * movementSpeedModifier * scalingSpeedModifier);
                yield return null;
            }
            _foodParents[_currentFoodIndex].localScale = REMO_MF2_ProceduralSpinner.GetFoodTransform(index).scale * previewScaleModifier;

            if (_functionalMultipliers[index] != 1)
            {
                IGB_SoundManager.PlaySFX("RM_Mini_2_Machine_Win");
            }
            else // Sets off the lose siren :((
            {
                IGB_SoundManager.PlaySFX("RM_Mini_2_Machine_Lose");
            }

            timer = 0.0f;
            // Shrinks and moves the food into the pipe over the same third of a second.
            while (timer <= 1.0f)
            {
                _foodParents[_currentFoodIndex].localScale = Vector3.Lerp(REMO_MF2_ProceduralSpinner.GetFoodTransform(index).scale * previewScaleModifier, Vector3.zero, timer);
                _foodParents[_currentFoodIndex].position = Vector3.Lerp(foodOrigPos, _pipeLocation.position, timer);

                for (int i = 0; i < _machineCogs.Length; i++)
                {
                    if ((i % 2) == 1)
                    {
                        topRot.z += rotationModifer;
                        _machineCogs[i].localRotation = Quaternion.Euler(topRot);
                    }
                    else
                    {
                        bottomRot.z -= rotationModifer;
                        _machineCogs[i].localRotation = Quaternion.Euler(bottomRot);
                    }
                }

                // A random offset within _shakeRadius every frame, reset after the loop.
                Vector2 shakePos = UnityEngine.Random.insideUnitCircle * _shakeRadius;
                _rightPipe.localPosition = rightPipePos + new Vector3(shakePos.x, shakePos.y, 0.0f);

                timer += Time.deltaTime * movementSpeedModifier;
                yield return null;
            }
            // The bomb is switched on while the parent is at zero scale; GrowBomb later scales the
            // parent up.
            _foodParents[_currentFoodIndex].localScale = Vector3.zero;
            _foodItems[_currentFoodIndex].gameObject.SetActive(false);

            _bombItems[_currentFoodIndex].gameObject.SetActive(true);
            _rightPipe.localPosition = rightPipePos;

            // A fresh slot shows its food and multiplier and makes the characters happy; a flagged
            // slot shows the bomb and makes them worried.
            if (_instance._functionalMultipliers[index] != 1)
            {
                _emotion = EmotionState.happy;
                SwitchCharacterExpression();
                _machineFood.sprite = _foodSprites[_indexList[index]];
                _droppedFood.sprite = _foodSprites[_indexList[index]];
                _machineResult.sprite = _goodResult;
                _machineText.text = "x" + _spinnerMultipliers[index];
            }
            else
            {
                _machineFood.sprite = _bombSprite;
                _droppedFood.sprite = _bombSprite;
                _machineResult.sprite = _badResult;
                _emotion = EmotionState.worried;
                SwitchCharacterExpression();
            }



            if (_functionalMultipliers[index] != 1)
            {
                IGB_SoundManager.PlaySFX("RM_Mini_2_Monster_Win");
                _hungryMonsterAnimator.SetTrigger("Eat");
            }
            else
            {
                IGB_SoundManager.PlaySFX("RM_Mini_2_Monster_Lose");
                _hungryMonsterAnimator.SetTrigger("Fail");
            }

            // Runs alongside the rest of this routine for about a second and also starts the
            // RefreshValues count.
            StartCoroutine(MachineLoop(1.0f));

            timer = 0.0f;
            // Another third of a second: a fresh slot's food returns from the pipe. Past timer 0.7
            // the local position is set too and takes over, heading for the spinner's bomb
            // position. NormaliseTime(t, 0.8) is (t-0.8)*10, so the lerp stays clamped at the food
            // position until 0.8 and reaches the bomb position at 0.9.
            while (timer <= 1.0f)
            {
                if (_functionalMultipliers[index] != 1)
                {
                    _foodParents[_currentFoodIndex].position = Vector3.Lerp(_pipeLocation.position, foodOrigPos, timer);
                }

                if (timer > 0.7f)
                {
                    _foodParents[_currentFoodIndex].localPosition = Vector3.Lerp(REMO_MF2_ProceduralSpinner.GetFoodTransform(index).position, REMO_MF2_ProceduralSpinner.GetFoodTransform("Bomb").position, NormaliseTime(timer, 0.8f));
                }

                for (int i = 0; i < _machineCogs.Length; i++)
                {
                    if ((i % 2) == 1)
                    {
                        topRot.z -= rotationModifer;
                        _machineCogs[i].localRotation = Quaternion.Euler(topRot);
                    }
                    else
                    {
                        bottomRot.z += rotationModifer;
                        _machineCogs[i].localRotation = Quaternion.Euler(bottomRot);
                    }
                }

                Vector2 shakePos = UnityEngine.Random.insideUnitCircle * _shakeRadius;
                _machineBody.localPosition = machineBodyPos + new Vector3(shakePos.x, shakePos.y, 0.0f);
                _machineBodyOverlay.localPosition = machineOverlayPos + new Vector3(shakePos.x, shakePos.y, 0.0f);

                timer += Time.deltaTime * movementSpeedModifier;
                yield return null;
            }
            _foodParents[_currentFoodIndex].localPosition = REMO_MF2_ProceduralSpinner.GetFoodTransform("Bomb").position;
            _machineBody.localPosition = machineBodyPos;
            _machineBodyOverlay.localPosition = machineOverlayPos;

            timer = 0.0f;

            // About one second: the dropped food follows _dropSpeedCurve from start to end, grows
            // to _droppedFoodMaxScale, and the left pipe shakes.
            while (timer <= 1.0f)
            {
                _droppedFood.transform.localPosition = Vector3.Lerp(_droppedFoodStartPos, _droppedFoodEndPos, _dropSpeedCurve.Evaluate(timer));
                _droppedFood.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * _droppedFoodMaxScale, timer);

                Vector2 shakePos = UnityEngine.Random.insideUnitCircle * _shakeRadius;
                _leftPipe.localPosition = leftPipePos + new Vector3(shakePos.x, shakePos.y, 0.0f);
                timer += Time.deltaTime;
                yield return null;
            }

            // Resets the machine food and the dropped food for the next spin.
            _machineFood.transform.localPosition = _machineFoodStartPos;
            _droppedFood.transform.localScale = Vector3.zero;
            _droppedFood.transform.localPosition = _droppedFoodStartPos;
            _leftPipe.localPosition = leftPipePos;

            // Count how many complete.
            int numComplete = 0;
            // Counts the flags before this landing is flagged below, so the current slot is
            // counted only if it was already landed.
            for (int i = 0; i < _functionalMultipliers.Length; i++)
            {
                if (_functionalMultipliers[i].Equals(1))
                {
                    numComplete++;
                }
            }

            // Ends the round on a flagged slot, or in demo mode when at most one slot was free.
            // With 8 slots and 7 flagged, landing on the last free slot also ends it.
            if (_functionalMultipliers[index] == 1 ||
                (numComplete >= (_functionalMultipliers.Length - 1) &&
                IG_MainGame.DemoMode))
            {
                yield return new WaitForSeconds(1.5f);

                yield return StartCoroutine(WinMessage());
            }
            else // Activate spin.
            {
                // Flags the slot locally so the next spin treats it as a bomb, then lets the
                // player spin again.
                _instance._functionalMultipliers[index] = 1; // Marks this index of the spinner as landed.
                REMO_MF2_SpinnerButton.ActivateButtons();
            }
        }


        private IEnumerator GrowBomb(int index, float speed)
        {
            // Scales a row position's parent from zero to the spinner's bomb scale over about
            // 1/speed seconds.
            float timer = 0.0f;

            while (timer <= 1.0f)
            {
                _foodParents[index].localScale = Vector3.Lerp(Vector3.zero, REMO_MF2_ProceduralSpinner.GetFoodTransform("Bomb").scale, timer);
                timer += Time.deltaTime * speed;
                yield return null;
            }
        }

        private IEnumerator MachineLoop(float speed = 1.0f)
        {
            // At speed 1, timeSeparation splits the second into quarters. A fresh slot's food
            // slides to the machine text in the first 0.1 s and holds until 0.25; the multiplier
            // text loop starts once in the next quarter; from 0.5 the food slides out, arriving at
            // 0.6. A flagged slot's bomb slides straight through over the whole second.
            float timer = 0.0f;
            float timeSeparation = 0.25f;
            Coroutine textLoop = null;
            // The food stops at the machine text's local position.
            Vector3 machineFoodStopPos = _machineText.transform.localPosition;

            _machineFood.gameObject.SetActive(true);
            while (timer <= 1.0f)
            {
                // _currentWheelIndex equals the landed slot, since the server's pick set both.
                if (_functionalMultipliers[_currentWheelIndex] != 1)
                {
                    if (timer <= timeSeparation) // Going from start to finish.
                    {
                        float normalisedTime = NormaliseTime(timer, 0.0f);
                        _machineFood.transform.localPosition = Vector3.Lerp(_machineFoodStartPos, machineFoodStopPos, normalisedTime);
                    }
                    else if (timer <= timeSeparation * 2) // Showing the multiplier.
                    {
                        if (textLoop == null)
                        {
                            textLoop = StartCoroutine(MultiplierTextLoop());
                        }
                    }
                    else // Going from finish to end.
                    {
                        float normalisedTime = NormaliseTime(timer, timeSeparation * 2);
                        _machineFood.transform.localPosition = Vector3.Lerp(machineFoodStopPos, _machineFoodEndPos, normalisedTime);
                    }
                }
                else
                {
                    _machineFood.transform.localPosition = Vector3.Lerp(_machineFoodStartPos, _machineFoodEndPos, timer);
                }

                timer += Time.deltaTime * speed;
                yield return null;
            }

            // Starts the count-up only when no refresh is running.
            if (_refreshValuesRoutine == null)
            {
                _refreshValuesRoutine = StartCoroutine(RefreshValues(_currentWheelIndex));
            }

            // Shows the good or bad result sprite for one second.
            _machineResult.gameObject.SetActive(true);
            _machineFood.gameObject.SetActive(false);
            yield return new WaitForSeconds(1.0f);
            _machineResult.gameObject.SetActive(false);
        }

        private IEnumerator MultiplierTextLoop()
        {
            // The text grows to _machineTextMaxScale while moving along _machineTextCurve toward a
            // point 10 units along world z from the main camera, taking half a second. It then
            // shrinks while flying to the total multiplier text in another half second, and
            // returns to its start.
            Vector3 machineTextOrigPos = _machineText.transform.position;


            float timer = 0.0f;
            float speedScale = 2.0f;

            IGB_SoundManager.PlaySFX("RM_Mini_2_Multiplier_Slide_In");
            // Slide in the multiplier.
            while (timer <= 1.0f)
            {
                _machineText.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * _machineTextMaxScale, timer);
                _machineText.transform.position = Vector3.Lerp(machineTextOrigPos, ((Camera.main.transform.position) + (new Vector3(0.0f, 0.0f, 10.0f))), _machineTextCurve.Evaluate(timer));

                timer += (Time.deltaTime * speedScale);
                yield return null;
            }

            IGB_SoundManager.PlaySFX("RM_Mini_2_Multiplier_Slide_Out");
            // Slides back into the multiplier.
            timer = 0.0f;
            while (timer <= 1.0f)
            {
                _machineText.transform.localScale = Vector3.Lerp(Vector3.one * _machineTextMaxScale, Vector3.zero, timer);
                _machineText.transform.position = Vector3.Lerp(((Camera.main.transform.position) + (new Vector3(0.0f, 0.0f, 10.0f))), _totalMultiplierText.transform.position, timer);

                timer += (Time.deltaTime * speedScale);
                yield return null;
            }

            _machineText.transform.localScale = Vector3.zero;
            _machineText.transform.position = machineTextOrigPos;
        }

        private float NormaliseTime(float currentTime, float minTime)
        {
            // Maps the 0.1-second window after minTime onto 0 to 1, so 0.85 with minTime 0.8 gives
            // 0.5. Times outside the window fall outside 0 to 1, which Vector3.Lerp clamps.
            return ((currentTime - minTime) * 10);
        }

        private IEnumerator WinMessage()
        {
            // Shows the message over a darkening background: about 0.5 s to fade in and grow,
            // about 1 s of pulsing, then a shrink that reaches zero after a third of a second and
            // holds until the timer reaches 2. Only after that does it end the demo game and allow
            // leaving.
            float timer = 0.0f;

            float pulseSpeedModifier = 2.0f;

            float backgroundAlpha = 0.6f;

            // Shows the final _amountWon, as updated by the last response.
            _winMessageAmountWinText.text = IG_CreditManager.FormatCurrency(_amountWon);

            _winMessageAmountWinText.gameObject.SetActive(true);
            _winMessageText.gameObject.SetActive(true);

            _winBackground.gameObject.SetActive(true);
            for (int i = 0; i < _winParticles.Length; i++)
            {
                _winParticles[i].Play();
            }

            IGB_SoundManager.PlaySFX("RM_Mini_2_Win_Message");

            timer = 0.0f;
            while (timer <= 1.0f)
            {
                // Background alpha goes from 0 to 0.6. The message text reaches full scale at
                // timer 2/3, since its lerp runs 1.5 times faster.
                _winBackground.color = Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, backgroundAlpha), timer);

                _winMessageText.transform.localScale = Vector3.Lerp(Vector3.zero, _winMessageMaxScale, timer * 1.5f);
                _winMessageAmountWinText.transform.localScale = Vector3.Lerp(Vector3.zero, _winMessageAmountWonMaxScale, timer);

                _winMessageText.transform.localPosition = Vector3.Lerp(_winMessageStartPosition[0], _winMessageEndPosition[0], timer);
                _winMessageAmountWinText.transform.localPosition = Vector3.Lerp(_winMessageStartPosition[1], _winMessageEndPosition[1], timer);

                timer += Time.deltaTime * pulseSpeedModifier;
                yield return null;
            }

            timer = 0.0f;

            int amountWonPulses = 3;
            int numberOfPulses = 1;

            // Pulses by adding up to 1 to each axis; the amount pulses three times as fast as the
            // message.
            while (timer <= 2.0f)
            {
                _winMessageAmountWinText.transform.localScale = new Vector3(_winMessageAmountWonMaxScale.x + Mathf.PingPong(timer * amountWonPulses, 1.0f), _winMessageAmountWonMaxScale.y + Mathf.PingPong(timer * amountWonPulses, 1.0f), 1.0f);

                _winMessageText.transform.localScale = new Vector3(_winMessageMaxScale.x + Mathf.PingPong(timer * numberOfPulses, 1.0f), _winMessageMaxScale.y + Mathf.PingPong(timer * numberOfPulses, 1.0f), 1.0f);

                timer += Time.deltaTime * pulseSpeedModifier;
                yield return null;
            }

            timer = 0.0f;
            float winMessageSpeedScale = 3.0f;
            while (timer <= 2.0f)
            {
                _winMessageText.transform.localScale = Vector3.Lerp(_winMessageMaxScale, Vector3.zero, timer);
                _winMessageAmountWinText.transform.localScale = Vector3.Lerp(_winMessageAmountWonMaxScale, Vector3.zero, timer);

                timer += Time.deltaTime * winMessageSpeedScale;
                yield return null;
            }

            _winMessageAmountWinText.gameObject.SetActive(false);
            _winMessageText.gameObject.SetActive(false);

            _winBackground.gameObject.SetActive(false);
            for (int i = 0; i < _winParticles.Length; i++)
            {
                _winParticles[i].Stop();
            }

            // End game.
            if (IG_MainGame.DemoMode)
            {
                // Only demo mode ends the game here.
                IG_MiniGameClient.EndMiniGame();
            }

            // Lets WaitForMiniGame finish.
            _canLeaveMiniGame = true;
        }

        private IEnumerator CharacterLoop(Transform character, Animator characterAnimator, Vector3[] waypoints, bool canFlip = true)
        {
            // Both indices start at 0, so the first walk goes to waypoint 0.
            int randWaypoint = 0;
            int prevWaypoint = 0;

            Vector3 leftScale = Vector3.one;
            Vector3 rightScale = new Vector3(-1.0f, 1.0f, 1.0f);

            while (true)
            {
                // Walks when the roll is 60 or less and otherwise stays put; either way it then
                // waits a random whole number of seconds from RandomInt(10).
                int randWalkChance = IG_Random.RandomInt(101);

                if (randWalkChance <= 60)
                {
                    characterAnimator.SetBool("walk", true);

                    if (canFlip)
                    {
                        // Uses scale x = 1 when the target index is lower than the previous one,
                        // and mirrors x otherwise.
                        if (randWaypoint < prevWaypoint)
                        {
                            character.localScale = leftScale;
                        }
                        else
                        {
                            character.localScale = rightScale;
                        }
                    }

                    // MoveTowards lands exactly on the target, so this equality check ends the
                    // walk.
                    while (character.localPosition != waypoints[randWaypoint])
                    {
                        character.localPosition = Vector3.MoveTowards(character.localPosition, waypoints[randWaypoint], Time.deltaTime * _characterMoveSpeed);
                        yield return null;
                    }

                    characterAnimator.SetBool("walk", false);
                    prevWaypoint = randWaypoint;
                    randWaypoint = IG_Random.RandomInt(waypoints.Length);

                    // Needs at least two waypoints, or this loop never ends.
                    while (randWaypoint == prevWaypoint)
                    {
                        randWaypoint = IG_Random.RandomInt(waypoints.Length);
                    }
                }

                yield return new WaitForSeconds(IG_Random.RandomInt(10));
            }
        }

        /// <summary>
        /// Each face array must hold at least three sprites.
        /// </summary>
        private void SwitchCharacterExpression()
        {
            switch (_emotion)
            {
                case EmotionState.normal:
                    _chefFaceRenderer.sprite = _chefFaces[0];
                    _waiterFaceRenderer.sprite = _waiterFaces[0];
                    break;
                case EmotionState.happy:
                    _chefFaceRenderer.sprite = _chefFaces[2];
                    _waiterFaceRenderer.sprite = _waiterFaces[2];
                    break;
                case EmotionState.worried:
                    _chefFaceRenderer.sprite = _chefFaces[1];
                    _waiterFaceRenderer.sprite = _waiterFaces[1];
                    break;
            }
        }

        private IEnumerator Blink(Animator animator)
        {
            // Each animator has its own blink chance, redrawn after every blink. A cycle blinks
            // when a fresh roll is within that chance and waits for the current state on animator
            // layer 1, then waits RandomFloat times RandomInt(6) seconds.
            float randChance = IG_Random.RandomFloat();

            while (true)
            {
                if (IG_Random.RandomFloat() <= randChance)
                {
                    animator.SetTrigger("Blink");
                    yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(1).length);
                    randChance = IG_Random.RandomFloat();
                }

                yield return new WaitForSeconds(IG_Random.RandomFloat() * IG_Random.RandomInt(6));
                // Clears an unconsumed trigger so a blink does not fire late.
                animator.ResetTrigger("Blink");
            }
        }

        private IEnumerator FoodBlink(float blinkTime, int maxWaitTime, Array blinkingObjects, Array misc1 = null, Array misc2 = null, Array misc3 = null, Array misc4 = null)
        {
            // The arrays are cast to GameObject[], so passing any other array type throws
            // InvalidCastException.
            List<GameObject> food = new List<GameObject>();

            food.AddRange((GameObject[])blinkingObjects);

            if (misc1 != null)
            {
                food.AddRange((GameObject[])misc1);
            }
            if (misc2 != null)
            {
                food.AddRange((GameObject[])misc2);
            }
            if (misc3 != null)
            {
                food.AddRange((GameObject[])misc3);
            }
            if (misc4 != null)
            {
                food.AddRange((GameObject[])misc4);
            }

            // Per-object state: each object has its own chance, wait time and timers.
            float[] randChance = new float[food.Count];
            float[] blinkTimer = new float[food.Count];
            float[] waitTimer = new float[food.Count];
            bool[] blink = new bool[food.Count];
            float[] waitTime = new float[food.Count];

            for (int i = 0; i < food.Count; i++)
            {
                randChance[i] = IG_Random.RandomFloat();
                blinkTimer[i] = 0.0f;
                waitTimer[i] = 0.0f;
                blink[i] = false;
                waitTime[i] = IG_Random.RandomFloat() * IG_Random.RandomInt(maxWaitTime + 1);
            }

            while (true)
            {
                for (int i = 0; i < food.Count; i++)
                {
                    // Once its wait has passed, an object rolls against its chance. On success it
                    // is activated and gets a new wait and chance; on failure only its wait timer
                    // resets, and it tries again after the same wait.
                    if (waitTimer[i] >= waitTime[i])
                    {
                        if (IG_Random.RandomFloat() <= randChance[i])
                        {
                            food[i].SetActive(true);
                            blink[i] = true;
                            waitTime[i] = IG_Random.RandomFloat() * IG_Random.RandomInt(maxWaitTime + 1);
                            randChance[i] = IG_Random.RandomFloat();
                        }
                        waitTimer[i] = 0.0f;
                    }

                    // An active object stays on for blinkTime seconds, and its wait timer does not
                    // advance meanwhile.
                    if (blink[i])
                    {
                        blinkTimer[i] += Time.deltaTime;

                        if (blinkTimer[i] >= blinkTime)
                        {
                            blinkTimer[i] = 0.0f;
                            blink[i] = false;
                            food[i].SetActive(false);
                        }
                    }
                    else
                    {
                        waitTimer[i] += Time.deltaTime;
                    }
                }

                yield return null;
            }
        }

        //---NEW PICKY SHIT---
        public virtual bool CanLeaveMiniGame()
        {
            return _canLeaveMiniGame;
        }

        /// <summary>
        /// Finishes on the first frame after WinMessage sets _canLeaveMiniGame. ResumeMiniGame2
        /// clears the flag, so starting this during a round holds the caller until the win message
        /// ends.
        /// </summary>
        public IEnumerator WaitForMiniGame()
        {
            // Waits until the minigame is able to be left and then let's the code continue.
            while (!CanLeaveMiniGame())
            {
                yield return 0;
            }
            yield break;
        }

        protected void OnDisable()
        {
            // Nulled handles let the next ResumeMiniGame2 start new blink loops.
            if (_waiterBlinkRoutine != null)
            {
                StopCoroutine(_waiterBlinkRoutine);
                _waiterBlinkRoutine = null;
            }
            if (_chefBlinkRoutine != null)
            {
                StopCoroutine(_chefBlinkRoutine);
                _chefBlinkRoutine = null;
            }
        }

        void OnDestroy()
        {
            // Unsubscribing here stops the static events from calling into a destroyed instance.
            _instance = null;

            // Detach note from singleton.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;

            // Detaching the listener for the button being clicked.
            REMO_MF2_SpinnerButton.OnClick -= SpinWheel;
        }
    }
}
