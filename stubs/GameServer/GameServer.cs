// Stand-in for the game's servers: the HTTP server list and the game TCP server, on this machine. It keeps one
// in-memory world and answers each request with the reply the client reads, computed from the request and the world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ixtador;
using Newtonsoft.Json;
using ProtoBuf;

public class ServerSettings
{
    public string Address = "127.0.0.1";
    public int HttpPort;
    public int GamePort;
    public string ServerName = "Local";
    public DateTime? StartTime;         // the world's time at the start (then running on); none: the machine's
    public int StartMoney = 1000;       // the silver and level a new character starts with
    public int StartLevel = 1;
    public int StartArmyLevel = 1;      // the level a new army starts at
    public Dictionary<string, List<Reward>> Tickets;   // activation codes and what each gives (none: the world holds none)

    public static ServerSettings Load(string path)
    {
        return JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(path));
    }
}

public partial class GameServer
{
    const int COMPRESS_THRESHOLD = 20;

    readonly ServerSettings m_settings;
    readonly Dictionary<int, KeyValuePair<Type, Action<Session, object>>> m_handlers = new Dictionary<int, KeyValuePair<Type, Action<Session, object>>>();
    readonly List<Session> m_sessions = new List<Session>();
    TcpListener m_http, m_game, m_records;
    volatile bool m_running;

    public readonly World World = new World();

    public GameServer(ServerSettings settings)
    {
        m_settings = settings;
        if (settings.StartTime != null) World.Clock = settings.StartTime.Value;
        if (settings.Tickets != null) World.Tickets = settings.Tickets;
        RegisterHandlers();
    }

    public int HttpPort { get { return ((IPEndPoint)m_http.LocalEndpoint).Port; } }
    public int GamePort { get { return ((IPEndPoint)m_game.LocalEndpoint).Port; } }
    public string ServerListUrl { get { return "http://" + m_settings.Address + ":" + HttpPort + "/api/getServerList"; } }

    public void Start()
    {
        IPAddress address = IPAddress.Parse(m_settings.Address);
        m_http = new TcpListener(address, m_settings.HttpPort);
        m_game = new TcpListener(address, m_settings.GamePort);
        m_http.Start();
        m_game.Start();
        // the record server (battle replays), where the client looks for it: the game port + 1000 (BattleRecord.cs)
        m_records = new TcpListener(address, GamePort + 1000);
        m_records.Start();
        m_running = true;
        StartThread(() => AcceptHttp(m_http));
        StartThread(() => AcceptHttp(m_records));
        StartThread(AcceptGame);
        StartThread(HeartBeats);
    }

    public void Stop()
    {
        m_running = false;
        m_http.Stop();
        m_game.Stop();
        m_records.Stop();
        lock (m_sessions)
            foreach (Session s in m_sessions) s.Close();
    }

    static void StartThread(ThreadStart run)
    {
        Thread t = new Thread(run);
        t.IsBackground = true;
        t.Start();
    }

    readonly List<Action<Session>> m_enterGame = new List<Action<Session>>();

    // The army's area comes first: its daily counts are the ones that start the client's list on entering the game.
    void RegisterHandlers()
    {
        RegisterLogin();
        RegisterArmy();
        RegisterTown();
        RegisterItems();
        RegisterGrowth();
        RegisterSocial();
        RegisterBattle();
        RegisterSign();
    }

    // Handlers: one a request type, reading the request message the client's Packet.Build* method sends.
    void On<T>(Packet.PacketTypeC2S type, Action<Session, T> handler)
    {
        m_handlers[(int)type] = new KeyValuePair<Type, Action<Session, object>>(typeof(T), (s, o) => handler(s, (T)o));
    }

    // What a job pushes to a character entering the game, before the login end.
    void OnEnterGame(Action<Session> push)
    {
        m_enterGame.Add(push);
    }

    // The server list, as the JSON that ServerDataListFromWeb reads, listing this game server.
    public string ServerListJson()
    {
        var server = new { Name = m_settings.ServerName, Port = GamePort.ToString(), State = "2", IP = m_settings.Address };
        return JsonConvert.SerializeObject(new { List = new[] { server } });
    }

    void AcceptHttp(TcpListener listener)
    {
        while (m_running)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            StartThread(() => ServeHttp(client));
        }
    }

    void ServeHttp(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            if (requestLine == null) return;    // a connection that asked nothing (run.sh waiting for the port)
            string header;
            while (!string.IsNullOrEmpty(header = reader.ReadLine())) { }
            // a god battle's replay file ("/god_..."), a battle's replay ("/pvp_...", "/army-..."), else the server list
            string[] parts = requestLine.Split(' ');
            string path = parts.Length > 1 ? parts[1] : string.Empty;
            byte[] body;
            string type = "application/json";
            IExtensible replay;
            lock (World) World.Replays.TryGetValue(path.TrimStart('/'), out replay);
            if (path.StartsWith("/god_") || replay != null)
            {
                body = replay == null ? GodBattleRecordFile(path.Substring(1)) : ReplayFile(replay);
                type = "application/octet-stream";
            }
            else
            {
                body = requestLine.StartsWith("GET ") ? Encoding.UTF8.GetBytes(ServerListJson()) : null;
            }
            bool found = body != null;
            if (!found) body = Encoding.UTF8.GetBytes("not found");
            string head = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }

    static byte[] ReplayFile(IExtensible replay)
    {
        MemoryStream ms = new MemoryStream();
        Packet.m_serializer.Serialize(ms, replay);
        return ms.ToArray();
    }

    void AcceptGame()
    {
        while (m_running)
        {
            Socket socket;
            try { socket = m_game.AcceptSocket(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            Session s = new Session(this, socket);
            lock (m_sessions) m_sessions.Add(s);
            StartThread(s.Run);
        }
    }

    // The heart beat is the server's: every few seconds, and the client answers it.
    void HeartBeats()
    {
        while (m_running)
        {
            Thread.Sleep(5000);
            lock (m_sessions)
                foreach (Session s in m_sessions.ToArray()) s.Send(Packet.PacketTypeS2C.GS2C_HEART_BEAT, new S2C_HeartBeat());
        }
    }

    public Session SessionOf(Character c)
    {
        lock (m_sessions) return m_sessions.Find(x => x.Character == c);
    }

    internal void Remove(Session s)
    {
        lock (m_sessions) m_sessions.Remove(s);
        // a player who left the game leaves the town for the others there
        if (s.Character != null)
            foreach (Session o in OthersInTown(s, s.Character.SceneID)) o.Send(Packet.PacketTypeS2C.GS2C_EXIT_SCENE, new S2C_ExitSceneInfo { uid = s.Character.Uid });
    }

    internal void Dispatch(Session s, int type, byte[] payload)
    {
        KeyValuePair<Type, Action<Session, object>> h;
        if (!m_handlers.TryGetValue(type, out h))
        {
            Console.Error.WriteLine("server: no handler for " + (Packet.PacketTypeC2S)type);
            return;
        }
        object msg = Packet.m_serializer.Deserialize(new MemoryStream(payload), null, h.Key);
        lock (World) h.Value(s, msg);
    }

    // One client connection, framed as Client.cs frames it: size (2 bytes, little-endian, counting type and flag),
    // packet type, flag, payload. From the client bit 0 of the flag means deflated; to the client bit 1 does.
    public class Session
    {
        readonly GameServer m_server;
        readonly Socket m_socket;
        readonly object m_sendLock = new object();

        public int SessionID;
        public Account Account;
        public Character Character { get { return Account == null ? null : Account.Character; } }

        public Session(GameServer server, Socket socket)
        {
            m_server = server;
            m_socket = socket;
            m_socket.NoDelay = true;
        }

        public GameServer Server { get { return m_server; } }

        public void Close()
        {
            try { m_socket.Close(); }
            catch (ObjectDisposedException) { }
        }

        // drops the connection at once (a reset), as a server does with a refused login
        public void Reset()
        {
            try { m_socket.LingerState = new LingerOption(true, 0); }
            catch (ObjectDisposedException) { }
            Close();
        }

        byte[] Read(int count)
        {
            byte[] buf = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = m_socket.Receive(buf, got, count - got, SocketFlags.None);
                if (n == 0) throw new EndOfStreamException();
                got += n;
            }
            return buf;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte[] head = Read(4);
                    int size = head[0] | (head[1] << 8);
                    byte[] payload = Read(size - 2);
                    if ((head[3] & 1) != 0)
                    {
                        MemoryStream inflated = new MemoryStream();
                        new InflaterInputStream(new MemoryStream(payload)).CopyTo(inflated);
                        payload = inflated.ToArray();
                    }
                    m_server.Dispatch(this, head[2], payload);
                }
            }
            catch (Exception e)
            {
                if (!(e is EndOfStreamException || e is SocketException || e is ObjectDisposedException))
                    Console.Error.WriteLine("server: " + e);
            }
            finally
            {
                m_server.Remove(this);
                Close();
            }
        }

        public void Send(Packet.PacketTypeS2C type, IExtensible msg)
        {
            MemoryStream ms = new MemoryStream();
            Packet.m_serializer.Serialize(ms, msg);
            byte flag = 0;
            if (ms.Length > COMPRESS_THRESHOLD)
            {
                MemoryStream comp = new MemoryStream();
                DeflaterOutputStream dos = new DeflaterOutputStream(comp);
                dos.Write(ms.GetBuffer(), 0, (int)ms.Length);
                dos.Finish();
                ms = comp;
                flag = 2;
            }
            byte[] payload = ms.ToArray();
            int size = payload.Length + 2;
            byte[] buf = new byte[size + 2];
            buf[0] = (byte)(size & 0xff);
            buf[1] = (byte)(size >> 8);
            buf[2] = (byte)type;
            buf[3] = flag;
            Array.Copy(payload, 0, buf, 4, payload.Length);
            lock (m_sendLock)
            {
                try { m_socket.Send(buf); }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }
        }
    }
}
