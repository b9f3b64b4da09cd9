using UnityEngine;
using System.Collections.Generic;

/**
*  Handles the second minigame for this game (Picker, in this case) by requesting "picks" and awarding amount won.
*/

namespace LordeLix.IGCommon_2_48 {

    /// <summary>
    /// Basket picker with up to ten baskets. The static methods act on the most recently awakened
    /// instance.
    /// </summary>
    public class IGB_Example_MiniGame2Picker : MonoBehaviour {
        protected static IGB_Example_MiniGame2Picker _instance;
        
		[SerializeField]
		protected TextMesh _amountWonText, _currentPickMultiplierText, _currentPickIndexText;
		[SerializeField]
		protected TextMesh[] _pickerMultipliersText = new TextMesh[10];
		[SerializeField]
		protected GameObject[] _pickerBasketValuesTextHolder = new GameObject[10];
		[SerializeField]
		protected int _amountWon, _currentPickMultiplier, _currentPickIndex;
	    [SerializeField]
		protected int[] _InitialPickerMultipliers;
		[SerializeField]
		protected sbyte[] _pickerBasketValues;
		[SerializeField]
		protected List<int> _pickerMultipliers;
		[SerializeField]
		protected List<sbyte> _demoModeBasketChoices;
		protected TextMesh[] _pickerBasketValuesText = new TextMesh[10];
		protected IGB_Example_MiniGame2PickButton[] _pickerBasketValuesButtons = new IGB_Example_MiniGame2PickButton[10];
		[SerializeField]
        protected bool _firstPick = true, _endGame;

		protected virtual void Awake() {
			_instance = this;

			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

			// Each holder must carry both a TextMesh and a pick button. Text, button and value
			// arrays share the holder's index, and the holder list may not exceed ten.
			for (int i = 0; i < _pickerBasketValuesTextHolder.Length; i++) {
				_pickerBasketValuesText[i] = _pickerBasketValuesTextHolder[i].GetComponent<TextMesh>();
			}

			for( int i = 0; i < _pickerBasketValuesTextHolder.Length; i++ ) {
				_pickerBasketValuesButtons[i] = _pickerBasketValuesTextHolder[i].GetComponent<IGB_Example_MiniGame2PickButton>();
			}
		}

		/**
		*  Resumes this game by retrieving the last saved state of the minigame
		*/
		public static void ResumeMiniGame2() {

            // The pick index is not saved, so after a resume it shows 0.
            _instance._currentPickIndex = 0;

            _instance._currentPickMultiplier = IG_MiniGameClient.GetData<int>("GameTemplate_Picker_CurrentPick");
            _instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
            _instance._InitialPickerMultipliers = IG_MiniGameClient.GetData<int[]>("GameTemplate_Picker_Multipliers"); 
            _instance._pickerBasketValues = IG_MiniGameClient.GetData<sbyte[]>("GameTemplate_Picker_BasketValues");
            
			// Demo mode rebuilds the multiplier pool from the saved initial list and refills the
			// basket values. Each drawn entry is removed, so it is handed out only once.
			if (IG_MainGame.DemoMode)
            {
                _instance._firstPick = true;
                _instance._endGame = false;
                _instance._pickerMultipliers.Clear();
				foreach (int i in _instance._InitialPickerMultipliers) {
					_instance._pickerMultipliers.Add(i);
				}
                
				_instance._demoModeBasketChoices.Clear();
				// Adds the values 1 through 8, eight in all.
				for (sbyte i = 1; i < 9; i++) {
					_instance._demoModeBasketChoices.Add(i);
				}
			}
            
			// Enable the baskets that are not picked yet and disable the picked ones
			for (int i = 0; i < _instance._pickerBasketValuesTextHolder.Length; i++) {
			
				// A saved value of -1 marks an unpicked basket. Any other value, including 0 for
				// the ending pick, marks it taken.
				if( _instance._pickerBasketValues[i] == -1 ) {
					_instance._pickerBasketValuesButtons[i].BasketPicked = false;
					_instance._pickerBasketValuesButtons[i].ActivateButton();
					_instance._pickerBasketValuesText[i].color = new Color(0, 0, 0, 1);
				} else {
					_instance._pickerBasketValuesButtons[i].BasketPicked = true;
					_instance._pickerBasketValuesButtons[i].DeactivateButton();
					_instance._pickerBasketValuesText[i].color = new Color(0, 0, 0, 0.2f);
				}
			}

			_instance.RefreshValues();

		}

        /**
        *  Picks a basket
        */
		public static void PickBasket(byte BasketID) {

            _instance._currentPickIndex = BasketID;

			// Every basket is disabled and dimmed until the response arrives. The response handler
			// then reopens those not yet picked.
			foreach (IGB_Example_MiniGame2PickButton button in _instance._pickerBasketValuesButtons) {
				button.DeactivateButton();
			}

			foreach (TextMesh basket in _instance._pickerBasketValuesText) {
				basket.color = new Color(0, 0, 0, 0.2f);
			}

			// Marked before the request, so the response handler skips this basket.
			_instance._pickerBasketValuesButtons[BasketID].BasketPicked = true;


            if (IG_MainGame.DemoMode)
            {
				// Saving the game state with these keys currently required for demo mode to work
                if (_instance._firstPick) // First pick in demo mode
                {
                    _instance._firstPick = false;
					// The first two pool entries are left out of the first pick. Example: a pool
					// of 10 gives a bound of 8, and the index is shifted by 2.
					int randomInt = IG_Random.RandomInt( _instance._pickerMultipliers.Count - 2 ); // First pick is not banana peel or boxing glove
                    _instance._currentPickMultiplier = _instance._pickerMultipliers[randomInt + 2];
                    _instance._pickerMultipliers.RemoveAt(randomInt + 2); // + 2 because we removed banana peel and boxing glove
                    // The first pick replaces the amount won instead of adding to it.
                    _instance._amountWon = IG_BetManager.CurrentBet * _instance._currentPickMultiplier;

                    // Select some random value for the picked basket
					int randomBasket = IG_Random.RandomInt( _instance._demoModeBasketChoices.Count );
                    _instance._pickerBasketValues[BasketID] = _instance._demoModeBasketChoices[randomBasket];
                    _instance._demoModeBasketChoices.RemoveAt(randomBasket);
                }
                else
                {
					int randomMultiplier = IG_Random.RandomInt( _instance._pickerMultipliers.Count );
					_instance._currentPickMultiplier = _instance._pickerMultipliers[randomMultiplier];
                    _instance._pickerMultipliers.RemoveAt(randomMultiplier);
                    
                    // A positive multiplier adds bet times multiplier and gives the basket one of
                    // the remaining values; bet 5 and multiplier 3 add 15. Zero sets the basket to
                    // 0 and ends the game. A negative entry is only used up.
                    if (_instance._currentPickMultiplier > 0)
                    {
                        _instance._amountWon += IG_BetManager.CurrentBet * _instance._currentPickMultiplier;

						int randomBasket = IG_Random.RandomInt( _instance._demoModeBasketChoices.Count );
		                _instance._pickerBasketValues[BasketID] = _instance._demoModeBasketChoices[randomBasket];
						_instance._demoModeBasketChoices.RemoveAt( randomBasket );
                    }
                    else if (_instance._currentPickMultiplier == 0)
                    {
                        _instance._pickerBasketValues[BasketID] = 0;
						_instance._endGame = true;
                    }
                }

                IG_MiniGameClient.SetData("GameTemplate_Picker_CurrentPick", _instance._currentPickMultiplier);
                IG_MiniGameClient.SetData("MinigameState_AmountWon", _instance._amountWon);
            }

			// IG_MiniGameClient notifies all listeners of minigame set data request event. We use a helper function from IG_MiniGameClient here
			IG_MiniGameClient.SetData("MinigameOption_PickLocationIdx", BasketID);
        
            // The miniGame client is what decides if this should be sent to the server or to do something else because of
            // special conditions. Make sure that save functions that works as expected is used to get the correct behavior
            // of the games.
            IG_MiniGameClient.RequestSpin();
        }

        /**
        *  Handle that minigame requested has been responded to
        */
        protected static void HandleMiniGameRequestResponded( object sender, IG_Event_MiniGameRequestRespondedEventArgs e ) {
		
			// Only spin responses for minigame 2 are used.
			if( e.CurrentMiniGameNumber != 2 || !e.SpinResponded ) {
				// Means some other minigame did respond than this
				return;
			}

			_instance._amountWon = IG_MiniGameClient.GetData<int>("MinigameState_AmountWon");
			_instance._currentPickMultiplier = IG_MiniGameClient.GetData<int>("GameTemplate_Picker_CurrentPick");
			_instance._pickerBasketValues = IG_MiniGameClient.GetData<sbyte[]>("GameTemplate_Picker_BasketValues");
			
			// Notify game state handler that the bonus game has awarded X amount won
			IGB_GameStageHandler.UpdateAmountWonOnFeature( _instance._amountWon, 0 );

			_instance.RefreshValues();

			// A multiplier of 0 is the ending pick, so the baskets stay disabled. Otherwise every
			// unpicked basket is re-enabled and undimmed.
			if( _instance._currentPickMultiplier != 0 ) {

				// The game is not over so we need to enable the remaining baskets
				for( int i = 0; i < _instance._pickerBasketValuesTextHolder.Length; i++ ) {
				
					if( _instance._pickerBasketValuesButtons[i].BasketPicked ) {

						// Keep the already picked button disabled
						continue;
					}

					_instance._pickerBasketValuesButtons[i].ActivateButton();
					_instance._pickerBasketValuesText[i].color = new Color(0, 0, 0, 1);
				}
			}

            // Demo Mode specialized code
            if (IG_MainGame.DemoMode && _instance._endGame) { // Route finished, end game

				// The game ends only after the last result is shown and reported, and the flag is
				// cleared for later responses.
				IG_MiniGameClient.EndMiniGame();
				_instance._endGame = false;
            }
        }


        /**
        *  Updates text to API values
        */
		protected virtual void RefreshValues() {
			_amountWonText.text = "Amount Won: " + IG_CreditManager.FormatCurrency(_amountWon, false);
			_currentPickMultiplierText.text = "Current Multiplier: " + _currentPickMultiplier;
			_currentPickIndexText.text = "Current Pick Index: " + _currentPickIndex;

			// The text arrays must be at least as long as the initial multipliers and basket
			// values, ten by default.
			for (int i = 0; i < _InitialPickerMultipliers.Length; ++i) {
				_pickerMultipliersText[i].text = "x" + _InitialPickerMultipliers[i];
			}
			
			for (int i = 0; i < _pickerBasketValues.Length; ++i) {
				// Raw values are shown, so unpicked baskets display -1.
				_pickerBasketValuesText[i].text = "" + _pickerBasketValues[i];
			}
		}

		protected virtual void OnDestroy() {
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}
	}
}
