/*
 * Runs a lapper-style minigame in which an agent moves along a trail of typed fields after each
 * spin. On resume it reads the field types, multipliers, current index and total won from minigame
 * data, builds the trail and places the agent. A spin request starts the spinner and either runs a
 * local server simulator in demo mode or asks the client for a spin; the response stops the
 * spinner, and HandleSpinStopped then reads the landed field, sorts it into trap or win, updates
 * the cached total and moves the agent. When the agent's animations end the trail is rebuilt and a
 * trap shows the end-of-game message, while a wheel stop after a win plays a flying multiplier
 * that re-enables the spin button. Flags such as _didRecentlyWin and _isEndingMinigame carry state
 * between these handlers.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.Utills;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperMinigame : PSFB_BaseMinigame
    {
        #region On Events
        /// <summary>
        /// Field type codes compared against the received trail types; a trap ends the game and the
        /// other three count as wins, and ByteToFlyingMultiplier matches the same values 1 to 3.
        /// </summary>
        protected const byte GAME_TRAP_TYPE = 0x00;
        protected const byte GAME_SMALL_WIN_TYPE = 0x01;
        protected const byte GAME_BIG_WIN_TYPE = 0x02;
        protected const byte GAME_UNKNOWN_WIN_TYPE = 0x03;

        /// <summary>
        /// Raised at the end of DoOnResume, once the trail, agent and bet texts are set up.
        /// </summary>
        public static event EventHandler<EventArgs> OnLapperResume;
        #endregion


        #region Config


        /// <summary>
        /// Each of these strings is a key passed to IG_MiniGameClient.GetData to read one value of
        /// the minigame state.
        /// </summary>
        [Header(" -- CONFIG -- ")]
        [Tooltip("Name of the index field. [Default = GAMENAME_Current_Field_Idx]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_IndexResultField = "GAMENAME_Current_Field_Idx";

        [Tooltip("Name of the spin field. [Default = GAMENAME_Dice_Result]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_SpinResultField = "GAMENAME_Dice_Result";

        [Tooltip("Name of the current win field. [Default = GAMENAME_Current_Win]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_CurrentWinField = "GAMENAME_Current_Win";

        [Tooltip("Name of the trail types field. [Default = GAMENAME_Fields_Types]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_FieldsTypesField = "GAMENAME_Fields_Types";

        [Tooltip("Name of the trail types field. [Default = GAMENAME_Trail_Multipliers]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_TrailMultiplierField = "GAMENAME_Trail_Multipliers";

        [Tooltip("Name of the total amount won field. [Default = MinigameState_AmountWon]")]
        [SerializeField]
        protected string YAML_DATA_FIELD_NAME_AmountWonField = "MinigameState_AmountWon";

        #endregion


        #region Fields - Private


        #region General
        [SerializeField]
        private PSFB_ProceduralSpinner _spinner;

        [SerializeField]
        private Animator _centreGemAnimator;

        /// <summary>
        /// Set in HandleSpinStopped and read by HandleOnStopSpin to decide whether win animations
        /// and sounds run.
        /// </summary>
        private bool _didRecentlyWin;
        private int _currentIndex;
        private int _currentMultiplier;
        #endregion


        #region Wheel
        [SerializeField]
        protected PSFB_WheelLapperSpinner _wheel;

        private int _recentWin;
        /// <summary>
        /// True for any win that is not a small win, so big and unknown wins both count here.
        /// </summary>
        private bool _recentWinWasBigWin;

        [SerializeField]
        private PSFB_FlyingMultiplier _smallMultiplier;

        [SerializeField]
        private PSFB_FlyingMultiplier _bigMultiplier;

        [SerializeField]
        private PSFB_FlyingMultiplier _hiddenMultiplier;

        [SerializeField]
        private Transform _flyingMultiplierTarget;

        [SerializeField]
        private Animator[] _currentWinUI;
        #endregion

        #region Lapper Trail
        /// <summary>
        /// Type and multiplier of the field just landed on, taken before the cached types array is
        /// refreshed from the server.
        /// </summary>
        private byte _lastReceivedTrailType;
        private int _lastReceivedTrailMultiplier;
        #endregion

        #region Begin Segement Handling
        private PSFB_BaseLapperSegment _startSegment;
        /// <summary>
        /// Scale applied to the "START" label; the size it replaced is kept in _oldStartSegmentSize
        /// so ChangeStartSegment can restore it.
        /// </summary>
        private float _startSegmentScale = 0.65f;
        private bool _changedStartSegment;
        /// <summary>
        /// Total time of the label swap, split in half for the fade out and the fade in.
        /// </summary>
        private float _switchingStartSegmentDuration = 0.5f;
        private float _oldStartSegmentSize;
        #endregion


        #region Audio Settings
        [Header("Audio Settings")]
        [Space]
        [SerializeField]
        private AudioClip _endOfGame;

        [SerializeField]
        private AudioClip _x1x2CollectSFX;

        [SerializeField]
        private AudioClip _bigWinSFX;

        [SerializeField]
        private AudioClip _hiddenWinPulsingSFX;

        [SerializeField]
        private AudioClip _bigWinPulsingSFX;

        [SerializeField]
        private AudioClip _bigWinFinalSFX;

        [SerializeField]
        private AudioClip _smallWinPulsingSFX;

        [SerializeField]
        private AudioClip _smallWinFinalSFX;

        [SerializeField]
        private AudioClip _transition;

        [SerializeField]
        private PSFB_ThemeManager _themeManager;
        #endregion

        /// <summary>
        /// Set only when the end-of-game win message has finished; read through CanExit.
        /// </summary>
        private bool _canExit = false;
        #endregion

        #region Fields - Protected

        #region UI
        [Space]
        [Tooltip("Trail.")]
        [SerializeField]
        protected PSFB_BaseLapperTrailManager _currentTrail;

        [Tooltip("Current agent.")]
        [SerializeField]
        protected PSFB_BaseLapperCollectorAgent _currentAgent;

        [Header(" -- UI -- ")]
        [Space]
        [SerializeField]
        [Tooltip("Current win text mesh.")]
        protected TextMesh _currentWinTextMesh;

        [SerializeField]
        protected TextMesh _currentWinTextMeshShadow;

        [Tooltip("Current bet text mesh.")]
        [SerializeField]
        protected TextMesh _currentBetTextMesh;

        [SerializeField]
        protected TextMesh _currentBetTextMeshShadow;

        [Tooltip("Current multiplier text mesh.")]
        [SerializeField]
        protected TextMesh _currentMultiplierTextMesh;

        [SerializeField]
        protected TextMesh _currentMultiplierTextMeshShadow;

        [SerializeField]
        [Tooltip("Spin button.")]
        protected PSFB_BaseLapperSpinButton _spinButton;

        [Tooltip("Win message.")]
        [SerializeField]
        protected PSFB_BaseLapperWinMessage _winMessage;
        #endregion

        #region Optional Config
        [Header(" -- OPTIONAL CONFIG -- ")]
        [Tooltip("Server simulator prefab.")]
        [SerializeField]
        protected GameObject FALLBACK_serverSimulator;

        [SerializeField]

        [Tooltip("Server simulator.")]
        protected PSFB_BaseLapperServerSimulator _serverSim;
        #endregion

        #region State Handling
        /// <summary>
        /// Set on landing on a trap, used by HandleOnAgentAnimationsCompleted to show the final
        /// message, and cleared when the win message ends.
        /// </summary>
        protected bool _isEndingMinigame;
        #endregion

        #region Cache
        /// <summary>
        /// Field types currently shown on the trail; refreshed from the server after every landing.
        /// </summary>
        protected byte[] _lastReceivedTrailTypes;
        /// <summary>
        /// Multipliers passed to the trail; entries of collected big or unknown wins are set to
        /// zero so a rebuild shows them as taken.
        /// </summary>
        protected int[] _lastReceivedTrailMultipliers;
        /// <summary>
        /// Unmodified copy of the multipliers, so the landed field's original value can still be
        /// read after its entry in _lastReceivedTrailMultipliers is zeroed.
        /// </summary>
        protected List<int> _backupReceivedTrailMultipliers;
        /// <summary>
        /// Running total won, used to work out the amount of the latest win and shown in the final
        /// message.
        /// </summary>
        protected int _lastWinAmountCache;
        #endregion
        #endregion

        #region Unity Callbacks
        /// <summary>
        /// Each handler is removed before it is added so it is registered only once; the request
        /// handler event is static and must be released again in OnDestroy.
        /// </summary>
        protected virtual void Awake()
        {
            _currentAgent.OnAgentAnimationsCompleted -= HandleOnAgentAnimationsCompleted;
            _currentAgent.OnAgentAnimationsCompleted += HandleOnAgentAnimationsCompleted;

            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

            _winMessage.OnWinAnimationOver -= HandleOnWinMessageOver;
            _winMessage.OnWinAnimationOver += HandleOnWinMessageOver;

            _wheel.OnStopSpin -= HandleOnStopSpin;
            _wheel.OnStopSpin += HandleOnStopSpin;
            _wheel.SetTrailManager(_currentTrail);
        }

        /// <summary>
        /// The spinner handler is attached only while a spin is pending, so it is removed here too
        /// in case the object is destroyed mid-spin.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _currentAgent.OnAgentAnimationsCompleted -= HandleOnAgentAnimationsCompleted;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            _winMessage.OnWinAnimationOver -= HandleOnWinMessageOver;
            _spinner.OnStopSpin -= HandleSpinStopped;
            _wheel.OnStopSpin -= HandleOnStopSpin;
        }
        #endregion



        #region Overridables

        /// <summary>
        /// At the end of the game demo mode ends the minigame locally and exit is allowed;
        /// otherwise the spin button is enabled again for the next spin.
        /// </summary>
        protected virtual void HandleOnWinMessageOver(object sender, WinMessageEvent args)
        {
            _isEndingMinigame = false;

            if (args.endOfGame)
            {
                if (IG_MainGame.DemoMode) {
                    IG_MiniGameClient.EndMiniGame();
                }
                IGB_SoundManager.PlaySFX(_transition);
                _canExit = true;
            } else
            {
                _spinButton.ActivateButton();
            }
        }

        protected override void DoOnResume()
        {
            IGB_MessageBox.ClearMessageBoxes();

            if (IG_MainGame.DemoMode) {
                // In demo mode the simulator must exist and supply fresh data before the fields
                // below are read.
                SetUpServerSimulator();  
                _serverSim.RequestNewMinigameData();
            }

            _spinner.transform.localEulerAngles = Vector3.zero;
            _didRecentlyWin = false;
            _lastWinAmountCache = default(int);
            _canExit = false;
            // Cloned so later changes to the cache do not touch the arrays held by the minigame
            // client.
            _lastReceivedTrailTypes =  IG_MiniGameClient.GetData<byte[]>(YAML_DATA_FIELD_NAME_FieldsTypesField).Clone() as byte[];
            _lastReceivedTrailMultipliers = IG_MiniGameClient.GetData<int[]>(YAML_DATA_FIELD_NAME_TrailMultiplierField).Clone() as int[];
            _backupReceivedTrailMultipliers = new List<int>();
            for(int i = 0; i < _lastReceivedTrailMultipliers.Length; i++)
            {
                _backupReceivedTrailMultipliers.Add(_lastReceivedTrailMultipliers[i]);
            }
            _currentTrail.Init(_lastReceivedTrailTypes, _lastReceivedTrailMultipliers);

            var uncollectedFieldIdx = IG_MiniGameClient.GetData<byte>(YAML_DATA_FIELD_NAME_IndexResultField);
            _currentAgent.MoveTo(uncollectedFieldIdx, true);
            _startSegment = _currentTrail.DoGetSegmentByIndex(uncollectedFieldIdx);
            _startSegment.GetItem().LightUp();
            var totalWin = IG_MiniGameClient.GetData<int>(YAML_DATA_FIELD_NAME_AmountWonField);
            
            // If something has already been won or the agent sits on a trap, the start field shows
            // its normal content; otherwise it reads "START" in scaled text until
            // ChangeStartSegment swaps it on the first move.
            if (totalWin > 0 || _startSegment.GetItem().GetItemType() == GAME_TRAP_TYPE) {
                _startSegment.GetItem().DisplayCollectText(false);
                _changedStartSegment = true;
            } else {
                _startSegment.GetItem().SetText("START");
                _oldStartSegmentSize = _startSegment.GetItem().SetTextSizeByScale(_startSegmentScale);
                _changedStartSegment = false;
            }

            _currentBetTextMesh.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet);
            _currentBetTextMeshShadow.text = _currentBetTextMesh.text;

            SetBetFeedback();

            if (OnLapperResume != null)
            {
                OnLapperResume(this, new EventArgs());
            }
        }

        /// <summary>
        /// The spinner turns at once and keeps going until HandleMiniGameRequestResponded supplies
        /// the result.
        /// </summary>
        protected override void DoOnRequestSpin()
        {
            _spinner.StartSpinning();
            _winMessage.gameObject.SetActive(false);

            if (IG_MainGame.DemoMode) {
                SetUpServerSimulator();
                _serverSim.RunSimulation();
            } else {
                IG_MiniGameClient.RequestSpin();
            }
        }


        /// <summary>
        /// Looks for a simulator in this order: the assigned field, any in the scene, an instance
        /// of the fallback prefab, and finally an empty object given a default simulator with an
        /// error logged; a new simulator is parented under this object.
        /// </summary>
        protected virtual void SetUpServerSimulator()
        {
            if (_serverSim == default(PSFB_BaseLapperServerSimulator))
            {
                _serverSim = FindObjectOfType<PSFB_BaseLapperServerSimulator>();

                if (_serverSim == default(PSFB_BaseLapperServerSimulator)) 
                {
                    if (FALLBACK_serverSimulator == default(GameObject)) 
                    {
                        GameObject fallbackNullObj = new GameObject("ERROR_NO_SERVER_SIMULATOR_FOUND");
                        fallbackNullObj.AddComponent<PSFB_BaseLapperServerSimulator>();
                        _serverSim = fallbackNullObj.GetComponent<PSFB_BaseLapperServerSimulator>();
                        Debug.LogError("LAPPER: No server simulator is present in the scene (BaseLapperServerSimulator) and there is no prefab assigned.");
                    } else {
                        var fallbackInstance = Instantiate(FALLBACK_serverSimulator, transform.position, Quaternion.identity);
                        _serverSim = fallbackInstance.GetComponent<PSFB_BaseLapperServerSimulator>();
                        if (_serverSim == default(PSFB_BaseLapperServerSimulator)) 
                        {
                            Debug.LogError(FALLBACK_serverSimulator + " is not a valid fallback object as it does not have a BaseLapperServerSimulator script attached to it!");
                        }
                    }
                    _serverSim.transform.SetParent(transform, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the trail from the refreshed types and the multipliers with collected big wins
        /// zeroed, then shows the end message with the running total if the last landing was a
        /// trap.
        /// </summary>
        protected virtual void HandleOnAgentAnimationsCompleted(object sender, EventArgs args)
        {
            if (_lastReceivedTrailTypes != null && _lastReceivedTrailMultipliers != null)
            {
                _currentTrail.RebuildTrail(_lastReceivedTrailTypes, _lastReceivedTrailMultipliers);
            }

            if (_isEndingMinigame)
            {
                _winMessage.DisplayAnimation(_lastWinAmountCache, true);
                IGB_SoundManager.PlaySFX(_endOfGame);
                _themeManager.StopTheme();
            }
        }

        /// <summary>
        /// The spin result is 1-based while the spinner takes a 0-based stop, so a result of 3
        /// stops at position 2; remove-then-add keeps one subscription to the stop event.
        /// </summary>
        protected virtual void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs args)
        {
            byte spinResult = IG_MiniGameClient.GetData<byte>(YAML_DATA_FIELD_NAME_SpinResultField);
            _spinner.StopSpinning(spinResult - 1);
            _spinner.OnStopSpin -= HandleSpinStopped;
            _spinner.OnStopSpin += HandleSpinStopped;
        }

        #region Event Handlers

        /// <summary>
        /// One-shot handler: it unsubscribes itself, so each spin response produces exactly one
        /// landing.
        /// </summary>
        private void HandleSpinStopped(object sender, PSFB_ProceduralSpinnerEventArgs args)
        {
            _spinner.OnStopSpin -= HandleSpinStopped;
            var idx = IG_MiniGameClient.GetData<byte>(YAML_DATA_FIELD_NAME_IndexResultField);
            // Read from the backup list because the working multiplier array may already hold zero
            // for this field.
            _lastReceivedTrailMultiplier = _backupReceivedTrailMultipliers[idx]; 
            _lastReceivedTrailType = _lastReceivedTrailTypes[idx];
            _didRecentlyWin = _lastReceivedTrailType != GAME_TRAP_TYPE;

            if (!_didRecentlyWin)
            {
                _isEndingMinigame = true;
            } else {
                _recentWinWasBigWin = _lastReceivedTrailTypes[idx] != GAME_SMALL_WIN_TYPE;
            }
            
            _currentIndex = idx;
            PSFB_BaseLapperSegment uncollectedSegment = _currentTrail.DoGetSegmentByIndex(idx);
            uncollectedSegment.GetItem().LightUp();

            // Only big and unknown wins are removed from the trail; small wins keep their
            // multiplier.
            if (_didRecentlyWin && _recentWinWasBigWin) 
            {
                _lastReceivedTrailMultipliers[idx] = 0; // Removing the multipler from the trail.
            }

            
            // Types are refreshed only after the landed type was read above, so the landing uses
            // the types shown before the spin.
            _lastReceivedTrailTypes = IG_MiniGameClient.GetData<byte[]>(YAML_DATA_FIELD_NAME_FieldsTypesField).Clone() as byte[];
            // The latest win is the new total minus the old one, for example 150 - 100 gives 50.
            var totalAmountCache = _lastWinAmountCache;
            _lastWinAmountCache= IG_MiniGameClient.GetData<int>(YAML_DATA_FIELD_NAME_AmountWonField);
            _recentWin = _lastWinAmountCache - totalAmountCache;

            // Update credit UI
            IGB_GameStageHandler.UpdateAmountWonOnFeature(_lastWinAmountCache, 0);

            // Darkening non-current segments on the trail.
            _currentTrail.DarkenNonCurrentSegments(idx, idx);

            // Move the agent
            _currentAgent.MoveTo(idx);

            // Checking if the start segment needs to change
            if (!_changedStartSegment)
            { 
                // Started through IG_MainGame's coroutine runner; the _changedStartSegment check
                // inside keeps it to a single run.
                IG_MainGame.RemoteStartCoroutine(ChangeStartSegment());
            }
        }

        /// <summary>
        /// Runs when the wheel stops; after a win it plays the gem animation, launches a copy of
        /// the matching flying multiplier and picks a collect sound by field type.
        /// </summary>
        protected virtual void HandleOnStopSpin(object sender, PSFB_WheelLapper_Event_OnStopSpinEventArgs args)
        {
            if (_didRecentlyWin)
            {
                _centreGemAnimator.SetTrigger("Win");
                PSFB_FlyingMultiplier flyingMultiplier = ByteToFlyingMultiplier(_lastReceivedTrailType);

                if (flyingMultiplier != null) 
                {
                    var flyingMultiplierInstance = Instantiate(flyingMultiplier);
                    flyingMultiplierInstance.SetText(_lastReceivedTrailMultiplier);
                    IG_MainGame.RemoteStartCoroutine(TriggerFlyingMultiplier(flyingMultiplierInstance));
                }

                if (_lastReceivedTrailType == GAME_BIG_WIN_TYPE || _lastReceivedTrailType == GAME_UNKNOWN_WIN_TYPE) {
                    if (_bigWinSFX != null) {
                        IGB_SoundManager.PlaySFX(_bigWinSFX);
                    }
                } else {
                    if (_x1x2CollectSFX != null && _lastReceivedTrailType == GAME_SMALL_WIN_TYPE) {
                        IGB_SoundManager.PlaySFX(_x1x2CollectSFX);
                    }
                }
            }
        }
        #endregion // Event Handlers

        #endregion // Overridables

        #region PSFLapper Game Helpers
        /// <summary>
        /// Maps a field type code to its flying multiplier template; a trap or any unknown code
        /// gives null, so no flying animation is started.
        /// </summary>
        protected PSFB_FlyingMultiplier ByteToFlyingMultiplier(byte recentWin)
        {
            switch (recentWin)
            {
                case 1:
                    return _smallMultiplier;
                case 2:
                    return _bigMultiplier;
                case 3:
                    return _hiddenMultiplier;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks pulsing and final sounds by field type, waits for the multiplier to reach its
        /// target, pulses the win UI, then enables the spin button and refreshes the bet texts.
        /// </summary>
        private IEnumerator TriggerFlyingMultiplier(PSFB_FlyingMultiplier flyingMultiplier)
        {
            AudioClip pulsingSFX = null;
            AudioClip finalSFX = null;

            if (_lastReceivedTrailType == GAME_SMALL_WIN_TYPE) {
                pulsingSFX = _smallWinPulsingSFX;
                finalSFX = _smallWinFinalSFX;
            } else {
                pulsingSFX = _lastReceivedTrailType == GAME_UNKNOWN_WIN_TYPE ? _hiddenWinPulsingSFX : _bigWinPulsingSFX;
                finalSFX = _bigWinFinalSFX;
            }

            yield return flyingMultiplier.TriggerFlyingMultiplier(_flyingMultiplierTarget, pulsingSFX, finalSFX);
            for (int i = 0; i < _currentWinUI.Length; i++) {
                _currentWinUI[i].SetTrigger("Pulse");
            }
            _spinButton.ActivateButton();
            SetBetFeedback();
        }

        /// <summary>
        /// Fades the start label out over half the duration, swaps it to the segment's multiplier
        /// at its old text size, then fades back in; with 0.5 s each half takes 0.25 s.
        /// </summary>
        IEnumerator ChangeStartSegment()
        {

            if (!_changedStartSegment)
            {
                // Set before the first yield so a second call while the fade is still running does
                // nothing.
                _changedStartSegment = true;
                var item = _startSegment.GetItem();
                float halfDuration = 0.5f * _switchingStartSegmentDuration;
                float animationProgress = halfDuration;

                while (animationProgress >= 0)
                {
                    animationProgress -= Time.deltaTime;
                    // The loop runs until progress drops below zero, and Max keeps the alpha from
                    // going under 0 on the last frame.
                    var decimalPercentageProgress = Mathf.Max(animationProgress / halfDuration, 0);
                    item.SetTextAlpha(decimalPercentageProgress);
                    yield return null;
                }

                item.SetMultiplier(_startSegment.GetItemMultiplier());
                item.SetTextSize(_oldStartSegmentSize);

                while (animationProgress <= halfDuration)
                {
                    animationProgress += Time.deltaTime;
                    // Min keeps the alpha at 1 on the last frame, where progress may pass
                    // halfDuration.
                    var decimalPercentageProgress = Mathf.Min(animationProgress / halfDuration, 1);
                    item.SetTextAlpha(decimalPercentageProgress);
                    yield return null;
                }
            }
        }
        #endregion

        /// <summary>
        /// True only once the end-of-game message has finished playing.
        /// </summary>
        public bool CanExit()
        {
            return _canExit;
        }

        /// <summary>
        /// The multiplier is total won divided by the current bet in integer division, so 750 won
        /// on a bet of 50 shows "x15" and a win of 50 * 15 = 750; a quotient of zero blanks all
        /// four texts with a space.
        /// </summary>
        private void SetBetFeedback()
        {
            var totalMultipliers = IG_MiniGameClient.GetData<int>(YAML_DATA_FIELD_NAME_AmountWonField)/ IG_BetManager.CurrentBet;
            if ( totalMultipliers == 0) {
                if (_currentMultiplierTextMesh != null) {
                    _currentMultiplierTextMesh.text = " ";
                }
                if (_currentMultiplierTextMeshShadow != null) {
                    _currentMultiplierTextMeshShadow.text = _currentMultiplierTextMesh.text;
                }
                if (_currentWinTextMesh != null) {
                    _currentWinTextMesh.text = " ";
                }
                if (_currentWinTextMeshShadow != null) {
                    _currentWinTextMeshShadow.text = " ";
                }
            } else {
                if (_currentMultiplierTextMesh != null) {
                    _currentMultiplierTextMesh.text = "x" + (totalMultipliers);
                }
                if (_currentMultiplierTextMeshShadow != null) {
                    _currentMultiplierTextMeshShadow.text = _currentMultiplierTextMesh.text;
                }
                if (_currentWinTextMesh != null) {
                    _currentWinTextMesh.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet * totalMultipliers);
                }
                if (_currentWinTextMeshShadow != null && _currentWinTextMesh != null) {
                    _currentWinTextMeshShadow.text = _currentWinTextMesh.text;
                }
            }
        }
    }
}
