// Stand-in for the game's servers: login, character creation and entering the game.
using System;
using ixtador;

public partial class GameServer
{
    void RegisterLogin()
    {
        On<User>(Packet.PacketTypeC2S.C2LS_LOGIN, (s, m) => Login(s, m.username, m.password));
        On<DeviceID>(Packet.PacketTypeC2S.C2LS_LOGIN_DEVICE_ID, (s, m) => Login(s, "device:" + m.deviceID, string.Empty));
        On<PlatformUser>(Packet.PacketTypeC2S.C2LS_LOGIN_PLATFORM_ID, (s, m) => Login(s, m.platformID, m.session));
        On<C2S_HeartBeat>(Packet.PacketTypeC2S.C2GS_HEART_BEAT, (s, m) => { });
        On<C2S_CreateCharacter>(Packet.PacketTypeC2S.C2GS_CREATE_CHARACTER, CreateCharacter);
    }

    // the world's clock in unix time (the client shows it in its own time zone, as the world's clock reads)
    int Now()
    {
        return (int)new DateTimeOffset(World.Clock).ToUnixTimeSeconds();
    }

    void Login(Session s, string name, string password)
    {
        int errCode;
        s.Account = World.Login(name, password, out errCode);
        LoginReturn ret = new LoginReturn { errCode = errCode, serverTime = Now() };
        if (s.Account != null)
        {
            s.SessionID = World.NewSessionID();
            ret.sessionID = s.SessionID;
        }
        s.Send(Packet.PacketTypeS2C.LS2C_LOGIN, ret);
        if (errCode == World.HAS_CHARACTER) EnterGame(s);
        if (s.Account == null) System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => s.Reset());
    }

    void CreateCharacter(Session s, C2S_CreateCharacter m)
    {
        int errCode;
        if (s.Account == null || s.Character != null || World.CreateCharacter(s.Account, m.username, (int)m.job, out errCode) == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = World.NAME_TAKEN });
            return;
        }
        s.Character.Money = m_settings.StartMoney;
        s.Character.Level = m_settings.StartLevel;
        EnterGame(s);
    }

    // What the client reads when a character enters the game: its info, its scene, what it owns, then the end.
    void EnterGame(Session s)
    {
        Character c = s.Character;
        LoginCharInfo info = new LoginCharInfo
        {
            uid = c.Uid,
            name = c.Name,
            job = c.Job,
            lv = c.Level,
            exp = c.Exp,
            hp = 100 * c.Level,
            stamina = c.Stamina,
            titleID = c.TitleID,
            cg_id = c.CGID,
            pet = BattlePetID(c),
            masterRecordUrl = m_settings.Address,
            masterRecordPort = HttpPort.ToString(),
            rmbToGold = TopUpOffers(c),
        };
        foreach (System.Collections.Generic.KeyValuePair<int, int> kv in c.Settings) info.settings.Add(new Setting { key = kv.Key, value = kv.Value });
        s.Send(Packet.PacketTypeS2C.GS2C_LOGIN_CHAR_INFO, new S2C_LoginChar { charInfo = info });
        s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, new S2C_PlayerLocation { location = new ScenePosition { sceneID = c.SceneID, position = c.Position } });
        SendWallet(s);
        foreach (Action<Session> push in m_enterGame) push(s);
        s.Send(Packet.PacketTypeS2C.GS2C_LOGIN_END, new S2C_LoginEnd());
    }

    void SendStamina(Session s)
    {
        S2C_RefreshAttr power = new S2C_RefreshAttr();
        power.refreshAttrs.Add(new RefreshAttr { attrName = 100, attrValue = s.Character.Stamina * 1000 });
        s.Send(Packet.PacketTypeS2C.GS2C_REFRESH_ATTR, power);
    }

    void SendWallet(Session s)
    {
        Character c = s.Character;
        s.Send(Packet.PacketTypeS2C.GS2C_GET_WALLET, new S2C_Wallet { wallet = new Wallet { uid = c.Uid, money = c.Money, rmb = c.Rmb, honor = c.Honor, fame = c.Fame, star = c.Star } });
    }

    // Pays (Character.Pay) and sends the wallet; else sends the error reply, if any, the code of what is short.
    bool Pay(Session s, int money, int rmb, Action<Session, int> error = null)
    {
        int code = s.Character.Pay(money, rmb);
        if (code == 0) SendWallet(s);
        else if (error != null) error(s, code);
        return code == 0;
    }
}
