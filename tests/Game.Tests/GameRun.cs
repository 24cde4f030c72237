using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

// The program as a person runs it: the host (a process of its own, with its own player files) playing a command
// script against the server stand-in, which runs in the test on ports of its own.
public sealed class GameRun : IDisposable
{
    public readonly GameServer Server = new GameServer(new ServerSettings { Address = "127.0.0.1" });
    readonly string m_dataRoot = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Server.Start();
    }

    // Runs the script from the program's start; returns what the program printed.
    public string Play(params string[] script)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", typeof(EngineHost).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.Environment["ServerListUrl"] = Server.ServerListUrl;
        psi.Environment["GAME_DATA_ROOT"] = m_dataRoot;
        using (Process p = Process.Start(psi))
        {
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            p.StandardInput.WriteLine(string.Join("\n", script));
            p.StandardInput.WriteLine("quit");
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the program did not end");
            return output;
        }
    }

    // The script that logs an account in on the listed server; then, for a new account, makes the character.
    public static string[] Login(string account, params string[] then)
    {
        List<string> script = new List<string>
        {
            "wait 30",
            "tap UI_Login/ServerList/ChoiceServerPrefab/list/m_itemPrefab(Clone)",
            "type UI_Login/contents/txtUsername " + account,
            "type UI_Login/contents/txtPassword secret",
            "tap UI_Login/contents/btnLogin",
            "wait 150",
        };
        script.AddRange(then);
        return script.ToArray();
    }

    // The script that takes a new account to the town with a character of this name, then goes on.
    public static string[] ToTown(string account, string name, params string[] then)
    {
        List<string> script = new List<string>(Login(account, "type UI_BuildChar/m_input " + name, "tap UI_BuildChar/m_btnOk", "wait 150"));
        script.AddRange(then);
        return script.ToArray();
    }

    public void Dispose()
    {
        Server.Stop();
        if (Directory.Exists(m_dataRoot)) Directory.Delete(m_dataRoot, true);
    }
}
