// Stand-in for the game's servers, as a program: reads server.json (address and ports) and serves until stopped.
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "server.json");
        GameServer server = new GameServer(ServerSettings.Load(path));
        server.Start();
        Console.WriteLine("server list: " + server.ServerListUrl);
        Console.WriteLine("game server: port " + server.GamePort);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
