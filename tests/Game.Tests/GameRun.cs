using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ixtador;
using ProtoBuf;
using Xunit;

// The program as a person runs it: the host (a process of its own, with its own player files) playing a command
// script against the server stand-in, which runs in the test on ports of its own.
public sealed class GameRun : IDisposable
{
    /// <summary>
    /// Created and started in the constructor; Dispose stops it, so each test gets a fresh server
    /// on its own ports.
    /// </summary>
    public readonly GameServer Server;
    /// <summary>
    /// A unique folder per run, so no player files carry over between tests. Every Play of one run
    /// shares it, which lets a later Play log in to a character that an earlier one made.
    /// </summary>
    readonly string m_dataRoot = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    // The server with the settings of its server.json (none: the defaults).
    public GameRun(ServerSettings settings = null)
    {
        // With no settings, the defaults are used, bound to the loopback address.
        Server = new GameServer(settings ?? new ServerSettings { Address = "127.0.0.1" });
        Server.Start();
    }

    // Runs the script from the program's start; returns what the program printed. An exception that the game's code
    // threw (the engine logs it and goes on) fails the run.
    public string Play(params string[] script)
    {
        // The host runs as a separate dotnet process, so its state is rebuilt on every Play and
        // only what it saved to the data root is kept.
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", typeof(EngineHost).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        // Points the host at this run's server and its player files.
        psi.Environment["ServerListUrl"] = Server.ServerListUrl;
        psi.Environment["GAME_DATA_ROOT"] = m_dataRoot;
        using (Process p = Process.Start(psi))
        {
            List<string> exceptions = new List<string>();
            // The handler runs on another thread, hence the lock. Only lines starting "Exception:
            // " count; any other stderr output is ignored.
            p.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("Exception: ")) lock (exceptions) exceptions.Add(e.Data); };
            // Stderr is drained asynchronously, so a full error pipe cannot block the process
            // while stdout is read to the end.
            p.BeginErrorReadLine();
            // The whole script goes in at once. The trailing "quit" makes the program end, without
            // which ReadToEnd would never return.
            p.StandardInput.WriteLine(string.Join("\n", script));
            p.StandardInput.WriteLine("quit");
            // Blocks until the process closes its stdout, so the 120 s limit below only bounds the
            // exit after that.
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the program did not end");
            // The wait without a timeout also waits for the asynchronous stderr reads to finish,
            // so the list is complete before it is checked.
            p.WaitForExit();
            Assert.Empty(exceptions);
            return output;
        }
    }

    // The script that logs an account in on the listed server; then, for a new account, makes the character.
    public static string[] Login(string account, params string[] then)
    {
        List<string> script = new List<string>
        {
            "wait 100",
            "tap UI_Login/ServerList/ChoiceServerPrefab/list/m_itemPrefab(Clone)",
            "type UI_Login/contents/txtUsername " + account,
            "type UI_Login/contents/txtPassword secret",
            "tap UI_Login/contents/btnLogin",
            "wait 150",
        };
        // The caller's steps run only after the login's final wait.
        script.AddRange(then);
        return script.ToArray();
    }

    // The script that takes a new account to the town with a character of this name, then goes on.
    public static string[] ToTown(string account, string name, params string[] then)
    {
        // Character creation is passed as Login's follow-on, so it runs after the login wait and
        // before the caller's steps.
        List<string> script = new List<string>(Login(account, "type UI_BuildChar/m_input " + name, "tap UI_BuildChar/m_btnOk", "wait 150"));
        script.AddRange(then);
        return script.ToArray();
    }

    // In the first stage: the first battle is fought on entering; a touch walks to the second battle's trigger, and
    // once it is won a touch opens the chest, and the win page's button leads back to the town.
    public static readonly string[] ClearFirstStage =
    {
        "wait 1000", "touch BattleTrigger2", "wait 1300", "touch treasurechest(Clone)", "wait 200", "show m_battleWinPrefab(Clone)",
        "tap m_battleWinPrefab(Clone)/contents/btnOk", "wait 300",
    };

    public void Dispose()
    {
        // The server is stopped before the folder is deleted.
        Server.Stop();
        if (Directory.Exists(m_dataRoot)) Directory.Delete(m_dataRoot, true);
    }
}

// Another player: a plain connection speaking the game's framing, logged in, that keeps what the server sends it.
sealed class OtherPlayer : IDisposable
{
    readonly TcpClient m_tcp;
    /// <summary>
    /// Every message received, as the type byte and the inflated payload, in arrival order. The
    /// reader thread appends, so all access is under a lock.
    /// </summary>
    readonly List<KeyValuePair<int, byte[]>> m_got = new List<KeyValuePair<int, byte[]>>();
    /// <summary>
    /// Index just past the last message taken by Next. It is shared across all types, and only Next
    /// moves it.
    /// </summary>
    int m_read;
    public readonly Character Character;

    // A new account: makes a character (and so enters the first town).
    public OtherPlayer(GameServer server, string account, string name) : this(server, account)
    {
        // The login reply must come before the character is created.
        Wait<LoginReturn>(Packet.PacketTypeS2C.LS2C_LOGIN, m => true);
        Send(Packet.PacketTypeC2S.C2GS_CREATE_CHARACTER, new C2S_CreateCharacter { job = JobType.TANK, username = name });
        Wait<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END, m => true);
    }

    // An account with its character.
    public OtherPlayer(GameServer server, string account, Character c) : this(server, account)
    {
        Character = c;
        // Taken with Next, not Wait, so later Next calls begin after the login end.
        Next<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END);
    }

    OtherPlayer(GameServer server, string account)
    {
        m_tcp = new TcpClient("127.0.0.1", server.GamePort);
        // The reader starts before the login is sent, so no reply is missed. It is a background
        // thread, so it never keeps the test process alive.
        new Thread(Read) { IsBackground = true }.Start();
        Send(Packet.PacketTypeC2S.C2LS_LOGIN, new User { username = account, password = "secret" });
    }

    public void Send(Packet.PacketTypeC2S type, IExtensible msg)
    {
        MemoryStream ms = new MemoryStream();
        Packet.m_serializer.Serialize(ms, msg);
        byte[] payload = ms.ToArray();
        // Frame: 2-byte little-endian length, type byte, flag byte (left 0, uncompressed),
        // payload. The length counts the type and flag bytes: a 10-byte payload gives length 12
        // and a 14-byte buffer.
        byte[] buf = new byte[payload.Length + 4];
        buf[0] = (byte)((payload.Length + 2) & 0xff);
        buf[1] = (byte)((payload.Length + 2) >> 8);
        // Only the low 8 bits of the type are sent.
        buf[2] = (byte)type;
        Array.Copy(payload, 0, buf, 4, payload.Length);
        m_tcp.GetStream().Write(buf, 0, buf.Length);
    }

    static T Parse<T>(byte[] payload)
    {
        return (T)Packet.m_serializer.Deserialize(new MemoryStream(payload), null, typeof(T));
    }

    // The first message of this type the server sent that matches (waiting for it up to 10 s).
    public T Wait<T>(Packet.PacketTypeS2C type, Func<T, bool> match)
    {
        // Nothing is consumed, so the same message can match a later Wait or All again.
        return All(type, match, 1)[0];
    }

    // The messages of this type that match, once there are at least count of them (waiting up to 10 s).
    public List<T> All<T>(Packet.PacketTypeS2C type, Func<T, bool> match, int count)
    {
        // 1000 polls of 10 ms: about 10 s, plus the parsing time.
        for (int i = 0; i < 1000; i++)
        {
            List<byte[]> got;
            // A snapshot is taken under the lock, and parsing happens outside it, so the reader
            // thread is not held up.
            lock (m_got) got = m_got.Where(m => m.Key == (int)type).Select(m => m.Value).ToList();
            // All messages of the type are parsed again on every poll. The count includes matches
            // that arrived before this call.
            List<T> found = got.Select(Parse<T>).Where(match).ToList();
            if (found.Count >= count) return found;
            Thread.Sleep(10);
        }
        throw new TimeoutException("no " + type);
    }

    // The next message of this type after the last one read this way (waiting for it up to 10 s).
    public T Next<T>(Packet.PacketTypeS2C type)
    {
        for (int wait = 0; wait < 1000; wait++)
        {
            lock (m_got)
                for (int i = m_read; i < m_got.Count; i++)
                    if (m_got[i].Key == (int)type)
                    {
                        // Any earlier unread messages of other types are skipped for good, because
                        // m_read is shared across types.
                        m_read = i + 1;
                        return Parse<T>(m_got[i].Value);
                    }
            Thread.Sleep(10);
        }
        throw new TimeoutException("no " + type);
    }

    void Read()
    {
        try
        {
            Stream s = m_tcp.GetStream();
            while (true)
            {
                byte[] head = ReadBytes(s, 4);
                // The length minus the type and flag bytes. A length of 2 gives an empty payload;
                // a length below 2 makes a negative count, which throws and ends the reader.
                byte[] payload = ReadBytes(s, (head[0] | (head[1] << 8)) - 2);
                // Flag bit 2 marks a compressed payload, inflated here as a zlib stream. It is
                // stored inflated.
                if ((head[3] & 2) != 0)
                {
                    MemoryStream plain = new MemoryStream();
                    new InflaterInputStream(new MemoryStream(payload)).CopyTo(plain);
                    payload = plain.ToArray();
                }
                // Keyed by the type byte.
                lock (m_got) m_got.Add(new KeyValuePair<int, byte[]>(head[2], payload));
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked, so it loops. A result of 0 means the peer
    /// closed, which ends the reader through the exception.
    /// </summary>
    static byte[] ReadBytes(Stream s, int count)
    {
        byte[] buf = new byte[count];
        int got = 0;
        while (got < count)
        {
            int n = s.Read(buf, got, count - got);
            if (n == 0) throw new EndOfStreamException();
            got += n;
        }
        return buf;
    }

    public void Dispose()
    {
        // Closing makes the reader's blocked Read fail, and the swallowed exception ends that
        // thread.
        m_tcp.Close();
    }
}
