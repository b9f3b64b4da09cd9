// Stands in for the install-attribution plug-in: the key and the events are only logged.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("Attribution: key " + key);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = string.Empty;
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            values += " " + pair.Key + "=" + pair.Value;
        }
        Debug.Log("Attribution: event " + eventName + values);
    }
}

/// <summary>
/// The plug-in's callback receiver object; it receives nothing here.
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
