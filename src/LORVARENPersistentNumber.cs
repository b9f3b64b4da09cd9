using UnityEngine;

/// <summary>
/// A number kept in PlayerPrefs under its key. Until something stores a value, it reads as the
/// default given at construction.
/// </summary>
public class LORVARENPersistentNumber
{
    private string _key;
    private float _defaultValue;

    public LORVARENPersistentNumber(string key, float defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public float Value
    {
        get { return PlayerPrefs.GetFloat(_key, _defaultValue); }
        set { PlayerPrefs.SetFloat(_key, value); }
    }
}
