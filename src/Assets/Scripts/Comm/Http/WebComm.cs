// Where the client connects: the game server chosen from the server list, the bundle and version addresses,
// and the name the player logged in with.
public static class WebComm
{
    public static string m_gameServer = string.Empty;
    public static int m_gameServerPort;
    public static string m_bundleBase = string.Empty;
    public static string m_versionUrl = string.Empty;
    public static string m_loginUsername = string.Empty;

    public static void SetServerAndPort(string server, int port)
    {
        m_gameServer = server;
        m_gameServerPort = port;
    }
}
