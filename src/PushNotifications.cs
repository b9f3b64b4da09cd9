/*
 * Registers the device with Google Cloud Messaging once the network is up and reports the
 * registration ID to the game server. Setup finds or creates a host component and starts a
 * coroutine that polls ConnectionChecker.bOnline each frame; Initialise then wires up the GCM
 * callbacks and calls Register. OnRegister and OnUnregister store the ID in the static
 * registrationID and start coroutines that post it to the register or unregister URL. The
 * PlayerPrefs key "registrationID" remembers the last ID sent, so an unchanged ID is not posted
 * again. readyToLaunchLobby becomes true on initialisation, on giving up, or on a repeated Setup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using IG_LobbyWeb;

public class PushNotifications : MonoBehaviour
{
    /// <summary>
    /// Both endpoints are rebuilt from LORVARENGameAttributes.serverBaseURL on each read, so a base
    /// URL changed at runtime applies to the next request.
    /// </summary>
    private static string REGISTER_ID_URL { get { return LORVARENGameAttributes.serverBaseURL + "utils/gcm_register.php"; } }
    private static string UNREGISTER_ID_URL { get { return LORVARENGameAttributes.serverBaseURL + "utils/gcm_unregister.php"; } }

    private const string ANDROID_GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";

    public static bool readyToLaunchLobby;

    /// <summary>
    /// Shared by both coroutines: the GCM callback writes it, then the coroutine started right
    /// after reads it.
    /// </summary>
    private static string registrationID;

    private static Action<string> OnRegisteredCallback;
    private static Action<Dictionary<string, object>> OnMessageCallback;
    private static Action<int> OnDeleteCallback;
    /// <summary>
    /// Set by Initialise or GiveUpWaitingForConnection; once it is true, Setup skips initialisation
    /// and only raises readyToLaunchLobby.
    /// </summary>
    private static bool IsSetup = false;

    public static void Setup()
    {
        Debug.Log("LobbyWeb: PushNotifications > Setup().");

        // Reuses a component already in the scene, otherwise creates a host object, so the
        // coroutine has a MonoBehaviour to run on.
        PushNotifications pushNotifications = FindObjectOfType<PushNotifications>();

        if(pushNotifications == null)
        {
            GameObject tempGameObject = new GameObject("PushNotifications", typeof(PushNotifications));
            pushNotifications = tempGameObject.GetComponent<PushNotifications>();
        }

        if (!IsSetup)
        {
            pushNotifications.StartCoroutine(pushNotifications.InitialiseWhenConnectionIsOn());
        }
        else
        {
            readyToLaunchLobby = true;
        }
    }

    private IEnumerator InitialiseWhenConnectionIsOn()
    {
        while(!ConnectionChecker.bOnline)
        {
            // The check repeats once per frame, so initialisation runs at the end of the first
            // frame in which the connection reports online.
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("LobbyWeb: PushNotifications > ConnectionChecker is online, ready to initialise push notifications.");

        Initialise();
    }

    public static void GiveUpWaitingForConnection()
    {
        IsSetup = true;
        readyToLaunchLobby = true;
    }

    void Initialise()
    {
        readyToLaunchLobby = true;

        GCM.Initialize();
        GCM.SetRegisteredCallback(OnRegister);
        GCM.SetUnregisteredCallback(OnUnregister);
        GCM.SetErrorCallback((string errorId) => {
            Debug.Log("A GCM Error occurred: " + errorId);
        });
        GCM.SetMessageCallback((Dictionary<string, object> table) => {
            string tableOut = "GCM Message: ";
            foreach (KeyValuePair<string, object> pair in table)
            {
                tableOut += "\n" + pair.Key + " - " + pair.Value;

                // A message with key openRegister and value "1" switches the lobby to
                // MS_REG_AGREE; every other pair is only logged.
                if (pair.Key == "openRegister" && pair.Value.ToString() == "1")
                {
                    LobbyUI.SetLobbyState( LORVARENLobbyState._menustates.MS_REG_AGREE );
                    Debug.Log("Push Notification: Transferring to Registration.");
                }
            }

            Debug.Log(tableOut);
        });
        GCM.SetDeleteMessagesCallback((int total) => {
            Debug.Log("GCM Deleted Messages: " + total);
        });

        GCM.Register(ANDROID_GCM_SENDER_ID);

        IsSetup = true;
    }



    protected void OnRegister(string regID)
    {
        Debug.Log("Push Notification RegistrationID: " + regID);
        registrationID = regID;
        // The coroutine is started by its name as a string, so renaming OnRegistrationCoroutine
        // breaks this call without a compile error.
        StartCoroutine("OnRegistrationCoroutine");
    }

    protected IEnumerator OnRegistrationCoroutine()
    {
        // Only add IDs if they exist as wwwform fields cannot be null.
        if (PlayerPrefs.GetString("registrationID", null) != registrationID)
        {
            // The ID is stored before the post completes; the error branch below clears it, so the
            // next registration with the same ID is sent again.
            PlayerPrefs.SetString("registrationID", registrationID);

            WWWForm form = new WWWForm();

            form.AddField("regID", registrationID);
            form.AddField("gameName", LORVARENGameAttributes.appName);
            // The brand is sent as its integer value.
            form.AddField("brandID", (int)LORVARENGameAttributes.brandID);

            if(!string.IsNullOrEmpty(LobbyClient.player.accountID.StoredValue))
            {
                form.AddField("AID", LobbyClient.player.accountID.StoredValue);
            }
            
            form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);

            if(!string.IsNullOrEmpty(LobbyClient.player.subAffiliateID))
            {
                form.AddField("affiliateID", LobbyClient.player.subAffiliateID);
            }

            form.AddField("userAgent", LORVARENNetworker.GenerateUserAgent(LORVARENGameAttributes.appName));


            WWW www = new WWW(REGISTER_ID_URL, form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Push Notification web response error:\n" + www.error + "\n" + www.text + "\n" + www.url);

                PlayerPrefs.SetString("registrationID", null);
            }
            else
            {
                Debug.Log("Push Notification web response:\n" + www.text + "\n" + www.url);
            }
        }
    }



    protected void OnUnregister(string regID)
    {
        registrationID = regID;
        StartCoroutine("OnUnregistrationCoroutine");
    }

    protected IEnumerator OnUnregistrationCoroutine()
    {
        WWWForm form = new WWWForm();

        form.AddField("regID", registrationID);

        WWW www = new WWW(UNREGISTER_ID_URL, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Push Notification web response error:\n" + www.error + "\n" + www.text + "\n" + www.url);
        }
        else
        {
            Debug.Log("Push Notification web response:\n" + www.text + "\n" + www.url);
            // The remembered ID is cleared only after the server accepts the unregistration, so a
            // later registration is posted even if GCM returns the same ID.
            PlayerPrefs.SetString("registrationID", null);
        }
    }
}
