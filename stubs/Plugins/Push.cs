// Stands in for the Android push-notification plug-in. There is no device here: the calls only
// keep the callbacks, so whoever plays the device's part can invoke them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GCM
{
    public static Action<string> registeredCallback;
    public static Action<string> unregisteredCallback;
    public static Action<string> errorCallback;
    public static Action<Dictionary<string, object>> messageCallback;
    public static Action<int> deleteMessagesCallback;

    public static void Initialize()
    {
    }

    public static void SetRegisteredCallback(Action<string> callback)
    {
        registeredCallback = callback;
    }

    public static void SetUnregisteredCallback(Action<string> callback)
    {
        unregisteredCallback = callback;
    }

    public static void SetErrorCallback(Action<string> callback)
    {
        errorCallback = callback;
    }

    public static void SetMessageCallback(Action<Dictionary<string, object>> callback)
    {
        messageCallback = callback;
    }

    public static void SetDeleteMessagesCallback(Action<int> callback)
    {
        deleteMessagesCallback = callback;
    }

    /// <summary>
    /// On a device the registration ID arrives later through the registered callback.
    /// </summary>
    public static void Register(params string[] senderIds)
    {
        Debug.Log("Push: register " + string.Join(",", senderIds));
    }
}
