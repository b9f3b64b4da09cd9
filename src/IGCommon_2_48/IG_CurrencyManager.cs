using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Contains functionality related to Currency format.
	/// </summary>
	public class IG_CurrencyManager : MonoBehaviour
	{
		/// <summary>
		/// This is a reference to a currency string from the method IG_CreditManager.GetCurrencyString and is used for display when showing credits using the credit amount and currency symbol by default
		/// </summary>
		public static string CurrencyString 
		{
			// Fetched from IG_CreditManager on every read; the setter discards any assigned value.
			get 
			{
				return IG_CreditManager.GetCurrencyString();
			}
			protected set{}
		}

		/// <summary>
		/// This function formats a numerical string with a decimal place, and returns the formatted string to the calling function.
		/// </summary>
		/// <returns>The decimal.</returns>
		/// <param name="DataToFormat">Data to format.</param>
		/// <param name="noPence">If set to <c>true</c> Pence will not be displayed</param>
		public static string FormatDecimal(int DataToFormat, bool noPence = false)
		{
			// Inverts noPence into the show-pence flag that FormatCurrency takes.
			var pence = noPence ? false : true;

			return IG_CreditManager.FormatCurrency(DataToFormat, pence);
		}
	}
}
