/// <summary>
/// Whether the network is known to be reachable. It starts false and is set by whatever checks
/// the connection; PushNotifications waits for it.
/// </summary>
public static class ConnectionChecker
{
    public static bool bOnline = false;
}
