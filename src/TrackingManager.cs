/*
 * Forwards named analytics events with key/value data to AppsFlyer, and reports the Google
 * advertising ID to a callback tracking URL at game start, registration and login. Start runs the
 * SDK setup once and sets Initialised, which TrackEvent requires; events sent before that are
 * dropped. TrackUniqueEvent adds a PlayerPrefs flag for each event name and data combination, so
 * each combination goes out once per device. The advertising ID is read through Android JNI into
 * googleAdvertisingID and googleLimitTracking. The INIT stage resends it only when it differs from
 * the copy stored under "GoogleAdID".
 */
using UnityEngine;
using System.Collections.Generic;

public class EventData
{
	public readonly string key;
	public readonly string value;
	public EventData(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}

public static class Tracking
{
	public const string APPSFLYER_KEY = "YOUR_APPSFLYER_KEY";
    private static bool Initialised = false;

    public static string affiliateID = string.Empty;
    public static string subAffiliateID = string.Empty;

    public static bool googleLimitTracking = false;
    /// <summary>
    /// This value stays as the ID sent to the callback URL if reading it from the device fails.
    /// </summary>
    public static string googleAdvertisingID = "CANNOT_ACQUIRE";


    public static void Start()
    {
        if (Initialised == false)
        {
            SetupAdjust();
            SetupAppsFlyer();

            Initialised = true;

        }
	}

    private static void SetupAdjust()
    {
		if ( !LORVARENGameAttributes.AdjustEnabled )
		{
			return;
		}
    }

    private static void SetupAppsFlyer()
	{
		if ( !LORVARENGameAttributes.AppsFlyerEnabled )
		{
			return;
		}

		AppsFlyer.setAppsFlyerKey (APPSFLYER_KEY);
		Debug.Log ("Set AppsFlyer key.");

		// Only one callbacks object is created, and DontDestroyOnLoad keeps it across scene loads.
		if (Object.FindObjectOfType<AppsFlyerTrackerCallbacks>() == null)
		{
			GameObject trackerCallbacks = new GameObject("AppsFlyerTrackerCallbacks");
			trackerCallbacks.AddComponent<AppsFlyerTrackerCallbacks> ();
			GameObject.DontDestroyOnLoad (trackerCallbacks);
			Debug.Log ("Created AppsFlyer game object.");
		}
	}

    /// <summary>
    /// Tracks an event only once per device for the given name and data.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="data">Data.</param>
    public static void TrackUniqueEvent(string eventName, params EventData[] data)
    {
        // Example: the name "Deposit" with the single pair amount/10 gives the key
        // "UE_Depositdata: amount-10". Pair order is part of the key, so the same pairs in another
        // order count as a new event.
        string output = "data:";
        foreach (EventData entry in data)
        {
            output += " " + entry.key + "-" + entry.value;
        }

        if (PlayerPrefs.GetInt("UE_" + eventName + output, 0) == 0)
        {
            TrackEvent(eventName, data);
            // The flag is written even when TrackEvent returns early because Tracking is not yet
            // initialised, so that combination is not sent later.
            PlayerPrefs.SetInt("UE_" + eventName + output, 1);
        }
    }
    /// <summary>
    /// Works like the overload above, but passes adjustToken through to TrackEvent.
    /// </summary>
    public static void TrackUniqueEvent(string eventName, string adjustToken, params EventData[] data)
    {
        string output = "data:";
        foreach (EventData entry in data)
        {
            output += " " + entry.key + "-" + entry.value;
        }

        if (PlayerPrefs.GetInt("UE_" + eventName + output, 0) == 0)
        {
            TrackEvent(eventName, adjustToken, data);
            PlayerPrefs.SetInt("UE_" + eventName + output, 1);
        }
    }

    public static void TrackEvent(string eventName, params EventData[] data)
	{
		TrackEvent( eventName, null, data );
	}

    public static void TrackEvent(string eventName, string adjustID, params EventData[] data)
    {
        // Only track events when initialised
        if(!Initialised) { return; }

		// This text is used only in the log message below.
		string comp = "Data:";
        foreach (EventData entry in data)
		{
			comp += "\nKey: "+ entry.key +", Value: "+ entry.value;
		}
		
		if (LORVARENGameAttributes.AppsFlyerEnabled)
		{
			Dictionary<string, string> afData = new Dictionary<string, string>();
			foreach (EventData entry in data)
			{
				// Dictionary.Add throws an ArgumentException if data holds the same key twice.
				afData.Add(entry.key, entry.value);
			}
			AppsFlyer.trackRichEvent (eventName, afData);
            Debug.Log("Send AppsFlyer event: " + eventName + "\n" + comp);
        }
	}

    /// <summary>
    /// Setups the google advertising tracking.
    /// </summary>
    public static void SetupGoogleAdvertisingTracking()
    {
        try
        {
            AndroidJavaClass mUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject mContext = mUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass clientClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            // Calls the Play services AdvertisingIdClient through JNI, with the current activity
            // as the context.
            AndroidJavaObject adInfoObject = clientClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", mContext);

            googleAdvertisingID = adInfoObject.Call<string>("getId").ToString();
            googleLimitTracking = adInfoObject.Call<bool>("isLimitAdTrackingEnabled");
        }
        catch(System.Exception ex)
        {
            // On any exception both fields keep their earlier values.
            Debug.LogError("Tracking: could not set up google advertising tracking on this device. " + ex.Message);
        }        
    }


    /// <summary>
    /// Sends the callback advertising tracking event.
    /// </summary>
    /// <param name="stage">Stage.</param>
    public static void SendCallbackAdvertisingTrackingEvent(CallbackAdvertisingStage stage, string accountID = "")
    {
        switch (stage)
        {
            case CallbackAdvertisingStage.INIT:
                SetupGoogleAdvertisingTracking();

                string storedAdvertisingID = PlayerPrefs.GetString( "GoogleAdID", string.Empty);
                // The stored value starts as an empty string, so the first launch sends the ID; a
                // failed lookup sends and stores "CANNOT_ACQUIRE".
                if ( storedAdvertisingID != googleAdvertisingID )
                {
                    Debug.Log("Google advertising ID has changed or does not exist. Updating the server.");
                    GoogleAdvertisingIDEventSend();
                    // The ID is stored right after the request starts, without waiting for the
                    // server's answer.
                    PlayerPrefs.SetString( "GoogleAdID" , googleAdvertisingID );
                }

                break;

            case CallbackAdvertisingStage.REGISTRATION_COMPLETE:
                RegistrationSuccessEventSend(accountID);
                break;

            case CallbackAdvertisingStage.LOGIN_COMPLETE:
                LoginSuccessEventSend();
                break;
        }
    }

    public static void GoogleAdvertisingIDEventSend()
    {
        // Actions 0, 1 and 2 mark game start, registration and login. The request starts when the
        // WWW is constructed, and its result is never read.
        string param = "action=0&trackingType=1&trackingID=" + googleAdvertisingID + "&gameName=" + LORVARENGameAttributes.appName;
        Debug.Log("Google Tracking stage 0 - Game Started. " + param);
        string callbackBaseUrl = ITGURLManager.GetURL("CALLBACK_ADVERTISING_TRACKING");
        WWW w = new WWW(callbackBaseUrl + "?" + param);
    }

    public static void RegistrationSuccessEventSend(string accountID)
    {
        string param = "action=1&trackingType=1&trackingID=" + googleAdvertisingID + "&trackingAID=" + accountID + "&gameName=" + LORVARENGameAttributes.appName;
        Debug.Log("Google Tracking stage 1 - Registration complete. " + param);
        string callbackBaseUrl = ITGURLManager.GetURL("CALLBACK_ADVERTISING_TRACKING");
        WWW w = new WWW(callbackBaseUrl + "?" + param);
    }

    public static void LoginSuccessEventSend()
    {
        // Login reads the account ID from LobbyClient.player rather than taking it as a parameter.
        string param = "action=2&trackingType=1&trackingID=" + googleAdvertisingID + "&trackingAID=" + LobbyClient.player.accountID.Value + "&gameName=" + LORVARENGameAttributes.appName;
        Debug.Log("Google Tracking stage 2 - Login complete. " + param);
        string callbackBaseUrl = ITGURLManager.GetURL("CALLBACK_ADVERTISING_TRACKING");
        WWW w = new WWW(callbackBaseUrl + "?" + param);
    }
};
