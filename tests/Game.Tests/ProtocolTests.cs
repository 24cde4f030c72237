using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ixtador;
using Xunit;

// The client's connection (Client.cs) against the server stand-in, in this process: the client's coroutines are
// stepped as NetManager steps them each frame.
[Collection("engine")]
public class ProtocolTests
{
    sealed class Connection
    {
        readonly Client m_client = new Client();
        readonly IEnumerator m_send, m_receive;
        public readonly List<Packet> Received = new List<Packet>();

        public Connection(GameServer server)
        {
            if (Client.ms_LogFunc == null) Client.ms_LogFunc = s => { };
            IEnumerator connect = m_client.StartConnect("127.0.0.1", server.GamePort);
            Stopwatch watch = Stopwatch.StartNew();
            while (connect.MoveNext() && watch.ElapsedMilliseconds < 10000) Thread.Sleep(1);
            Assert.True(m_client.IsOk, "not connected");
            m_send = m_client.StartSend();
            m_receive = m_client.StartReceive(p => Received.Add(p));
        }

        public void Send(Packet p)
        {
            m_client.SendPacket(p);
        }

        // Steps the client until a packet of this type has arrived; returns its message.
        public T WaitFor<T>(Packet.PacketTypeS2C type) where T : class
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 10000)
            {
                Packet p = Received.FirstOrDefault(r => r.m_packetType == (int)type);
                if (p != null) return (T)p.m_object;
                m_receive.MoveNext();
                m_send.MoveNext();
                Thread.Sleep(1);
            }
            throw new Xunit.Sdk.XunitException("no " + type + " came; got " + string.Join(", ", Received.Select(r => (Packet.PacketTypeS2C)r.m_packetType)));
        }

        public void Close()
        {
            m_client.Close();
        }
    }

    static LoginReturn Login(Connection c, string account, string password)
    {
        c.Send(Packet.BuildLogin(account, password, GameDefine.ClientType));
        return c.WaitFor<LoginReturn>(Packet.PacketTypeS2C.LS2C_LOGIN);
    }

    static int Size(Packet p)
    {
        MemoryStream ms = new MemoryStream();
        Packet.m_serializer.Serialize(ms, p.m_object);
        return (int)ms.Length;
    }

    [Fact]
    public void DeviceAndAccountLoginsGetSessionsAndANewAccountEntersWithItsCharacter()
    {
        GameServer server = new GameServer(new ServerSettings { Address = "127.0.0.1" });
        server.Start();
        try
        {
            Connection device = new Connection(server);
            device.Send(Packet.BuildLoginDeviceID(GameDefine.ClientType, "device-0123456789abcdef"));
            LoginReturn byDevice = device.WaitFor<LoginReturn>(Packet.PacketTypeS2C.LS2C_LOGIN);
            Assert.Equal(World.NEW_ACCOUNT, byDevice.errCode);
            Assert.True(byDevice.sessionID > 0);

            Connection account = new Connection(server);
            LoginReturn login = Login(account, "alice", "secret");
            Assert.Equal(World.NEW_ACCOUNT, login.errCode);
            Assert.True(login.sessionID > 0);
            Assert.NotEqual(byDevice.sessionID, login.sessionID);

            // a request over the threshold goes deflated; the server reads the name intact
            string name = "远方归来的旅人与他的长剑";
            Packet create = Packet.BuildCreateCharacter(login.sessionID, name, JobType.ARCHER);
            Assert.True(Size(create) > Client.COMPRESS_THRESHOLD);
            account.Send(create);
            account.WaitFor<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END);

            Character c = Assert.Single(server.World.Characters);
            Assert.Equal(name, c.Name);
            Assert.Equal((int)JobType.ARCHER, c.Job);
            List<int> types = account.Received.Select(p => p.m_packetType).ToList();
            Assert.Equal((int)Packet.PacketTypeS2C.GS2C_LOGIN_CHAR_INFO, types[1]);
            Assert.Equal((int)Packet.PacketTypeS2C.GS2C_LOGIN_END, types.Last());
            LoginCharInfo info = account.WaitFor<S2C_LoginChar>(Packet.PacketTypeS2C.GS2C_LOGIN_CHAR_INFO).charInfo;
            Assert.Equal(name, info.name);
            Assert.Equal(c.Uid, info.uid);
            Assert.Equal(World.FIRST_TOWN, account.WaitFor<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE).location.sceneID);
            device.Close();
            account.Close();
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ABadPasswordOrATakenNameIsRefusedAndAKnownAccountEntersAtOnce()
    {
        GameServer server = new GameServer(new ServerSettings { Address = "127.0.0.1" });
        server.Start();
        try
        {
            Connection alice = new Connection(server);
            int session = Login(alice, "alice", "secret").sessionID;
            alice.Send(Packet.BuildCreateCharacter(session, "林风", JobType.TANK));
            alice.WaitFor<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END);
            alice.Close();

            LoginReturn wrong = Login(new Connection(server), "alice", "wrong");
            Assert.Equal(World.WRONG_PASSWORD, wrong.errCode);
            Assert.Equal(0, wrong.sessionID);

            Connection again = new Connection(server);
            Assert.Equal(World.HAS_CHARACTER, Login(again, "alice", "secret").errCode);
            Assert.Equal("林风", again.WaitFor<S2C_LoginChar>(Packet.PacketTypeS2C.GS2C_LOGIN_CHAR_INFO).charInfo.name);
            again.WaitFor<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END);

            Connection bob = new Connection(server);
            bob.Send(Packet.BuildCreateCharacter(Login(bob, "bob", "secret").sessionID, "林风", JobType.MASTER));
            Assert.Equal(World.NAME_TAKEN, bob.WaitFor<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR).errorCode);
            Assert.Single(server.World.Characters);
        }
        finally
        {
            server.Stop();
        }
    }
}
