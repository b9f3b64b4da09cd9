using UnityEngine;
using System.Collections.Generic;

/// <summary>  
/// URL Manager static object for storing all request URLs for LORVAREN.
/// </summary>  
public static class ITGURLManager
{
    /// <summary>
    /// Public and static, so it is shared by all callers. Writing to it directly bypasses AddURL
    /// and its logging.
    /// </summary>
    public static Dictionary<string, string> URLDictionary = new Dictionary<string, string>();
    static private bool _initialised = false;

    // Initialise the URL Dictionary with default URLs.
    // This URL manager can be expanded to include other urls, should they be required.
    static public void Initialise()
    {
        // The flag is set before the AddURL calls below. AddURL checks it, so setting it first
        // stops Initialise from running again inside itself.
        _initialised = true;

        if (LORVARENGameAttributes.isTestingMode)
        {
            AddURL("CALLBACK_ADVERTISING_TRACKING", LORVARENGameAttributes.serverBaseURL + "utils/callbackAdvertisingTracking.php");
        }
        else
        {
            AddURL("CALLBACK_ADVERTISING_TRACKING", LORVARENGameAttributes.serverBaseURL + "utils/callbackAdvertisingTracking.php");
        }

        Debug.Log("URL Manager initialised.");
    }

    // Adding a URL.
    static public void AddURL(string key, string value)
    {
        // Defaults load on the first AddURL or GetURL call, before the caller's key is stored. A
        // caller key equal to a default therefore overrides it.
        if (!_initialised) { Initialise(); }

        // Check if the URL key already exists - If so update it.
        // Otherwise add it.
        if( URLDictionary.ContainsKey( key) )
        {
            Debug.Log("Updating URL with key '" + key + "' to value: '" + value + "'");

            // Removing and re-adding replaces the value for an existing key without throwing on
            // the duplicate.
            URLDictionary.Remove(key);
            URLDictionary.Add(key, value);
        }
        else 
        {
            Debug.Log("Adding URL with key '" + key + "' value: '" + value + "'");
            URLDictionary.Add(key, value);
        }            
    }


    static public string GetURL(string key)
    {
        if(!_initialised) { Initialise(); }

        // An unknown key returns the text "NO_URL" instead of null, so callers must compare
        // against that text.
        string returnValue = "NO_URL";
        if( URLDictionary.TryGetValue(key, out returnValue) )
        {
            return returnValue;
        }

        return "NO_URL";
    }
}
