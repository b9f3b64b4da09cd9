/// <summary>
/// The lobby's menu states.
/// </summary>
public class LORVARENLobbyState
{
    public enum _menustates
    {
        MS_NONE = 0,
        MS_REG_AGREE
    }
}
