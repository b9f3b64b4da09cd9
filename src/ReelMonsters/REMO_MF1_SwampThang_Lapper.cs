/*
 * Runs a trail mini-game in which the player hops around a ring of waypoints by dice roll,
 * collecting field multipliers, until a landing on a type-0 field plays a bite sequence and a win
 * message. ResumeMiniGame1 loads state through IG_MiniGameClient, lays out every waypoint's label,
 * cake or cross, places the player and starts the background loops. AutoSkipCakeWin, subscribed to
 * the button's OnClick, starts SpinWheel, which requests a spin, runs the dice roll, waits for
 * HandleMiniGameRequestResponded to raise the static _responded flag, then starts PlayerMoveLoop,
 * which chains MovePlayer, CakeWin and RefreshValues. In demo mode SpinWheel computes the new
 * position and winnings itself and writes them to the same data keys. All static entry points work
 * through the _instance that Awake sets, so Awake must run before ResumeMiniGame1 or SpinWheel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// Combined game logic/client data for SwampThang_Lapper mini-game.
    /// </summary>
    public class REMO_MF1_SwampThang_Lapper : MonoBehaviour
    {
        /// <summary>
        /// Multiplies Time.deltaTime in MovePlayer; at 1 each hop between neighbouring waypoints
        /// takes about one second, and at 2 about half a second.
        /// </summary>
        [SerializeField]
        private float _speed = 1f;

        #region Waypoint Members

        /// <summary>
        /// Set false by ResumeMiniGame1 and OnDisable, and true at the end of WinMessage;
        /// WaitForMiniGame polls it through CanLeaveMiniGame.
        /// </summary>
        protected bool _canLeaveMiniGame;

        // Waypoints
        [SerializeField]
        private Transform[] _waypoints;

        /// <summary>
        /// Activated on resume, moved along the waypoints by MovePlayer and deactivated in
        /// EndGameLoop after the bite.
        /// </summary>
        [SerializeField]
        private GameObject _player;

        /// <summary>
        /// Maps hop progress from 0 to 1 onto an interpolation fraction; CakeWin reuses it for the
        /// slide-in and slide-out of the animated multiplier.
        /// </summary>
        [SerializeField]
        private AnimationCurve _playerMovementCurve;

        // General text boxes
        [SerializeField]
        private TextMesh _currentPositionText;
        /// <summary>
        /// Scaled, pulsed, recoloured and counted up by RefreshValues; AutoSkipCakeWin writes its
        /// final text directly.
        /// </summary>
        [SerializeField]
        private TextMesh _amountWonText;
        /// <summary>
        /// Receives the dice result as a plain number when RefreshValues finishes.
        /// </summary>
        [SerializeField]
        private TextMesh _wheelResultText;

        // Multiplier text boxes
        [SerializeField]
        private TextMesh[] _lapperMultipliersText;
        /// <summary>
        /// This and the other three per-waypoint arrays are rebuilt in Awake from each waypoint's
        /// children, so anything assigned in the inspector is replaced.
        /// </summary>
        [SerializeField]
        private MeshRenderer[] _lapperMultipliersMeshRenderer;
        /// <summary>
        /// Scale every multiplier label is reset to on resume; type-2 labels are then enlarged by
        /// 1.2, and CakeWin copies the landed label's scale to the animated multiplier.
        /// </summary>
        [SerializeField]
        private Vector3 _lapperMultiplierTextScale;
        [SerializeField]
        private Vector3 _lapperCakeMultiplierTextScale;
        /// <summary>
        /// Shows the running total multiplier with an "x" prefix; its world position is also where
        /// CakeWin's slide-out ends.
        /// </summary>
        [SerializeField]
        private TextMesh _currentMultiplierText;
        /// <summary>
        /// Filled with the formatted bet when RefreshValues finishes.
        /// </summary>
        [SerializeField]
        private TextMesh _currentBetAmountText;

        // Renderers for multipliers
        [SerializeField]
        private SpriteRenderer[] _lapperCakeRenderers;
        /// <summary>
        /// Matched by the name "Cross" in Awake; shown on type-0 fields on resume and on fields
        /// that SwapCollect clears.
        /// </summary>
        [SerializeField]
        private SpriteRenderer[] _lapperCrossRenderers;

        // Current position, values, etc
        [SerializeField]
        private int _currentPosition;
        /// <summary>
        /// Cumulative win in currency units, read from "MinigameState_AmountWon"; in demo mode
        /// SpinWheel adds to it locally.
        /// </summary>
        [SerializeField]
        private int _amountWon;
        /// <summary>
        /// Derived as _amountWon divided by the bet with integer division, e.g. 750 won at a bet of
        /// 100 gives 7.
        /// </summary>
        [SerializeField]
        private int _totalMultiplier;
        /// <summary>
        /// Field type per waypoint, indexed in parallel with _waypoints; the code treats 0 as a
        /// cross, 2 as big-win styling, 3 as a cake, and only type 1 keeps paying in demo mode.
        /// </summary>
        [SerializeField]
        private byte[] _spinnerMultipliers;
        /// <summary>
        /// Numeric multiplier per waypoint, shown as "xN" on the labels and multiplied by the bet
        /// for demo-mode winnings.
        /// </summary>
        [SerializeField]
        private int[] _functionalMultipliers;
        /// <summary>
        /// Copied from IG_BetManager.CurrentBet on resume; divisor in CalculateTotalMultiplier and
        /// shown in _currentBetAmountText.
        /// </summary>
        [SerializeField]
        private int _currentBetAmount;

        // Font related values
        [SerializeField]
        private Vector3 _bulgeScale;
        /// <summary>
        /// Font and material (line below) that every multiplier label is reset to on resume.
        /// </summary>
        [SerializeField]
        private Font _standardFont;
        [SerializeField]
        private Material _standardFontMaterial;
        [SerializeField]
        private Font _cakeFont;
        [SerializeField]
        private Material _cakeFontMaterial;

        /// <summary>
        /// Ambience keeps looping while this is false; demo-mode resume clears it.
        /// </summary>
        [SerializeField]
        private bool _endGame;

        // Player context and animator
        [SerializeField]
        private PlayerState _playerState;
        /// <summary>
        /// Driven through the "Flying" bool and the "Win" and "Collect" triggers; its state names
        /// and clip event times are polled to time movement and the end sequence.
        /// </summary>
        [SerializeField]
        private Animator _playerAnimator;

        // Renderers
        [SerializeField]
        private SpriteRenderer _playerBodyLayerNameAndOrder;
        /// <summary>
        /// Legs and eyes (next field) get sorting orders on resume and again relative to the landed
        /// lillypad in EndGameLoop.
        /// </summary>
        [SerializeField]
        private SpriteRenderer[] _playerLegsLayerNameAndOrder;
        [SerializeField]
        private SpriteRenderer[] _playerEyesLayerNameAndOrder;

        // Monster Thang related values and animator
        [SerializeField]
        private Animator _monsterThangAnimator;
        /// <summary>
        /// Body and mouth (next field) are sorted around the landed lillypad in EndGameLoop, the
        /// mouth one step behind it and the body four in front.
        /// </summary>
        [SerializeField]
        private SpriteRenderer _monsterThangBody;
        [SerializeField]
        private SpriteRenderer _monsterThangMouth;
        /// <summary>
        /// World position the monster's parent transform is returned to on every resume.
        /// </summary>
        [SerializeField]
        private Vector3 _monsterThangInitialPos;

        // Sorting orders (offsets in relation to their respective lillypad)
        private enum CollectLayerOffsets
        {
            /// <summary>
            /// Added to the landed lillypad's sorting order in EndGameLoop; with a lillypad at
            /// order 10 the monster mouth draws at 9, limbs 11, body 12, face 13 and monster body
            /// 14, so the player sits between the mouth and the body.
            /// </summary>
            vines = -4,
            lillypadGlow = -3,
            lillypadRipples = -2,
            monsterMouth = -1,
            lillypad = 0,
            playerLimbs = 1,
            playerBody = 2,
            playerFace = 3,
            monsterBody = 4,
            /// <summary>
            /// These two splash values are assigned as absolute sorting orders to the splash
            /// sub-emitter, not added to the lillypad order.
            /// </summary>
            splashRipplesUpperHalf = -22,
            splashRipplesLowerHalf = 5
        }

        // Player states
        private enum PlayerState
        {
            /// <summary>
            /// SwitchPlayerState maps idle and flying onto the "Flying" bool, winning onto the
            /// "Win" trigger, and collecting onto starting EndGameLoop.
            /// </summary>
            idle = 0,
            flying = 1,
            winning = 2,
            collecting = 3
        }

        // Values for 'shared hiding'
        [SerializeField]
        private Animator[] _ambientAnimators;
        /// <summary>
        /// Bounds, in seconds, of the random pause Ambience waits between creature animations.
        /// </summary>
        [SerializeField]
        private float _minAmbientDelayTime;
        [SerializeField]
        private float _maxAmbientDelayTime;

        /// <summary>
        /// Carrier moved by CakeWin from the landed waypoint toward the centre and then to the
        /// multiplier counter; the sprite and text below ride on it.
        /// </summary>
        [SerializeField]
        private Transform _cakeWinTransform;
        [SerializeField]
        private SpriteRenderer _cakeWinSpriteRenderer;
        /// <summary>
        /// Shows "x" plus the multiplier gained on this landing while CakeWin runs.
        /// </summary>
        [SerializeField]
        private TextMesh _cakeAnimatedMultiplier;
        [SerializeField]
        private MeshRenderer _cakeAnimatedMultiplierRenderer;

        [SerializeField]
        private ParticleSystem _coinEmitter;

        /// <summary>
        /// Value the counter animates from; RefreshValues steps it up until it equals _amountWon.
        /// </summary>
        private int _prevAmountWon;
        /// <summary>
        /// Snapshot taken at spin start, so after the response _totalMultiplier minus this is the
        /// gain passed to CakeWin.
        /// </summary>
        private int _prevTotalMultiplier;

        /// <summary>
        /// Handles let ResumeMiniGame1 avoid starting a loop twice, let OnDisable and
        /// AutoSkipCakeWin stop them, and let PlayerMoveLoop wait on a running roll through
        /// _spinRoutine.
        /// </summary>
        private Coroutine _ambientRoutine;
        private Coroutine _creatureRoutine;
        private Coroutine _playerMoveRoutine;
        private Coroutine _mysteryRoutine;
        private Coroutine _lillypadRoutine;
        private Coroutine _refreshValuesRoutine;
        private Coroutine _cakeWinRoutine;
        private Coroutine _spinRoutine;

        #region Bite Settings

        /// <summary>
        /// Moved to the landed waypoint and played near the end of EndGameLoop.
        /// </summary>
        [SerializeField]
        private ParticleSystem _splashEmitter;
        /// <summary>
        /// Only its renderer's sorting order is used, switched between the two splash offsets by
        /// landed position in EndGameLoop.
        /// </summary>
        [SerializeField]
        private ParticleSystem _splashSubEmitter;

        /// <summary>
        /// Title and amount text (next field) shown, pulsed and hidden again by WinMessage.
        /// </summary>
        [SerializeField]
        private TextMesh _winMessageText;
        [SerializeField]
        private TextMesh _winMessageAmountWinText;
        /// <summary>
        /// Scale the title grows to, pulses above and shrinks from in WinMessage; the amount text
        /// uses the next field the same way.
        /// </summary>
        [SerializeField]
        private Vector3 _winMessageMaxScale;
        [SerializeField]
        private Vector3 _winMessageAmountWonMaxScale;

        #endregion // End Bite Settings

        #region CakeWin Settings

        /// <summary>
        /// Small-win colour is the default label colour and the normal-field animated multiplier
        /// colour; big-win colour styles type-2 labels; the pulsing colour flashes the counter and
        /// type 2 and 3 animated multipliers.
        /// </summary>
        [SerializeField]
        private Color _smallWinFontColour;
        [SerializeField]
        private Color _bigWinFontColour;
        [SerializeField]
        private Color _amountWonPulsingColour;

        /// <summary>
        /// Shown on resume only when position and win are both zero; MovePlayer hides it at the
        /// first hop.
        /// </summary>
        [SerializeField]
        private TextMesh _startText;

        /// <summary>
        /// Added to every waypoint position the player is placed or interpolated at.
        /// </summary>
        [SerializeField]
        private Vector3 _waypointOffset;

        /// <summary>
        /// Moved to the landed waypoint and given the "Splash" trigger once the monster reaches its
        /// lose state.
        /// </summary>
        [SerializeField]
        private Animator _splashAnimator;

        /// <summary>
        /// Static handshake between HandleMiniGameRequestResponded, which raises it, and SpinWheel,
        /// which waits on it and lowers it again.
        /// </summary>
        [SerializeField]
        private static bool _responded;

        /// <summary>
        /// Type of the field the player stands on; drives the branches in PlayerMoveLoop, CakeWin
        /// and GrowWaypoints.
        /// </summary>
        private int _currentMultiplierType;
        /// <summary>
        /// Type of the field just left; MovePlayer swaps that field to a cross when it was type 0,
        /// 2 or 3.
        /// </summary>
        private int _prevMultiplierType;

        #endregion // End CakeWin Settings

        /// <summary>
        /// Steps moved on the last spin; written by the dice callback and by
        /// HandleMiniGameRequestResponded, and subtracted from the position in PlayerMoveLoop to
        /// find where the hop starts.
        /// </summary>
        [SerializeField]
        private int _wheelResult { get; set; }

        /// <summary>
        /// True until the first hop starts, when MovePlayer hides the start text and grows waypoint
        /// 0; EndGameLoop sets it back.
        /// </summary>
        private bool _firstSpin = true;

        /// <summary>
        /// At 1 the grow phase of GrowWaypoints takes about one second and the shrink phase about
        /// half a second.
        /// </summary>
        [Tooltip("The speed at which the multipliers will shrink/ grow and the 'current win' updates")]
        [SerializeField]
        private float _textAnimSpeed = 1f;

        #endregion // End Waypoint Members

        /// <summary>
        /// Implementing singleton because ... its tricky with all these coroutines
        /// </summary>
        private static REMO_MF1_SwampThang_Lapper _instance = null;

        /// <summary>
        /// Initializes component and starts game. ** This version is only designed for non-zoom purposes.
        /// </summary>
        private void Awake()
        {
            // The static entry points and the static response handler all act on this instance, so
            // a newer instance that wakes replaces it.
            _instance = this;

            #region 'Seek and apply'

            // Initliaze all items in arrays
            _lapperMultipliersText = new TextMesh[_waypoints.Length];
            // Each per-waypoint array gets the length of _waypoints, so index i in every array
            // refers to the same waypoint.
            _lapperMultipliersMeshRenderer = new MeshRenderer[_waypoints.Length];
            _lapperCakeRenderers = new SpriteRenderer[_waypoints.Length];
            _lapperCrossRenderers = new SpriteRenderer[_waypoints.Length];

            for (int i = 0; i < _lapperMultipliersText.Length; ++i)
            {
                // Takes the first TextMesh or MeshRenderer found on the waypoint itself or its
                // active children.
                _lapperMultipliersText[i] = _waypoints[i].GetComponentInChildren<TextMesh>();
                _lapperMultipliersMeshRenderer[i] = _waypoints[i].GetComponentInChildren<MeshRenderer>();

                // Passing true includes inactive children, so cake and cross sprites that start
                // hidden are still found.
                SpriteRenderer[] spriteRenderers = _waypoints[i].GetComponentsInChildren<SpriteRenderer>(true);

                for (int j = 0; j < spriteRenderers.Length; ++j)
                {
                    // Matching is by name substring; when several children match, the last one in
                    // the array is kept, and a name holding both words lands in both arrays.
                    if (spriteRenderers[j].name.Contains("Cake"))
                    {
                        _lapperCakeRenderers[i] = spriteRenderers[j];
                    }

                    if (spriteRenderers[j].name.Contains("Cross"))
                    {
                        _lapperCrossRenderers[i] = spriteRenderers[j];
                    }
                }
            }
            #endregion // 'Seek and Apply' finished

            // Assigns the state field and clears the animator's "Flying" bool.
            SwitchPlayerState(_playerState = PlayerState.idle); // set player state to idle
            REMO_MF1_SwampThang_Button.OnClick -= AutoSkipCakeWin;
            // Removing before adding keeps this instance's handler registered on the static click
            // event at most once.
            REMO_MF1_SwampThang_Button.OnClick += AutoSkipCakeWin; // Find AutoSkipCakeWin function
            // The handler is static, so the remove-then-add pair holds it to a single registration
            // even when another instance wakes.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded; // Find HandleMiniGameRequestResponded function
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
        }

        /// <summary>
        /// Load savedData and start playing minigame
        /// </summary>
        public static void ResumeMiniGame1()
        {
            // Held false until WinMessage completes this round.
            _instance._canLeaveMiniGame = false;

            // Get data from server
            _instance._currentPosition = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Current_Field_Idx");
            // Previous win is set equal to the loaded win, so the RefreshValues started below has
            // nothing to count up.
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._prevAmountWon = _instance._amountWon;
            _instance._wheelResult = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Dice_Result");
            _instance._functionalMultipliers = IG_MiniGameClient.GetData<int[]>("Reel_Monster_Slots_Trail_Trail_Multipliers");
            _instance._currentBetAmount = IG_BetManager.CurrentBet;
            // Needs _currentBetAmount from the line above, because it divides by it.
            _instance._totalMultiplier = _instance.CalculateTotalMultiplier();
            _instance._prevTotalMultiplier = _instance._totalMultiplier;

            // Generate random values for demo mode
            _instance._spinnerMultipliers = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Trail_Fields_Types");

            // Demo mode builds the trail locally in place of the server-provided arrays.
            if (IG_MainGame.DemoMode)
            {
                // GetPath returns field types as ints; they are copied in place into the type
                // array read above, so that array must be at least as long as the path.
                int[] temp = REMO_MF1_TrailGenerator.GetPath();

                for (int i = 0; i < temp.Length; i++)
                {
                    _instance._spinnerMultipliers[i] = System.Convert.ToByte(temp[i]);
                }

                // From here _functionalMultipliers is the same array as temp, and the loop below
                // overwrites its types with reward values.
                _instance._functionalMultipliers = temp;

                //Bonus than win
                int _crossCheck = 0;
                // Types map onto this reward table: type 1 takes an entry chosen by
                // RandomRangeInt(0, 2), the first type-2 field takes entry 2, later type-2 fields
                // entry 3, and type 3 entry 4; type 0 stays 0. With types [1, 0, 2, 3, 2] the
                // result is [random low entry, 0, entry 2, entry 4, entry 3].
                int[] _rewards = IG_MiniGameClient.GetData<int[]>("Reel_Monster_Slots_Trail_Multipliers");

                for (int j = 0; j < _instance._functionalMultipliers.Length; ++j)
                {
                    if (_instance._functionalMultipliers[j] == 2)
                    {
                        if (_crossCheck == 0)
                        {
                            _instance._functionalMultipliers[j] = _rewards[2];
                        }
                        else
                        {
                            _instance._functionalMultipliers[j] = _rewards[3];
                        }

                        ++_crossCheck;
                    }
                    else if (_instance._functionalMultipliers[j] == 3)
                    {
                        _instance._functionalMultipliers[j] = _rewards[4];
                    }
                    else if (_instance._functionalMultipliers[j] == 1)
                    {
                        _instance._functionalMultipliers[j] = _rewards[IG_Random.RandomRangeInt(0, 2)]; // 1 or 2
                    }
                }

                // Written back under the server key that HandleMiniGameRequestResponded reads.
                IG_MiniGameClient.SetData("Reel_Monster_Slots_Trail_Trail_Multipliers", _instance._functionalMultipliers);

                //Demo Mode Reset game (because unexpected Disconnect)
                _instance._endGame = false;
                // END DEMO MODE CODE
            }

            // Runs over the type array's length and uses the same index into every waypoint array,
            // so all of them must be at least that long.
            for (int i = 0; i < _instance._spinnerMultipliers.Length; ++i)
            {
                _instance._waypoints[i].gameObject.SetActive(true);
                // Zero scale keeps each waypoint invisible until GrowWaypoints enlarges it.
                _instance._waypoints[i].localScale = Vector3.zero;
                _instance._lapperCakeRenderers[i].gameObject.SetActive(false);
                _instance._lapperCrossRenderers[i].gameObject.SetActive(false);

                // Set back to defaults
                _instance._lapperMultipliersText[i].gameObject.SetActive(true);
                // Labels are reset on every resume, undoing the hiding and recolouring that
                // SwapCollect and CakeWin applied in an earlier round.
                _instance._lapperMultipliersText[i].transform.localScale = _instance._lapperMultiplierTextScale;
                _instance._lapperMultipliersText[i].font = _instance._standardFont;
                _instance._lapperMultipliersText[i].color = _instance._smallWinFontColour;
                _instance._lapperMultipliersMeshRenderer[i].material = _instance._standardFontMaterial;

                if (_instance._spinnerMultipliers[i] == 0) // if it's a blank spot, turn off xN string, turn on X, leave bulgescale at 0
                {
                    _instance._lapperMultipliersText[i].gameObject.SetActive(false);
                    _instance._lapperCrossRenderers[i].gameObject.SetActive(true);
                }
                else if (_instance._spinnerMultipliers[i] == 2) // if it's a big win, use the big win font colour
                {
                    // Big-win labels get their colour and 1.2 times the base scale, e.g. a base of
                    // (1, 1, 1) becomes (1.2, 1.2, 1.2).
                    _instance._lapperMultipliersText[i].color = _instance._bigWinFontColour;
                    Vector3 tempScale = _instance._lapperMultipliersText[i].transform.localScale;
                    tempScale.x *= 1.2f;
                    tempScale.y *= 1.2f;
                    tempScale.z *= 1.2f;
                    _instance._lapperMultipliersText[i].transform.localScale = tempScale;
                }
                else if (_instance._spinnerMultipliers[i] == 3)
                {
                    _instance._lapperMultipliersText[i].gameObject.SetActive(false);
                    // The cake starts at half scale; if the lillypad's x scale is below 0.8 the
                    // cake is replaced by the lillypad scale times 0.6 per axis, e.g. 0.7 gives
                    // 0.7 × 0.5 × 1.2 = 0.42, otherwise it stays at 0.5.
                    _instance._lapperCakeRenderers[i].transform.localScale = Vector3.one * .5f;
                    Vector3 tempScale = REMO_MF1_LillypadBehaviour.GetLillypadScale(i);

                    if (REMO_MF1_LillypadBehaviour.GetLillypadScale(i).x < 0.8f)
                    {
                        tempScale.x *= _instance._lapperCakeRenderers[i].transform.localScale.x * 1.2f;
                        tempScale.y *= _instance._lapperCakeRenderers[i].transform.localScale.y * 1.2f;
                        tempScale.z *= _instance._lapperCakeRenderers[i].transform.localScale.z * 1.2f;

                        _instance._lapperCakeRenderers[i].transform.localScale = tempScale;
                    }

                    _instance._lapperCakeRenderers[i].gameObject.SetActive(true);
                }

                // Text is set for every field, including those whose label was just hidden, e.g. a
                // multiplier of 5 gives "x5".
                _instance._lapperMultipliersText[i].text = ("x" + _instance._functionalMultipliers[i]);
            }
            // _currentPosition must be a valid index into the type array here.
            _instance._currentMultiplierType = _instance._spinnerMultipliers[_instance._currentPosition];

            _instance._player.SetActive(true);

            // Player renderers set all sorting orders to apprioriate values
            _instance._playerBodyLayerNameAndOrder.sortingOrder = (int)CollectLayerOffsets.playerBody + 17;
            // Before any landing the player's renderers use their enum offsets plus 17;
            // EndGameLoop later switches them to offsets from the landed lillypad.
            for (int j = 0; j < _instance._playerLegsLayerNameAndOrder.Length; ++j)
            {
                _instance._playerLegsLayerNameAndOrder[j].sortingOrder = (int)CollectLayerOffsets.playerLimbs + 17;
            }
            for (int j = 0; j < _instance._playerEyesLayerNameAndOrder.Length; ++j)
            {
                _instance._playerEyesLayerNameAndOrder[j].sortingOrder = (int)CollectLayerOffsets.playerFace + 17;
            }

            // Player snaps straight to the saved waypoint plus the offset, with no hop.
            _instance._player.transform.localPosition = _instance._waypoints[_instance._currentPosition].localPosition + _instance._waypointOffset;

            // Because the previous values were just set equal to the current ones, the count-up
            // loop is skipped, and passing true makes RefreshValues grow waypoints 1 to the end
            // when it finishes.
            _instance._refreshValuesRoutine = _instance.StartCoroutine(_instance.RefreshValues(true));

            // A fresh game leaves waypoint 0 at zero scale until the first hop; a resumed game
            // grows it at once.
            if (_instance._currentPosition == 0 && _instance._amountWon == 0)
            {
                _instance._startText.gameObject.SetActive(true);
                _instance._firstSpin = true;
            }
            else
            {
                _instance._startText.gameObject.SetActive(false);
                _instance.StartCoroutine(_instance.GrowWaypoints(0, 1));
                _instance._firstSpin = false;
            }

            // Null checks stop a second copy of each loop from starting; OnDisable clears these
            // handles, and PlayerMoveLoop clears the ambient one on a type-0 landing, so the next
            // resume restarts them.
            if (_instance._ambientRoutine == null)
                _instance._ambientRoutine = _instance.StartCoroutine(_instance.Ambience());
            if (_instance._creatureRoutine == null)
                _instance._creatureRoutine = _instance.StartCoroutine(REMO_MF1_LapperCreature.MoveTrees());
            if (_instance._mysteryRoutine == null)
                _instance._mysteryRoutine = _instance.StartCoroutine(_instance.MysteryShiver());
            // Lillypad state is reset before the lillypad movement loop may be started.
            REMO_MF1_LillypadBehaviour.Reset();
            if (_instance._lillypadRoutine == null)
                _instance._lillypadRoutine = _instance.StartCoroutine(REMO_MF1_LillypadBehaviour.MoveLillypads(-1, "CONSTANT"));

            // Clears any leftover "Bite" trigger and returns the monster to its start so the last
            // round's end sequence does not replay.
            _instance._monsterThangAnimator.ResetTrigger("Bite");
            _instance._monsterThangAnimator.transform.parent.position = _instance._monsterThangInitialPos;

            REMO_MF1_SwampThang_Button.ResetButton();

            IGB_SoundManager.PlaySFX("RM_Mini_1_Ambience", 0);
        }

        /// <summary>
        /// Calculates the total win multiplier from current win.
        /// </summary>
        /// <returns> The total multiplier as an integer. </returns>
        private int CalculateTotalMultiplier()
        {
            // Integer division truncates, e.g. 250 won at a bet of 100 gives 2.
            return (_amountWon / _currentBetAmount);
        }

        /// <summary>
        /// Message our trail, make the lapper hop forwards and store rolled position!
        /// </summary>
        /// <returns> The <see cref="IEnumerator"/> interface used by play loop controller. </returns>
        public static IEnumerator SpinWheel()
        {
            // Snapshot before anything changes, so PlayerMoveLoop can pass this landing's gain to
            // CakeWin.
            _instance._prevTotalMultiplier = _instance._totalMultiplier;

            // Buttons stay off for the whole spin; CakeWin turns them back on unless the landing
            // was type 0.
            REMO_MF1_SwampThang_Button.DeactivateButtons();

            // Player messages our pseudoServer module, waits for a response (we get the result straight away)
            IG_MiniGameClient.RequestSpin();

            // The dice roll runs as its own coroutine and reports through the callback;
            // HandleMiniGameRequestResponded also writes _wheelResult from the server data.
            _instance._spinRoutine = _instance.StartCoroutine(REMO_LapperDiceRoll.RollDice((_rollResult) =>
            {
                _instance._wheelResult = _rollResult;
            }));

            yield return _instance._spinRoutine;
            // Cleared once the roll is over so PlayerMoveLoop does not wait on it again.
            _instance._spinRoutine = null;

            if (IG_MainGame.DemoMode) // is pretending to be 'the server' here, this happens normally in the server
            {
                // Demo mode moves the position itself and wraps it once around the ring, e.g. with
                // 20 waypoints, position 18 and a roll of 4 gives 22, then 2.
                _instance._currentPosition += _instance._wheelResult;

                if (_instance._currentPosition >= _instance._waypoints.Length)
                {
                    _instance._currentPosition -= _instance._waypoints.Length;
                }

                // Stored as bytes under the keys that ResumeMiniGame1 and
                // HandleMiniGameRequestResponded read.
                IG_MiniGameClient.SetData("Reel_Monster_Slots_Trail_Dice_Result", System.Convert.ToByte(_instance._wheelResult));
                IG_MiniGameClient.SetData("Reel_Monster_Slots_Trail_Current_Field_Idx", System.Convert.ToByte(_instance._currentPosition));

                // Win grows by bet times the landed field's multiplier, e.g. a bet of 100 on an x3
                // field adds 300.
                _instance._amountWon += IG_BetManager.CurrentBet * _instance._functionalMultipliers[_instance._currentPosition];

                // Set current Type to previous Type
                _instance._prevMultiplierType = _instance._currentMultiplierType;
                // Get the type of the new field
                _instance._currentMultiplierType = _instance._spinnerMultipliers[_instance._currentPosition];

                // If the new field is not a normal field type, it doesn't count anymore
                if (_instance._currentMultiplierType != 1)
                {
                    // Any field that is not type 1 is zeroed in both arrays, so it pays nothing
                    // and reads as type 0 afterwards.
                    _instance._functionalMultipliers[_instance._currentPosition] = 0;
                    _instance._spinnerMultipliers[_instance._currentPosition] = 0;
                }

                // Stored so the next read of "MinigameState_AmountWon" returns the new total.
                IG_MiniGameClient.SetData("MinigameState_AmountWon", _instance._amountWon);
            }

            // Polls once per frame until the response handler raises the flag.
            while (_responded == false)
            {
                yield return null;
            }

            // Recomputed from the win the handler just read.
            _instance._totalMultiplier = _instance.CalculateTotalMultiplier();

            // A new move loop starts only when none is running; AutoSkipCakeWin clears the handle
            // when it stops one.
            if (_instance._playerMoveRoutine == null)
            {
                _instance._playerMoveRoutine = _instance.StartCoroutine(_instance.PlayerMoveLoop());
            }

            // Lowered so the next spin waits for its own response.
            _responded = false;
        }

        /// <summary>
        /// Handles the spin request.
        /// </summary>
        private static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Reacts only to spin responses for mini-game 1.
            if ((e.CurrentMiniGameNumber == 1) && (e.SpinResponded == true))
            {
                // Read all data from the server
                _instance._currentPosition = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Current_Field_Idx");
                // Keeps the old win as the count-up start for RefreshValues before it is
                // overwritten.
                _instance._prevAmountWon = _instance._amountWon;
                _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
                _instance._wheelResult = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Dice_Result");

                // Set current Type to previous Type
                _instance._prevMultiplierType = _instance._currentMultiplierType;
                // Get the type of the new field
                _instance._currentMultiplierType = _instance._spinnerMultipliers[_instance._currentPosition];

                // The new field's type was read just above from the type array as it stood before
                // this refresh replaces it.
                _instance._spinnerMultipliers = IG_MiniGameClient.GetData<byte[]>("Reel_Monster_Slots_Trail_Fields_Types");
                _instance._functionalMultipliers = IG_MiniGameClient.GetData<int[]>("Reel_Monster_Slots_Trail_Trail_Multipliers");

                // Releases the wait loop in SpinWheel.
                _responded = true;

                // Passes the new win on to the stage handler.
                IGB_GameStageHandler.UpdateAmountWonOnFeature(_instance._amountWon, 0);
            }
        }

        /// <summary>
        /// Refresh values.
        /// </summary>
        /// <returns>  The <see cref="IEnumerator"/> interface used by refresh multipliers and values coroutine </returns>
        private IEnumerator RefreshValues(bool updateMultipliers = false)
        {
            // Each flag stops its counter once it reaches its target, while the loop keeps running
            // for the other.
            bool amountWonUpdated = false;
            bool multiplierUpdated = false;

            // Step per frame, sized from the current frame time so counting takes about one
            // second, e.g. 0 to 600 at 60 frames per second gives 600 / 60 = 10 per frame.
            int amountWonIncrement = LerpTextValues(_prevAmountWon, _amountWon, 1f);
            int multiplierIncrement = LerpTextValues(_prevTotalMultiplier, _totalMultiplier, 1f);

            // Raised to at least 1 so differences too small for a whole step still reach their
            // target.
            if (amountWonIncrement < 1) amountWonIncrement = 1;
            if (multiplierIncrement < 1) multiplierIncrement = 1;

            // The increase sound plays only for refreshes after a landing, not the initial one
            // from resume.
            if (updateMultipliers == false)
                IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Increase");

            // As soon as function is called, prev win pulsates bigger! (cool UI to bridge gap between syncing SFX etc)
            Vector3 amountWonScale = _amountWonText.transform.localScale;
            // Peak scale the counter pops to before counting.
            float textScaleMultiplier = 1.8f;

            float timer = 0;
            // At 5 the pop-up and settle-back phases each take about a fifth of a second.
            int refreshSpeedScale = 5;

            while (timer <= 1f)
            {
                _amountWonText.transform.localScale = Vector3.Lerp(amountWonScale, Vector3.one * textScaleMultiplier, timer);

                timer += Time.deltaTime * refreshSpeedScale;
                yield return null;
            }

            timer = 0;

            int numberOfPulses = 5;
            int numberOfColourPulses = 2 * numberOfPulses;
            // Runs until both counters reach their targets; if neither value rose, it is skipped
            // entirely.
            while ((_prevAmountWon < _amountWon) || (_prevTotalMultiplier < _totalMultiplier))
            {
                if (amountWonUpdated == false)
                {
                    _prevAmountWon += amountWonIncrement;
                    // Scale pulses between 1.8 and 2.0 through PingPong, blended in by a timer
                    // that keeps growing; once it passes 1 Lerp clamps and the pulse is applied in
                    // full.
                    _amountWonText.transform.localScale = Vector3.Lerp(Vector3.one * textScaleMultiplier, new Vector3(Mathf.PingPong(Time.time * numberOfPulses, 0.2f) + textScaleMultiplier, Mathf.PingPong(Time.time * numberOfPulses, 0.2f) + textScaleMultiplier, 1f), timer);
                    _amountWonText.color = Color.Lerp(Color.white, _amountWonPulsingColour, Mathf.PingPong(Time.time * numberOfColourPulses, 1f));

                    // Any overshoot is clamped to the exact target.
                    if (_prevAmountWon >= _amountWon)
                    {
                        amountWonUpdated = true;
                        _prevAmountWon = _amountWon;

                        IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Pop_Out");
                    }
                }

                if (multiplierUpdated == false)
                {
                    // The multiplier counts up with the same loop but without any visual pulse.
                    _prevTotalMultiplier += multiplierIncrement;

                    if (_prevTotalMultiplier >= _totalMultiplier)
                    {
                        multiplierUpdated = true;
                        _prevTotalMultiplier = _totalMultiplier;
                    }
                }

                // Both texts show the intermediate counts each frame.
                _amountWonText.text = IG_CreditManager.FormatCurrency(_prevAmountWon, false);
                _currentMultiplierText.text = "x" + _prevTotalMultiplier;

                timer += Time.deltaTime;
                yield return null;
            }

            // Stops the looping increase sound once counting ends.
            if (IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Multiplier_Increase"))
                IGB_SoundManager.StopSFX("RM_Mini_1_Multiplier_Increase");

            // A zero win leaves the counter empty instead of showing a formatted zero.
            if (_amountWon != 0)
                _amountWonText.text = IG_CreditManager.FormatCurrency(_amountWon, false);
            else
                _amountWonText.text = string.Empty;

            timer = 0;
            // Lerp back to original scale
            while (timer <= 1f)
            {
                // Shrinks back from the 1.8 peak to the scale saved before the pop-up and fades
                // the colour to white.
                _amountWonText.transform.localScale = Vector3.Lerp(Vector3.one * textScaleMultiplier, amountWonScale, timer);
                _amountWonText.color = Color.Lerp(_amountWonPulsingColour, Color.white, timer);

                timer += Time.deltaTime * refreshSpeedScale;
                yield return null;
            }

            // A zero total also leaves its text empty.
            if (_totalMultiplier != 0)
                _currentMultiplierText.text = "x" + _totalMultiplier;
            else
                _currentMultiplierText.text = string.Empty;

            _currentBetAmountText.text = IG_CreditManager.FormatCurrency(_currentBetAmount, false);

            // Position and dice result are written as raw numbers.
            _currentPositionText.text = "Current Position: " + _currentPosition;
            _wheelResultText.text = _wheelResult.ToString();

            _amountWonText.color = Color.white;

            // Cleared before the optional grow so CakeWin and AutoSkipCakeWin treat the refresh as
            // finished.
            _refreshValuesRoutine = null;

            // Only the call from ResumeMiniGame1 passes true, which grows waypoints 1 up to the
            // end.
            if (updateMultipliers == true)
            {
                StartCoroutine(GrowWaypoints(1, _waypoints.Length));
            }
        }

        /// <summary>
        /// Grows waypoint objects from a defined startIndex to a defined length
        /// </summary>
        private IEnumerator GrowWaypoints(int startIndex, int length)
        {
            // Two phases: zero to _bulgeScale, then _bulgeScale to Vector3.one at twice the speed.
            float timer = 0f;

            while (timer <= 1f)
            {
                for (int i = startIndex; i < length; ++i)
                {
                    // The field the player stands on is skipped when it is type 0, leaving its
                    // scale untouched.
                    if ((i == _currentPosition) && (_currentMultiplierType == 0))
                    {
                        continue;
                    }
                    _waypoints[i].localScale = Vector3.Lerp(Vector3.zero, _bulgeScale, timer);
                }

                // Frame time scaled by _textAnimSpeed sets the length of the grow phase.
                timer += Time.deltaTime * _textAnimSpeed;
                yield return null;
            }

            timer = 0;

            // Doubles the timer rate so the shrink phase takes half as long as the grow phase.
            int shrinkSpeedScale = 2;

            while (timer <= 1f)
            {
                for (int i = startIndex; i < length; ++i)
                {
                    if ((i == _currentPosition) && (_currentMultiplierType == 0))
                    {
                        continue;
                    }

                    // Every waypoint in range ends at unit scale rather than its lillypad scale.
                    _waypoints[i].localScale = Vector3.Lerp(_bulgeScale, Vector3.one, timer);
                }

                timer += Time.deltaTime * _textAnimSpeed * shrinkSpeedScale;
                yield return null;
            }
        }

        /// <summary>
        /// Tweens text values over 'x' seconds
        /// </summary>
        private int LerpTextValues(int oldValue, int newValue, float duration = 1f)
        {
            // Returns a per-frame step using only the current frame's deltaTime; truncation to int
            // can give 0, e.g. 0 to 30 over one second at 60 frames per second gives 0.5, which
            // becomes 0, so callers raise it to 1.
            int valueDifference = newValue - oldValue;

            // Number of frames the duration spans at the current frame time.
            float lerpIterations = duration / Time.deltaTime;

            float valueIncrement = valueDifference / lerpIterations;

            return (int)valueIncrement;
        }

        /// <summary>
        /// Handles the player flying along the trail, moving between waypoints along an animation curve (so some artist control can be given)
        /// </summary>
        /// <returns> The <see cref="IEnumerator"/> interface used by playerMoveLoop. </returns>
        private IEnumerator MovePlayer(int currentIndex, int newIndex)
        {
            // Fraction of the current hop, reset to 0 at each waypoint.
            float time = 0f;

            // Indices of the waypoint being left and the one being approached; both wrap around
            // the ring inside the loop.
            int tempIndex = currentIndex;
            int tempNextIndex = tempIndex + 1;
            // Suffix for the move sound, 1 on the first hop and counting up.
            int stepCounter = 1;

            // Waits for the fly state that follows the "Flying" bool set in PlayerMoveLoop.
            while (_playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Character anim fly") == false)
            {
                yield return null;
            }

            // On the first hop of a game, hides the start text and grows waypoint 0 that was left
            // at zero scale.
            if (_firstSpin == true)
            {
                _startText.gameObject.SetActive(false);
                StartCoroutine(GrowWaypoints(0, 1));
                _firstSpin = false;
            }

            // A departure field of type 0, 2 or 3 is shrunk and regrown as a cross while the
            // player flies off.
            if (_prevMultiplierType == 2 || _prevMultiplierType == 3 || _prevMultiplierType == 0)
            {
                StartCoroutine(SwapCollect(currentIndex));
            }

            // Brings a target past the end back into range, e.g. 21 on a 20-waypoint ring becomes
            // 1.
            if (newIndex >= _waypoints.Length)
            {
                newIndex -= _waypoints.Length;
            }

            // Advances frame by frame, one hop at a time, until the approached index reaches the
            // target.
            while (tempIndex != newIndex)
            {
                if (tempIndex >= _waypoints.Length)
                {
                    tempIndex -= _waypoints.Length;
                }

                if (tempNextIndex >= _waypoints.Length)
                {
                    tempNextIndex -= _waypoints.Length;
                }

                // With one hop left the player drops back to idle so the landing animation can
                // start during the last hop, e.g. target 5 while leaving 4.
                if ((newIndex - tempIndex) == 1)
                {
                    SwitchPlayerState(_playerState = PlayerState.idle);
                }
                else if ((newIndex == 0) && (tempIndex == (_waypoints.Length - 1)))
                {
                    // Same one-hop-left check for the wrap from the last waypoint to waypoint 0.
                    SwitchPlayerState(_playerState = PlayerState.idle);
                }

                // Interpolates between the two waypoints by the curve value, plus the shared
                // offset.
                _player.transform.localPosition = Vector3.Lerp(_waypoints[tempIndex].localPosition, _waypoints[tempNextIndex].localPosition, _playerMovementCurve.Evaluate(time)) + _waypointOffset;

                time += Time.deltaTime * _speed;

                // At the end of a hop both indices advance and the numbered move sound plays, e.g.
                // "..._Move_1" then "..._Move_2"; leftover time past 1 is dropped.
                if (time >= 1f)
                {
                    ++tempIndex;
                    ++tempNextIndex;

                    IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Move_" + stepCounter);
                    ++stepCounter;

                    time = 0f;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Switches the player state.
        /// </summary>
        private void SwitchPlayerState(PlayerState state)
        {
            // Each state is applied once per call; nothing here records the previous state.
            switch (state)
            {
                case PlayerState.idle:
                    _playerAnimator.SetBool("Flying", false);
                    break;

                // Sets the fly animation and plays a celebrate sound.
                case PlayerState.flying:
                    _playerAnimator.SetBool("Flying", true);

                    IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Celebrate_1");

                    break;

                case PlayerState.winning:
                    _playerAnimator.SetTrigger("Win");

                    IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Celebrate_2");
                    break;

                // The collecting state leaves the animator to EndGameLoop, which sets the
                // "Collect" trigger.
                case PlayerState.collecting:
                    StartCoroutine(EndGameLoop());
                    break;
            }
        }

        /// <summary>
        /// Handles player game loop.
        /// </summary>
        /// <returns> The <see cref="IEnumerator:"/> interface used by playerMoveLoop. </returns>
        private IEnumerator PlayerMoveLoop()
        {
            // Flying starts here, which MovePlayer waits for before moving.
            SwitchPlayerState(_playerState = PlayerState.flying);

            // If a dice roll is still running, the loop waits for it.
            if (_spinRoutine != null)
            {
                yield return _spinRoutine;
            }

            // Glow is applied to the destination lillypad before the hop begins.
            REMO_MF1_LillypadBehaviour.LillypadGlow(_currentPosition);

            // A type-0 landing stops the ambient creature loop for the rest of the round.
            if (_currentMultiplierType == 0)
            {
                StopCoroutine(_ambientRoutine);
                _ambientRoutine = null;
            }

            // Start of the hop is recovered by subtracting the roll and wrapping, e.g. on 20
            // waypoints, position 2 after a roll of 4 gives -2, then 18.
            int tempPosition = _currentPosition - _wheelResult;

            if (tempPosition < 0)
            {
                tempPosition += _waypoints.Length;
            }

            // Waits until the player reaches the destination.
            yield return StartCoroutine(MovePlayer(tempPosition, _currentPosition));

            if (_currentMultiplierType == 0)
            {
                // Collecting starts EndGameLoop in parallel; this loop then waits one state length
                // and plays the end sounds. CakeWin is not run here, so the buttons stay off.
                SwitchPlayerState(_playerState = PlayerState.collecting);
                yield return new WaitForSeconds(_playerAnimator.GetCurrentAnimatorStateInfo(0).length);

                IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Death_Land");
                IGB_SoundManager.StopTheme();
                IGB_SoundManager.StopSFX("RM_Mini_1_Ambience");
                IGB_SoundManager.PlaySFX("RM_Mini_1_Win");
            }
            else if (_currentMultiplierType == 2 || _currentMultiplierType == 3)
            {
                // Type 2 and 3 landings celebrate and run CakeWin with this landing's gain, e.g. a
                // total of 9 after a previous 5 shows "x4".
                SwitchPlayerState(_playerState = PlayerState.winning);

                IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Blue_Land");

                _cakeWinRoutine = StartCoroutine(CakeWin(_totalMultiplier - _prevTotalMultiplier, 2));
                yield return _cakeWinRoutine;
            }
            else
            {
                // A land sound chosen by RandomInt(3) + 1 is started only when none of the three
                // is already playing.
                int randSound = IG_Random.RandomInt(3) + 1;

                if (!IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Monster_Land_1") &&
                    !IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Monster_Land_2") &&
                   !IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Monster_Land_3"))
                {
                    IGB_SoundManager.PlaySFX("RM_Mini_1_Monster_Land_" + randSound);
                }

                // Waits for the land state, then for the first event time of the controller's clip
                // at index 2, before nudging the lillypad and starting CakeWin.
                yield return new WaitUntil(() => _playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Character anim land"));
                yield return new WaitForSeconds(_playerAnimator.runtimeAnimatorController.animationClips[2].events[0].time);

                REMO_MF1_LillypadBehaviour.MoveSingleLillypad(_currentPosition);
                _cakeWinRoutine = StartCoroutine(CakeWin(_totalMultiplier - _prevTotalMultiplier, 2));
                yield return _cakeWinRoutine;
            }

            // Cleared so SpinWheel can start the next move loop.
            _playerMoveRoutine = null;
        }

        /// <summary>
        /// Collects the trail.
        /// </summary>
        private IEnumerator SwapCollect(int trailPosition)
        {
            // Shrinks the field over about a second, swaps its label or cake for the cross, then
            // grows it back to its lillypad scale.
            Transform collect = _waypoints[trailPosition];
            Vector3 startScale = collect.localScale;

            float timer = 0f;

            while (timer <= 1f)
            {
                collect.localScale = Vector3.Lerp(startScale, Vector3.zero, timer);
                timer += Time.deltaTime;
                yield return null;
            }

            // Label and cake are hidden and the cross shown whatever the field showed before.
            _lapperMultipliersText[trailPosition].gameObject.SetActive(false);
            _lapperCakeRenderers[trailPosition].gameObject.SetActive(false);
            _lapperCrossRenderers[trailPosition].gameObject.SetActive(true);

            timer = 0f;
            while (timer <= 1f)
            {
                // Target scale is the lillypad's own scale, not the unit scale GrowWaypoints uses.
                collect.localScale = Vector3.Lerp(Vector3.zero, REMO_MF1_LillypadBehaviour.GetLillypadScale(trailPosition), timer);
                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Runs the type-0 end sequence: the player turns scared, the monster jumps out at the
        /// landed waypoint and bites, the player and waypoint disappear, the splash plays, then
        /// WinMessage starts. Waits are taken from animation event times in the controllers.
        /// </summary>
        private IEnumerator EndGameLoop()
        {
            // Setup
            _playerAnimator.SetTrigger("Collect");
            // Waits until the "Collect" trigger has taken the animator to the scared state.
            while (!_playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Character anim scared"))
            {
                yield return null;
            }

            // Sorting orders are rebuilt from the landed lillypad's order and the enum offsets.
            int lillypadSortOrder = REMO_MF1_LillypadBehaviour.GetLillypadSortOrder(_currentPosition);
            _playerBodyLayerNameAndOrder.sortingOrder = lillypadSortOrder + (int)CollectLayerOffsets.playerBody;
            for (int i = 0; i < _playerLegsLayerNameAndOrder.Length; ++i)
            {
                _playerLegsLayerNameAndOrder[i].sortingOrder = lillypadSortOrder + (int)CollectLayerOffsets.playerLimbs;
            }

            for (int i = 0; i < _playerEyesLayerNameAndOrder.Length; ++i)
            {
                _playerEyesLayerNameAndOrder[i].sortingOrder = lillypadSortOrder + (int)CollectLayerOffsets.playerFace;
            }

            _monsterThangBody.sortingOrder = lillypadSortOrder + (int)CollectLayerOffsets.monsterBody;
            _monsterThangMouth.sortingOrder = lillypadSortOrder + (int)CollectLayerOffsets.monsterMouth;

            // Positions 7 to 16 use the lower-half ripple order; all other positions use the
            // upper-half one.
            if (_currentPosition >= 7 && _currentPosition <= 16)
            {
                _splashSubEmitter.GetComponent<Renderer>().sortingOrder = (int)CollectLayerOffsets.splashRipplesLowerHalf;
            }
            else
            {
                _splashSubEmitter.GetComponent<Renderer>().sortingOrder = (int)CollectLayerOffsets.splashRipplesUpperHalf;
            }
            // Event time is divided by the state's playback speed, e.g. an event at 0.6 s in a
            // state at speed 2 gives a 0.3 s wait.
            float waitTime = _playerAnimator.runtimeAnimatorController.animationClips[6].events[0].time / _playerAnimator.GetCurrentAnimatorStateInfo(0).speed;
            yield return new WaitForSeconds(waitTime);

            // Positions up to 2 or from 12 on mirror the monster horizontally; the rest use unit
            // scale.
            if (_currentPosition <= 2 || _currentPosition >= 12)
            {
                _monsterThangAnimator.transform.parent.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                _monsterThangAnimator.transform.parent.localScale = Vector3.one;
            }

            IGB_SoundManager.PlaySFX("RM_Mini_1_PondCreature_JumpOut");

            // The monster jumps to the landed waypoint's world position before the bite.
            _monsterThangAnimator.transform.parent.position = _waypoints[_currentPosition].position;
            _monsterThangAnimator.SetTrigger("Bite");

            // Waits until the monster's animator reaches its lose state.
            while (!_monsterThangAnimator.GetCurrentAnimatorStateInfo(0).IsName("Character anim lose"))
            {
                yield return null;
            }

            _splashAnimator.transform.position = _waypoints[_currentPosition].position;
            _splashAnimator.SetTrigger("Splash");

            // These three waits add up to the time of event 2 in clip 0, e.g. events at 0.2, 0.5
            // and 0.9 s give waits of 0.2, 0.3 and 0.4 s.
            waitTime = _monsterThangAnimator.runtimeAnimatorController.animationClips[0].events[0].time;
            yield return new WaitForSeconds(waitTime);

            waitTime = _monsterThangAnimator.runtimeAnimatorController.animationClips[0].events[1].time - _monsterThangAnimator.runtimeAnimatorController.animationClips[0].events[0].time;
            yield return new WaitForSeconds(waitTime);

            // Player hidden after event 1; ResumeMiniGame1 reactivates it.
            _player.SetActive(false);

            REMO_MF1_LillypadBehaviour.SwapBrokenVines(_currentPosition);

            // The landed waypoint is deactivated; ResumeMiniGame1 reactivates every waypoint.
            _waypoints[_currentPosition].gameObject.SetActive(false);

            waitTime = _monsterThangAnimator.runtimeAnimatorController.animationClips[0].events[2].time - _monsterThangAnimator.runtimeAnimatorController.animationClips[0].events[1].time;
            yield return new WaitForSeconds(waitTime);

            // Splash particles play at the same waypoint after event 2, with a half-second pause
            // before the win message.
            _splashEmitter.transform.position = _waypoints[_currentPosition].position;
            _splashEmitter.Play();
            yield return new WaitForSeconds(0.5f);

            // WinMessage runs on its own and _firstSpin is set back to true.
            StartCoroutine(WinMessage());

            _firstSpin = true;
        }

        /// <summary>
        /// On bite, swap coins animation & refresh values
        /// </summary>
        /// <param name="winAmount"> How many coins will be won from swapping. </param>
        /// <param name="numberOfPulses"> How many pulses the animated result makes. </param>
        private IEnumerator CakeWin(int winAmount, int numberOfPulses = 2)
        {
            // Moves the gained multiplier from the landed field to the centre, reveals or pulses
            // it by field type, hands control back to the buttons and slides it into the counter
            // before refreshing the totals.
            float timer = 0;
            // Sets both the centre scale and the slide-in speed, so the slide-in takes about two
            // thirds of a second.
            float cakeScaleMultiplier = 1.5f;

            // Carrier starts at the landed waypoint, with text and scale copied from that field's
            // label.
            _cakeWinTransform.localPosition = _waypoints[_currentPosition].transform.localPosition;
            _cakeAnimatedMultiplier.text = "x" + winAmount;
            _cakeAnimatedMultiplier.transform.localScale = _lapperMultipliersText[_currentPosition].transform.localScale;

            // Type 2 hides the field's label and shows the animated text; type 3 hides the field's
            // cake and shows the cake sprite, revealing the text later; other types show the text
            // in the small-win colour and keep the field's label.
            if (_currentMultiplierType == 2)
            {
                _cakeAnimatedMultiplier.color = _amountWonPulsingColour;
                _cakeAnimatedMultiplier.gameObject.SetActive(true);
                _lapperMultipliersText[_currentPosition].gameObject.SetActive(false);
            }

            else if (_currentMultiplierType == 3)
            {
                _cakeAnimatedMultiplier.color = _amountWonPulsingColour;
                _cakeWinSpriteRenderer.gameObject.SetActive(true);
                _lapperCakeRenderers[_currentPosition].gameObject.SetActive(false);
            }

            else
            {
                _cakeAnimatedMultiplier.color = _smallWinFontColour;
                _cakeAnimatedMultiplier.gameObject.SetActive(true);
            }
            IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Slide_In");

            timer = 0;
            while (timer <= 1f)
            {
                // Slides along the movement curve from the waypoint to (0, 0.05, 0) while growing
                // from unit scale to 1.5.
                _cakeWinTransform.localPosition = Vector3.Lerp(_waypoints[_currentPosition].localPosition, Vector3.zero + new Vector3(0, 0.05f, 0), _playerMovementCurve.Evaluate(timer));
                _cakeWinTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * cakeScaleMultiplier, timer);
                timer += Time.deltaTime * cakeScaleMultiplier;
                yield return null;
            }

            // Change the sorting stuff
            _cakeWinSpriteRenderer.sortingLayerName = "Layer 3";
            // Sprite and text both move to sorting layer "Layer 3" at order 2 for the rest of the
            // animation.
            _cakeWinSpriteRenderer.sortingOrder = 2;
            _cakeAnimatedMultiplierRenderer.sortingLayerName = "Layer 3";
            _cakeAnimatedMultiplierRenderer.sortingOrder = 2;

            // If it's the blue one
            if (_currentMultiplierType == 3)
            {
                // Type 3 spins the cake down to nothing, then grows the revealed text back to 1.5.
                timer = 0;
                Vector3 tempRot = Vector3.zero;
                float spinSpeedScale = 2.5f;

                IGB_SoundManager.PlaySFX("RM_Mini_1_Blue_Result");

                while (timer <= 1f)
                {
                    _cakeWinTransform.localScale = Vector3.Lerp(Vector3.one * cakeScaleMultiplier, Vector3.zero, timer);
                    // The int cast turns 2.5 into 2 degrees per frame, while the timer rate of 2.5
                    // makes the shrink last about 0.4 s; the regrow below uses rate 2, about 0.5
                    // s.
                    tempRot.z += (int)spinSpeedScale;
                    _cakeWinTransform.localRotation = Quaternion.Euler(tempRot);

                    timer += Time.deltaTime * spinSpeedScale;
                    yield return null;
                }

                 // make sure rotation values are back at zero
                _cakeWinTransform.localRotation = Quaternion.Euler(Vector3.zero);
                // Cake sprite hidden and text shown before the regrow.
                _cakeWinSpriteRenderer.gameObject.SetActive(false);
                _cakeAnimatedMultiplier.gameObject.SetActive(true);

                timer = 0;
                while (timer <= 1f)
                {
                    _cakeWinTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * cakeScaleMultiplier, timer);
                    timer += Time.deltaTime * (int)spinSpeedScale;
                    yield return null;
                }

            }

            // Types other than 1 pulse between 1.5 and 2.0; the timer runs for about two thirds of
            // a second, and with numberOfPulses 2 the PingPong makes two full swells.
            float pulseSpeedScale = 1.5f;
            if (_currentMultiplierType != 1)
            {
                if (_currentMultiplierType != 3)
                {
                    IGB_SoundManager.PlaySFX("RM_Mini_1_Green_Result");
                }

                timer = 0;
                while (timer <= 1f)
                {
                    _cakeWinTransform.localScale = new Vector3(cakeScaleMultiplier + Mathf.PingPong(timer * numberOfPulses, 0.5f), cakeScaleMultiplier + Mathf.PingPong(timer * numberOfPulses, 0.5f), 1);
                    timer += Time.deltaTime * pulseSpeedScale;
                    yield return null;
                }
            }

            // Buttons come back before the slide-out, so a click can reach AutoSkipCakeWin while
            // this routine is still running.
            if (_currentMultiplierType != 0)
            {
                StartCoroutine(REMO_MF1_SwampThang_Button.ActivateButtons());
            }

            IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Slide_Out");

            timer = 0;
            while (timer <= 1f)
            {
                // Slide-out starts at the fixed world point (10, 0.05, 0) and ends at the
                // multiplier counter, shrinking to 0.75.
                _cakeWinTransform.position = Vector3.Lerp(new Vector3(10, 0.05f, 0), _currentMultiplierText.transform.position, _playerMovementCurve.Evaluate(timer));
                _cakeWinTransform.localScale = Vector3.Lerp(Vector3.one * cakeScaleMultiplier, Vector3.one * 0.75f, timer);
                timer += Time.deltaTime * pulseSpeedScale;
                yield return null;
            }

            IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Pop_In");

            // A refresh already running is left alone rather than started a second time.
            if (_refreshValuesRoutine == null)
            {
                _refreshValuesRoutine = StartCoroutine(RefreshValues());
            }

            _cakeAnimatedMultiplier.gameObject.SetActive(false);
            // Cleared so AutoSkipCakeWin knows no cake win is in progress.
            _cakeWinRoutine = null;
        }

        ///<summary>
        ///If you spin again before refreshValues has finished, then finish early and go to next coroutine!
        ///</summary>
        private void AutoSkipCakeWin()
        {
            // Stops a running count-up, silences its sound and restores the counter colour.
            if (_refreshValuesRoutine != null)
            {
                if (IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Multiplier_Increase"))
                    IGB_SoundManager.StopSFX("RM_Mini_1_Multiplier_Increase");

                StopCoroutine(_refreshValuesRoutine);
                _refreshValuesRoutine = null;

                _amountWonText.color = Color.white;

                IGB_SoundManager.PlaySFX("RM_Mini_1_Multiplier_Pop_Out");
            }

            if (_totalMultiplier != 0)
            {
                // Displays the total multiplier times the bet, e.g. x7 at a bet of 100 shows 700
                // formatted, plus the "x7" counter.
                _amountWonText.text = IG_CreditManager.FormatCurrency(_totalMultiplier * _currentBetAmount, false);
                _currentMultiplierText.text = ("x" + _totalMultiplier);
            }
            
            // A running cake win is stopped together with the move loop that awaits it, so
            // SpinWheel can start a fresh move loop.
            if (_cakeWinRoutine != null)
            {
                StopCoroutine(_playerMoveRoutine);
                _playerMoveRoutine = null;
                StopCoroutine(_cakeWinRoutine);
                _cakeWinRoutine = null;
                _cakeAnimatedMultiplier.gameObject.SetActive(false);
            }
            // Each click that reaches this handler starts a new spin.
            StartCoroutine(SpinWheel());
        }

        private IEnumerator MysteryShiver()
        {
            // Index of the first type-3 field, or 0 if there is none.
            int mysteryIndex = 0;
            for (int i = 0; i < _spinnerMultipliers.Length; i++)
            {
                if (_spinnerMultipliers[i] == 3)
                {
                    mysteryIndex = i;
                    break;
                }
            }

            // Radius added per field of closeness.
            float shiverScale = 0.001f;

            // Shivers until that field stops being type 3, either by being zeroed in demo mode or
            // by new server data.
            while (_spinnerMultipliers[mysteryIndex] == 3)
            {
                // Shiver grows as the player comes within six fields behind the cake, e.g. cake at
                // 10 and player at 7 gives distance 3 and radius 0.003, while player at 4 gives 0
                // and no shiver.
                int distance = 6 - (mysteryIndex - _currentPosition);

                if ((_currentPosition < mysteryIndex) && (distance > 0))
                {
                    float shiverRadius = distance * shiverScale;
                    Vector2 shiverPos = Random.insideUnitCircle * shiverRadius;

                    // Cake jumps to a random point within the radius around its local origin each
                    // frame.
                    _lapperCakeRenderers[mysteryIndex].transform.localPosition = new Vector3(shiverPos.x, shiverPos.y, 0);
                }
                yield return null;
            }

            // Cleared so ResumeMiniGame1 can start it again.
            _mysteryRoutine = null;
            yield break;
        }

        private IEnumerator WinMessage()
        {
            // Shows the final win on the message before it appears.
            _winMessageAmountWinText.text = IG_CreditManager.FormatCurrency(_amountWon, false);
            _winMessageAmountWinText.gameObject.SetActive(true);
            _winMessageText.gameObject.SetActive(true);

            IGB_SoundManager.PlaySFX("RM_Mini_1_Win_Message");

            float timer = 0f;

            while (timer <= 1f)
            {
                // Title grows at 1.5 times the pace and reaches full scale at about two thirds of
                // the way, where Lerp clamps.
                _winMessageText.transform.localScale = Vector3.Lerp(Vector3.zero, _winMessageMaxScale, timer * 1.5f);
                _winMessageAmountWinText.transform.localScale = Vector3.Lerp(Vector3.zero, _winMessageAmountWonMaxScale, timer);

                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0f;
            // The amount pulses three times and the title once, each up to 0.5 above its full
            // scale.
            int amountWonPulses = 3;
            int numberOfPulses = 1;

            while (timer <= 1f)
            {
                _winMessageAmountWinText.transform.localScale = new Vector3(_winMessageAmountWonMaxScale.x + Mathf.PingPong(timer * amountWonPulses, 0.5f), _winMessageAmountWonMaxScale.y + Mathf.PingPong(timer * amountWonPulses, 0.5f), 1);
                _winMessageText.transform.localScale = new Vector3(_winMessageMaxScale.x + Mathf.PingPong(timer * numberOfPulses, 0.5f), _winMessageMaxScale.y + Mathf.PingPong(timer * numberOfPulses, 0.5f), 1);

                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0f;
            // Shrink-out runs three times faster, about a third of a second.
            float winMessageSpeedScale = 3f;
            while (timer <= 1f)
            {
                _winMessageText.transform.localScale = Vector3.Lerp(_winMessageMaxScale, Vector3.zero, timer);
                _winMessageAmountWinText.transform.localScale = Vector3.Lerp(_winMessageAmountWonMaxScale, Vector3.zero, timer);

                timer += Time.deltaTime * winMessageSpeedScale;
                yield return null;
            }

            _winMessageAmountWinText.gameObject.SetActive(false);
            _winMessageText.gameObject.SetActive(false);

            // Demo mode ends the mini-game itself.
            if (IG_MainGame.DemoMode == true)
            {
                IG_MiniGameClient.EndMiniGame();
            }

            // Releases WaitForMiniGame.
            _canLeaveMiniGame = true;
        }

        /// <summary>
        /// Back-ground ambient playback (only stops after game has ended)
        /// </summary>
        private IEnumerator Ambience()
        {
            // Waits a random delay, restarts one random creature animation, waits its length, then
            // repeats while _endGame is false.
            float timer = 0;
            float delay = IG_Random.RandomRangeFloat(_minAmbientDelayTime, _maxAmbientDelayTime);
            int index = 0;

            while (_endGame == false)
            {
                while (timer <= delay)
                {
                    timer += Time.deltaTime;
                    yield return null;
                }

                // A disabled animator is enabled before it is rewound to time 0.
                index = IG_Random.RandomInt(_ambientAnimators.Length);
                if (_ambientAnimators[index].enabled == false)
                {
                    _ambientAnimators[index].enabled = true;
                }

                _ambientAnimators[index].SetTime(0f);
                IGB_SoundManager.PlaySFX("RM_Mini_1_PondCreature_Creeping");
                // Waits for the length of that animator's current state before picking a new
                // delay.
                yield return new WaitForSeconds(_ambientAnimators[index].GetCurrentAnimatorStateInfo(0).length);

                timer = 0f;
                delay = IG_Random.RandomRangeFloat(_minAmbientDelayTime, _maxAmbientDelayTime);
            }
        }

        /// <summary>
        /// Stops the four background loops and clears their handles so ResumeMiniGame1 restarts
        /// them.
        /// </summary>
        private void OnDisable()
        {
            if (_ambientRoutine != null)
            {
                StopCoroutine(_ambientRoutine);
                _ambientRoutine = null;
            }
            if (_creatureRoutine != null)
            {
                StopCoroutine(_creatureRoutine);
                _creatureRoutine = null;
            }
            if (_mysteryRoutine != null)
            {
                StopCoroutine(_mysteryRoutine);
                _mysteryRoutine = null;
            }
            if (_lillypadRoutine != null)
            {
                StopCoroutine(_lillypadRoutine);
                _lillypadRoutine = null;
            }

            // Any later wait through WaitForMiniGame blocks until a new round ends.
            _canLeaveMiniGame = false;
        }

        /// <summary>
        /// Virtual so derived classes can change the leave condition.
        /// </summary>
        public virtual bool CanLeaveMiniGame()
        {
            return _canLeaveMiniGame;
        }

        /// <summary>
        /// Yields each frame until CanLeaveMiniGame returns true.
        /// </summary>
        public IEnumerator WaitForMiniGame()
        {
            while (CanLeaveMiniGame() == false)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Clears the static instance and removes both event subscriptions that Awake added.
        /// </summary>
        private void OnDestroy()
        {
            _instance = null;
            REMO_MF1_SwampThang_Button.OnClick -= AutoSkipCakeWin;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }
    }
}
