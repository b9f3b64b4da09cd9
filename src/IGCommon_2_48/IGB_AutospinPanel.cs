using UnityEngine;
using System.Collections.Generic;
using System;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Autospin panel which controls UI elements related to the autospin UI in IGSlot. You can change limits, choose the amount of spins, autospin button 
	/// is also controlled here.
	/// </summary>
	public class IGB_AutospinPanel : MonoBehaviour {

		/// <summary>
		/// The default number of spins set when the app starts, and when the session reset button is used.
		/// </summary>
		protected const int DEFAULT_AUTOSPIN_COUNT = 99;

		/// <summary>
		/// The instance.
		/// </summary>
		public static IGB_AutospinPanel instance;

		/// <summary>
		/// The auto play panel.
		/// </summary>
		[SerializeField]
		protected GameObject _autoPlayPanel;

		/// <summary>
		/// The _lossUp button.
		/// </summary>
		[SerializeField]
		protected IGB_AutospinLimitsButton _lossUp;

		/// <summary>
		/// The _lossDown button.
		/// </summary>
		[SerializeField]
		protected IGB_AutospinLimitsButton _lossDown;

		/// <summary>
		/// The _winUp button.
		/// </summary>
		[SerializeField]
		protected IGB_AutospinLimitsButton _winUp;

		/// <summary>
		/// The _winDown button.
		/// </summary>
		[SerializeField]
		protected IGB_AutospinLimitsButton _winDown;

		/// <summary>
		/// The _maximum Win limit.
		/// </summary>
		protected int _maxWin = 120000;

		/// <summary>
		/// The _win limit.
		/// </summary>
		protected int _winLimit = 100000000;

		/// <summary>
		/// The _loss limit.
		/// </summary>
		protected int _lossLimit = 0;

		/// <summary>
		/// The _loss limit value.
		/// </summary>
		public TextMesh _lossLimitValue;

		/// <summary>
		/// The _max win value.
		/// </summary>
		public TextMesh _maxWinValue;

		/// <summary>
		/// The _max win unlimited label.
		/// </summary>
		public TextMesh _winUnlimitedLabel;

		/// <summary>
		/// The _maximum win limit. (Win limits above this number displays UNLIMITED).
		/// </summary>
		protected int _maximumWinLimit = 100000;

		/// <summary>
		/// The _minimum win limit. (Win limits below or equal to this number displays ANY WIN).
		/// </summary>
		protected int _minimumWinLimit = 5;
		
		/// <summary>
		/// The _spin count.
		/// </summary>
		protected int _spinCount = DEFAULT_AUTOSPIN_COUNT;

		/// <summary>
		/// The _autospin count text.
		/// </summary>
		public TextMesh _autospinCountText;

		/// <summary>
		/// The selection buttons.
		/// </summary>
		[SerializeField]
		protected List<IGB_AutospinSelectButton> _selectionButtons = new List<IGB_AutospinSelectButton> ();

		/// <summary>
		/// The count selection button group.
		/// </summary>
		public IGB_GroupButtonParent countSelectionButtonGroup;

		/// <summary>
		/// The _cached bet value.
		/// </summary>
		protected int _cachedBetValue;

		/// <summary>
		/// The _default selected button ID.
		/// </summary>
		[SerializeField]
		protected int _defaultSelectedButtonID = 4;

		/// <summary>
		/// Gets a value indicating whether this instance has set limits.
		/// </summary>
		/// <value><c>true</c> if this instance limit set; otherwise, <c>false</c>.</value>
		public bool _limitSet {
			get;
			protected set;
		}

        /// <summary>
        /// The _next spin delay
        /// </summary>
        [SerializeField]
        protected float _nextSpinDelay = 1f;
        /// <summary>
        /// The _triggered gamble next spin delay
        /// </summary>
        [SerializeField]
        protected float _triggeredGambleNextSpinDelay = 4f;

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        protected virtual void Awake()
		{
			_limitSet = false;

			if(instance != null && instance != this)
			{
				Destroy(gameObject);
			}
			else
			{
				instance = this;
			}
		}

		/// <summary>
		/// Raises the start event.
		/// </summary>
		protected virtual void Start () 
		{
			// Twice the smallest payout at the minimum bet, rounded up to a multiple of 10, and to
			// a multiple of 100 once above 90. Example: bet 2, smallest pay 12 gives 48, then 50;
			// bet 1, pay 60 gives 120, then 200. An empty or null paytable gives 0.
			_minimumWinLimit = IG_BetManager.MinimumBet * GetSmallestWin() * 2;
			
			// RoundToInt may round down (halves go to even, so 4.5 becomes 4), so the check below
			// adds one step; the result is never below the computed value.
			int roundValue = Mathf.RoundToInt(_minimumWinLimit / 10f) * 10;
			
			if(roundValue < _minimumWinLimit)
			{
				roundValue += 10;
			}
			
			_minimumWinLimit = roundValue;
			
			if(_minimumWinLimit > 90)
			{
				roundValue = Mathf.RoundToInt(_minimumWinLimit / 100f) * 100;
				
				if(roundValue < _minimumWinLimit)
				{
					roundValue += 100;
				}
				
				_minimumWinLimit = roundValue;
			}
			
			// ChooseSpinCount shows the count label, but AutospinCountDisplay(0) at the end hides
			// it again, so startup leaves it hidden while the manager still holds the count.
			ClosePanel(true);
			SetMaxWinText(_maxWin);	
			ChooseSpinCount(_spinCount);
			ResetLimits();

			// Removing before adding keeps at most one subscription for this instance.
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_BetManager.BetUpdated += HandleBetUpdated;
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
			IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
			// Only the button group is told here; _spinCount keeps DEFAULT_AUTOSPIN_COUNT.
			countSelectionButtonGroup.ButtonGroupHandler (_defaultSelectedButtonID);
			AutospinCountDisplay (0);

            // The inspector delays are copied into the static manager once; later inspector edits
            // are not pushed.
            IG_AutospinManager._nextSpinDelay = _nextSpinDelay;
            IG_AutospinManager._triggeredGambleNextSpinDelay = _triggeredGambleNextSpinDelay;

        }

		/// <summary>
		/// Selects the default spin button.
		/// </summary>
		public static void SelectDefaultButton()
		{
			// Requires Awake to have set instance; otherwise this throws NullReferenceException.
			instance.countSelectionButtonGroup.ButtonGroupHandler (instance._defaultSelectedButtonID);
			instance._spinCount = DEFAULT_AUTOSPIN_COUNT;
			instance.AutospinCountDisplay (instance._spinCount);
		}

		/// <summary>
		/// Handles the current state has changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		protected virtual void HandleCurrentStateHasChanged (object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			PanelOpenButtonStates ();
		}

		/// <summary>
		/// Gets the lowest paying combination.
		/// </summary>
		/// <returns>The smallest win.</returns>
		protected virtual int GetSmallestWin()
		{
			// Zero doubles as "nothing found yet", and is also the result for a null or empty
			// paytable.
			int smallestPay = 0;
			Dictionary<IG_PaylineEntry,int> paytableLines = IG_Paytable.GetPaylines();
			
			if(paytableLines != null)
			{
				foreach(IG_PaylineEntry payline in paytableLines.Keys)
				{
					if(smallestPay == 0)
					{
						smallestPay = paytableLines[payline];
					}
					else
					{
						if(paytableLines[payline] < smallestPay)
						{
							smallestPay = paytableLines[payline];
						}
					}
				}
			}
			
			return smallestPay;
		}

		/// <summary>
		/// Handles the bet updated.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		protected virtual void HandleBetUpdated (object sender, IG_Event_BetUpdatedEventArgs e)
		{
			// _cachedBetValue is refreshed by every SetLossText call, so limits clear only when
			// the total bet really changed since the loss text was last set.
			if(_cachedBetValue != e.totalBetInt)
			{
				ResetLimits();
			}
			
			if(IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
			{
				_lossUp.Highlight(true);
				_lossDown.Highlight(true);
			}
			
			PanelOpenButtonStates();
		}
		
		/// <summary>
		/// Raises the press autospin button event (UI element).
		/// </summary>
		public virtual void StartAutoSpin()
		{
			if(_limitSet)
			{
				// Credit must be strictly above the minimum bet; equal credit is refused.
				if(IG_CreditManager.Credit > IG_BetManager.MinimumBet)
				{
					IG_AutospinManager.StartAutospin(_lossLimit, _winLimit);
					ClosePanel(false);
				}
				else
				{
					IG_MessageBoxManager.NewMessageBox("NoAuto", "Credit too low to use Auto Spin feature");
				}
			}
			else
			{
				IG_MessageBoxManager.NewPresetMessageBox("AutoSpinLimitNotSet");
			}
		}
		
		/// <summary>
		/// Opens the panel (UI element).
		/// </summary>
		public virtual void OpenPanel()
		{
			// A loss limit above the current credit can no longer apply, so it is cleared before
			// the panel shows.
			if(IG_CreditManager.Credit < _lossLimit)
			{
				ResetLimits();
			}
			
			_autoPlayPanel.SetActive(true);
			PanelOpenComplete();
		}
		
		/// <summary>
		/// Checks that the limits are okay and that the buttons are in the correct states.
		/// </summary>
		public virtual void PanelOpenComplete()
		{
			ChooseSpinCount(_spinCount);
			
			// The loss limit must leave room for one total bet plus one up step. Example: credit
			// 1000, bet 50, limit 600 (step 100) gives 850, so it is kept.
			if(_lossLimit > (IG_CreditManager.Credit - IG_BetManager.TotalBet - LimitUpAmount(true)))
			{
				ResetLimits();
			}
			
			if(!_limitSet)
			{
				_lossUp.Highlight(true);
				_lossDown.Highlight(true);
			}
			
			PanelOpenButtonStates();
		}
		
		protected virtual void PanelOpenButtonStates()
		{
			// This only disables buttons; they are re-enabled by ResetLimits and the limit change
			// methods.
			if(_lossLimit >= IG_CreditManager.Credit - IG_BetManager.TotalBet - LimitUpAmount(true) && _limitSet)
			{
				_lossUp.ButtonActive(false);
			}
			
			if(_lossLimit <= IG_BetManager.MinimumBet && _limitSet)
			{
				_lossDown.ButtonActive(false);
			}
			
			if(_winLimit > _maximumWinLimit)
			{
				_winUp.ButtonActive(false);
			}
			
			if(_winLimit <= _minimumWinLimit)
			{
				_winDown.ButtonActive(false);
			}
			
			foreach(IGB_AutospinSelectButton button in _selectionButtons)
			{
				if(button._selected)
				{
					button.SpriteChangeHighlight();
				}
			}
		}
		
		/// <summary>
		/// Closes the panel (UI element)
		/// </summary>
		public virtual void ClosePanel(bool hideCount)
		{
			_autoPlayPanel.SetActive(false);

			if(hideCount)
			{
				// Goes through the singleton; with one panel this is the same object.
				instance.AutospinCountDisplay(0);
			}
		}
		
		/// <summary>
		/// Sets the text of the losse text (UI element).
		/// </summary>
		/// <param name="lossLimit">Loss limit.</param>
		/// <param name="reset">If set to <c>true</c> reset.</param>
		protected virtual void SetLossText(int lossLimit, bool reset)
		{
			// Caches the total bet so HandleBetUpdated can tell whether the bet changed.
			_cachedBetValue = IG_BetManager.CurrentBet * IG_LineManager.GetActiveWinLines();
			if(reset)
			{
				_lossLimitValue.text = "NOT SET";
			}
			else
			{
				_lossLimitValue.text = IG_CreditManager.FormatCurrency(lossLimit, false);
			}
		}
		
		/// <summary>
		/// Sets the text of the maximum win (UI element).
		/// </summary>
		/// <param name="maxWin">Max win.</param>
		protected virtual void SetMaxWinText(int maxWin)
		{
			if(maxWin > _maximumWinLimit)
			{
				if(_winUnlimitedLabel != null)
				{
					_winUnlimitedLabel.gameObject.SetActive(true);
					_maxWinValue.gameObject.SetActive(false);
				}
				else
				{
					_maxWinValue.text = "UNLIMITED";
				}
			}
			else
			{
				if(_winUnlimitedLabel != null)
				{
					_winUnlimitedLabel.gameObject.SetActive(false);
					_maxWinValue.gameObject.SetActive(true);
				}
				
				if(maxWin <= _minimumWinLimit)
				{
					_maxWinValue.text = "ANY WIN";
				}
				else
				{
					_maxWinValue.text = IG_CreditManager.FormatCurrency(maxWin, false);
				}
			}
		}
		
		/// <summary>
		/// Displays the autospin count, hiding it when the count is zero or less (UI element).
		/// </summary>
		/// <param name="count">Count.</param>
		public virtual void AutospinCountDisplay (int count)
		{
			string autospinCount = "x" + count.ToString();
			_autospinCountText.text = autospinCount;
			// The text is updated even when zero or negative, but the label is shown only for a
			// positive count.
			_autospinCountText.gameObject.SetActive (count > 0);
		}
		
		/// <summary>
		/// Resets the limits.
		/// </summary>
		public virtual void ResetLimits()
		{
			// _lossLimit keeps its old value, but with _limitSet false ChangeLossLimit restarts
			// from the minimum bet and StartAutoSpin refuses to run.
			SetLossText(0, true);
			_limitSet = false;
			_lossUp.ButtonActive(true);
			_lossDown.ButtonActive(true);
		}
		
		/// <summary>
		/// Changes the loss limit.
		/// </summary>
		/// <param name="up">If set to <c>true</c> up.</param>
		public virtual void ChangeLossLimit(bool up)
		{
			if(_limitSet)
			{
				// Steps up only while below credit minus one total bet minus the step, and
				// disables the up button once it reaches that bound.
				if(up && _lossLimit < (IG_CreditManager.Credit - IG_BetManager.TotalBet - LimitUpAmount(true)))
				{
					_lossLimit += LimitUpAmount(true);
					
					if(_lossLimit >= (IG_CreditManager.Credit - IG_BetManager.TotalBet - LimitUpAmount(true)))
					{
						_lossUp.ButtonActive(false);
					}
					
					_lossDown.ButtonActive(true);
				}
				else if(!up)
				{
					// LimitDownAmount never passes the minimum bet: within 10 above it the step
					// lands exactly on it, and at it the step is 0.
					_lossLimit -= LimitDownAmount(true);
					
					if(_lossLimit <= IG_BetManager.MinimumBet)
					{
						_lossDown.ButtonActive(false);
					}
					
					_lossUp.ButtonActive(true);
				}
			}
			else
			{
				// The first press in either direction sets the limit to the minimum bet.
				_lossLimit = IG_BetManager.MinimumBet;
				_limitSet = true;
				_lossUp.Highlight(false);
				_lossDown.Highlight(false);
				_lossDown.ButtonActive(false);
				
				if((IG_CreditManager.Credit - IG_BetManager.TotalBet - LimitUpAmount(true)) <= IG_BetManager.MinimumBet)
				{
					_lossUp.ButtonActive(false);
				}
			}

			IG_AutospinManager._lossLimit = _lossLimit;
			SetLossText(_lossLimit, false);
		}
		
		/// <summary>
		/// Changes the maximum win limit.
		/// </summary>
		/// <param name="up">If set to <c>true</c> up.</param>
		public virtual void ChangeWinLimit(bool up)
		{
			if(up)
			{
				_maxWin += LimitUpAmount(false);				
				_winDown.ButtonActive(true);
			}
			else
			{
				_maxWin -= LimitDownAmount(false);
				_winUp.ButtonActive(true);
			}
			
			// _winLimit is the value handed to StartAutospin; _maxWin drives the display and step
			// size.
			_winLimit = _maxWin;
			
			// Above the cap, _maxWin sits one step over it (100000 + 20000 = 120000, the initial
			// value) so it shows UNLIMITED, and _winLimit becomes Int32.MaxValue. One down press
			// returns to 100000.
			if(_maxWin > _maximumWinLimit)
			{
				_maxWin = _maximumWinLimit;
				_maxWin += LimitUpAmount(false);
				SetMaxWinText(_maxWin);
				_winLimit = Int32.MaxValue;
				_winUp.ButtonActive(false);
			}
			else if(_maxWin <= _minimumWinLimit && !up)
			{
				_maxWin = _minimumWinLimit;
				_maxWin -= LimitDownAmount(false);
				SetMaxWinText(_maxWin);
				_winLimit = 1;
				_winDown.ButtonActive(false);
			}
			else
			{
				SetMaxWinText(_maxWin);
			}
			
			if(_winLimit > _maximumWinLimit)
			{
				_winUp.ButtonActive(false);
			}
			
			if(_winLimit <= _minimumWinLimit)
			{
				_winDown.ButtonActive(false);
			}
		}
		
		/// <summary>
		/// Determines how much to increment or decrement the win or loss limits by.
		/// </summary>
		/// <returns>The up amount.</returns>
		/// <param name="loss">If set to <c>true</c> loss.</param>
		protected virtual int LimitUpAmount(bool loss)
		{
			// Step size depends on the band of the current value; below 10 it jumps exactly to 10
			// (7 gives +3). Bands use < here and <= in LimitDownAmount, so a down step retraces
			// the last up step: 500 goes up by 500 to 1000, and 1000 comes down by 500.
			int limit = loss ? _lossLimit : _maxWin;
			int amount = 0;
			
			if(limit < 10)
			{
				amount = 10 - limit;
			}
			else if(limit < 100)
			{
				amount = 10;
			}
			else if(limit < 500)
			{
				amount = 100;
			}
			else if(limit < 2000)
			{
				amount = 500;
			}
			else if(limit < 10000)
			{
				amount = 1000;
			}
			else if(limit < 20000)
			{
				amount = 2000;
			}
			else if(limit < 50000)
			{
				amount = 5000;
			}
			else if(limit < 100000)
			{
				amount = 10000;
			}
			else if(limit < 200000)
			{
				amount = 20000;
			}
			else if(limit < 500000)
			{
				amount = 50000;
			}
			else
			{
				amount = 100000;
			}
			
			return amount;
		}
		
		/// <summary>
		/// Determines how much to increment or decrement the win or loss limits by.
		/// </summary>
		/// <returns>The down amount.</returns>
		/// <param name="loss">If set to <c>true</c> loss.</param>
		protected virtual int LimitDownAmount(bool loss)
		{
			int limit = loss ? _lossLimit : _maxWin;
			int amount = 0;
			// The floor is the minimum bet for losses and _minimumWinLimit for wins.
			int minimum = loss ? IG_BetManager.MinimumBet : _minimumWinLimit;
			
			if(limit <= minimum)
			{
				amount = 0;
			}
			else if(limit <= (minimum + 10))
			{
				amount = limit - minimum;
			}
			else if(limit <= 100)
			{
				amount = 10;
			}
			else if(limit <= 500)
			{
				amount = 100;
			}
			else if(limit <= 2000)
			{
				amount = 500;
			}
			else if(limit <= 10000)
			{
				amount = 1000;
			}
			else if(limit <= 20000)
			{
				amount = 2000;
			}
			else if(limit <= 50000)
			{
				amount = 5000;
			}
			else if(limit <= 100000)
			{
				amount = 10000;
			}
			else if(limit <= 200000)
			{
				amount = 20000;
			}
			else if(limit <= 500000)
			{
				amount = 50000;
			}
			else
			{
				amount = 100000;
			}
			
			return amount;
		}

		/// <summary>
		/// Chooses the spin count.
		/// </summary>
		/// <param name="spins">Spins.</param>
		public virtual void ChooseSpinCount(int spins)
		{
			_spinCount = spins;
			IG_AutospinManager.SetSpinCount(spins);
			AutospinCountDisplay (spins);
		}
		
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected virtual void OnDestroy()
		{
			// The events are static, so without this they would keep calling a destroyed panel.
			IG_BetManager.BetUpdated -= HandleBetUpdated;
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
		}
	} //class IGB_AutospinPanel
} //namespace LordeLix.IGCommon_2_48
