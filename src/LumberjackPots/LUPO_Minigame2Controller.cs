/*
 * Runs the wheel-and-policeman bonus round, minigame 2. A single scene instance registers itself
 * in Awake, and static wrappers route calls from other components to it. A round starts with
 * ResumeTheMiniGame2, which loads state from the server component and redraws the board. The wheel
 * press requests a spin, and the response handler stops the wheel on the result. Policeman
 * callbacks then drive the multiplier effects, the trap or big-multiplier ending and the delayed
 * exit. Win totals are rebuilt from AmountWon divided by the current bet, so the server
 * component's fields are the shared state every step reads.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_Minigame2Controller : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; every static wrapper below dereferences it, so
        /// they need a live controller in the scene.
        /// </summary>
        private static LUPO_Minigame2Controller _instance;

        [SerializeField]
        float _secondsBeforeExitMinigame = 1f;

        [SerializeField]
        LUPO_Minigame2ServerCommunication _serverCommunication;

        [SerializeField]
        LUPO_WheelManager _wheel;

        [SerializeField]
        IGB_FeatureInfoButton _infoButton;

        [SerializeField]
        LUPO_MultiplierManager[] _multiplierText;

        [SerializeField]
        LUPO_LerpTextValue _currentWinText;

        [SerializeField]
        TextGameObject _totalWinText;

        [SerializeField]
        TextMesh _betText;

        [SerializeField]
        LUPO_LerpTextValue _totalMultipliersText;

        [SerializeField]
        LUPO_FeatureInstructions _instructions;

        [SerializeField]
        LUPO_PolicemanManager _policemanManager;

        [SerializeField]
        Transform _policemanStartPosition;

        /// <summary>
        /// Indexed by multiplier index, parallel to _multiplierText, so slot i holds the trap for
        /// field i or null.
        /// </summary>
        [SerializeField]
        LUPO_TrapManager[] _trapManager;

        [SerializeField]
        LUPO_LayerNameAndOrder[] _elementsLayering;

        [SerializeField]
        private LUPO_TrapManager _step12TrapManager;

        [SerializeField]
        GameObject _coinsParticles;

        [SerializeField]
        private LUPO_StarsParticlesManager _starsParticles;

        [SerializeField]
        AudioClip _finalWinSound;

        [SerializeField]
        AudioClip _finalBigWinSound;

        /// <summary>
        /// Sum of collected multipliers, recomputed as AmountWon / CurrentBet with integer
        /// division; for example, 700 won on a bet of 100 gives 7.
        /// </summary>
        int _totalMultipliers;

        const string _logTrapLayer = "Layer 2";
        
        int _maxLayeringOrder = 99;

        int _numberOfValuesOnWheel = 6;

        /// <summary>
        /// Step indexes at which OneStepBeforePolicemanStops re-sorts _step12TrapManager.
        /// </summary>
        int[] _trap12And14Index = new int[] { 11, 13 };

        string _youWinString = "YOU WIN ";

        /// <summary>
        /// Only read in demo mode, where FabricateDemoResponse sets it and the response handler
        /// uses it to end the minigame.
        /// </summary>
        bool _endGame = false;

        /// <summary>
        /// Demo override for the wheel result; any value of zero or less means a random roll, and
        /// resuming resets it to -1.
        /// </summary>
        public static int _forceValueMG = -1;

        void Awake()
        {
            _instance = this;

            // Removing before adding keeps a repeated Awake from registering the handler twice.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

            if (_serverCommunication == null)
            {
                _serverCommunication = GetComponent<LUPO_Minigame2ServerCommunication>();
            }
        }

        #region Lupo Minigame 2 connection

        public static void ResumeMiniGame2()
        {
            _instance.ResumeTheMiniGame2();
        }

        void ResumeTheMiniGame2()
        {
            // Must run first: every later step reads Multipliers, the paytable, FieldIndex and
            // AmountWon, which this call loads.
            _serverCommunication.UpdateAllFields();

            _instructions.DisplayFeatureInfo(false);

            _betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false);

            _totalMultipliers = _serverCommunication.AmountWon / IG_BetManager.CurrentBet;

            _currentWinText.ResetValues(_serverCommunication.AmountWon);
            _totalMultipliersText.ResetValues(_totalMultipliers);

            // Fields before FieldIndex are shown as already passed, the current field is hidden
            // because the policeman stands on it, and later fields keep their freshly set text.
            for (int i = 0; i < _multiplierText.Length; i++)
            {
                if (_multiplierText[i] != null)
                {
                    _multiplierText[i].SetText("X" + _serverCommunication.Multipliers[i].ToString());

                    if (i < _serverCommunication.FieldIndex)
                    {
                        // A positive value on a passed field gets the not-collected colour; zero
                        // or negative shows the paytable value as collected and stops a trap's
                        // animation.
                        if (_serverCommunication.Multipliers[i] > 0)
                        {
                            _multiplierText[i].ChangeColorIfNotCollected();
                        }
                        else
                        {
                            _multiplierText[i].SetText("X" + _serverCommunication.MultipliersPaytable[i].ToString());
                            _multiplierText[i].EnableMultiplierAfterCollection();
                            if (_multiplierText[i].IsTrap())
                            {
                                _trapManager[i].StopAnim();
                            }
                        }
                    }
                    else if (i == _serverCommunication.FieldIndex)
                    {
                        _multiplierText[i].HideTheMultiplier();
                    }
                }
            }

            // A negative FieldIndex means the policeman has not reached the first field yet, so he
            // is placed at the start marker instead of on a multiplier.
            if(_serverCommunication.FieldIndex < 0)
            {
                _policemanManager.SetPolicemanPositionToMultiplier(_serverCommunication.FieldIndex, _policemanStartPosition.localPosition);
            }
            else
            {
                _policemanManager.SetPolicemanPositionToMultiplier(_serverCommunication.FieldIndex, _multiplierText[_serverCommunication.FieldIndex].GetMultiplierPosition());
            }            

            _forceValueMG = -1;
            _totalWinText.EnableDisableTextGameObject(string.Empty, false);           
            _coinsParticles.SetActive(false);

            _endGame = false;
        }

        #endregion

        #region Wheel is pressed

        public static void WheelPressed()
        {
            _instance.WheelIsPressed();
        }

        void WheelIsPressed()
        {
            // The info button stays off until RefreshUI re-enables it after the move animations
            // finish.
            _infoButton.DeactivateButton();

            // In demo mode the fake result must be written before RequestSpin, because RequestSpin
            // copies these fields into the client data that the response handler reads back.
            if (IG_MainGame.DemoMode)
            {
                FabricateDemoResponse();
            }

            _serverCommunication.RequestSpin();
        }

        /// <summary>
        /// Builds a demo spin result locally. It advances FieldIndex by the move, clamps at the
        /// last field and, on a positive multiplier, adds bet × multiplier to AmountWon. Example:
        /// at field 10 on a 14-field board, a move of 5 gives 15, which is clamped to 13 and ends
        /// the game. Landing on a field of zero or less also ends the game without adding any
        /// winnings.
        /// </summary>
        void FabricateDemoResponse()
        {
            int newMove = 0;
            
            if (_forceValueMG <= 0)
            {
                newMove = IG_Random.RandomInt(_numberOfValuesOnWheel) + 1;
            }
            else
            {
                newMove = _forceValueMG;
            }

            sbyte newFieldIndex = _serverCommunication.FieldIndex;
            // Arithmetic is done in sbyte because FieldIndex is stored as sbyte by the server
            // component.
            newFieldIndex += (sbyte)newMove;

            if (newFieldIndex >= (sbyte)(_serverCommunication.Multipliers.Length - 1))
            {
                newFieldIndex = (sbyte)(_serverCommunication.Multipliers.Length - 1);
                _endGame = true;
            }

            _serverCommunication.FieldIndex = newFieldIndex;

            _serverCommunication.Wheel = (sbyte)newMove;

            int newMultiplier = _serverCommunication.Multipliers[newFieldIndex];

            if (newMultiplier > 0)
            {
                _serverCommunication.Pick = newMultiplier;

                _totalMultipliers += newMultiplier;
                _serverCommunication.AmountWon += IG_BetManager.CurrentBet * newMultiplier;
            }
            else
            {
                _endGame = true;
            }         
        }

        #endregion

        #region Minigame request responded

        void HandleMiniGameRequestResponded(object sender, LordeLix.IGCommon_2_48.IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Reacts only to spin responses for minigame number 2; other minigames' responses pass
            // through untouched.
            if (e.CurrentMiniGameNumber == 2 && e.SpinResponded)
            {
                _serverCommunication.UpdateFields();

                // Recomputed from the server amount so the displayed total stays in sync with the
                // server rather than accumulating locally.
                _totalMultipliers = _serverCommunication.AmountWon / IG_BetManager.CurrentBet;

                _wheel.StopRotateWheel(_serverCommunication.Wheel);

                IGB_GameStageHandler.UpdateAmountWonOnFeature(_serverCommunication.AmountWon);

                // In demo mode no server closes the round, so the fabricated end flag ends it here
                // and is cleared for the next round.
                if (IG_MainGame.DemoMode && _endGame == true)
                {
                    IG_MiniGameClient.EndMiniGame();
                    _endGame = false;
                }
            }
        }

        #endregion

        #region Animations

        public static void StartAnimations()
        {
            _instance.StartTheAnimations();
        }

        /// <summary>
        /// Sends the policeman to the new field and starts the landing effects. Stars appear only
        /// on a regular field: not a trap and not the last field, which has its own big-multiplier
        /// animation.
        /// </summary>
        void StartTheAnimations()
        {
            int fieldIndex = _serverCommunication.FieldIndex;

            _policemanManager.MovePolicemanToMultiplier(fieldIndex);

            if (_multiplierText[fieldIndex] != null)
            {
                _multiplierText[fieldIndex].AnimateMultiplierWon();

                if (fieldIndex < (sbyte)(_serverCommunication.Multipliers.Length - 1))
                {
                    if (IsTrap(fieldIndex) == false)
                    {
                        _starsParticles.EnableParticles(_multiplierText[fieldIndex].GetMultiplierPosition(false));
                    }
                }
            }
        }

        public static void PolicemanHasStopped(bool animFinished = true)
        {
            _instance.PolicemanHasReachedTheTargetPosition(animFinished);
        }

        /// <summary>
        /// Called when the policeman stops. With animFinished true, the last field exits directly,
        /// and any other field hides a regular multiplier and moves the stars toward the totals. A
        /// field of zero or less also shows the win text and exits. With animFinished false, the
        /// big multiplier animation starts instead, and its end comes back through
        /// BigMultiplierStopped.
        /// </summary>
        void PolicemanHasReachedTheTargetPosition(bool animFinished)
        {
            int fieldIndex = _serverCommunication.FieldIndex;
            int amountWon = _serverCommunication.AmountWon;

            if (animFinished == true)
            {
                if (_serverCommunication.FieldIndex >= (sbyte)(_serverCommunication.Multipliers.Length - 1))
                {
                    CanEndMinigame2();
                }
                else
                {
                    if (_multiplierText[fieldIndex] != null)
                    {
                        if (IsTrap(fieldIndex) == false)
                        {
                            _multiplierText[fieldIndex].HideTheMultiplier();

                            _starsParticles.MoveParticles();
                        }
                    }

                    if (_serverCommunication.Multipliers[fieldIndex] <= 0)
                    {
                        ShowAndAnimateWinText();

                        CanEndMinigame2();
                    }
                }
            }
            else
            {
                _multiplierText[_multiplierText.Length - 1].MoveBigMultiplier();
                LUPO_GameStageHandler.StopMinigame2Music();
                IGB_SoundManager.PlaySFX(_finalBigWinSound);
            }
        }

        public static void OneStepBeforePolicemanStops(int stepIndex)
        {
            // Only steps 11 and 13 re-sort the shared trap manager; every other step is ignored.
            if(stepIndex == _instance._trap12And14Index[0] || stepIndex == _instance._trap12And14Index[1])
            {
                _instance._step12TrapManager.ChangeSortingLayer();
            }
        }

        public static void StartTrapAnim(int multiplierIndex, bool overcomeAnim, bool triggereTrapAnim)
        {
            // Exactly one of the two flags must be true; both true or both false only logs an
            // error.
            if (overcomeAnim == triggereTrapAnim)
            {
                Debug.LogError("Two animations can't be started in the same time");
            }
            else
            {
                if (multiplierIndex >= 0 && multiplierIndex < _instance._multiplierText.Length)
                {
                    if (_instance._trapManager[multiplierIndex] != null)
                    {
                        if (overcomeAnim == true)
                        {
                            _instance._trapManager[multiplierIndex].StartOvercomeAnim();
                        }

                        if (triggereTrapAnim == true)
                        {
                            _instance._trapManager[multiplierIndex].StartTriggerAnim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the win text once, since the IsEnabled check blocks a second call from the trap
        /// path and the big-multiplier path. The final-win sound plays only before the last field,
        /// because the last-field path already played the big-win sound.
        /// </summary>
        void ShowAndAnimateWinText()
        {
            if (_totalWinText.IsEnabled() == false)
            {
                string newAmount = _youWinString + IG_CreditManager.FormatCurrency(_serverCommunication.AmountWon, false);

                _totalWinText.EnableDisableTextGameObject(newAmount, true);

                if (_serverCommunication.FieldIndex < (_serverCommunication.Multipliers.Length - 1))
                {
                    LUPO_GameStageHandler.StopMinigame2Music();
                    IGB_SoundManager.PlaySFX(_finalWinSound);
                }
            }
        }

        #endregion

        #region Final multiplier animation ended

        public static void BigMultiplierStopped()
        {
            _instance.BigMultiplierHasStopped();
        }

        /// <summary>
        /// Runs when the big multiplier animation ends: it shows the total, turns on the coins and
        /// refreshes the counters and buttons.
        /// </summary>
        void BigMultiplierHasStopped()
        {
            ShowAndAnimateWinText();

            _coinsParticles.SetActive(true);
            RefreshUI(_serverCommunication.AmountWon);
        }

        #endregion

        #region Multiplier information getters

        public static Vector3 GetMultiplierPosition(int index, bool local = true)
        {
            if (index >= 0 && index < _instance._multiplierText.Length)
            {
                return _instance._multiplierText[index].GetMultiplierPosition(local);
            }
            else
            {
                // An out-of-range index logs an error and returns Vector3.one rather than
                // throwing.
                Debug.LogError("Index out of range in LP_Minigame2Controller -> GetMultiplierPosition()");
                return Vector3.one;
            }
        }

        public static int GetNumberOfMultipliers()
        {
            return _instance._multiplierText.Length;
        }

        public static void MultiplierNotCollected(int multiplierIndex)
        {
            _instance._multiplierText[multiplierIndex].ChangeColorIfNotCollected();
        }

        public static void EnableCollectedMultiplier(int multiplierIndex)
        {
            if (IsTrap(multiplierIndex) == false)
            {
                if(multiplierIndex >= 0 && multiplierIndex < _instance._multiplierText.Length)
                {
                    string textValue = "X" + _instance._serverCommunication.Multipliers[multiplierIndex].ToString();

                    // A negative multiplier has no value of its own to show, so the paytable value
                    // for that field is displayed instead.
                    if(_instance._serverCommunication.Multipliers[multiplierIndex] < 0)
                    {
                        textValue = "X" + _instance._serverCommunication.MultipliersPaytable[multiplierIndex].ToString();
                    }

                    _instance._multiplierText[multiplierIndex].EnableMultiplierAfterCollection(textValue);
                }
            }
        }

        /// <summary>
        /// A field counts as a trap when its server multiplier is exactly 0. Any index outside the
        /// multiplier array also counts as a trap, so callers skip effects for it.
        /// </summary>
        public static bool IsTrap(int multiplierIndex)
        {
            if(multiplierIndex >= 0 && multiplierIndex < _instance._multiplierText.Length)
            {
                if (_instance._serverCommunication.Multipliers[multiplierIndex] == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Refresh UI and activate buttons

        public static void RefreshTheUI()
        {
            _instance.RefreshUI(_instance._serverCommunication.AmountWon);
        }

        /// <summary>
        /// Pushes the new values into the counters and re-enables the wheel and info buttons that
        /// were turned off when the wheel was pressed.
        /// </summary>
        void RefreshUI(int amountWon)
        {
            _currentWinText.SetNewValue(amountWon);

            _totalMultipliersText.SetNewValue(_totalMultipliers);

            _wheel.ActivateButton();
            _infoButton.ActivateButton();
        }

        #endregion

        #region Change layering order

        public static void ChangeElementsLayering()
        {
            _instance.ChangeElementsLayeringOrder();
        }

        /// <summary>
        /// Moves every listed element to the "Layer 2" sorting layer at order 99.
        /// </summary>
        void ChangeElementsLayeringOrder()
        {
            for (int i = 0; i < _elementsLayering.Length; i++)
            {
                _elementsLayering[i].SetLayering(_logTrapLayer, _maxLayeringOrder);
            }
        }

        #endregion

        #region End mingame2

        /// <summary>
        /// The coroutine runs on IG_MainGame rather than on this component, and it ends the
        /// minigame after _secondsBeforeExitMinigame.
        /// </summary>
        public static void CanEndMinigame2()
        {
            IG_MainGame.RemoteStartCoroutine(_instance.CanEndTheMinigame2());
        }

        IEnumerator CanEndTheMinigame2()
        {
            yield return new WaitForSeconds(_secondsBeforeExitMinigame);
            LUPO_GameStageHandler.EndMinigame2();
        }

        #endregion

        private void OnDestroy()
        {
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            _instance = null;
        }
    }
}
