/*
 * Tracks the player's credit as cash plus bonus in minor units and turns amounts into display
 * strings. Initialise takes the session currency from the lobby and lets a currency symbol in the
 * stored company-details and login responses override it. It also subscribes to the three credit
 * sources, where each update replaces Credit and calls CreditUpdateCompleted. FormatCurrency
 * divides by 100 and places the symbol from GetCurrencyString before or after the number.
 * Initialise must run before formatting so the separator and any override are in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    public static class IG_CreditManager
    {
        /// <summary>
        /// The current credit.
        /// </summary>
        public static int Credit { get; private set; }
        /// <summary>
        /// The symbols to use for the currency type.
        /// </summary>
        public static string serverCurrencySymbol { get; private set; }
        /// <summary>
        /// Keeps the default "."; a server separator is written only into the NumberFormatInfo used
        /// for formatting.
        /// </summary>
        public static string numberDecimalSeparator { get; private set; }
        public static bool currencySymbolIsPostfix { get; private set; }
        const int CURRENCY_DENOMINATION = 100;
        /// <summary>
        /// Does the credit manager have an override currency, if this has been set.
        /// </summary>
        public static bool currencyOverridden { get; private set; }
        /// <summary>
        /// A public delegate field rather than an event, so assigning to it replaces every existing
        /// listener.
        /// </summary>
        public static Action<object, IG_Event_CreditUpdated> CreditUpdateCompleted;
        /// <summary>
        /// If the symbol of the currency has been sent from the server.
        /// </summary>
        const string CURRENCY_KEY = "CurrencySymbol";
        const string CURRENCY_SEPARATOR = "CurrencyDecimalSeparator";
        const string CURRENCY_POSTFIX = "CurrencyPostfix";
        /// <summary>
        /// Symbol cached by each FormatCurrency call.
        /// </summary>
        static string _currency;

        static ITGMoney._currency _sessionCurrency = ITGMoney._currency.CURR_POUND;
        public static ITGMoney._currency Currency {
            get { return _sessionCurrency; } 
            set { _sessionCurrency = value; }
        }
        /// <summary>
        /// Supplies the decimal separator that FormatCurrency uses.
        /// </summary>
        static System.Globalization.NumberFormatInfo _numberFormatInfo = new System.Globalization.NumberFormatInfo();

        /// <summary>
        /// Initialise all values from the lobby method and setup event listners.
        /// </summary>
        public static void Initialise()
        {
            // Defaults are restored on each call, so an override from an earlier Initialise is
            // lost unless a response supplies it again.
            serverCurrencySymbol = "no";
            numberDecimalSeparator = ".";
            currencySymbolIsPostfix = false;
            currencyOverridden = false;
            IG_DemoClient.currencySymbol = LobbyClient.money.currencyID;
            _sessionCurrency = LobbyClient.money.currencyID;
            _numberFormatInfo.NumberDecimalSeparator = numberDecimalSeparator;
            Dictionary<string, string> companyDetailsResponse = null;
            if (ITGDataStore.ConfigDataContains("companyDetailsResponse"))
            {
                companyDetailsResponse = ITGDataStore.GetConfigData<Dictionary<string, string>>("companyDetailsResponse");
            }
            Dictionary<string, string> loginResponse = null;
            if (ITGDataStore.ConfigDataContains("loginResponse"))
            {
                loginResponse = ITGDataStore.GetConfigData<Dictionary<string, string>>("loginResponse");
            }
            if (companyDetailsResponse != null && companyDetailsResponse.ContainsKey(CURRENCY_KEY))
            {
                SetUpCurrencyDetails(companyDetailsResponse);
            }
            // Applied after company details, so a symbol in the login response wins when both
            // carry one.
            if (loginResponse != null && loginResponse.ContainsKey(CURRENCY_KEY))
            {
                SetUpCurrencyDetails(loginResponse);
            }
            if (IG_MainGame.DebugMode && currencyOverridden)
            {
                Debug.Log("Using Overridden Symbol:" + serverCurrencySymbol);
            }
            // Each handler is removed before being added, so repeated Initialise calls subscribe
            // it only once.
            IG_SlotNetworker.CreditUpdated -= HandleCreditUpdated;
            IG_QuickDeposit.CreditUpdated -= HandleQuickDepositCreditUpdated;
            IGB_WebReverseWithdrawal.CreditUpdated -= HandleCreditUpdated;
            IG_SlotNetworker.CreditUpdated += HandleCreditUpdated;
            IG_QuickDeposit.CreditUpdated += HandleQuickDepositCreditUpdated;
            IGB_WebReverseWithdrawal.CreditUpdated += HandleCreditUpdated;
        }

        /// <summary>
        /// Expects CURRENCY_KEY to be present, which both callers check. The postfix flag is parsed
        /// as a byte, so "1" gives true and "0" false, and a non-numeric value throws.
        /// </summary>
        private static void SetUpCurrencyDetails(Dictionary<string, string> lookUpDictionary)
        {
            serverCurrencySymbol = lookUpDictionary[CURRENCY_KEY];
            if (lookUpDictionary.ContainsKey(CURRENCY_SEPARATOR))
            {
                _numberFormatInfo.NumberDecimalSeparator = lookUpDictionary[CURRENCY_SEPARATOR];
            }
            if (lookUpDictionary.ContainsKey(CURRENCY_POSTFIX))
            {
                currencySymbolIsPostfix = Convert.ToBoolean(byte.Parse(lookUpDictionary[CURRENCY_POSTFIX]));
            }
            currencyOverridden = true;
        }

        /// <summary>
        /// Both credit handlers sum cash and bonus into Credit before notifying listeners.
        /// </summary>
        private static void HandleQuickDepositCreditUpdated(object sender, IG_QD.Event_CreditUpdated evt)
        {
            Credit = evt.cashCredit + evt.bonusCredit;
            FireCreditUpdateCompleteEvent(evt.cashCredit, evt.bonusCredit);
        }

        private static void HandleCreditUpdated(object sender, IG_Event_CreditUpdated evt)
        {
            Credit = evt.cashCredit + evt.bonusCredit;
            FireCreditUpdateCompleteEvent(evt.cashCredit, evt.bonusCredit);
        }

        public static void FireCreditUpdateCompleteEvent(int cashCredit, int bonusCredit)
        {
            if (CreditUpdateCompleted != null)
            {
                CreditUpdateCompleted(null, new IG_Event_CreditUpdated(cashCredit, bonusCredit));
            }
        }

        /// <summary>
        /// Format the number passed in as currency. Using the currency symbol from the server.
        /// </summary>
        /// <param name="number">The number to format as money</param>
        /// <param name="ShowPence">If this is true, pound amounts below one pound are shown in pence.</param>
        /// <returns>
        /// Returns the number attached to the currency symbol.
        /// </returns>
        public static string FormatCurrency(int number, bool ShowPence = false)
        {
            _currency = GetCurrencyString();

            // The pence form is used only for the pound, only when asked for, and only below 100:
            // 50 gives "50p".
            if (number < CURRENCY_DENOMINATION && _sessionCurrency == ITGMoney._currency.CURR_POUND && ShowPence)
            {
                return number + "p";
            }
            else
            {
                // Amounts are minor units: 1234 becomes 12.34 with two decimals and the configured
                // separator, giving "£12.34" with a prefix symbol or "12.34£" as a postfix.
                var value = (decimal)number;
                value /= CURRENCY_DENOMINATION;
                value = Decimal.Round(value, 2);
                var formattedNumberString = value.ToString("F2", _numberFormatInfo);                
                if (currencySymbolIsPostfix)
                {
                    return formattedNumberString + _currency;
                }
                else
                {
                    return _currency + formattedNumberString;
                }
            }
        }

        /// <summary>
        /// The server symbol wins when overridden; otherwise the session currency maps to its sign,
        /// and an unlisted currency returns null, which string concatenation treats as empty.
        /// </summary>
        public static string GetCurrencyString()
        {
            if (currencyOverridden)
            {
                return serverCurrencySymbol;
            }
            else
            {
                switch (_sessionCurrency)
                {
                    case ITGMoney._currency.CURR_EURO:
                        {
                            return "€";
                        }
                    case ITGMoney._currency.CURR_POUND:
                        {
                            return "£";
                        }
                    case ITGMoney._currency.CURR_DOLLAR:
                        {
                            return "$";
                        }
                    case ITGMoney._currency.CURR_RAND:
                        {
                            return "R";
                        }
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Replacements run in order: {curr} and $ both become the current symbol before {dollar}
        /// is expanded, so a $ produced from {dollar} survives; # and &lt; become the pound and
        /// euro signs. If GetCurrencyString returns null, String.Replace removes those tokens.
        /// </summary>
        public static string TextWithReplacedTokens(string s)
        {
            if(s == null)
            {
                return null;
            }
            string newStr = s.Replace("{curr}", GetCurrencyString());
            newStr = newStr.Replace("$", GetCurrencyString());
            newStr = newStr.Replace("{pound}", string.Format("£"));
            newStr = newStr.Replace("{euro}", string.Format("€"));
            newStr = newStr.Replace("{dollar}", string.Format("$"));
            newStr = newStr.Replace("#", string.Format("£"));
            newStr = newStr.Replace("<", string.Format("€"));
            return newStr;
        }
    }
}
