using UnityEngine;

/// <summary>
/// Keeps the current account ID in memory and the last non-empty one in PlayerPrefs. A persistent
/// flag records whether a differing ID was ever set.
/// </summary>
public class LORVARENAccountID {

    private string accountID = null;
    private string keyChanged = "AccountIDChanged";
    private string keyStored = "StoredAccountID";

    // If we ever set a non-zero account ID that was different then which we had stored in our PlayerPrefs,
    //  this will be set.
    public bool ChangedAtLeastOnce
    {
        get { return PlayerPrefs.GetInt(keyChanged, 0) != 0 ? true : false; }
        // Stored as 1 or 0 because PlayerPrefs holds no bool type.
        set { PlayerPrefs.SetInt(keyChanged, value ? 1 : 0); }
    }

    public string Value
    {
        get { return accountID; }

        set
        {
            accountID = value;

            // A null or empty value still replaces the in-memory ID, but leaves the stored ID and
            // the flag alone.
            if (!string.IsNullOrEmpty(accountID))
            {   
                // On a fresh install StoredValue is empty, so the first non-empty ID counts as a
                // change and sets the flag.
                if (accountID != StoredValue)
                {
                    Debug.Log("LobbyWeb | LORVARENAccountID: value changed from last time: " + StoredValue + " -> " + accountID);
                    // Nothing in this class resets the flag to false, only an outside call to the
                    // public setter.
                    ChangedAtLeastOnce = true;

                    // Store it so next time we can check easily.
                    StoredValue = accountID;
                }
                else
                {
                    Debug.Log("LobbyWeb | LORVARENAccountID: value is the same as last time: " + accountID);
                }
            }
            else
            {
                Debug.LogWarning("LobbyWeb | LORVARENAccountID: value set to null, no storage performed, change flag not modified.");
            }
        }
    }

    public string StoredValue
    {
        get
        {
            return PlayerPrefs.GetString(keyStored, string.Empty);
        }

        private set { PlayerPrefs.SetString(keyStored, value); }
    }
}
