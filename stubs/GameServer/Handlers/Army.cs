// Stand-in for the game's servers: the requests of the army jobs (see RegisterHandlers in GameServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using ixtador;

// An army (公会): its members by uid, the applications to join it, its log and the rewards its leader hands out.
public class Army
{
    public int ID;
    public string Name;
    public int Level = 1;
    public int Exp;
    public int QQ;
    public string Board = string.Empty;
    public string Des = string.Empty;
    public readonly List<int> Members = new List<int>();
    public readonly Dictionary<int, int> Applies = new Dictionary<int, int>();   // uid -> time applied
    public readonly List<ixtador.ArmyLog> Logs = new List<ixtador.ArmyLog>();
    public readonly Dictionary<int, int> Rewards = new Dictionary<int, int>();   // item id -> count

    public int PlayerMax { get { return World.ARMY_PLAYERS + World.ARMY_PLAYERS_PER_LEVEL * (Level - 1); } }
}

public partial class Character
{
    public int ArmyID;
    public ArmyTitle ArmyTitle;
    public int ArmyWeekPoint;
    public int ArmyTotalPoint;
    public int ArmyLoginTime;
    public readonly List<int> ArmyItems = new List<int>();
}

public partial class World
{
    public const int ARMY_PLAYERS = 20;
    public const int ARMY_PLAYERS_PER_LEVEL = 5;
    public const int ARMY_PAGE = 10;

    // Army errors (S2C_CommErrorReturn.errorCode, rows of FailTipConfig).
    public const int NOT_ENOUGH_MONEY = 1;
    public const int ARMY_NAME_TAKEN = -4101;
    public const int ARMY_ALREADY_IN = -4102;
    public const int ARMY_NOT_ALLOWED = -4103;
    public const int ARMY_FULL = -4104;
    public const int ARMY_NOT_FOUND = -4105;

    public readonly List<Army> Armies = new List<Army>();
    int m_nextArmyID = 1;

    public Army FindArmy(int id)
    {
        return Armies.Find(a => a.ID == id);
    }

    public Character FindCharacter(int uid)
    {
        Character c;
        m_characters.TryGetValue(uid, out c);
        return c;
    }

    public Army CreateArmy(Character leader, string name)
    {
        Army a = new Army { ID = m_nextArmyID++, Name = name };
        Armies.Add(a);
        JoinArmy(a, leader, ArmyTitle.CHAIRMAN);
        return a;
    }

    public void JoinArmy(Army a, Character c, ArmyTitle title)
    {
        foreach (Army other in Armies) other.Applies.Remove(c.Uid);
        a.Members.Add(c.Uid);
        c.ArmyID = a.ID;
        c.ArmyTitle = title;
        c.ArmyWeekPoint = c.ArmyTotalPoint = 0;
    }

    public void LeaveArmy(Army a, Character c)
    {
        a.Members.Remove(c.Uid);
        c.ArmyID = 0;
        c.ArmyTitle = ArmyTitle.MEMBER;
    }

    // Armies ranked by level, then experience.
    public List<Army> RankedArmies()
    {
        List<Army> list = new List<Army>(Armies);
        list.Sort((x, y) => x.Level != y.Level ? y.Level.CompareTo(x.Level) : y.Exp.CompareTo(x.Exp));
        return list;
    }
}

public partial class GameServer
{
    static readonly Dictionary<Type, object> ms_armyTables = new Dictionary<Type, object>();

    // The rows of a table file the game ships (Data/ClientProto/NAME.protodata beside the program).
    static ProtoData<T> Table<T>(string name)
    {
        object t;
        if (!ms_armyTables.TryGetValue(typeof(T), out t))
        {
            t = new ProtoData<T>(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "ClientProto", name + ".protodata")));
            ms_armyTables[typeof(T)] = t;
        }
        return (ProtoData<T>)t;
    }

    void RegisterArmy()
    {
        On<C2S_GetArmyList>(Packet.PacketTypeC2S.C2GS_GET_ARMY_LIST, GetArmyList);
        On<C2S_ArmyCreate>(Packet.PacketTypeC2S.C2GS_CREATE_ARMY, CreateArmy);
        On<C2S_ArmyJoin>(Packet.PacketTypeC2S.C2GS_JOIN_ARMY, JoinArmy);
        On<C2S_ArmyIgnoreJoin>(Packet.PacketTypeC2S.C2GS_CANCEL_JOIN_ARMY, IgnoreJoinArmy);
        On<C2S_ArmyAcceptJoin>(Packet.PacketTypeC2S.C2GS_ACCEPT_JOIN, AcceptJoinArmy);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_LEAVE_ARMY, LeaveArmy);
        On<C2S_ArmyKick>(Packet.PacketTypeC2S.C2GS_KICK_ARMY_PLAYER, KickArmyPlayer);
        On<C2S_ArmySetVice>(Packet.PacketTypeC2S.C2GS_SET_VICE, SetVice);
        On<C2S_ArmyAcceptJoin>(Packet.PacketTypeC2S.C2GS_GIVE_LEADER, GiveLeader);
        On<C2S_ArmyDetail>(Packet.PacketTypeC2S.C2GS_SET_ARMY_DETAIL, SetArmyDetail);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DESTROY_ARMY, DestroyArmy);
        On<C2S_ArmyGiveReward>(Packet.PacketTypeC2S.C2GS_GIVE_REWARD, GiveArmyReward);
        OnEnterGame(s =>
        {
            s.Character.ArmyLoginTime = Now();
            if (s.Character.ArmyID > 0) SendArmyPlayerInfo(s.Character);
        });
    }

    Session SessionOf(Character c)
    {
        lock (m_sessions)
            return m_sessions.Find(x => x.Character == c);
    }

    void ArmyError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_ERROR, new S2C_CommErrorReturn { errorCode = code });
    }

    // The army the character leads (as chairman, or as vice chairman when vice is enough); else an error reply.
    Army LedArmy(Session s, bool viceToo)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID);
        if (a == null || !(c.ArmyTitle == ArmyTitle.CHAIRMAN || (viceToo && c.ArmyTitle == ArmyTitle.VICE_CHAIRMAN)))
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return null;
        }
        return a;
    }

    void SendArmyPlayerInfo(Character c)
    {
        Session s = SessionOf(c);
        if (s == null) return;
        Army a = World.FindArmy(c.ArmyID);
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_PLAYER_INFO, new S2C_ArmyPlayerInfo
        {
            armyID = c.ArmyID,
            armyName = a == null ? string.Empty : a.Name,
            armyTitle = c.ArmyTitle,
            pointRemain = c.ArmyTotalPoint,
        });
    }

    S2C_ArmyBase ArmyBase(Army a)
    {
        return new S2C_ArmyBase
        {
            name = a.Name,
            level = a.Level,
            exp = a.Exp,
            rank = World.RankedArmies().IndexOf(a) + 1,
            playerNum = a.Members.Count,
            playerMax = a.PlayerMax,
            board = a.Board,
            qq = a.QQ,
        };
    }

    List<ixtador.ArmyMember> ArmyMembers(Army a)
    {
        List<ixtador.ArmyMember> list = new List<ixtador.ArmyMember>();
        foreach (int uid in a.Members)
        {
            Character m = World.FindCharacter(uid);
            list.Add(new ixtador.ArmyMember
            {
                uid = m.Uid,
                name = m.Name,
                level = m.Level,
                title = m.ArmyTitle,
                weekPoint = m.ArmyWeekPoint,
                totalPoint = m.ArmyTotalPoint,
                logTime = SessionOf(m) != null ? 0 : Now() - m.ArmyLoginTime,
            });
        }
        return list;
    }

    void SendArmyMembers(Session s, Army a)
    {
        S2C_ArmyMember msg = new S2C_ArmyMember { armyID = a.ID };
        msg.members.AddRange(ArmyMembers(a));
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_MEMBER_INFO, msg);
    }

    void GetArmyList(Session s, C2S_GetArmyList m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(m.armyID);
        switch (m.type)
        {
            case GetArmyType.GETARMYTYPE_LIST_REQUEST:
            {
                List<Army> ranked = World.RankedArmies();
                int maxPage = Math.Max(1, (ranked.Count + World.ARMY_PAGE - 1) / World.ARMY_PAGE);
                S2C_ArmyList list = new S2C_ArmyList { page = m.page, maxPage = maxPage };
                for (int i = (m.page - 1) * World.ARMY_PAGE; i >= 0 && i < ranked.Count && i < m.page * World.ARMY_PAGE; i++)
                {
                    Army r = ranked[i];
                    Character leader = World.FindCharacter(r.Members.Find(u => World.FindCharacter(u).ArmyTitle == ArmyTitle.CHAIRMAN));
                    list.armys.Add(new ixtador.ArmyListInfo
                    {
                        armyID = r.ID,
                        name = r.Name,
                        level = r.Level,
                        rank = i + 1,
                        leaderName = leader == null ? string.Empty : leader.Name,
                        playerNum = r.Members.Count,
                        playerMax = r.PlayerMax,
                        bApply = r.Applies.ContainsKey(c.Uid),
                    });
                }
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_LIST_INFO, list);
                return;
            }
        }
        if (a == null)
        {
            ArmyError(s, World.ARMY_NOT_FOUND);
            return;
        }
        switch (m.type)
        {
            case GetArmyType.GETARMYTYPE_FINDbd_REQUEST:
            case GetArmyType.INFO:
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BASE_INFO, ArmyBase(a));
                break;
            case GetArmyType.GETARMYTYPE_INFO_REQUEST:
                SendArmyMembers(s, a);
                break;
            case GetArmyType.SENDARMY:
            {
                S2C_ArmyListDetail detail = new S2C_ArmyListDetail { exp = a.Exp, description = a.Des };
                detail.members.AddRange(ArmyMembers(a));
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_LIST_DETAIL_INFO, detail);
                break;
            }
            case GetArmyType.LOG:
            {
                S2C_ArmyLog logs = new S2C_ArmyLog { armyID = a.ID };
                foreach (ixtador.ArmyLog l in a.Logs)
                    logs.logs.Add(new ixtador.ArmyLog { uid = l.uid, name = l.name, logType = l.logType, exp = l.exp, num = l.num, time = (Now() - l.time) * 1000 });
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_LOG_INFO, logs);
                break;
            }
            case GetArmyType.APPLY:
            {
                List<int> uids = new List<int>(a.Applies.Keys);
                int maxPage = Math.Max(1, (uids.Count + World.ARMY_PAGE - 1) / World.ARMY_PAGE);
                S2C_ArmyApply applys = new S2C_ArmyApply { armyID = a.ID, page = m.page, maxPage = maxPage };
                for (int i = (m.page - 1) * World.ARMY_PAGE; i >= 0 && i < uids.Count && i < m.page * World.ARMY_PAGE; i++)
                {
                    Character p = World.FindCharacter(uids[i]);
                    applys.applys.Add(new ixtador.ArmyApply { uid = p.Uid, name = p.Name, level = p.Level, time = Now() - a.Applies[p.Uid] });
                }
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_APPLY_INFO, applys);
                break;
            }
            case GetArmyType.REWARD:
            {
                S2C_ArmyReward rewards = new S2C_ArmyReward();
                foreach (KeyValuePair<int, int> r in a.Rewards)
                    if (r.Value > 0) rewards.rewards.Add(new ixtador.ArmyReward { itemID = r.Key, itemCount = r.Value });
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_REWARD_INFO, rewards);
                break;
            }
            case GetArmyType.GetPrivateInfo:
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_QQ_INFO, new S2C_QQInfo { armyID = a.ID, board = a.Board, des = a.Des, qq = a.QQ });
                break;
            default:
                GetArmyActivityList(s, a, m);
                break;
        }
    }

    void CreateArmy(Session s, C2S_ArmyCreate m)
    {
        Character c = s.Character;
        int cost = Table<PayConfig>("PayConfig")[0].createArmyCost;
        if (c.ArmyID > 0)
        {
            ArmyError(s, World.ARMY_ALREADY_IN);
            return;
        }
        if (string.IsNullOrEmpty(m.name) || World.Armies.Exists(a => a.Name == m.name))
        {
            ArmyError(s, World.ARMY_NAME_TAKEN);
            return;
        }
        if (c.Money < cost)
        {
            ArmyError(s, World.NOT_ENOUGH_MONEY);
            return;
        }
        c.Money -= cost;
        SendWallet(s);
        World.CreateArmy(c, m.name);
        SendArmyPlayerInfo(c);
    }

    // An application to an army (bJoin) or its withdrawal.
    void JoinArmy(Session s, C2S_ArmyJoin m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(m.armyID);
        if (a == null)
        {
            ArmyError(s, World.ARMY_NOT_FOUND);
            return;
        }
        if (c.ArmyID > 0)
        {
            ArmyError(s, World.ARMY_ALREADY_IN);
            return;
        }
        if (m.bJoin) a.Applies[c.Uid] = Now();
        else a.Applies.Remove(c.Uid);
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_JOIN, new S2C_JoinInfo { armyID = a.ID, bJoin = m.bJoin, uid = c.Uid });
    }

    // The leader turns down an application (uid -1: all of them).
    void IgnoreJoinArmy(Session s, C2S_ArmyIgnoreJoin m)
    {
        Army a = LedArmy(s, true);
        if (a == null) return;
        List<int> uids = m.uid == -1 ? new List<int>(a.Applies.Keys) : new List<int> { m.uid };
        foreach (int uid in uids)
        {
            if (!a.Applies.Remove(uid)) continue;
            s.Send(Packet.PacketTypeS2C.GS2C_ARMY_JOIN, new S2C_JoinInfo { armyID = a.ID, bJoin = false, uid = uid });
        }
    }

    void AcceptJoinArmy(Session s, C2S_ArmyAcceptJoin m)
    {
        Army a = LedArmy(s, true);
        if (a == null) return;
        Character p = World.FindCharacter(m.uid);
        if (p == null || !a.Applies.ContainsKey(m.uid))
        {
            ArmyError(s, World.ARMY_NOT_FOUND);
            return;
        }
        if (p.ArmyID > 0)
        {
            a.Applies.Remove(m.uid);
            ArmyError(s, World.ARMY_ALREADY_IN);
            return;
        }
        if (a.Members.Count >= a.PlayerMax)
        {
            ArmyError(s, World.ARMY_FULL);
            return;
        }
        World.JoinArmy(a, p, ArmyTitle.MEMBER);
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_JOIN, new S2C_JoinInfo { armyID = a.ID, bJoin = true, uid = p.Uid });
        SendArmyPlayerInfo(p);
    }

    void LeaveArmy(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID);
        if (a == null || c.ArmyTitle == ArmyTitle.CHAIRMAN)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        World.LeaveArmy(a, c);
        SendArmyPlayerInfo(c);
    }

    void KickArmyPlayer(Session s, C2S_ArmyKick m)
    {
        Army a = LedArmy(s, true);
        if (a == null) return;
        Character p = World.FindCharacter(m.uid);
        if (p == null || p.ArmyID != a.ID || p == s.Character || p.ArmyTitle == ArmyTitle.CHAIRMAN
            || (s.Character.ArmyTitle == ArmyTitle.VICE_CHAIRMAN && p.ArmyTitle != ArmyTitle.MEMBER))
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        World.LeaveArmy(a, p);
        SendArmyMembers(s, a);
        SendArmyPlayerInfo(p);
    }

    void SetVice(Session s, C2S_ArmySetVice m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        Character p = World.FindCharacter(m.uid);
        if (p == null || p.ArmyID != a.ID || p.ArmyTitle == ArmyTitle.CHAIRMAN)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        p.ArmyTitle = m.bVice ? ArmyTitle.VICE_CHAIRMAN : ArmyTitle.MEMBER;
        SendArmyMembers(s, a);
        SendArmyPlayerInfo(p);
    }

    void GiveLeader(Session s, C2S_ArmyAcceptJoin m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        Character p = World.FindCharacter(m.uid);
        if (p == null || p.ArmyID != a.ID || p == s.Character)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        p.ArmyTitle = ArmyTitle.CHAIRMAN;
        s.Character.ArmyTitle = ArmyTitle.MEMBER;
        SendArmyMembers(s, a);
        SendArmyPlayerInfo(s.Character);
        SendArmyPlayerInfo(p);
    }

    // QQ 0 and empty texts leave a value as it is; QQ -1 clears it.
    void SetArmyDetail(Session s, C2S_ArmyDetail m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        if (m.qq != 0) a.QQ = Math.Max(0, m.qq);
        if (!string.IsNullOrEmpty(m.board)) a.Board = m.board;
        if (!string.IsNullOrEmpty(m.des)) a.Des = m.des;
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BASE_INFO, ArmyBase(a));
    }

    void DestroyArmy(Session s, C2S_BlankInfo m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        World.Armies.Remove(a);
        foreach (int uid in a.Members.ToArray())
        {
            Character p = World.FindCharacter(uid);
            World.LeaveArmy(a, p);
            SendArmyPlayerInfo(p);
        }
    }

    void GiveArmyReward(Session s, C2S_ArmyGiveReward m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        Character p = World.FindCharacter(m.uid);
        int count;
        if (p == null || p.ArmyID != a.ID || !a.Rewards.TryGetValue(m.itemID, out count) || count <= 0)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        a.Rewards[m.itemID] = count - 1;
        p.ArmyItems.Add(m.itemID);
        a.Logs.Insert(0, new ixtador.ArmyLog { uid = p.Uid, name = p.Name, logType = ixtador.ArmyLog.ArmyLogType.ALT_USE_INCENSE, num = m.itemID, time = Now() });
        S2C_ArmyReward rewards = new S2C_ArmyReward();
        foreach (KeyValuePair<int, int> r in a.Rewards)
            if (r.Value > 0) rewards.rewards.Add(new ixtador.ArmyReward { itemID = r.Key, itemCount = r.Value });
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_REWARD_INFO, rewards);
    }

    void GetArmyActivityList(Session s, Army a, C2S_GetArmyList m)
    {
    }
}
