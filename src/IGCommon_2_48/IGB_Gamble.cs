/*
 * Drives the gamble screen through one static instance: the public static methods forward to
 * whichever IGB_Gamble last ran Awake, so one must have woken first. Subscriptions to collect,
 * gamble-response and bet-change events are made only after initialization finishes, and only if
 * the game has gamble. Threshold buttons are filled from IG_GambleManager.GambleThresholds.
 * Selecting a threshold stores its index and raises GambleThresholdSelected. Texts are filled on
 * enable and after each response or collect, and reset on disable. The collect flow swaps between
 * the gamble and confirmation screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
    public class IGB_Gamble : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. With several instances, the last one to wake is the one that all static
        /// calls reach.
        /// </summary>
        protected static IGB_Gamble _instance = null;

        /// <summary>
        /// Raised with a null sender by UpdateGambleValue; IGB_SelectedGambleThresholdDisplay
        /// listens to it to show the choice.
        /// </summary>
        public static event EventHandler<IG_Event_GambleThresholdSelectedEventArgs> GambleThresholdSelected = default;

        [SerializeField]
        protected IGB_SelectGambleThreshold[] _gambleThresholdButtons = default;

        [SerializeField]
        protected TextMesh _amountWonText = default;

        [SerializeField]
        protected TextMesh _stakeText = default;

        [SerializeField]
        protected TextMesh _selectedMultiplierText = default;

        [SerializeField]
        protected TextMesh _projectedWinText = default;

        [SerializeField, Header("These gameobjects are for the collect confirmation screen.")]
        protected GameObject _confirmationScreen = default;

        [SerializeField]
        protected GameObject _gambleScreen = default;

        protected virtual void Awake()
        {
            _instance = this;
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;

            // Starts hidden. Each later activation triggers OnEnable, which refreshes the texts,
            // and each deactivation restores the placeholders through OnDisable.
            gameObject.SetActive(false);
        }

        protected virtual void OnEnable()
        {
            UpdateGambleScreenValues();
            
        }

        protected virtual void OnDisable()
        {
            ResetGambleScreenValues();
        }

        /// <summary>
        /// Keeps only buttons that are neither gamble-all nor gamble-none, in array order, and
        /// replaces the instance's list with them. It then redistributes the thresholds, so
        /// _instance must already be set.
        /// </summary>
        public static void AutoConfigureButtons(IGB_SelectGambleThreshold[] buttonGroup)
        {
            List<IGB_SelectGambleThreshold> buttonList = new List<IGB_SelectGambleThreshold>();
            for (int i = 0; i < buttonGroup.Length; i++)
            {
                if (buttonGroup[i].GambleAllButton == false && buttonGroup[i].GambleNoneButton == false)
                {
                    buttonList.Add(buttonGroup[i]);
                }
            }
            _instance._gambleThresholdButtons = buttonList.ToArray();
            UpdateGambleThresholds();
        }

        protected virtual void HandleInitializationHasFinished(object sender, EventArgs e)
        {
            // Unsubscribes first so initialization is handled once per instance.
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;

            // Without gamble no handlers are attached, so bet changes and gamble responses leave
            // this screen untouched.
            if (IG_GambleManager.HasGamble)
            {
                //Remove before adding so no duplicates.
                IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
                IG_SlotNetworker.GambleCollected += HandleGambleCollected;

                //Remove before adding so no duplicates.
                IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
                IG_SlotNetworker.GambleResponded += HandleGambleResponded;

                //Remove before adding so no duplicates.
                IG_BetManager.BetUpdated -= HandleBetUpdated;
                IG_BetManager.BetUpdated += HandleBetUpdated;

                UpdateGambleThresholds();
            }
        }

        protected virtual void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs e)
        {
            UpdateGambleThresholds();
        }

        protected virtual void HandleGambleResponded(object sender, IG_Event_GambleResponded e)
        {
            IGB_GameStageHandler.UpdateAmountWonOnFeature(e.amount, IGB_GameStageHandler.FeatureType.GAMBLE);

            UpdateGambleScreenValues(e.amount);
        }

        protected virtual void HandleGambleCollected(object sender, IG_Event_GambleCollected e)
        {
            IGB_GameStageHandler.UpdateAmountWonOnFeature(e.amount, IGB_GameStageHandler.FeatureType.GAMBLE);
            
            UpdateGambleScreenValues(e.amount);

            CloseCollectConfirmation();
        }

        public static void UpdateGambleThresholds()
        {
            if(IG_GambleManager.HasGamble)
            {
                if(_instance != null)
                {
                    _instance.InstanceUpdateGambleThresholds();
                }
                else
                {
                    Debug.LogError("IGB_Gamble is not in your game scene, yet your game yaml says you have gamble, please set up IGB_Gamble");
                }
            }
        }

        protected virtual void InstanceUpdateGambleThresholds()
        {
            if (_instance._gambleThresholdButtons.Length > 0)
            {
                // buttonCount counts only usable thresholds, skipping 0 and int.MaxValue, which
                // the threshold display shows as All and None. Example: thresholds {0, 5, 10,
                // int.MaxValue} give button 0 the value 5 with index 1, and button 1 the value 10
                // with index 2. Thresholds beyond the number of buttons are still counted but
                // assigned to no button.
                int buttonCount = 0;
                //if value is not 0 or MaxValue, update threshold button
                for (int i = 0; i < IG_GambleManager.GambleThresholds.Length; i++)
                {
                    if (IG_GambleManager.GambleThresholds[i] != 0 && IG_GambleManager.GambleThresholds[i] != int.MaxValue)
                    {
                        if (buttonCount < _gambleThresholdButtons.Length)
                        {
                            _instance._gambleThresholdButtons[buttonCount].UpdateThreshold(IG_GambleManager.GambleThresholds[i], i);
                        }
                        buttonCount++;
                    }
                }

                // Re-applies the stored selection so GambleThresholdSelected fires with the
                // current threshold. An index past the end of the array changes nothing and fires
                // nothing.
                if (IG_GambleManager.ThresholdIndex < IG_GambleManager.GambleThresholds.Length)
                {
                    UpdateGambleValue(IG_GambleManager.GambleThresholds[IG_GambleManager.ThresholdIndex]);
                }
            }
            else
            {
                Debug.LogError("IGB_Gamble: You need to add gamble threshold buttons to your game and assign them in IGB_Gamble.");
            }

        }

        public static void UpdateGambleValue(int PressedThreshold)
        {
            // Scans every threshold and keeps the last matching index; with no match the index
            // stays 0. Example: pressing 10 with thresholds {0, 5, 10} stores index 2. The byte
            // cast means indexes only fit up to 255.
            byte index = 0;
            for(int i = 0; i < IG_GambleManager.GambleThresholds.Length; i++)
            {
                if(PressedThreshold == IG_GambleManager.GambleThresholds[i])
                {
                    index = (byte)i;
                }
            }
            IG_GambleManager.ThresholdIndex = index;

			// Skipped when no listener is subscribed.
			if (GambleThresholdSelected != null)
			{
				GambleThresholdSelected(null, new IG_Event_GambleThresholdSelectedEventArgs(index, PressedThreshold));
			}
		}

        /// <summary>
        /// Passes no amount, so the amount-won text shows 0.
        /// </summary>
        public static void GambleSettingChanged()
        {
            _instance.UpdateGambleScreenValues();
        }

        protected virtual void ResetGambleScreenValues()
		{
			if (_amountWonText != null)
			{
                _amountWonText.text = "Amount Won/Collected: ?";
            }
            if(_stakeText != null)
            {
                _stakeText.text = "Stake: ?";
            }
            if(_selectedMultiplierText != null)
            {
                _selectedMultiplierText.text = "Selected Multiplier: ?";
            }
            if(_projectedWinText != null)
            {
                _projectedWinText.text = "Projected Win: ?";
            }
        }

        /// <summary>
        /// AmountWon defaults to 0, so the refreshes from OnEnable and GambleSettingChanged show
        /// zero won; only the response and collect handlers pass a real amount. The multiplier and
        /// projected-win texts are written only while a multiplier is selected; otherwise they keep
        /// their previous text, such as the reset placeholder.
        /// </summary>
        protected virtual void UpdateGambleScreenValues(int AmountWon = 0)
		{
            if (_amountWonText != null)
            {
                _amountWonText.text = "Amount Won/Collected: " + IG_CreditManager.FormatCurrency(AmountWon);
			}
			if (_stakeText != null)
			{
				_stakeText.text = "Stake: " + IG_CreditManager.FormatCurrency(IG_GambleManager.Stake);
			}

			if (IG_GambleManager.IsGambleMultiplierSelected)
			{
				if (_selectedMultiplierText != null)
				{
					_selectedMultiplierText.text = "Selected Multiplier: " + IG_GambleManager.GambleSettings[IG_GambleManager.CurrentGambleMultiplierPosition];
				}
				if (_projectedWinText != null)
				{
					// Rounded up to a whole unit. Example: a stake of 150 at 1.5 gives 225, and a
					// stake of 101 at 1.5 gives 151.5, which becomes 152.
					_projectedWinText.text = "Projected Win: " + IG_CreditManager.FormatCurrency((int)Math.Ceiling(IG_GambleManager.Stake * IG_GambleManager.GambleSettings[IG_GambleManager.CurrentGambleMultiplierPosition]));
				}
			}
		}

        public static void RequestGambleSpin()
        {
           _instance.GambleManagerRequestSpin();
        }

        protected virtual void GambleManagerRequestSpin()
        {
            IG_GambleManager.RequestGambleSpin();
        }

        public static void OpenCollectConfirmation()
        {
            _instance.ActivateCollectConfirmationScreen();
        }

        /// <summary>
        /// Shows the confirmation and hides the gamble screen; DeactivateCollectConfirmationScreen
        /// does the reverse.
        /// </summary>
        protected virtual void ActivateCollectConfirmationScreen()
        {
            if (_confirmationScreen != null)
            {
                _confirmationScreen.SetActive(true);
            }
            else
            {
                Debug.LogError("Gamble collect screen has no confirmation screen assigned.");
            }
            if(_gambleScreen != null)
            {
                _gambleScreen.SetActive(false);
            }
        }

        /// <summary>
        /// Only sends the request. The confirmation screen closes in HandleGambleCollected when the
        /// GambleCollected event arrives.
        /// </summary>
        public static void ConfirmCollectRequest()
        {
            //Request Collect
            IG_GambleManager.RequestGambleCollect();
        }

        public static void CloseCollectConfirmation()
        {
            _instance.DeactivateCollectConfirmationScreen();
        }

        protected virtual void DeactivateCollectConfirmationScreen()
        {
            if (_confirmationScreen != null)
            {
                _confirmationScreen.SetActive(false);
            }
            else
            {
                Debug.LogError("Gamble collect screen has no confirmation screen assigned.");
            }

            if(_gambleScreen != null)
			{
                _gambleScreen.SetActive(true);
            }
        }

        /// <summary>
        /// Removes every subscription, including those never added when the game has no gamble;
        /// removing a handler that is not attached has no effect.
        /// </summary>
        protected virtual void OnDestroy()
        {
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_SlotNetworker.GambleResponded -= HandleGambleResponded;
            IG_SlotNetworker.GambleCollected -= HandleGambleCollected;
            IG_BetManager.BetUpdated -= HandleBetUpdated;
        }

    }
}
