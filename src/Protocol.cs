using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Actions a web page asks the app for.
/// </summary>
public static class Protocol
{
    /// <summary>
    /// Opens the "url" argument outside the app.
    /// </summary>
    public static void OpenURL(Dictionary<string, string> args)
    {
        Application.OpenURL(args["url"]);
    }
}
