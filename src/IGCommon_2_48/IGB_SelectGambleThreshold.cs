/*
 * Group button that sets the win threshold above which gamble is offered. An outside caller passes
 * a threshold in UpdateThreshold, which stores it and writes it to the labels as a currency amount
 * scaled by the current bet. The GambleAll and GambleNone flags override that threshold with 0 and
 * int.MaxValue. On release the button hands the value to IGB_Gamble and closes the gamble menu.
 * From the second release on, it also announces the choice in a scrolling alpha message.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_selectGambleThreshold.cs
	/// Button that sets the valid GambleThreshold for taking the gamble.
	///  It also sets the GambleAmount display on the button.
	/// </summary>
	public class IGB_SelectGambleThreshold : IGB_GroupButtonChild
	{
		#region Members

		/// <summary>
		/// Multiplier of the current bet, not a currency amount: threshold 5 with bet 20 is shown
		/// as "Above" 100.
		/// </summary>
		protected int _gambleThreshold;
		public int _gambleThresholdIndex;

		[SerializeField] protected TextMesh _activeText;
		[SerializeField] protected TextMesh _pressedText;
		[SerializeField] protected TextMesh _highlightText;

		public bool GambleAllButton;
		public bool GambleNoneButton;
		/// <summary>
		/// Stays false until the first release, so the first release sets the value without showing
		/// an announcement.
		/// </summary>
		protected bool _resumed;

		[SerializeField] protected IGB_OpenCloseGambleMenu OpenCloseGambleMenuButton;
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake();

			// If both flags are ticked, GambleNone wins because it is checked last. A later
			// UpdateThreshold call can still overwrite this index.
			if (GambleAllButton)
			{
				_gambleThresholdIndex = 0;
			}
			if (GambleNoneButton)
			{
				_gambleThresholdIndex = int.MaxValue;
			}

			_validStates = new List<GameState>{GameState.MAIN_GAME, GameState.AUTOPLAY_PANEL};
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Updates the threshold of the button.
		/// </summary>
		/// <param name="Threshold">Threshold.</param>
		public virtual void UpdateThreshold(int Threshold, int ThreshholdIndex)
		{
			if (_activeText != null)
			{
				_activeText.text = "Above\n" + IG_CreditManager.FormatCurrency(Threshold*IG_BetManager.CurrentBet, false);
			}
			if (_pressedText != null)
			{
				_pressedText.text = "Above\n" + IG_CreditManager.FormatCurrency(Threshold*IG_BetManager.CurrentBet, false);
			}
			if (_highlightText != null)
			{
				_highlightText.text = "Above\n" + IG_CreditManager.FormatCurrency(Threshold*IG_BetManager.CurrentBet, false);
			}

			_gambleThreshold = Threshold;
			_gambleThresholdIndex = ThreshholdIndex;

			// With a positive limit of 100 and bet 20, threshold 5 gives 100, so the label shows
			// just the limit without "Above". Threshold 10 gives 200 and the label reads "None".
			// With no positive limit, the "Above" labels set earlier stay.
			if (IG_GambleManager.GambleLimit > 0 && Threshold*IG_BetManager.CurrentBet == IG_GambleManager.GambleLimit)
			{
				if (_activeText != null)
				{
					_activeText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, false);
				}
				if (_pressedText != null)
				{
					_pressedText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, false);
				}
				if (_highlightText != null)
				{
					_highlightText.text = IG_CreditManager.FormatCurrency(IG_GambleManager.GambleLimit, false);
				}
			}
			else if (IG_GambleManager.GambleLimit > 0 && Threshold*IG_BetManager.CurrentBet > IG_GambleManager.GambleLimit)
			{
				if (_activeText != null)
				{
					_activeText.text = "None";
				}
				if (_pressedText != null)
				{
					_pressedText.text = "None";
				}
				if (_highlightText != null)
				{
					_highlightText.text = "None";
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased()
		{
			base.MouseReleased ();
			SetGambleValue();
			OpenCloseGambleMenuButton.CloseGamble();
			if (_resumed)
			{
				// Clears the current message first so the new announcement replaces it rather than
				// queueing behind it.
				IG_AlphaManager.ClearCurrentAlphaMessage(true);
				if (GambleAllButton)
				{
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {"Gamble all"});
				}
				else if (GambleNoneButton || (IG_GambleManager.GambleLimit > 0 && _gambleThreshold*IG_BetManager.CurrentBet > IG_GambleManager.GambleLimit))
				{
					// Thresholds whose amount exceeds the limit are announced as "Gamble none",
					// matching the "None" label set in UpdateThreshold.
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {"Gamble none"});
				}
				else if (IG_GambleManager.GambleLimit > 0 && _gambleThreshold*IG_BetManager.CurrentBet == IG_GambleManager.GambleLimit)
				{
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {IG_CreditManager.FormatCurrency(_gambleThreshold*IG_BetManager.CurrentBet, false)});
				}
				else
				{
					IG_AlphaManager.SetNewAlphaMessage(AlphaMessageID.GAMBLE_AMOUNT_SET, "Your set Gamble amount is {0}.", AlphaAnimationType.ALPHA_SCROLL, AlphaPriority.PRIORITY_MEDIUM, 2, new [] {"above " + IG_CreditManager.FormatCurrency(_gambleThreshold*IG_BetManager.CurrentBet, false)});
				}
			}
			else
			{
				_resumed = true;
			}
		}

		/// <summary>
		/// Sets the gamble value to specified threshold.
		/// </summary>
		protected virtual void SetGambleValue()
		{
			// The All and None buttons ignore _gambleThreshold. Other buttons pass the bet
			// multiplier, not the scaled currency amount.
			if (GambleAllButton)
			{
				IGB_Gamble.UpdateGambleValue(0);
			}
			else if (GambleNoneButton)
			{
				IGB_Gamble.UpdateGambleValue(int.MaxValue);
			}
			else
			{
				IGB_Gamble.UpdateGambleValue(_gambleThreshold);
			}
		}
		#endregion
	}
}
