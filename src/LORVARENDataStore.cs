using System.Collections.Generic;

/// <summary>
/// Static key/value store for data the server hands over, such as the game data reply packet or
/// the "PROTOCOL" address table. A key added again replaces the earlier value.
/// </summary>
public static class LORVARENDataStore
{
    private static Dictionary<string, object> _configData = new Dictionary<string, object>();

    public static void AddConfigData(string key, object data)
    {
        _configData[key] = data;
    }

    public static bool ConfigDataContains(string key)
    {
        return _configData.ContainsKey(key);
    }

    /// <summary>
    /// The value stored under key, which must be of type T. A missing key throws
    /// KeyNotFoundException, so callers check ConfigDataContains first.
    /// </summary>
    public static T GetConfigData<T>(string key)
    {
        return (T)_configData[key];
    }
}
