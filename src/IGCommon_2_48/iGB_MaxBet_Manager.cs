using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// The singleton is assigned by Initialise, not Awake. Until then instance is null and
    /// isMaxBetSpin returns false.
    /// </summary>
    public class IGB_MaxBet_Manager : MonoBehaviour
    {
        [SerializeField]
        protected IGB_MaxBet_Button _button;
        [SerializeField]
        protected IGB_MaxBet_TickBoxButton _tickBox;
        [SerializeField]
        protected GameObject _popUpPanel;

        /// <summary>
        /// _lastLines and _lastBet are the values restored after a max bet spin. They are seeded at
        /// initialisation and then follow server responses through the Inject methods.
        /// </summary>
        protected byte _lastLines;
        protected int _lastBet;

        protected bool _isMaxBetSpin;

        protected int _lastUsedMaxLines;

        protected bool _resetAnims;

        /// <summary>
        /// This is false from the start of a max bet spin until the reels stop, so only the first
        /// credit update after a stop is acted on.
        /// </summary>
        protected bool _canCreditUpdate;

        /// <summary>
        /// This is set when autoplay ended during a mini game, and the MaxBetAutoSpins message
        /// waits until that state is left.
        /// </summary>
        protected bool _autospinEnded;

        /// <summary>
        /// This is true when the last reel stop awarded no free spins. In demo mode a reset needs
        /// it.
        /// </summary>
        protected bool _freeSpinsReset;

        protected bool _showPanel = true;

        /// <summary>
        /// The field is static so isEnabled can be read before an instance exists. It stays false
        /// unless the yaml key sets it.
        /// </summary>
        protected static bool _featureEnabled;

        public static IGB_MaxBet_Manager instance = null;

        public static event EventHandler<IG_Event_MaxBetSpin> MaxBetSpinning;
        public static event EventHandler<IG_Event_MaxBetReset> MaxBetReset;

        /// <summary>
        /// Gets whether this feature is available
        /// </summary>
        public static bool isEnabled { get { return _featureEnabled; } }

        /// <summary>
        /// Is the last spin a max bet spin
        /// </summary>
        public static bool isMaxBetSpin { get { if (instance == null) return false; return instance._isMaxBetSpin; } }
        
        /// <summary>
        /// Initialise the max bet script
        /// </summary>
        public static void Initialise(string yamlData)
        {
            // If no manager is in the scene, nothing is read and isEnabled keeps its earlier
            // value.
            instance = FindObjectOfType<IGB_MaxBet_Manager>();
            if (instance != null)
            {
                instance.ReadMaxBetData(yamlData);
                instance.Setup();
            }
        }

        /// <summary>
        /// Setup variables
        /// </summary>
        protected virtual void Setup()
        {
            // _popUpPanel and _tickBox must be assigned, because both are used here.
            _popUpPanel.SetActive(false);
            _showPanel = true;
            _isMaxBetSpin = false;
            CheckTickBox();

            // The remaining subscriptions wait for initialisation so that _lastBet and _lastLines
            // read initialised values.
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
        }

        /// <summary>
        /// Called when being destroyed
        /// </summary>
        protected virtual void OnDestroy()
        {
            IG_BetManager.BetUpdated -= HandleBetUpdated;

            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;

            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;

            IG_MainGame.CurrentStateHasChanged -= StateChanged;

            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;

            // EndAutoSpin can leave HandleAutoSpinEnded subscribed, so it is removed along with
            // the reel stop handler.
            IG_ReelManager.StopSpinComplete -= HandleAutoSpinEnded;
            IG_ReelManager.StopSpinComplete -= HandleReelsStopComplete;

            instance = null;
        }

        /// <summary>
        /// Once main game is setup
        /// </summary>
        /// <param name="_sender">Who sent the event</param>
        /// <param name="_evt">Extra event args</param>
        protected virtual void HandleInitializationHasFinished(object _sender, EventArgs _evt)
        {
            _lastBet = IG_BetManager.CurrentBet;
            _lastLines = IG_LineManager.GetActiveWinLines();

            IG_BetManager.BetUpdated -= HandleBetUpdated;
            IG_BetManager.BetUpdated += HandleBetUpdated;

            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;

            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
            IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;

            IG_MainGame.CurrentStateHasChanged -= StateChanged;
            IG_MainGame.CurrentStateHasChanged += StateChanged;

            IG_ReelManager.StopSpinComplete -= HandleReelsStopComplete;
            IG_ReelManager.StopSpinComplete += HandleReelsStopComplete;
        }

        /// <summary>
        /// Reads max bet enable setting
        /// </summary>
        public virtual void ReadMaxBetData(string yamlData)
        {
            if (IG_MainGame.DebugMode)
                Debug.Log("IGB_MaxBet_Manager: Begin parsing Max Bet data from yaml file");
            StringReader reader = new StringReader(yamlData);
            YamlStream yaml = new YamlStream();
            yaml.Load(reader);
            // The root must be a mapping, or the cast throws. Yaml with no document makes
            // Documents[0] throw.
            YamlMappingNode node = (YamlMappingNode)yaml.Documents[0].RootNode;

            if (node.Children.ContainsKey(new YamlScalarNode("max-bet-button")))
            {
                YamlScalarNode scalar = (YamlScalarNode)node.Children[new YamlScalarNode("max-bet-button")];
                // Only the value 1 enables the feature. Other numbers disable it, and text that is
                // not a number from 0 to 255 makes byte.Parse throw.
                _featureEnabled = (byte.Parse(scalar.Value) == 1);
            }
            else
            {
                // A missing key leaves _featureEnabled unchanged; it is only logged in debug mode.
                if (IG_MainGame.DebugMode && _button != null && _button.isActiveAndEnabled)
                    Debug.LogError(string.Format("IGB_MaxBet_Manager: 'max-bet-button' data not found in game yaml file. Using default value: {0}. Consider disabling {1}", isEnabled, _button));
            }


            reader.Close();
        }

        /// <summary>
        /// Tick Box Button has been pressed
        /// </summary>
        public virtual void DontShowPressed()
        {
            // This is a toggle, so two presses restore the pop-up.
            _showPanel = !_showPanel;
            CheckTickBox();
        }

        /// <summary>
        /// Resets the bet and line values to their initial states before the max bet spin
        /// </summary>
        protected virtual void ResetFromMaxBet()
        {
            // While ReverseWithdrawalsNotification holds text, bet and lines are not restored, but
            // the max bet flag is still cleared.
            ITGField field = ITGNetworker.GetField("ReverseWithdrawalsNotification");
            if (field == null || field.GetString() == string.Empty)
            {
                IG_LineManager.SetWinLines(_lastLines, true);
                IG_BetManager.SetBet(_lastBet, true);
                // The event is raised with a null sender, and only when values were restored.
                if (MaxBetReset != null) MaxBetReset(null, new IG_Event_MaxBetReset(true));
            }
            _isMaxBetSpin = false;
        }

        /// <summary>
        /// Inject the line value from the server to use for Max Bet resetting
        /// </summary>
        /// <param name="lines">Server lines</param>
        public virtual void InjectLineCount(byte lines)
        {
            // Repeated identical values return early and leave the max bet state alone.
            if (_lastLines != lines)
            {
                _lastLines = lines;
                ITGField field = ITGNetworker.GetField("ReverseWithdrawalsNotification");
                // After a max bet spin, the server value is only stored for the later reset and
                // the max values stay shown. Otherwise, or when the notification field holds text,
                // it is applied at once and the max bet flag is cleared.
                if (!instance.WasLastSpinMaxBet() || (field != null && field.GetString() != string.Empty))
                {
                    _isMaxBetSpin = false;
                    IG_LineManager.UpdateWinLines(true, lines, true, false);
                    IG_LineManager.HideWinLines();
                    IG_LineManager.SetWinLines(lines, true);
                }
            }
        }

        /// <summary>
        /// Inject the bet value returned from the server to use for Max Bet resetting
        /// </summary>
        /// <param name="bet">Server bet</param>
        public virtual void InjectBetValue(int bet)
        {
            if (_lastBet != bet)
            {
                _lastBet = bet;
                ITGField field = ITGNetworker.GetField("ReverseWithdrawalsNotification");
                if (!instance.WasLastSpinMaxBet() || (field != null && field.GetString() != string.Empty))
                {
                    _isMaxBetSpin = false;
                    IG_BetManager.CurrentBet = bet;
                    IG_BetManager.UpdateLabel(false, true);
                }
            }
        }
        
        /// <summary>
        /// Checks and sets the tick box state
        /// </summary>
        protected virtual void CheckTickBox()
        {
            if (instance._showPanel)
                _tickBox.SetTickBoxTick(false);
            else	
                _tickBox.SetTickBoxTick(true);
        }

        /// <summary>
        /// Max Bet button pressed
        /// </summary>
        public virtual void MaxPressed()
        {
            // With the pop-up shown, the game stays in IN_GAME_CONFIRMATION until
            // ConfirmButtonPressed leaves it.
            if (_showPanel)
            {
                IG_MainGame.ActivateState(GameState.IN_GAME_CONFIRMATION);
                _popUpPanel.SetActive(true);
            }
            else
            {
                MaxBetSpin();
            }
        }

        /// <summary>
        /// Checks if the last spin was a max bet spin
        /// </summary>
        /// <returns>If last spin was a max bet spin</returns>
        protected virtual bool WasLastSpinMaxBet()
        {
            // With the feature off this returns false, so the Inject methods always apply server
            // values.
            if (!isEnabled)
                return false;

            return _isMaxBetSpin;
        }

        /// <summary>
        /// Handler for accept button - max bet spin
        /// </summary>
        /// <param name="confirm">If confirm button - if cancel then close</param>
        public virtual void ConfirmButtonPressed(bool confirm)
        {
            // Both the accept and cancel buttons leave the confirmation state.
            IG_MainGame.DeactivateState(GameState.IN_GAME_CONFIRMATION);

            if (confirm)
            {
                _popUpPanel.SetActive(false);
                MaxBetSpin();
            }
            else
            {
                _popUpPanel.SetActive(false);
            }

        }

        /// <summary>
        /// Perform a max bet spin
        /// </summary>
        public virtual void MaxBetSpin()
        {
            // Bet and lines drop to their minimums first, then lines go to the affordable maximum
            // and the bet is raised from there.
            _resetAnims = false;
            _isMaxBetSpin = true;
            // Credit updates are ignored until HandleReelsStopComplete sets this again.
            _canCreditUpdate = false;

            IG_LineManager.SetToMinWinLines();
            IG_BetManager.SetToMinBet();
            IG_BetManager.UpdateLabel(false, true);

            _lastUsedMaxLines = GetMaxPossibleLines();

            IG_LineManager.SetWinLines((byte)_lastUsedMaxLines, false);

            IG_BetManager.IncreaseBetToMax();

            IG_ReelManager.Spin(false, true);

            // The event is raised with a null sender after the spin has been requested.
            if (MaxBetSpinning != null) MaxBetSpinning(null, new IG_Event_MaxBetSpin(false));
        }

        /// <summary>
        /// Gets the last lines used with a max bet spin.
        /// If the last spin wasn't a max bet spin then this number is undefined
        /// </summary>
        /// <returns>Max bet spin win lines</returns>
        public virtual int GetLastUsedLines()
        {
            return _lastUsedMaxLines;
        }

        /// <summary>
        /// Check button state
        /// </summary>
        protected virtual void CheckMaxBet()
        {
            // The button is active whenever the minimum bet is affordable or free spins remain,
            // even if the bet is already at its highest.
            if (!CheckIfOutOfCredit())
            {
                _button.ActivateMaxBetButton();
            }
            else
            {
                _button.DeactivateMaxBetButton();
            }
        }

        /// <summary>
        /// Checks if the lines and bet are both the best possible for the current credit.
        /// If they are then there is no need to do a MaxBetSpin
        /// </summary>
        /// <returns>If lines and bet are at their current max</returns>
        protected virtual bool LinesAndBetMaxPossibleCheck()
        {
            if (IG_BetManager.CurrentBet * IG_LineManager.GetActiveWinLines() <= IG_CreditManager.Credit && !IG_BetManager.CheckNextBet() && !IG_BetManager.CheckNextLines())
            {
                Debug.LogError("Currently top possilbe bet and lines ");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the max bet for the current credit and lines
        /// </summary>
        /// <returns>Max possible bet</returns>
        public virtual int GetMaxPossibleBet()
        {
            // Credit 510 with 20 lines gives 510 / 20 = 25 by integer division, before
            // BetToActualBetPossible and the clamp to MaximumBet.
            int bet = IG_BetManager.BetToActualBetPossible(Mathf.RoundToInt((float)(IG_CreditManager.Credit / GetMaxPossibleLines())));
            bet = Mathf.Clamp(bet, 0, IG_BetManager.MaximumBet);
            return bet;
        }

        /// <summary>
        /// Gets the max lines for the current credit and bet
        /// </summary>
        /// <returns>Max line value</returns>
        public virtual int GetMaxPossibleLines()
        {
            // Credit 500 with minimum bet 10 and 20 max lines gives 50, clamped to 20. Credit 150
            // gives 15, and credit below the minimum bet gives 0.
            return Mathf.Clamp(IG_CreditManager.Credit / IG_BetManager.MinimumBet, 0, IG_LineManager.GetMaxWinLines());
        }

        /// <summary>
        /// Waits for the win animation time, then forces the win anims to reset
        /// while the bet label is updated
        /// </summary>
        protected virtual IEnumerator ResetAnimsFromAltState()
        {
            // _resetAnims is true only during this label update, so ShouldForceResetAnim reports
            // true while the label updates.
            yield return new WaitForSeconds(IGB_ReelSet.main.GetWinAnimationTime());
            _resetAnims = true;
            IG_BetManager.UpdateLabel(true, false);
            _resetAnims = false;
        }

        /// <summary>
        /// Should reset win anims check
        /// </summary>
        /// <returns>If win anims should be reset</returns>
        public virtual bool ShouldForceResetAnim()
        {
            return _resetAnims;
        }

        /// <summary>
        /// Check if enough credit is in the players credit meter to spin,
        /// taking remaining free spins into account
        /// </summary>
        /// <returns>Player does not have enough credit to spin</returns>
        protected virtual bool CheckIfOutOfCredit()
        {
            // The player counts as out of credit only when both conditions hold.
            if (IG_CreditManager.Credit < IG_BetManager.MinimumBet && IG_FreeSpinManager.FreeSpins <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Function to respond to the bet changing
        /// </summary>
        protected virtual void HandleBetUpdated(object _sender, IG_Event_BetUpdatedEventArgs _evt)
        {
            CheckMaxBet();
        }

        /// <summary>
        /// Function to respond to the lines changing
        /// </summary>
        protected virtual void HandleWinLinesUpdated(object _sender, IG_Event_WinLinesUpdatedEventArgs _evt)
        {
            CheckMaxBet();
        }

        /// <summary>
        /// Checks if the game needs to revert back to the slot bet and line values from the
        /// max bet value singular
        /// </summary>
        public virtual bool ResetFromMaxCheck()
        {
            // A reset happens only after a flagged max bet spin, with no free spins left and reels
            // not spinning. A true result tells callers a reset happened.
            if (_isMaxBetSpin && IG_FreeSpinManager.FreeSpins == 0 && IG_MainGame.GetCurrentState() != GameState.SPINNING_REELS)
            {
                ResetFromMaxBet();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when reels stop
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event results</param>
        protected virtual void HandleReelsStopComplete(object sender, IG_Event_ReelStopCompleteArgs e)
        {
            _canCreditUpdate = true;
            _freeSpinsReset = true;
            // Any win result awarding free spins keeps _freeSpinsReset false. An empty result set
            // leaves it true.
            foreach (KeyValuePair<int, IG_WinResult> pair in e.winResults)
            {
                if (pair.Value.freeSpins > 0)
                {
                    _freeSpinsReset = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Function to respond to the player credit changing
        /// </summary>
        protected virtual void HandleCreditUpdated(object _sender, IG_Event_CreditUpdated _evt)
        {
            // This also turns on after ordinary spins. ResetFromMaxCheck then does nothing unless
            // _isMaxBetSpin is set.
            if (_canCreditUpdate)
            {
                _canCreditUpdate = false;
                GameState state = IG_MainGame.GetCurrentState();
                if (state == GameState.MAIN_GAME || state == GameState.FREE_SPIN || state == GameState.AUTOPLAY)
                {
                    // In demo mode the reset also needs a stop without free spins, and a reset
                    // ends any running autoplay. Outside demo mode autoplay is not ended here.
                    if (IG_MainGame.DemoMode)
                    {
                        if (_freeSpinsReset && ResetFromMaxCheck())
                        {
                            if (IG_AutospinManager.AutospinActive)
                                EndAutoSpin();
                        }
                    }
                    else
                    {
                        ResetFromMaxCheck();
                    }
                }

                // The button is rechecked after every handled credit update, whatever the state.
                CheckMaxBet();
            }
        }

        /// <summary>
        /// End an auto spin played using the max bet.
        /// This is to prevent confusion as once an auto spin completes it will always
        /// set the bet and lines to their slot values which won't be visible
        /// </summary>
        public virtual void EndAutoSpin()
        {
            // Outside a mini game, the message waits for the reels to stop. Inside one, the flag
            // defers it until StateChanged sees the mini game left.
            if (IG_MainGame.GetCurrentState() != GameState.MINI_GAME && IG_MainGame.GetCurrentState() != GameState.MINI_GAME_SPINNING)
            {
                IG_ReelManager.StopSpinComplete -= HandleAutoSpinEnded;
                IG_ReelManager.StopSpinComplete += HandleAutoSpinEnded;
                IG_AutospinManager.EndAutospin();
            }
            else
            {
                IG_AutospinManager.EndAutospin();
                _autospinEnded = true;
            }
        }

        /// <summary>
        /// Handle autoSpin response
        /// </summary>
        /// <param name="args">Reel stop complete args</param>
        protected virtual void HandleAutoSpinEnded(object sender, IG_Event_ReelStopCompleteArgs args)
        {
            // The handler removes itself so the message shows once per autoplay end.
            IG_ReelManager.StopSpinComplete -= HandleAutoSpinEnded;
            IG_MessageBoxManager.NewPresetMessageBox("MaxBetAutoSpins");
        }

        /// <summary>
        /// Called when state changes
        /// </summary>
        /// <param name="_evt">Extra event args</param>
        protected virtual void StateChanged(object _sender, IG_Event_CurrentStateChangedEventArgs _evt)
        {
            switch (_evt.CurrentState)
            {
                case GameState.MINI_GAME:
                    // Entering MINI_GAME from MINI_GAME_SPINNING happens within the mini game, so
                    // the animations are not reset again.
                    if (_evt.PreviousState != GameState.MINI_GAME_SPINNING)
                    {
                        _resetAnims = true;
                        IG_MainGame.RemoteStartCoroutine(ResetAnimsFromAltState());
                    }
                    break;
                case GameState.GAMBLE:
                case GameState.GAMBLE_SPINNING:
                    _resetAnims = true;
                    IG_MainGame.RemoteStartCoroutine(ResetAnimsFromAltState());
                    break;
                case GameState.MAIN_GAME:
                    // A return to the main game from a mini game or gamble is another point where
                    // max bet values are restored.
                    if (_evt.PreviousState == GameState.MINI_GAME || _evt.PreviousState == GameState.MINI_GAME_SPINNING || _evt.PreviousState == GameState.GAMBLE || _evt.PreviousState == GameState.GAMBLE_SPINNING)
                    {
                        ResetFromMaxCheck();
                    }
                    break;
            }
            if ((_autospinEnded && _evt.PreviousState == GameState.MINI_GAME) || (_autospinEnded && _evt.PreviousState == GameState.MINI_GAME_SPINNING))
            {
                _autospinEnded = false;
                IG_MessageBoxManager.NewPresetMessageBox("MaxBetAutoSpins");
            }
            // This runs after every state change, since ActivateMaxBetButton depends on the
            // current state.
            CheckMaxBet();
        }
    }

    /// <summary>
    /// Event args for spinning with max bet
    /// </summary>
    public class IG_Event_MaxBetSpin : EventArgs
    {
        public readonly bool isStart;

        public IG_Event_MaxBetSpin(bool _isStart)
        {
            isStart = _isStart;
        }
    }

    /// <summary>
    /// Event args for resetting from maxbet
    /// </summary>
    public class IG_Event_MaxBetReset : EventArgs
    {
        public readonly bool isResetting;

        public IG_Event_MaxBetReset(bool _isReset)
        {
            isResetting = _isReset;
        }
    }
}
