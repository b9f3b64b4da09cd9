using UnityEngine;

/**
*  Handles the first minigame for this game (Trail, in this case) by requesting "spins" and awarding amount won.
*/

namespace LordeLix.IGCommon_2_48 {

    /**
    *  For the Trail game, the player starts on position 0 and progresses along the trail until the end when they win X credits
    */
    public class IGB_Example_MiniGame1Trail : MonoBehaviour {
		
		/// <summary>
		/// The last three entries of _spinnerMultipliers are not multipliers. They are left out of
		/// the first demo spin and of the displayed list.
		/// </summary>
		protected const int NON_MULTIPLIER_LENGTH = 3;		// First example had three non multipliers: not picked, double spin, end game
		/// <summary>
		/// The static methods act on the most recently awakened trail.
		/// </summary>
		protected static IGB_Example_MiniGame1Trail _instance;	
        
		[SerializeField]
		protected TextMesh _currentPositionText, _amountWonText, _wheelResultText;
		
		[SerializeField]
		protected int _currentPosition, _amountWon, _wheelResult;
		[SerializeField]
		protected int[] _spinnerMultipliers;
		[SerializeField]
		protected TextMesh[] _spinnerMultipliersText = new TextMesh[5];
		[SerializeField]
		protected int _endOfTrailPrize;
		[SerializeField]
		protected bool _firstSpin = true;	
		[SerializeField]
		protected bool _endGame;

		protected virtual void Awake() {
			_instance = this;

			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
		}

        /**
        *  Resumes this game by retrieving the last saved state of the minigame
        */
        public static void ResumeMiniGame1() {

            // "MinigameState_AmountWon" is the same key the picker reads and writes.
            _instance._currentPosition = IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentFieldIdx");
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._wheelResult = IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentPick");
            _instance._spinnerMultipliers = IG_MiniGameClient.GetData<int[]>("GameTemplate_Trail_Multipliers");
           
            // In demo mode, resuming resets the local flags, so the next spin is treated as the
            // first.
            if (IG_MainGame.DemoMode)
            {  		
				_instance._endOfTrailPrize = IG_MiniGameClient.GetData<int>( "EndOfTrailPrize" );

                _instance._firstSpin = true;
                _instance._endGame = false;
            }

            _instance.RefreshValues();
        }

        /**
        *  Spins the wheel for the Trail game
        */
        public static void SpinWheel() {

            if (IG_MainGame.DemoMode)
            {
                if (_instance._firstSpin) // First pick in demo mode
                {
                    _instance._firstSpin = false;

                    // The bound passed to RandomInt is Length minus 3; 8 entries give a bound of
                    // 5. Position restarts at 0, and the amount won is replaced by bet times
                    // result rather than added to.
                    _instance._wheelResult = _instance._spinnerMultipliers[IG_Random.RandomInt(_instance._spinnerMultipliers.Length - NON_MULTIPLIER_LENGTH)];
                    _instance._currentPosition = 0;
                    _instance._amountWon = IG_BetManager.CurrentBet * _instance._wheelResult;
                }
                else
                {
                    // Later spins can draw any entry, including -1 (step back) and -2 (end). Any
                    // other non-positive value changes only the wheel result.
                    _instance._wheelResult = _instance._spinnerMultipliers[IG_Random.RandomInt(_instance._spinnerMultipliers.Length)];

                    // Field 7 is the end of the trail. Example: with bet 10, result 2 and prize
                    // 50, reaching field 7 adds 20 and then 500.
                    if (_instance._wheelResult > 0)
                    {
                        if (_instance._currentPosition < 7)
                        {
                            _instance._currentPosition++;
                            _instance._amountWon += IG_BetManager.CurrentBet * _instance._wheelResult;
                        }

                        if (_instance._currentPosition == 7)
                        {
                            _instance._amountWon += _instance._endOfTrailPrize * IG_BetManager.CurrentBet;
                            _instance._endGame = true;
                        }
                    }
                    else if (_instance._wheelResult == -1) // One step back
                    {
                        // Stepping back never goes below field 0.
                        if (_instance._currentPosition <= 0)
                        {
                            _instance._currentPosition = 0;
                        }
                        else
                        {
                            _instance._currentPosition--;
                        }
                    }
                    else if (_instance._wheelResult == -2) // End game
                    {
                        _instance._endGame = true;
                    }
                }

                // Saving the game state with these keys currently required for demo mode to work
                IG_MiniGameClient.SetData("GameTemplate_Trail_CurrentPick", _instance._wheelResult);
                // These are the same keys that ResumeMiniGame1 and the response handler read back.
                IG_MiniGameClient.SetData("GameTemplate_Trail_CurrentFieldIdx", _instance._currentPosition);
                IG_MiniGameClient.SetData("MinigameState_AmountWon", _instance._amountWon);
            }
			
            // The miniGame client is what decides if this should be sent to the server or to do something else because of
            // special conditions. Make sure that save functions that works as expected is used to get the correct behavior
            // of the games.
            IG_MiniGameClient.RequestSpin();
        }

        /**
        *  Handle that minigame requested has been responded to
        */
		protected static void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e) {

			// The handler is shared by all minigames, so only spin responses for minigame 1 are
			// used.
			if( e.CurrentMiniGameNumber != 1 || !e.SpinResponded ) {

				// Means some other minigame did respond than this
				return;
			}

            // The shown state is re-read from the client after every response, not kept from
            // SpinWheel.
            _instance._currentPosition = IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentFieldIdx");
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._wheelResult = IG_MiniGameClient.GetData<int>("GameTemplate_Trail_CurrentPick");
            
			// Notify game state handler that the bonus game has awarded X amount won
			IGB_GameStageHandler.UpdateAmountWonOnFeature( _instance._amountWon, 0 );

            _instance.RefreshValues();

            // Demo Mode specialized code
            if (IG_MainGame.DemoMode &&
                _instance._endGame) { // Route finished, end game

                // The game ends only after the last result is shown and reported. Clearing the
                // flag keeps a later response from ending it again.
                IG_MiniGameClient.EndMiniGame();
                _instance._endGame = false;
            }
        }

        /**
        *  Updates text to API values
        */
        protected virtual void RefreshValues() {
            _currentPositionText.text = "Current Position: " + _currentPosition;
            _amountWonText.text = "Amount Won: " + IG_CreditManager.FormatCurrency(_amountWon, false);
            _wheelResultText.text = "Wheel Result: " + _wheelResult;

			// Leaves out the same three trailing entries as NON_MULTIPLIER_LENGTH.
			// _spinnerMultipliersText needs at least Length minus 3 slots.
			for (int i = 0; i < _spinnerMultipliers.Length - NON_MULTIPLIER_LENGTH; i++) {
				_spinnerMultipliersText[i].text = "x" + _spinnerMultipliers[i];
			}
		}

		/// <summary>
		/// The handler is static, so destroying any trail instance unsubscribes it.
		/// </summary>
		protected virtual void OnDestroy() {
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}
	}
}
