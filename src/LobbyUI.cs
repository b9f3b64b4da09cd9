using UnityEngine;

/// <summary>
/// Lobby screen controller. DestinationString names the lobby page to open when a game returns to
/// the lobby; SetLobbyState switches the lobby menu.
/// </summary>
public class LobbyUI : MonoBehaviour
{
    public static string DestinationString = string.Empty;

    public static LORVARENLobbyState._menustates lobbyState = LORVARENLobbyState._menustates.MS_NONE;

    public static void SetLobbyState(LORVARENLobbyState._menustates state)
    {
        Debug.Log("LobbyUI: state " + lobbyState + " -> " + state);
        lobbyState = state;
    }
}
