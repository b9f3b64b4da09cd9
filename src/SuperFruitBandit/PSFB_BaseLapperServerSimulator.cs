/*
 * Stands in for the casino server in demo mode for the lapper minigame. It builds a randomized
 * trail of trap, small-win and bonus fields, rolls a die, moves the player along the trail and
 * writes results and totals into the minigame data store through IG_MiniGameClient.
 * RequestNewMinigameData must run first, because it loads the arrays that GenerateTrail and
 * GenerateResult index. Each RunSimulation call then advances one roll and publishes the new state
 * before asking the client to spin. The trail and the totals live in instance fields shared across
 * calls, and in debug mode a force button can fix the value of later rolls.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

// this script will simulate an actual casino server
namespace LordeLix.SuperFruitBandit
{


    public class PSFB_BaseLapperServerSimulator : MonoBehaviour
    {
        #region CONSTANTS
        /// <summary>
        /// Field type codes. Each field of the trail stores one of these in the fields types array,
        /// and the array is published with the trail.
        /// </summary>
        protected const byte GAME_TRAP_TYPE = 0;
        protected const byte SMALL_WIN_TYPE = 1;
        protected const byte BIG_WIN_TYPE = 2;
        protected const byte BIG_WIN_HIDDEN_TYPE = 3;
        protected const int NUMBER_OF_TRAPS = 4;
        protected const int NUMBER_OF_BIG_WINS = 3;

        /// <summary>
        /// BIG_WINS_OFFSET makes the three bonus fields take _possibleMultipliers entries 2, 3 and
        /// 4. Traps are drawn from index 7 upward, and bonus fields from index 1 to 15.
        /// </summary>
        protected const int BIG_WINS_OFFSET = 2;
        protected const int MINIMUM_TRAP_DISTANCE = 1;
        protected const int FIRST_POSITION_FOR_BIG_WINS = 1;
        protected const int LAST_POSITION_FOR_BIG_WINS = 15;
        protected const int FIRST_POSITION_FOR_TRAPS = 7;
        protected const int LAST_POSITION_FOR_TRAPS = 17;
        protected const int HIDDEN_MULTIPLIER_MUST_BE_A_FACTOR_OF = 5;

        /// <summary>
        /// Number of die faces. It is passed to the force button and bounds the random roll in
        /// GenerateResult.
        /// </summary>
        protected const byte DICE_SIZE = 6;
        #endregion


        #region DEBUG CONFIGS

        [SerializeField] [Space] [Header(" -- DEBUG CONFIG --")]
        [Tooltip("Result debug text mesh.")]
        protected TextMesh DEBUG_spinResultTextMesh;
        [Tooltip("Position debug text mesh.")]
        [SerializeField] protected TextMesh DEBUG_currentIndexTextMesh;
        [SerializeField] [Tooltip("Amount won debug text mesh.")]
        protected TextMesh DEBUG_AmountWonTextMesh;
        [SerializeField] [Tooltip("Current win debug text mesh.")]
        protected TextMesh DEBUG_currentAmountWonTextMesh;
        [SerializeField] [Tooltip("Force button.")]
        protected PSFB_BaseLapperForceButton _forceButton;

        #endregion
        #region CACHED VALUES

        /// <summary>
        /// Trail length, taken from the length of the trail multipliers array in CacheValues. It is
        /// also the wrap-around size when the player moves.
        /// </summary>
        protected int _trailSizeCache;
        /// <summary>
        /// Base multiplier set loaded from data. Entries 0 and 1 fill alternating small-win fields,
        /// entries from index 2 are bonus values, and GenerateTrail replaces the last entry each
        /// session with a random multiple of 5.
        /// </summary>
        protected int[] _possibleMultipliers;
        protected int[] _trailMultipliersCache;
        protected byte[] _fieldsTypesCache;
  
        /// <summary>
        /// Per-session state: last roll, move count, player position and win totals.
        /// ResetSessionValues zeroes them and GenerateResult advances them.
        /// </summary>
        protected byte _lastGeneratedResult;
        protected byte _currentStep;
        protected int _currentFieldIndex;
        protected int _currentWin;
        protected int _amountWon;
        protected bool _queueEndMinigame;
        /// <summary>
        /// Forced roll value. Zero means a random roll; any other value is used for every roll
        /// until AddForce changes it.
        /// </summary>
        protected byte _force;
        #endregion
        
        #region CONFIG

        [SerializeField] [Header(" -- CONFIG -- ")]
        [Tooltip("Name of the possible trail multipliers. [Default = GAMENAME_Multipliers]")]
        protected string YAML_DATA_FIELD_NAME_MultipliersField = "GAMENAME_Multipliers";
        [SerializeField] [Tooltip("Name of the trail types field. [Default = GAMENAME_Fields_Types]")]
        protected string YAML_DATA_FIELD_NAME_FieldsTypesField = "GAMENAME_Fields_Types";
        [Tooltip("Name of the trail multipliers field. [Default = GAMENAME_Trail_Multipliers]")] [SerializeField]
        protected string YAML_DATA_FIELD_NAME_TrailMultiplierField = "GAMENAME_Trail_Multipliers";
        [Tooltip("Name of the index field. [Default = GAMENAME_Current_Field_Idx]")] [SerializeField]
        protected string YAML_DATA_FIELD_NAME_IndexResultField = "GAMENAME_Current_Field_Idx";
        [Tooltip("Name of the currenst spin number. [Default = GAMENAME_Current_Step]")] [SerializeField]
        protected string YAML_DATA_DIELD_NAME_CurrentStepField = "GAMENAME_Current_Step";
        [SerializeField] [Tooltip("Name of the spin field. [Default = GAMENAME_Dice_Result]")]
        protected string YAML_DATA_FIELD_NAME_SpinResultField = "GAMENAME_Dice_Result";
        [SerializeField] [Tooltip("Name of the current win field. [Default = GAMENAME_Current_Win]")]
        protected string YAML_DATA_FIELD_NAME_CurrentWinField = "GAMENAME_Current_Win";
        [SerializeField] [Tooltip("Name of the total amount won field. [Default = MinigameState_AmountWon]")]
        protected string YAML_DATA_FIELD_NAME_AmountWonField = "MinigameState_AmountWon";
        [SerializeField] [Tooltip("Name of the paytable field. [Default = GAMENAME_Paytable]")]
        protected string YAML_DATA_FIELD_NAME_PaytableField = "GAMENAME_Paytable";

        #endregion

        #region UNITY BASED METHODS
        /// <summary>
        /// Outside demo mode the component destroys itself and returns before the force button is
        /// set up. Outside debug mode only the listed debug text objects are removed.
        /// </summary>
        protected virtual void Awake()
        {
            if (!IG_MainGame.DemoMode)
            {
                Destroy(this);
                return;
            }

            if (!IG_MainGame.DebugMode)
            {
                if (DEBUG_spinResultTextMesh != null)
                {
                    Destroy(DEBUG_spinResultTextMesh.gameObject);
                }

                if (DEBUG_currentIndexTextMesh != null)
                {
                    Destroy(DEBUG_currentIndexTextMesh.gameObject);
                }

                if (DEBUG_currentAmountWonTextMesh != null)
                {
                    Destroy(DEBUG_currentAmountWonTextMesh.gameObject);
                }

            }

            if (_forceButton != null)
            {
                _forceButton.Init(this, DICE_SIZE);
            }
        }
        #endregion

        #region LOGIC
        /// <summary>
        /// Loads the base multipliers, both trail arrays and the running totals from the minigame
        /// data store. The trail size comes from the multipliers array, so the fields types array
        /// must be at least as long. The types array is cloned before GenerateTrail overwrites it.
        /// </summary>
        protected virtual void CacheValues()
        {
            _possibleMultipliers = IG_MiniGameClient.GetData<int[]>(YAML_DATA_FIELD_NAME_MultipliersField);
            _trailMultipliersCache = IG_MiniGameClient.GetData<int[]>(YAML_DATA_FIELD_NAME_TrailMultiplierField);
            _trailSizeCache = _trailMultipliersCache.Length;
            _fieldsTypesCache = IG_MiniGameClient.GetData<byte[]>(YAML_DATA_FIELD_NAME_FieldsTypesField).Clone() as byte[];

            _currentWin = IG_MiniGameClient.GetData<int>(YAML_DATA_FIELD_NAME_CurrentWinField);
            _amountWon = IG_MiniGameClient.GetData<int>(YAML_DATA_FIELD_NAME_AmountWonField);
        }

        /// <summary>
        /// Zeroes position, roll and totals, and publishes the zero roll and index.
        /// RequestNewMinigameData calls CacheValues afterwards, so _currentWin and _amountWon end
        /// up holding the stored values rather than zero.
        /// </summary>
        protected virtual void ResetSessionValues()
        {
            _currentFieldIndex = 0;
            _lastGeneratedResult = 0;

            _currentStep = 0;
            _amountWon = 0;
            _currentWin = 0;
            SetYamlResultData();
        }

        protected virtual void GenerateTrail()
        {
            // overwrite last value in possible multipliers with a random multiple of HIDDEN_MULTIPLIER_MUST_BE_A_FACTOR_OF
            // between the basic value and twice the basic value
            int basicMultiplier = _possibleMultipliers[_possibleMultipliers.Length - 1];
            // Example: a basic value of 20 gives draws from 20 to 40. Only 20, 25, 30, 35 or 40
            // end the loop.
            int newMultiplier = 0;
            do
            {
                newMultiplier = IG_Random.RandomRangeInt(basicMultiplier, basicMultiplier*2+1);
            } while (newMultiplier % HIDDEN_MULTIPLIER_MUST_BE_A_FACTOR_OF != 0);

            _possibleMultipliers[_possibleMultipliers.Length - 1] = newMultiplier;

            // fields are small wins: odd fields get the second multiplier, even fields the first
            for (int i = 0; i < _trailSizeCache; i++)
            {
                // Even indices get base entry 0 and odd indices get base entry 1. The trail
                // therefore alternates two small-win values before traps and bonuses overwrite
                // some fields.
                _trailMultipliersCache[i] = i % 2 == 1 ? _possibleMultipliers[1] : _possibleMultipliers[0];
                _fieldsTypesCache[i] = SMALL_WIN_TYPE;
            }

            // generate NUMBER_OF_TRAPS trap fields with a minimum distance of MINIMUM_TRAP_DISTANCE to each other, 
            // but not too close to the start
            for (int i = 0; i < NUMBER_OF_TRAPS; i++)
            {
                // A candidate is redrawn while it or either neighbour already holds multiplier 0,
                // so no two traps sit side by side. Zero is how an earlier trap is recognised, so
                // this relies on the small-win multipliers being non-zero.
                int n = IG_Random.RandomRangeInt(FIRST_POSITION_FOR_TRAPS, _trailSizeCache - 1);
                while(_trailMultipliersCache[n] == 0 || _trailMultipliersCache[n-1] == 0 || _trailMultipliersCache[n+1] == 0)
                {
                    n = IG_Random.RandomRangeInt(FIRST_POSITION_FOR_TRAPS, _trailSizeCache - 1);
                }

                _trailMultipliersCache[n] = 0;
                _fieldsTypesCache[n] = GAME_TRAP_TYPE;
            }

            // generate NUMBER_OF_BIG_WINS bonus fields on small win fields
            // between FIRST_POSITION_FOR_BIG_WINS and LAST_POSITION_FOR_BIG_WINS
            for (int i = 0; i < NUMBER_OF_BIG_WINS; i++)
            {
                // Bonuses only replace small-win fields, so they never land on a trap or on an
                // earlier bonus. The +1 lets LAST_POSITION_FOR_BIG_WINS itself be drawn.
                int n = IG_Random.RandomRangeInt(FIRST_POSITION_FOR_BIG_WINS, LAST_POSITION_FOR_BIG_WINS + 1);
                while (_fieldsTypesCache[n] != SMALL_WIN_TYPE)
                {
                    n = IG_Random.RandomRangeInt(FIRST_POSITION_FOR_BIG_WINS, LAST_POSITION_FOR_BIG_WINS + 1);
                }

                // For i = 0, 1, 2 this picks base entries 2, 3 and 4. When entry 4 is the last
                // one, it holds the value randomized at the top of this method.
                _trailMultipliersCache[n] = _possibleMultipliers[i + BIG_WINS_OFFSET];
                // last one is hidden
                _fieldsTypesCache[n] = i < NUMBER_OF_BIG_WINS - 1 ? BIG_WIN_TYPE : BIG_WIN_HIDDEN_TYPE;
            }
        }

        /// <summary>
        /// Performs one move. It uses the forced value or rolls, advances the position with
        /// wrap-around, then either flags a trap or adds the field's win.
        /// </summary>
        protected virtual void GenerateResult()
        {
            if (_force == 0)
            {
                _lastGeneratedResult = (byte)(IG_Random.RandomInt(DICE_SIZE) + 1);
            }
            else
            {
                _lastGeneratedResult = _force;
            }

            _currentFieldIndex += _lastGeneratedResult;

            // The wrap uses a single subtraction, which is enough while a roll never exceeds the
            // trail length. Example: position 18 on a 20-field trail plus a roll of 4 gives 22,
            // then 2.
            if (_currentFieldIndex >= _trailSizeCache)
            {
                _currentFieldIndex -= _trailSizeCache;
            }


            // Landing on a trap only sets _queueEndMinigame. _currentWin keeps its previous value
            // and nothing is added to _amountWon.
            if (_fieldsTypesCache[_currentFieldIndex] == GAME_TRAP_TYPE)
            {
                if (IG_MainGame.DemoMode)
                {
                    _queueEndMinigame = true;
                }
                else
                {
                    // should never be set in hardware model, since module sends game end if trap
                    Debug.LogError("LAPPER: A server simulation can not end the mini game in PFR mode!");
                }
                
            }
            else
            {
                // Example: a multiplier of 3 with a current bet of 10 sets _currentWin to 30 and
                // adds 30 to the session total.
                _currentWin = _trailMultipliersCache[_currentFieldIndex] * IG_BetManager.CurrentBet;
                _amountWon += _currentWin;
            }

            // A collected bonus field becomes the trap type, with the first base multiplier.
            // Landing on it again on a later lap therefore follows the trap branch above.
            if (_fieldsTypesCache[_currentFieldIndex] == BIG_WIN_HIDDEN_TYPE || _fieldsTypesCache[_currentFieldIndex] == BIG_WIN_TYPE)
            {
                _fieldsTypesCache[_currentFieldIndex] = GAME_TRAP_TYPE;
                _trailMultipliersCache[_currentFieldIndex] = _possibleMultipliers[0];
            }

            // Counts moves; SetYamlTrailData publishes it as the current step.
            _currentStep++;
        }

        /// <summary>
        /// Publishes only the roll and the position. The index is stored as a byte, which holds
        /// positions of any trail shorter than 256 fields.
        /// </summary>
        protected virtual void SetYamlResultData()
        {
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_SpinResultField, _lastGeneratedResult);
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_IndexResultField, (byte)_currentFieldIndex);
        }

        /// <summary>
        /// Publishes the step count, both trail arrays and the win totals. This lets the client see
        /// bonus fields that GenerateResult converted.
        /// </summary>
        protected virtual void SetYamlTrailData()
        {
            IG_MiniGameClient.SetData(YAML_DATA_DIELD_NAME_CurrentStepField, _currentStep);
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_FieldsTypesField, _fieldsTypesCache);
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_TrailMultiplierField, _trailMultipliersCache); 
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_CurrentWinField, _currentWin);
            IG_MiniGameClient.SetData(YAML_DATA_FIELD_NAME_AmountWonField, _amountWon);
        }

        /// <summary>
        /// Shows the raw simulator state on whichever debug text meshes are still assigned. Only
        /// called in debug mode.
        /// </summary>
        protected virtual void UpdateDebugUI()
        {
            if (DEBUG_spinResultTextMesh != null)
            {
                DEBUG_spinResultTextMesh.text = "_lastGeneratedResult: " + _lastGeneratedResult;
            }

            if (DEBUG_currentIndexTextMesh != null)
            {
                DEBUG_currentIndexTextMesh.text = "_currentFieldIndex: " + _currentFieldIndex;
            }

            if (DEBUG_currentAmountWonTextMesh != null)
            {
                DEBUG_currentAmountWonTextMesh.text = "_currentWin: x" + _currentWin;
            }

            if (DEBUG_AmountWonTextMesh != null)
            {
                DEBUG_AmountWonTextMesh.text = "_amountWon(formatted):" + IG_CreditManager.FormatCurrency(_amountWon, false);
            }
        }

        /// <summary>
        /// Asks the client to perform its spin. Outside demo mode it only logs an error.
        /// </summary>
        protected virtual void DispatchRequestSpin()
        {
            if (IG_MainGame.DemoMode)
            {
                IG_MiniGameClient.RequestSpin();
            }
            else
            {
                Debug.LogError("You can only send a request spin from the server simulator in demo mode!");
            }
        }
        #endregion

        #region INTERFACE

        // called by button
        internal virtual void AddForce(byte force)
        {
            // Ignored outside debug mode, so a forced value can only be set while debugging.
            if (IG_MainGame.DebugMode)
            {
                _force = force;
            }
        }

        /// <summary>
        /// Starts a new session: it clears the trap flag, resets and reloads state, builds a new
        /// trail and publishes it. Must run before RunSimulation, which indexes the arrays loaded
        /// here.
        /// </summary>
        internal virtual void RequestNewMinigameData() // called by minigame
        {
            _queueEndMinigame = false;
            ResetSessionValues();
            
            CacheValues();
            GenerateTrail();
            SetYamlTrailData();

            if (IG_MainGame.DebugMode)
            {
                UpdateDebugUI();
            }
        }

        /// <summary>
        /// Both result and trail data are written before the spin request, so the client reads the
        /// updated state.
        /// </summary>
        internal virtual void RunSimulation()
        {
            GenerateResult();
            SetYamlResultData();
            SetYamlTrailData();
            DispatchRequestSpin();

            if (IG_MainGame.DebugMode)
            {
                UpdateDebugUI();
            }
        }
        #endregion
    }
}
