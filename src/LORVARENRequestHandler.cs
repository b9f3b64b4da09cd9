/*
 * Base class for server request handlers. It checks whether the networker is free, whether a
 * response arrived, and whether its server code counts as success. It also reads the status
 * message text from the response. Subclasses call RequestPossible before sending, then
 * ResponseReceived followed by ServerResponseOK in their callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class LORVARENRequestHandler {
	
	// ******** PUBLIC ********
	public LORVARENRequestHandler()
	{
        // The table is rebuilt for each handler instance and is used only to log a readable name
        // for the server code.
        responseCodeDefs = new Dictionary<int, string>() {
        { 1 ,   "RESPONSE_OK" }  ,
        { 2 ,   "RESPONSE_REDIRECT" }  ,
        { 3 ,   "RESPONSE_DUPLICATE" }  ,
        { 10,   "RESPONSE_NOT_AUTHENTICATED" }  ,
        { 11,   "RESPONSE_MALFORMED_REQUEST" }  ,
        { 12,   "RESPONSE_NOT_IMPLEMENTED" }  ,
        { 13,   "RESPONSE_AUTH_FAILED" }  ,
        { 14,   "RESPONSE_INVALID_CLIENT" }  ,
        { 15,   "RESPONSE_DATABASE_ERROR" }  ,
        { 16,   "RESPONSE_REGISTRATION_FAILED" }  ,
        { 17,   "RESPONSE_ALREADY_REGISTERED" }  ,
        { 18,   "RESPONSE_INSUFFICIENT_CREDIT" }  ,
        { 19,   "RESPONSE_SYNCHRONIZATION_ERROR" }  ,
        { 20,   "RESPONSE_NOT_REGISTERED" }  ,
        { 21,   "RESPONSE_ACCOUNT_DISABLED" }  ,
        { 22,   "RESPONSE_ACCOUNT_BANNED" }  ,
        { 23,   "RESPONSE_REGISTRATION_BONUS_FAILED" }  ,
        { 24,   "RESPONSE_PHONE_NOT_SUPPORTED" }  ,
        { 25,   "RESPONSE_ACCOUNT_NOT_ACTIVATED" }  ,
        { 26,   "RESPONSE_ACCOUNT_NOT_VERIFIED" }  ,
        { 50,   "RESPONSE_ROULETTE_INVALID_BETS" }  ,
        { 60,   "RESPONSE_FRUITMACHINE_INVALID_BETS" }  ,
        { 98,   "RESPONSE_INTERNAL_ERROR" }  ,
        { 99,   "RESPONSE_UNKNOWN_ERROR" }  ,
        { 100,  "RESPONSE_MAINTENANCE_MODE" }  
		};
	}
	
	// ******** PRIVATE ********
	protected static string ELVALIA_FIELD_BOOKKEEPING 				= "BookKeeping";

    /// <summary>
    /// Only used for log output; a code that is not in the table is still handled by
    /// ServerResponseOK.
    /// </summary>
    Dictionary<int, string> responseCodeDefs;
	
	// ******** PROTECTED METHODS ********
	protected bool RequestPossible()
	{
		// LORVARENNetworker.busy is a single static flag, so only one request from any handler can
		// be in progress at a time.
		if (LORVARENNetworker.busy)
		{
			Debug.Log("Server request: networker busy");
			return false;
		}
		return true;
	}
	protected bool ServerResponseOK(int[] exceptionSuccessCodes = null )
	{
		int serverCode = LORVARENNetworker.ServerResponseCode();
		Debug.Log("Server response code:" + serverCode);

        if( responseCodeDefs.ContainsKey(serverCode) )
        {
            Debug.Log("Server response recognised as: " + responseCodeDefs[serverCode]);
        }

        // Anything other than success returns false, whether the server is in maintenance, reports
        // code 10, or reports any other code.
        if (!ServerResponseCodeOK(serverCode, exceptionSuccessCodes))
		{
			if (LORVARENNetworker.ServerInMaintenance())
			{
				return false;
			}

			if (serverCode == 10)
			{
				return false;
			}
			string MESSAGE = ServerStatusMessage();
			return false;
		}
        return true;
	}
    private bool ServerResponseCodeOK(int code, int[] exceptionSuccessCodes)
    {
        // Code 1 always succeeds. Other codes succeed only if listed, so ServerResponseOK(new[] {
        // 3 }) accepts 3 as well as 1.
        if (code == 1)
        {
            return true;
        }

        if( exceptionSuccessCodes!=null )
		{
			for (int i = 0; i < exceptionSuccessCodes.Length; i++)
			{
				if (code == exceptionSuccessCodes[i])
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses "x-elvalia-status-message" and falls back to "ResponseMessage" when the first is null
	/// or empty.
	/// </summary>
	protected string ServerStatusMessage()
	{
		string str = LORVARENNetworker.GetFieldString("x-elvalia-status-message");
		if (string.IsNullOrEmpty(str))
		{
			str = LORVARENNetworker.GetFieldString("ResponseMessage");
		}

		return str;
	}
	
	
	
	protected bool ResponseReceived(LORVARENNetworker._responseCodes responseCode)
	{
		if (responseCode == LORVARENNetworker._responseCodes.RESP_NETWORK_ERROR)
		{
			return false;
		}
		
		if (responseCode == LORVARENNetworker._responseCodes.RESP_TIMEOUT)
		{
			return false;
		}
		
		// RESP_OK is the only networker code that counts as received; anything else, known or not,
		// returns false.
		if (responseCode == LORVARENNetworker._responseCodes.RESP_OK)
		{
			return true;
		}
		
		return false;
	}
}
