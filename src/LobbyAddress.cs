namespace IG_LobbyWeb
{
    /// <summary>
    /// Addresses of the lobby web pages. An empty quickDepositURL means quick deposit is not offered.
    /// </summary>
    public static class LobbyAddress
    {
        public static string quickDepositURL = string.Empty;
    }
}
