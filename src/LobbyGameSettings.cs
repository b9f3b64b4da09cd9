using UnityEngine;

/// <summary>
/// The player's lobby settings. Vibration is on unless the stored "vibrationOn" value is -1, the
/// same rule IG_MainGame reads.
/// </summary>
public class LobbyGameSettings
{
    private static LobbyGameSettings _the;

    public static LobbyGameSettings the
    {
        get
        {
            if (_the == null)
            {
                _the = new LobbyGameSettings();
            }
            return _the;
        }
    }

    public bool bVibrate = PlayerPrefs.GetInt("vibrationOn", 1) != -1;
}
