using UnityEngine;

/// <summary>
/// Withdraw Details
/// </summary>
public class LORVARENWithdrawals
{
	/// <summary>
	/// First name
	/// </summary>
	public string					firstName;
	/// <summary>
	/// Last name
	/// </summary>
	public string					lastName;
	/// <summary>
	/// City/Town
	/// </summary>
	public string					city;
	/// <summary>
	/// Address
	/// </summary>
	public string					address;
	/// <summary>
	/// Region
	/// </summary>
	public string					region;
	/// <summary>
	/// Post code/Zip code
	/// </summary>
	public string					postCode;
	
	/// <summary>
	/// Bank name
	/// </summary>
	public string					bankName;
	/// <summary>
	/// Bank IBAN code
	/// </summary>
	public string					iban;
	/// <summary>
	/// Bank account number
	/// </summary>
	public string					bankAccount;
	/// <summary>
	/// Bank Swift code
	/// </summary>
	public string					swiftCode;
	/// <summary>
	/// Bank sort code
	/// </summary>
	public string					sortCode;
	
	/// <summary>
	/// Available withdraw methods
	/// </summary>
	public enum _withdrawMethods   { WM_CHEQUE = 0, 
									 /// <summary>
									 /// Values are fixed explicitly, so reordering the names does
									 /// not renumber them.
									 /// </summary>
									 WM_TRANSFER = 1,
									 WM_PAYPAL = 2 };
	/// <summary>
	/// Defaults to WM_CHEQUE, the zero value, until set.
	/// </summary>
	public _withdrawMethods			withdrawMethod;
}
