// Stand-in for the game's servers: the requests of the social jobs (see RegisterHandlers in GameServer.cs): chat and
// broadcasts, mail, friends, private messages and flowers, settings, reports to the GM.
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;

public partial class Character
{
    public readonly Dictionary<int, int> Settings = new Dictionary<int, int>();
    public readonly List<Message> Mailbox = new List<Message>();        // mails not yet delivered at a login
    public readonly List<int> Follows = new List<int>();
    public readonly List<int> Blocked = new List<int>();
    public readonly List<int> Recent = new List<int>();
    public readonly List<DiamondSendInfo> FlowersGot = new List<DiamondSendInfo>();
    public int FlowerTotal;
    public DateTime FlowerDay;
    public int FlowersGiven;
    public readonly List<string> GMReplies = new List<string>();        // the GM's answers not yet delivered
    public bool Welcomed;
}

public class GMReport
{
    public int Uid;
    public int Type;
    public string Text;
}

public partial class World
{
    // Social errors (S2C_SocialReturn.errcode, FailTip ids).
    public const int NO_SUCH_PLAYER = -1401;
    public const int NOT_YOURSELF = -1402;
    public const int NO_FLOWERS_LEFT = -1403;

    public const int WORLD_CHANNEL = 1;
    public const int DAILY_FLOWER = 1014;
    public const int FLOWERS_A_DAY = 1;
    public const int BROADCAST_WELCOME = 1;
    public const int MAIL_FOLLOWED = 3;
    public const int MAIL_FLOWER = 4;
    public const int MAIL_TEXT = 13;

    public readonly List<ixtador.BroadCastMsg> Broadcasts = new List<ixtador.BroadCastMsg>();
    public readonly List<GMReport> GMReports = new List<GMReport>();
    readonly Dictionary<long, List<ChatMsg>> m_privateChats = new Dictionary<long, List<ChatMsg>>();

    // The private messages between two characters, oldest first.
    public List<ChatMsg> PrivateChat(int uid1, int uid2)
    {
        long key = ((long)Math.Min(uid1, uid2) << 32) | (uint)Math.Max(uid1, uid2);
        List<ChatMsg> log;
        if (!m_privateChats.TryGetValue(key, out log)) m_privateChats[key] = log = new List<ChatMsg>();
        return log;
    }

    public int FlowersLeft(Character c)
    {
        return c.FlowerDay == Clock.Date ? FLOWERS_A_DAY - c.FlowersGiven : FLOWERS_A_DAY;
    }

    // Broadcast times count as the client counts them: seconds since 1970-01-01 08:00 on the world's clock.
    public int BroadcastNow()
    {
        return (int)(Clock - new DateTime(1970, 1, 1, 8, 0, 0)).TotalSeconds;
    }
}

public partial class GameServer
{
    // Flower kinds 1..3 (C2S_GiveDiamond.type): flowers given, cost in rmb (kind 1 is free).
    static readonly int[] FLOWER_COUNT = { 1, 9, 99 };
    static readonly int[] FLOWER_COST = { 0, 9, 99 };
    static readonly int[] FLOWER_FAME = { 10, 100, 500 };       // what the receiver gets (SendFlowerUI)
    static readonly int[] FLOWER_HONOR = { 200, 500, 1500 };
    const int BROADCAST_DURATION = 300;
    const int BROADCAST_REPEAT = 60;

    // The army a character belongs to (the army area knows it); 0 for none.
    partial void ArmyOf(Character c, ref int armyID);

    void RegisterSocial()
    {
        On<C2S_Chat>(Packet.PacketTypeC2S.C2GS_CHAT_MSG, Chat);
        On<C2S_OpenDialog>(Packet.PacketTypeC2S.C2GS_OPEN_DIALOG, OpenDialog);
        On<C2S_Null>(Packet.PacketTypeC2S.C2GS_GET_SOCIAL_INFO, (s, m) => SendSocialInfo(s));
        On<C2S_SocialCmd>(Packet.PacketTypeC2S.C2GS_FOLLOW, (s, m) => Social(s, m, SocialType.PeopleReqFriend));
        On<C2S_SocialCmd>(Packet.PacketTypeC2S.C2GS_UNFOLLOW, (s, m) => Social(s, m, SocialType.PeopleReqUnfriend));
        On<C2S_SocialCmd>(Packet.PacketTypeC2S.C2GS_BLOCK, (s, m) => Social(s, m, SocialType.PeopleReqBlock));
        On<C2S_GiveDiamond>(Packet.PacketTypeC2S.C2GS_GIVE_DIAMOND, GiveDiamond);
        On<C2S_SocialCmd>(Packet.PacketTypeC2S.C2GS_DIAMOND_INFO, (s, m) => SendDiamondInfo(s, World.FindCharacter(m.targetUid)));
        On<C2S_Null>(Packet.PacketTypeC2S.C2GS_DIAMOND_BOARD, DiamondBoard);
        On<C2S_UpdateSetting>(Packet.PacketTypeC2S.C2GS_UPDATE_SETTING, UpdateSetting);
        OnEnterGame(EnterSocial);
    }

    IEnumerable<Session> InGame()
    {
        lock (m_sessions)
            return m_sessions.Where(o => o.Character != null).ToArray();
    }

    void EnterSocial(Session s)
    {
        Character c = s.Character;
        int now = World.BroadcastNow();
        S2C_BroadCast live = new S2C_BroadCast { bInit = true };
        live.msgs.AddRange(World.Broadcasts.Where(b => b.startTime + b.duration > now));
        s.Send(Packet.PacketTypeS2C.GS2C_BROADCAST_MSG, live);
        SendFlowersLeft(s);
        if (!c.Welcomed)
        {
            c.Welcomed = true;
            c.Mailbox.Add(Mail(World.MAIL_TEXT, 119, "欢迎来到刀塔幻想，" + c.Name));
            Broadcast("&" + World.BROADCAST_WELCOME + "$" + c.Name + "$$");
        }
        if (c.Mailbox.Count > 0)
        {
            S2C_Mail mails = new S2C_Mail();
            mails.messages.AddRange(c.Mailbox);
            c.Mailbox.Clear();
            s.Send(Packet.PacketTypeS2C.GS2C_MAIL, mails);
        }
        if (c.GMReplies.Count > 0)
        {
            S2C_GMResponse replies = new S2C_GMResponse();
            replies.msg.AddRange(c.GMReplies);
            replies.fromGM.AddRange(c.GMReplies.Select(r => true));
            c.GMReplies.Clear();
            s.Send(Packet.PacketTypeS2C.GS2C_GM_RESPONSE, replies);
        }
    }

    // A broadcast of the world: to everyone in the game now, and to those who enter while it lasts.
    void Broadcast(string msg)
    {
        ixtador.BroadCastMsg b = new ixtador.BroadCastMsg { msg = msg, startTime = World.BroadcastNow(), duration = BROADCAST_DURATION, repeatTime = BROADCAST_REPEAT };
        World.Broadcasts.Add(b);
        S2C_BroadCast news = new S2C_BroadCast { bInit = false };
        news.msgs.Add(b);
        foreach (Session o in InGame()) o.Send(Packet.PacketTypeS2C.GS2C_BROADCAST_MSG, news);
    }

    static Message Mail(int type, params object[] keyValues)
    {
        Message m = new Message { type = type };
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
            m.strElements.Add(new KeyValueString { key = (int)keyValues[i], value = keyValues[i + 1].ToString() });
        return m;
    }

    // A mail waits in the character's mailbox for its next login (the client never says a mail was read), and goes to it
    // now too if it is in the game.
    void SendMail(Character to, Message mail)
    {
        to.Mailbox.Add(mail);
        Session o = SessionOf(to);
        if (o == null) return;
        S2C_Mail mails = new S2C_Mail();
        mails.messages.Add(mail);
        o.Send(Packet.PacketTypeS2C.GS2C_MAIL, mails);
    }

    void Chat(Session s, C2S_Chat m)
    {
        Character c = s.Character;
        if (c == null || string.IsNullOrEmpty(m.msg)) return;
        if (m.type == ChatType.ChatType_GM)
        {
            World.GMReports.Add(new GMReport { Uid = c.Uid, Type = m.submitType, Text = m.msg });
            return;
        }
        if (m.type == ChatType.ToSingle)
        {
            PrivateMessage(s, World.FindCharacter(m.id), m.msg);
            return;
        }
        if (m.type != ChatType.USER) return;
        ChatMsg msg = new ChatMsg { type = ChatType.USER, id = m.id, fromUid = c.Uid, fromUsername = c.Name, msg = m.msg, sendTime = Now() };
        foreach (Session o in InGame())
        {
            int army = 0;
            ArmyOf(o.Character, ref army);
            if (o == s || m.id == World.WORLD_CHANNEL || (army != 0 && army == m.id))
                o.Send(Packet.PacketTypeS2C.GS2C_CHAT_MSG, new S2C_Chat { chatMsg = msg });
        }
    }

    void PrivateMessage(Session s, Character to, string text)
    {
        Character c = s.Character;
        if (to == null || to == c) return;
        ChatMsg msg = new ChatMsg { type = ChatType.ToSingle, id = to.Uid, fromUid = c.Uid, fromUsername = c.Name, toUid = to.Uid, msg = text, sendTime = Now() };
        s.Send(Packet.PacketTypeS2C.GS2C_CHAT_MSG, new S2C_Chat { chatMsg = msg });
        if (to.Blocked.Contains(c.Uid)) return;
        World.PrivateChat(c.Uid, to.Uid).Add(msg);
        AddRecent(c, to.Uid);
        AddRecent(to, c.Uid);
        Session o = SessionOf(to);
        if (o != null) o.Send(Packet.PacketTypeS2C.GS2C_CHAT_MSG, new S2C_Chat { chatMsg = msg });
    }

    static void AddRecent(Character c, int uid)
    {
        c.Recent.Remove(uid);
        c.Recent.Insert(0, uid);
    }

    void OpenDialog(Session s, C2S_OpenDialog m)
    {
        Character c = s.Character;
        if (c == null) return;
        List<ChatMsg> log = World.PrivateChat(c.Uid, m.uid);
        S2C_OpenDialog reply = new S2C_OpenDialog { uid = m.uid };
        reply.chatMsgs.AddRange(log);
        s.Send(Packet.PacketTypeS2C.GS2C_OPEN_DIALOG, reply);
        foreach (ChatMsg msg in log)
            if (msg.toUid == c.Uid) msg.bRead = true;
    }

    Socialist Socialist(Character t)
    {
        return new Socialist { uid = t.Uid, name = t.Name, job = t.Job, armyName = t.ArmyName, isOnline = SessionOf(t) != null };
    }

    void SendSocialInfo(Session s)
    {
        Character c = s.Character;
        if (c == null) return;
        S2C_SocialInfo info = new S2C_SocialInfo();
        info.follow.AddRange(c.Follows.Select(u => Socialist(World.FindCharacter(u))));
        info.followed.AddRange(World.Characters.Where(o => o.Follows.Contains(c.Uid)).Select(Socialist));
        info.blacklist.AddRange(c.Blocked.Select(u => Socialist(World.FindCharacter(u))));
        info.recent.AddRange(c.Recent.Select(u => Socialist(World.FindCharacter(u))));
        s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_INFO, info);
    }

    // Follow, unfollow or block another character, by uid or (uid 0) by name.
    void Social(Session s, C2S_SocialCmd m, SocialType type)
    {
        Character c = s.Character;
        if (c == null) return;
        Character t = m.targetUid != 0 ? World.FindCharacter(m.targetUid) : World.FindCharacter(m.targetName);
        int err = t == null ? World.NO_SUCH_PLAYER : t == c ? World.NOT_YOURSELF : 0;
        if (err != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_RETURN, new S2C_SocialReturn { errcode = err, type = (int)type });
            return;
        }
        if (type == SocialType.PeopleReqFriend)
        {
            c.Blocked.Remove(t.Uid);
            if (!c.Follows.Contains(t.Uid))
            {
                c.Follows.Add(t.Uid);
                SendMail(t, Mail(World.MAIL_FOLLOWED, 108, c.Name, 118, c.Uid));
            }
        }
        else if (type == SocialType.PeopleReqUnfriend)
        {
            c.Follows.Remove(t.Uid);
        }
        else
        {
            c.Follows.Remove(t.Uid);
            if (!c.Blocked.Contains(t.Uid)) c.Blocked.Add(t.Uid);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_RETURN, new S2C_SocialReturn { errcode = 0, type = (int)type, people = Socialist(t) });
        SendSocialInfo(s);
    }

    void SendFlowersLeft(Session s)
    {
        S2C_Get_Daily_Info daily = new S2C_Get_Daily_Info { bStart = false };
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_FLOWER, cnt = World.FlowersLeft(s.Character) });
        s.Send(Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO, daily);
    }

    // Flowers to another character: the day's count and the cost are taken; the receiver counts them and gets a mail.
    void GiveDiamond(Session s, C2S_GiveDiamond m)
    {
        Character c = s.Character;
        if (c == null || m.type < 1 || m.type > FLOWER_COUNT.Length) return;
        Character t = World.FindCharacter(m.targetUid);
        int cost = FLOWER_COST[m.type - 1];
        int err = t == null ? World.NO_SUCH_PLAYER
            : t == c ? World.NOT_YOURSELF
            : World.FlowersLeft(c) <= 0 ? World.NO_FLOWERS_LEFT
            : c.Pay(0, cost) != 0 ? World.NOT_ENOUGH_RMB
            : 0;
        if (err != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_RETURN, new S2C_SocialReturn { errcode = err, type = (int)SocialType.PeopleReqFlower });
            SendFlowersLeft(s);
            return;
        }
        if (c.FlowerDay != World.Clock.Date)
        {
            c.FlowerDay = World.Clock.Date;
            c.FlowersGiven = 0;
        }
        c.FlowersGiven++;
        int count = FLOWER_COUNT[m.type - 1];
        t.FlowerTotal += count;
        t.Honor += FLOWER_HONOR[m.type - 1];
        t.Fame += FLOWER_FAME[m.type - 1];
        t.FlowersGot.Insert(0, new DiamondSendInfo { name = c.Name, num = count, time = Now() });
        SendMail(t, Mail(World.MAIL_FLOWER, 109, c.Name, 110, count, 121, FLOWER_HONOR[m.type - 1], 104, FLOWER_FAME[m.type - 1]));
        if (SessionOf(t) != null) SendWallet(SessionOf(t));
        SendWallet(s);
        SendFlowersLeft(s);
        s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_RETURN, new S2C_SocialReturn { errcode = 0, type = (int)SocialType.PeopleReqFlower, people = Socialist(t) });
        SendDiamondInfo(s, t);
    }

    void SendDiamondInfo(Session s, Character t)
    {
        if (t == null) return;
        S2C_DiamondInfo info = new S2C_DiamondInfo { targetUid = t.Uid, targetTotalDiamond = t.FlowerTotal };
        info.infos.AddRange(t.FlowersGot);
        s.Send(Packet.PacketTypeS2C.GS2C_DIAMOND_INFO, info);
    }

    // The characters by flowers received, most first.
    void DiamondBoard(Session s, C2S_Null m)
    {
        S2C_DiamondBoard board = new S2C_DiamondBoard();
        int place = 1;
        foreach (Character c in World.Characters.Where(o => o.FlowerTotal > 0).OrderByDescending(o => o.FlowerTotal))
            board.singles.Add(new DiamondBoardSingle { place = place++, name = c.Name, num = c.FlowerTotal });
        s.Send(Packet.PacketTypeS2C.GS2C_SOCIAL_DIAMOND_BOARD, board);
    }

    // The player's settings, kept for the next login (LoginCharInfo.settings).
    void UpdateSetting(Session s, C2S_UpdateSetting m)
    {
        Character c = s.Character;
        if (c == null) return;
        foreach (Setting setting in m.settings) c.Settings[setting.key] = setting.value;
    }
}
