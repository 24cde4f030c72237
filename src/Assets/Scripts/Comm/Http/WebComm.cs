using System;
using System.IO;

// Where the client connects: the server list, the game server chosen from it, the bundle and version addresses,
// and the name the player logged in with.
public static class WebComm
{
    // The server list's address: the setting "ServerListUrl", else the game's own.
    public static string m_serverListUrl = Setting("ServerListUrl", "https://serverlist.example/api/getServerList");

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

    // The environment variable of that name, else a line "key=value" of settings.txt beside the program.
    static string Setting(string key, string defaultValue)
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(key)))
        {
            return Environment.GetEnvironmentVariable(key);
        }
        string path = Path.Combine(AppContext.BaseDirectory, "settings.txt");
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith(key + "="))
                {
                    return line.Substring(key.Length + 1).Trim();
                }
            }
        }
        return defaultValue;
    }
}
