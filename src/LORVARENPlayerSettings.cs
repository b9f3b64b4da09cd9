/**
 * LORVARENPlayerSettings.cs
 * Settings associated with the player account/profile.
 */

using UnityEngine;

public class LORVARENPlayerSettings
{
    // INFO: The following settings are both session and application wide and are NOT PERSISTED across game runs
    
    /// <summary>
    /// This player has to set a new passcode before the session continues
    /// </summary>
    public bool bMustChangePasscode;

    /// <summary>
    /// The username of logged in player
    /// </summary>
    public string username;

    /// <summary>
    /// The authentication passcode
    /// </summary>
    public string passCode;
        
    /// <summary>
    /// The new passcode which is set/changed by the player during login
    /// </summary>
    public string newPasscode;

    // WARNING: Any of settings that are persisted should have a reference in LORVARENMenus.Settings.OnRestoreDefaults function

    /// <summary>
    /// Persist the given passcode so that it is not needed between runs.
    /// </summary>
    public bool bSavePasscode = true;

    /// <summary>
    /// Constructor
    /// </summary>
    public LORVARENPlayerSettings()
    {
    }

    /// <summary>
    /// Save built-in settings from the LORVARENPlayerSettings class (bSavePasscode)
    /// </summary>
    public void SaveSettings()
    {
        // -1 marks persistence off. Any other stored value, including a missing key read as 0,
        // counts as on. Turning it off also removes the stored passcode.
        PlayerPrefs.SetInt("persistAuthentication", bSavePasscode ? 1 : -1);
        if (!bSavePasscode)
            PlayerPrefs.DeleteKey("authcode");
    }

    /// <summary>
    /// Load built-in settings from the LORVARENPlayerSettings class (bSavePasscode)
    /// </summary>
    public void LoadSettings()
    {
        // Must run before LoadPasscode and SavePasscode, which both depend on bSavePasscode.
        bSavePasscode = !(PlayerPrefs.GetInt("persistAuthentication") == -1);
    }

    /// <summary>
    /// Save the given passcode so that the player does not have to re-enter it between runs.
    /// </summary>
    public void SavePasscode()
    {
        if (bSavePasscode)
        {
            // Written as given under the same key that SaveSettings deletes.
            PlayerPrefs.SetString("authcode", this.passCode);
        }
        else
        {
            PlayerPrefs.DeleteKey("authcode");
        }
    }

    /// <summary>
    /// Loads the given passcode if it was previously saved.
    /// </summary>
    public void LoadPasscode()
    {
        if (bSavePasscode)
        {
            // When saving is off, passCode keeps its current value; a missing key yields an empty
            // string.
            passCode = PlayerPrefs.GetString("authcode");
        }
    }

    /// <summary>
    /// Save the given username so that the player does not have to re-enter it between runs
    /// </summary>
    public void SaveUsername() 
    {
        // do not check to see bSavePasscode is true because we need the username if the player is logged in
        // via Card Display or Info Program miniapps
        PlayerPrefs.SetString("authname", this.username);        
    }

    /// <summary>
    /// Load the given username if it was previously saved
    /// </summary>
    public void LoadUsername() 
    {
        // do not check to see bSavePasscode is true because we need the username if the player is logged in
        // via Card Display or Info Program miniapps   
        username = PlayerPrefs.GetString("authname");
    }
}
