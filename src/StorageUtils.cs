using System.Collections.Generic;
using IG_LobbyWeb;
using UnityEngine;

/// <summary>
/// The web pages' "app storage": key/value strings kept in PlayerPrefs.
/// </summary>
public static class StorageUtils
{
    /// <summary>
    /// Stores every argument as a PlayerPrefs string under its own key.
    /// </summary>
    public static void WriteToPrefs(Dictionary<string, string> args)
    {
        foreach (KeyValuePair<string, string> pair in args)
        {
            PlayerPrefs.SetString(pair.Key, pair.Value);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The page names the keys to read as arguments and the script function to answer in
    /// "callback". That function is called with one JSON object of the keys and their stored
    /// values ("" when unset), e.g. callback=got&amp;a= runs got({"a":"1"});. Without a callback
    /// nothing is sent.
    /// </summary>
    public static void ReadFromPrefs(Dictionary<string, string> args, WebViewHandler handler)
    {
        string callback = null;
        Dictionary<string, string> values = new Dictionary<string, string>();

        foreach (KeyValuePair<string, string> pair in args)
        {
            if (pair.Key == "callback")
            {
                callback = pair.Value;
            }
            else
            {
                values[pair.Key] = PlayerPrefs.GetString(pair.Key, string.Empty);
            }
        }

        if (!string.IsNullOrEmpty(callback))
        {
            handler.RunJS(callback + "(" + System.Text.Json.JsonSerializer.Serialize(values) + ");");
        }
    }
}
