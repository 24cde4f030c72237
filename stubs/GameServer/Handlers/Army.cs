// Stand-in for the game's servers: the requests of the army jobs (see RegisterHandlers in GameServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;

// An army (公会): its members by uid, the applications to join it, its log and the rewards its leader hands out.
public partial class Army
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
    public string ArmyName = string.Empty;
    public ArmyTitle ArmyTitle;
    public int ArmyWeekPoint;
    public int ArmyTotalPoint;
    public int ArmyLoginTime;

    // Daily counts (GetDailyInfo): used today and, from yesterday, left to get back, by daily type.
    public int DailyDay;
    public readonly Dictionary<int, int> DailyUsed = new Dictionary<int, int>();
    public readonly Dictionary<int, int> DailyBack = new Dictionary<int, int>();

    // Registration sign-in (UI_QianDao): days signed in a row, and the day of the last.
    public int SignInDays;
    public int SignInDay = -1;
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
    public const int ARMY_BAD_NAME = -4106;

    public readonly List<Army> Armies = new List<Army>();
    int m_nextArmyID = WORLD_CHANNEL + 1;       // an army's id is its chat channel's (UI_Chat.OnSend): not the world's

    public Army FindArmy(int id)
    {
        return Armies.Find(a => a.ID == id);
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
        c.ArmyName = a.Name;
        c.ArmyTitle = title;
        c.ArmyWeekPoint = c.ArmyTotalPoint = 0;
    }

    public void LeaveArmy(Army a, Character c)
    {
        a.Members.Remove(c.Uid);
        c.ArmyID = 0;
        c.ArmyName = string.Empty;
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
    // The rows of a table file the game ships (Data/ClientProto/NAME.protodata beside the program).

    void RegisterArmy()
    {
        RegisterDaily();
        RegisterGuard();
        RegisterAdventure();
        RegisterArmyActivities();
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

    // The army channel's lines reach its members (Social's Chat).
    partial void ArmyOf(Character c, ref int armyID)
    {
        armyID = c.ArmyID;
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
        SendArmyActivityInfo(s);    // first: the client reads the activity info of a member with a title (TopIconMobile_RiChangHuoDong)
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
        int cost = Rows<PayConfig>("PayConfig")[0].createArmyCost;
        if (c.ArmyID > 0)
        {
            ArmyError(s, World.ARMY_ALREADY_IN);
            return;
        }
        if (string.IsNullOrEmpty(m.name))
        {
            ArmyError(s, World.ARMY_BAD_NAME);
            return;
        }
        if (World.Armies.Exists(a => a.Name == m.name))
        {
            ArmyError(s, World.ARMY_NAME_TAKEN);
            return;
        }
        if (!Pay(s, cost, 0, ArmyError)) return;
        World.CreateArmy(c, m.name).Level = m_settings.StartArmyLevel;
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
        Grant(p, m.itemID, 1);
        a.Logs.Insert(0, new ixtador.ArmyLog { uid = p.Uid, name = p.Name, logType = ixtador.ArmyLog.ArmyLogType.ALT_USE_INCENSE, num = m.itemID, time = Now() });
        S2C_ArmyReward rewards = new S2C_ArmyReward();
        foreach (KeyValuePair<int, int> r in a.Rewards)
            if (r.Value > 0) rewards.rewards.Add(new ixtador.ArmyReward { itemID = r.Key, itemCount = r.Value });
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_REWARD_INFO, rewards);
    }

}

// Daily counts (每日): what a character may do a number of times a day, and the daily rewards.
public partial class World
{
    public const int DAILY_MONEY_TREE = 1007;
    public const int DAILY_LOGIN_REWARD = 1008;
    public const int DAILY_SIGN_IN = 1020;
    public const int DAILY_SIGN_IN_VIP = 1021;
    public const int DAILY_LOTTERY = 1025;
    public const int SIGN_IN_DAYS = 5;
    public const int SIGN_IN_VIP_LEVEL = 3;
    public const int STAMINA_BOUGHT = 40;      // a buy's stamina, as the pages name it

    // Daily errors (S2C_CommErrorReturn.errorCode, rows of FailTipConfig).
    public const int DAILY_USED_UP = -4201;

    public const int LOTTERY_OTHERS = 100;     // chances of the last grade against the prizes left

    public int LotteryDay = -1;
    public readonly List<int> LotteryRemain = new List<int>();
    public readonly List<LotteryRecord> LotteryRecords = new List<LotteryRecord>();

    public int Today()
    {
        return (int)(Clock.Date - DateTime.UnixEpoch).TotalDays;
    }
}

public partial class GameServer
{
    // The lines of the rewards page (Rewards.cs).
    static readonly int[] ms_rewardTypes =
    {
        SD.DAILY_NEWPLAYER_LOGIN_REWARD, SD.DAILY_NEWPLAYER_ONLINE_REWARD, SD.DAILY_RANKREWARD, SD.DAILY_ARMY_REWARD, SD.DAILY_STAMINA_REWARD,
        SD.DAILY_NEW_PLAYER_CARD, SD.DAILY_DUAL_RANK_REWARD, SD.DAILY_GOD_REWARD, SD.DAILY_REWARD_BOSS1, SD.DAILY_REWARD_BOSS2,
        SD.DAILY_REWARD_BOSS3, SD.DAILY_REWARD_BOSS4,
    };

    // The daily types these jobs count, with how many a day (VIP level 0: top-up never comes back paid), and the rewards.
    static readonly int[] ms_dailyTypes = new[] { World.DAILY_MONEY_TREE, World.DAILY_LOGIN_REWARD, World.DAILY_SIGN_IN, World.DAILY_LOTTERY, World.DAILY_GUARD,
        World.DAILY_ADVENTURE_POINT, SD.DAILY_TILI, SD.DAILY_STONE_FREE, SD.DAILY_ELITE_RESET_COUNT }.Concat(ms_rewardTypes).ToArray();

    static int DailyMax(Character c, int type)
    {
        switch (type)
        {
            case World.DAILY_MONEY_TREE: return VipRow(c).rmbToMoneyCount;
            case World.DAILY_LOGIN_REWARD: return 1;
            case World.DAILY_SIGN_IN: return 1;
            case World.DAILY_LOTTERY: return 1;
            case World.DAILY_GUARD: return Rows<GuardCountConfig>("GuardCountConfig").Count;
            case World.DAILY_ADVENTURE_POINT: return World.ADVENTURE_POINT_BUYS;
            case SD.DAILY_TILI: return VipRow(c).buyStaminaCount;
            case SD.DAILY_ELITE_RESET_COUNT: return VipRow(c).eliteCount;
        }
        return 0;
    }

    // A new day in the game: yesterday's unused daily reward and free digs can be got back; the counts start again.
    void NewDay(Character c)
    {
        int today = World.Today();
        if (c.DailyDay == today) return;
        c.DailyBack.Clear();
        if (c.DailyDay == today - 1)
        {
            c.DailyBack[World.DAILY_LOGIN_REWARD] = DailyLeft(c, World.DAILY_LOGIN_REWARD);
            c.DailyBack[SD.DAILY_STONE_FREE] = c.FreeDigs;
        }
        c.DailyUsed.Clear();
        c.DailyDay = today;
        c.FreeDigs = World.FREE_DIGS;
        c.LoginDays++;
    }

    static int DailyUsed(Character c, int type)
    {
        int n;
        c.DailyUsed.TryGetValue(type, out n);
        return n;
    }

    static int DailyLeft(Character c, int type)
    {
        return Math.Max(0, DailyMax(c, type) - DailyUsed(c, type));
    }

    GetDailyInfo DailyInfo(Character c, int type)
    {
        int back;
        if (IsReward(type)) return RewardInfo(c, type);
        c.DailyBack.TryGetValue(type, out back);
        GetDailyInfo info = new GetDailyInfo { type = type, cnt = DailyLeft(c, type), useCnt = DailyUsed(c, type), back = back };
        // stamina bought and the elite resets: useCnt the next one's number (its price); the free digs are the mine's
        if (type == SD.DAILY_TILI || type == SD.DAILY_ELITE_RESET_COUNT) info.useCnt++;
        if (type == SD.DAILY_STONE_FREE) info.cnt = c.FreeDigs;
        if (type == World.DAILY_SIGN_IN)
        {
            // cnt: days of the row still to come (after the fifth, the fifth again); useCnt: whether today's is still to take.
            bool signed = c.SignInDay == World.Today();
            info.cnt = World.SIGN_IN_DAYS - (signed ? Math.Min(c.SignInDays, World.SIGN_IN_DAYS) : Math.Min(SignInRow(c), World.SIGN_IN_DAYS - 1));
            info.useCnt = signed ? 0 : 1;
        }
        if (type == World.DAILY_LOTTERY)
        {
            // useCnt: the arena rank held, from 0 (the page shows it + 1); no rank, no draw (the page says "无排名")
            info.useCnt = World.ArenaRanks.IndexOf(c.Uid);
            if (info.useCnt < 0) info.cnt = 0;
        }
        return info;
    }

    // Days signed in a row before today (the row breaks when a day is missed).
    int SignInRow(Character c)
    {
        int today = World.Today();
        if (c.SignInDay == today) return c.SignInDays - 1;
        return c.SignInDay == today - 1 ? c.SignInDays : 0;
    }

    void SendDaily(Session s, bool start, params int[] types)
    {
        NewDay(s.Character);
        S2C_Get_Daily_Info msg = new S2C_Get_Daily_Info { bStart = start };
        foreach (int type in types) msg.infos.Add(DailyInfo(s.Character, type));
        s.Send(Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO, msg);
    }

    void DailyError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_ACTIVITY_ERROR, new S2C_CommErrorReturn { errorCode = code });
    }

    void DailyReward(Session s, int type, int value, params Reward[] rewards)
    {
        S2C_Daily_Reward_Return msg = new S2C_Daily_Reward_Return { dailyType = type, value = value, name = s.Character.Name };
        msg.rewards.AddRange(rewards);
        s.Send(Packet.PacketTypeS2C.GS2C_DAILY_REWARD_RETURN, msg);
    }

    // A daily request: the types these jobs count here, any other to the handler another job registered before.
    void OnDaily(Packet.PacketTypeC2S type, Action<Session, C2S_UseDailyType> handler)
    {
        KeyValuePair<Type, Action<Session, object>> other;
        bool hasOther = m_handlers.TryGetValue((int)type, out other);
        On<C2S_UseDailyType>(type, (s, m) =>
        {
            if (hasOther && Array.IndexOf(ms_dailyTypes, m.dailyType) < 0) other.Value(s, m);
            else handler(s, m);
        });
    }

    void RegisterDaily()
    {
        OnDaily(Packet.PacketTypeC2S.C2GS_USE_DAILY, UseDaily);
        OnDaily(Packet.PacketTypeC2S.C2GS_GETBACK_DAILY, GetBackDaily);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_LOTTERY_INFO, GetLotteryInfo);
        OnEnterGame(s =>
        {
            s.Character.OnlineSince = World.Clock;
            SendDaily(s, true, ms_dailyTypes);
        });
    }

    void UseDaily(Session s, C2S_UseDailyType m)
    {
        Character c = s.Character;
        NewDay(c);
        // the day's count comes after a refusal too: the pages wait for it
        bool done = !(m.dailyType == World.DAILY_SIGN_IN ? c.SignInDay == World.Today() : IsReward(m.dailyType) ? RewardValue(c, m.dailyType) < 0 : DailyLeft(c, m.dailyType) <= 0);
        if (!done) DailyError(s, World.DAILY_USED_UP);
        else switch (m.dailyType)
        {
            case World.DAILY_LOGIN_REWARD:
                LoginReward(s);
                break;
            case World.DAILY_MONEY_TREE:
                done = MoneyTree(s);
                break;
            case World.DAILY_SIGN_IN:
                SignIn(s);
                break;
            case World.DAILY_LOTTERY:
                done = Lottery(s);
                break;
            case SD.DAILY_TILI:
                done = BuyStamina(s);
                break;
            default:
                if (!IsReward(m.dailyType))
                {
                    DailyError(s, World.DAILY_USED_UP);
                    return;
                }
                TakeReward(s, m.dailyType);
                break;
        }
        if (done)
        {
            c.DailyUsed[m.dailyType] = DailyUsed(c, m.dailyType) + 1;
            SendWallet(s);
        }
        SendDaily(s, false, m.dailyType);
    }

    // Yesterday's unused daily reward, or free digs, for gold.
    void GetBackDaily(Session s, C2S_UseDailyType m)
    {
        Character c = s.Character;
        NewDay(c);
        bool digs = m.dailyType == SD.DAILY_STONE_FREE;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        int back, cost = digs ? pay.getBackStoneFree : pay.getBackDailyReward;
        if (m.dailyType != World.DAILY_LOGIN_REWARD && !digs || !c.DailyBack.TryGetValue(m.dailyType, out back) || back <= 0)
        {
            DailyError(s, World.DAILY_USED_UP);
            return;
        }
        if (!Pay(s, 0, cost, DailyError)) return;
        c.DailyBack[m.dailyType] = digs ? 0 : back - 1;
        if (digs) c.FreeDigs += back;
        else LoginReward(s);
        SendWallet(s);
        SendDaily(s, false, m.dailyType);
    }

    // The daily reward for coming online: silver by level (PayTable.GetDailyRewardMoneyByLv).
    void LoginReward(Session s)
    {
        Character c = s.Character;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        int money = Math.Max(1, (int)(pay.onlineRewardK.ToFloat() * (pay.onlineRewardB.ToFloat() + c.Level)));
        c.Money += money;
        DailyReward(s, World.DAILY_LOGIN_REWARD, c.Level, new Reward { type = Reward.RewardType.MONEY, count = money });
    }

    // The money tree (摇钱树): gold for silver, the gold by how many times today (ActivityTable.GetRmbToMoneyCost).
    bool MoneyTree(Session s)
    {
        Character c = s.Character;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        int used = DailyUsed(c, World.DAILY_MONEY_TREE), last = 0, lastRmb = 0, cost = -1;
        foreach (RmbToMoneyConfig row in Rows<RmbToMoneyConfig>("RmbToMoneyConfig"))
        {
            if (used > last && used < row.count) cost = lastRmb;
            if (used == row.count) cost = row.rmb;
            last = row.count;
            lastRmb = row.rmb;
        }
        if (cost < 0) cost = lastRmb;
        if (!Pay(s, 0, cost, DailyError)) return false;
        c.Money += (int)(pay.rmbToMoneyK.ToFloat() * (c.Level + pay.rmbToMoneyB.ToFloat()));
        return true;
    }

    // A sign-in of the registration row (UI_QianDao): the reward of the day in the row (RegisterRewardTable).
    void SignIn(Session s)
    {
        Character c = s.Character;
        int day = Math.Min(SignInRow(c), World.SIGN_IN_DAYS - 1) + 1;
        c.SignInDays = SignInRow(c) + 1;
        c.SignInDay = World.Today();
        GiveReward(s, Rows<RegisterRewardConfig>("RegisterRewardConfig").Find(r => r.id == day));
        DailyReward(s, World.DAILY_SIGN_IN, day);
    }

    // Stamina bought for gold, by the buy's number (StaminaConfig: the price of the last row it has reached).
    bool BuyStamina(Session s)
    {
        Character c = s.Character;
        int number = DailyUsed(c, SD.DAILY_TILI) + 1, cost = 0;
        foreach (StaminaConfig row in Rows<StaminaConfig>("StaminaConfig"))
            if (row.count <= number) cost = row.rmb;
        if (!Pay(s, 0, cost, DailyError)) return false;
        c.Stamina += World.STAMINA_BOUGHT;
        SendStamina(s);
        return true;
    }

    static readonly Random ms_dailyRandom = new Random();

    // The day's lottery (抽奖): prizes left of each grade today, and who won what.
    void LotteryDay()
    {
        if (World.LotteryDay == World.Today()) return;
        World.LotteryDay = World.Today();
        World.LotteryRemain.Clear();
        foreach (LotteryConfig row in Rows<LotteryConfig>("LotteryConfig")) World.LotteryRemain.Add(row.count);
        World.LotteryRecords.Clear();
    }

    void GetLotteryInfo(Session s, C2S_BlankInfo m)
    {
        LotteryDay();
        S2C_LotteryInfo info = new S2C_LotteryInfo();
        info.remainCounts.AddRange(World.LotteryRemain);
        info.rewards.AddRange(World.LotteryRecords);
        s.Send(Packet.PacketTypeS2C.GS2C_LOTTERY_INFO, info);
    }

    // A draw for gold: a grade with prizes left, by how many are left (the last grade has no limit), for its silver.
    bool Lottery(Session s)
    {
        Character c = s.Character;
        int cost = Rows<PayConfig>("PayConfig")[0].lotteryRmb;
        if (!Pay(s, 0, cost, DailyError)) return false;
        LotteryDay();
        List<LotteryConfig> rows = Rows<LotteryConfig>("LotteryConfig");
        int last = rows.Count - 1, total = World.LOTTERY_OTHERS, grade = last;
        for (int i = 0; i < last; i++) total += World.LotteryRemain[i];
        int roll = ms_dailyRandom.Next(total);
        for (int i = 0; i < last; i++)
        {
            if (roll < World.LotteryRemain[i])
            {
                grade = i;
                World.LotteryRemain[i]--;
                break;
            }
            roll -= World.LotteryRemain[i];
        }
        int money = rows[grade].money * 10000;
        c.Money += money;
        World.LotteryRecords.Add(new LotteryRecord { time = Now(), name = c.Name, reward = grade });
        DailyReward(s, World.DAILY_LOTTERY, grade, new Reward { type = Reward.RewardType.MONEY, count = money });
        return true;
    }
}

// Caravan escort (商队护送): the merchant to escort, the materials it may give, the cooldown between escorts.
public partial class Character
{
    public int GuardMerchant = 1;
    public int GuardRefreshes;
    public readonly List<int> GuardItems = new List<int>();
    public readonly List<int> GuardCounts = new List<int>();
    public int GuardLockSlot = -1;
    public int GuardReadyTime;
}

public partial class World
{
    public const int DAILY_GUARD = 1029;
    public const int GUARD_CHOICES = 3;
    public const int GUARD_COOLING = -4301;
    public const int GUARD_TOP_MERCHANT = -4302;
    public const int GUARD_VIP_ONLY = -4303;
    public static readonly int[] GUARD_ITEM_COUNTS = { 5, 10, 20 };
}

public partial class GameServer
{
    void RegisterGuard()
    {
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_GUARD_INFO, (s, m) => SendGuardInfo(s));
        On<C2S_GuardMerchant>(Packet.PacketTypeC2S.C2GS_GUARD_MERCHANT_UPGRADE, GuardMerchantUpgrade);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GUARD_REFRESH_ITEM, GuardRefreshItem);
        On<C2S_GuardLockItem>(Packet.PacketTypeC2S.C2GS_GUARD_LOCK_ITEM, GuardLockItem);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GUARD_CLEAR_COOLDOWN, GuardClearCoolDown);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GUARD_USE_DAILY, GuardUseDaily);
    }

    void GuardError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_GUARD_ERROR, new S2C_ErrorCode { errCode = code });
    }

    // New materials to choose from: each a material of GuardItemTable, in one of the counts it prices.
    static void GuardNewItems(Character c)
    {
        List<GuardItemConfig> items = Rows<GuardItemConfig>("GuardItemConfig");
        c.GuardItems.Clear();
        c.GuardCounts.Clear();
        for (int i = 0; i < World.GUARD_CHOICES; i++)
        {
            c.GuardItems.Add(items[ms_dailyRandom.Next(items.Count)].id);
            c.GuardCounts.Add(World.GUARD_ITEM_COUNTS[ms_dailyRandom.Next(World.GUARD_ITEM_COUNTS.Length)]);
        }
        c.GuardLockSlot = -1;
    }

    void SendGuardInfo(Session s)
    {
        Character c = s.Character;
        if (c.GuardItems.Count == 0) GuardNewItems(c);
        S2C_GuardInfo info = new S2C_GuardInfo
        {
            merchantLevel = c.GuardMerchant,
            merchantCount = c.GuardRefreshes,
            coolDown = Math.Max(0, c.GuardReadyTime - Now()),
            lockSlot = c.GuardLockSlot,
        };
        info.itemIDs.AddRange(c.GuardItems);
        info.itemCounts.AddRange(c.GuardCounts);
        s.Send(Packet.PacketTypeS2C.GS2C_GUARD_INFO, info);
    }

    // The VIP level: by gold topped up, and a top-up never comes back paid.
    static int VipLevel(Character c)
    {
        return ItemTables.VipLevel(c.VipPoint);
    }

    // The VIP table's row of the character's level: what that level may do.
    static VIPUpgradeConfig VipRow(Character c)
    {
        return Rows<VIPUpgradeConfig>("VIPUpgradeConfig").Find(r => r.level == VipLevel(c));
    }

    // A refresh of the merchant (GuardRefreshTable by refreshes made, the last price after): a chance of a higher one;
    // to the top merchant at once for the VIPs that may.
    void GuardMerchantUpgrade(Session s, C2S_GuardMerchant m)
    {
        Character c = s.Character;
        int top = Rows<GuardMerchantConfig>("GuardMerchantConfig").Count;
        if (m.bToMax && VipRow(c).guardFullRefresh == 0)
        {
            GuardError(s, World.GUARD_VIP_ONLY);
            return;
        }
        if (c.GuardMerchant >= top)
        {
            GuardError(s, World.GUARD_TOP_MERCHANT);
            return;
        }
        int cost = m.bToMax ? Rows<PayConfig>("PayConfig")[0].guardFullCost : 0;
        if (!m.bToMax)
        {
            foreach (GuardRefreshConfig row in Rows<GuardRefreshConfig>("GuardRefreshConfig")) cost = Math.Max(cost, row.cost);
            GuardRefreshConfig priced = Rows<GuardRefreshConfig>("GuardRefreshConfig").Find(r => r.id == c.GuardRefreshes);
            if (priced != null) cost = priced.cost;
        }
        if (!Pay(s, 0, cost, GuardError)) return;
        c.GuardRefreshes++;
        if (m.bToMax) c.GuardMerchant = top;
        else if (ms_dailyRandom.Next(2) == 0) c.GuardMerchant++;
        SendGuardInfo(s);
    }

    void GuardRefreshItem(Session s, C2S_BlankInfo m)
    {
        if (!Pay(s, 0, Rows<PayConfig>("PayConfig")[0].guardItemRefresh, GuardError)) return;
        GuardNewItems(s.Character);
        SendGuardInfo(s);
    }

    // A material locked is the one the next escort gives (GuardItemTable's price for its count); VIPs only.
    void GuardLockItem(Session s, C2S_GuardLockItem m)
    {
        Character c = s.Character;
        if (VipRow(c).guardLock == 0)
        {
            GuardError(s, World.GUARD_VIP_ONLY);
            return;
        }
        if (m.itemSlot < 0 || m.itemSlot >= c.GuardItems.Count) return;
        GuardItemConfig item = Rows<GuardItemConfig>("GuardItemConfig").Find(r => r.id == c.GuardItems[m.itemSlot]);
        int count = c.GuardCounts[m.itemSlot];
        if (!Pay(s, 0, count == 5 ? item.lockCost5 : count == 10 ? item.lockCost10 : item.lockCost20, GuardError)) return;
        c.GuardLockSlot = m.itemSlot;
        SendGuardInfo(s);
    }

    // A gold a minute of cooldown left.
    void GuardClearCoolDown(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        int left = c.GuardReadyTime - Now();
        if (left <= 0 || !Pay(s, 0, (left + 59) / 60, GuardError)) return;
        c.GuardReadyTime = 0;
        SendGuardInfo(s);
    }

    // An escort: silver by level and merchant, the locked (else a chosen) material; then the cooldown of the
    // day's escort count (GuardCountTable, minutes) and a new merchant.
    void GuardUseDaily(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        NewDay(c);
        int used = DailyUsed(c, World.DAILY_GUARD);
        if (DailyLeft(c, World.DAILY_GUARD) <= 0)
        {
            GuardError(s, World.DAILY_USED_UP);
            return;
        }
        if (c.GuardReadyTime > Now())
        {
            GuardError(s, World.GUARD_COOLING);
            return;
        }
        GuardCountConfig count = Rows<GuardCountConfig>("GuardCountConfig").Find(r => r.id == used);
        if (!Pay(s, 0, count.costRmb, GuardError)) return;
        if (c.GuardItems.Count == 0) GuardNewItems(c);
        GuardMerchantConfig merchant = Rows<GuardMerchantConfig>("GuardMerchantConfig").Find(r => r.id == c.GuardMerchant);
        int money = (int)(c.Level * Rows<PayConfig>("PayConfig")[0].guardMoneyK * (1 + merchant.addPercent.ToFloat()));
        int slot = c.GuardLockSlot >= 0 ? c.GuardLockSlot : ms_dailyRandom.Next(c.GuardItems.Count);
        S2C_GuardReturn ret = new S2C_GuardReturn { itemID = c.GuardItems[slot], itemCount = c.GuardCounts[slot], addMoney = money };
        c.Money += money;
        Grant(c, ret.itemID, ret.itemCount);
        c.DailyUsed[World.DAILY_GUARD] = used + 1;
        c.GuardReadyTime = Now() + count.coolDown * 60;
        c.GuardMerchant = 1;
        c.GuardRefreshes = 0;
        GuardNewItems(c);
        SendWallet(s);
        SendDaily(s, false, World.DAILY_GUARD);
        s.Send(Packet.PacketTypeS2C.GS2C_GUARD_RETURN, ret);
        SendGuardInfo(s);
    }
}

// Adventure map (冒险地图): hunting maps (id 100 and up, for silver, spending hunting points) and wild maps (below 100,
// experience for the pet sent); on each map the blocks in turn, the tool level, the cooldown.
public class AdventureMap
{
    public int MaxBlockID;      // the last block done (0: none yet)
    public int ToolLevel;       // the tool's AdventureExtra row, from 0 (the client's index of the table)
    public int ReadyTime;
}

public partial class Character
{
    public readonly Dictionary<int, AdventureMap> Adventures = new Dictionary<int, AdventureMap>();
    public int AdventurePoint = World.ADVENTURE_MAX_POINT;
    public int AdventurePointTime;
    public int AdventureRefreshes;
    public readonly Dictionary<int, int> AdventurePetExp = new Dictionary<int, int>();   // pet id -> experience won, for the pets
}

public partial class World
{
    public const int DAILY_ADVENTURE_POINT = 1023;
    public const int ADVENTURE_MAX_POINT = 8;
    public const int ADVENTURE_POINT_SECONDS = 3 * 3600;
    public const int ADVENTURE_POINT_BUYS = 5;
    public const int ADVENTURE_POINT_RMB = 10;
    public const int ADVENTURE_TO_MAX_RMB = 100;
    public const int ADVENTURE_HUNT_MAP = 100;
    public static readonly int[] ADVENTURE_EXP_TIMES = { 1, 2, 4, 6, 8 };     // a wild map's experience by tool (as the client counts it)
    public const int ADVENTURE_NOT_READY = -4401;
    public const int ADVENTURE_NO_POINT = -4402;
    public const int ADVENTURE_FULL_POINT = -4403;
}

public partial class GameServer
{
    void RegisterAdventure()
    {
        On<C2S_Adventure>(Packet.PacketTypeC2S.C2GS_ADVENTURE, Adventure);
        On<C2S_AdventureCoolDown>(Packet.PacketTypeC2S.C2GS_ADVENTURE_COOLDOWN, AdventureCooldown);
        On<C2S_AdventureUpgrade>(Packet.PacketTypeC2S.C2GS_ADVENTURE_UPGRADE, AdventureUpgrade);
        On<C2S_AdventureVIPMap>(Packet.PacketTypeC2S.C2GS_VIP_ADVENTURE_MAP, VipAdventureMap);
        On<C2S_Null>(Packet.PacketTypeC2S.C2GS_BUY_ADVENTURE_POINT, BuyAdventurePoint);
        OnEnterGame(SendAdventureInfo);
    }

    static List<AdventureBlock> AdventureBlocks(int mapID)
    {
        List<AdventureBlock> blocks = Rows<AdventureBlock>("AdventureBlock").FindAll(b => b.mapID == mapID);
        blocks.Sort((x, y) => x.blockID.CompareTo(y.blockID));
        return blocks;
    }

    // The maps a character has: the first of each kind from the start; hunting points come back with time.
    void AdventureUpdate(Character c)
    {
        foreach (bool hunt in new[] { false, true })
        {
            int first = int.MaxValue;
            foreach (AdventureBlock b in Rows<AdventureBlock>("AdventureBlock"))
                if ((b.mapID >= World.ADVENTURE_HUNT_MAP) == hunt) first = Math.Min(first, b.mapID);
            if (first != int.MaxValue && !new List<int>(c.Adventures.Keys).Exists(id => (id >= World.ADVENTURE_HUNT_MAP) == hunt))
                c.Adventures[first] = new AdventureMap();
        }
        int now = Now();
        if (c.AdventurePoint >= World.ADVENTURE_MAX_POINT || c.AdventurePointTime == 0)
            c.AdventurePointTime = now;
        int gained = (now - c.AdventurePointTime) / World.ADVENTURE_POINT_SECONDS;
        c.AdventurePoint = Math.Min(World.ADVENTURE_MAX_POINT, c.AdventurePoint + gained);
        c.AdventurePointTime += gained * World.ADVENTURE_POINT_SECONDS;
    }

    void SendAdventureInfo(Session s)
    {
        Character c = s.Character;
        AdventureUpdate(c);
        S2C_AdventureInfo info = new S2C_AdventureInfo { point = c.AdventurePoint, refreshCount = c.AdventureRefreshes };
        foreach (KeyValuePair<int, AdventureMap> m in c.Adventures)
        {
            int left = m.Value.ReadyTime - Now();
            info.infos.Add(new ixtador.AdventureInfo { mapID = m.Key, maxBlockID = m.Value.MaxBlockID, adventureLv = m.Value.ToolLevel, cooldown = left > 0 ? left : -1 });
        }
        s.Send(Packet.PacketTypeS2C.GS2C_ADVENTURE_INFO, info);
    }

    void AdventureError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_ADVENTURE_RETURN, new S2C_AdventureReturn { errCode = code });
    }

    // A pet sent to the next block of a map: silver on a hunting map (block and tool), else experience for the pet.
    void Adventure(Session s, C2S_Adventure m)
    {
        Character c = s.Character;
        AdventureUpdate(c);
        AdventureMap map;
        List<AdventureBlock> blocks = AdventureBlocks(m.mapID);
        if (!c.Adventures.TryGetValue(m.mapID, out map))
        {
            AdventureError(s, World.ADVENTURE_NOT_READY);
            return;
        }
        int next = blocks.FindIndex(b => b.blockID > map.MaxBlockID);
        AdventureBlock block = next < 0 ? blocks[0] : blocks[next];
        bool hunt = m.mapID >= World.ADVENTURE_HUNT_MAP;
        if (block.blockID != m.blockID || map.ReadyTime > Now())
        {
            AdventureError(s, World.ADVENTURE_NOT_READY);
            return;
        }
        if (hunt && c.AdventurePoint < block.point)
        {
            AdventureError(s, World.ADVENTURE_NO_POINT);
            return;
        }
        S2C_AdventureReturn ret = new S2C_AdventureReturn { mapID = m.mapID, petID = m.petID };
        if (hunt)
        {
            if (c.AdventurePoint >= World.ADVENTURE_MAX_POINT) c.AdventurePointTime = Now();
            c.AdventurePoint -= block.point;
            // the tool adds its extraMoney in ten-thousandths (AdventureExtraData.GetRewardNum)
            float baseMoney = block.moneyK.ToFloat() + c.Level * block.moneyB.ToFloat();
            int money = (int)(baseMoney * Rows<AdventureExtra>("AdventureExtra").Find(e => e.adventureLv == map.ToolLevel + 1).extraMoney / 10000f + baseMoney);
            c.Money += money;
            ret.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = money });
        }
        else
        {
            int exp = (int)((block.expK.ToFloat() + c.Level * block.expB.ToFloat()) * World.ADVENTURE_EXP_TIMES[map.ToolLevel]);
            int had;
            c.AdventurePetExp.TryGetValue(m.petID, out had);
            c.AdventurePetExp[m.petID] = had + exp;
            ret.rewards.Add(new Reward { type = Reward.RewardType.EXP, count = exp });
        }
        map.MaxBlockID = block.blockID == blocks[blocks.Count - 1].blockID ? 0 : block.blockID;
        map.ReadyTime = Now() + block.cooldown;
        map.ToolLevel = 0;
        SendWallet(s);
        s.Send(Packet.PacketTypeS2C.GS2C_ADVENTURE_RETURN, ret);
        SendAdventureInfo(s);
    }

    // Five gold for each ten minutes of cooldown left (UI_AdventureMap's price).
    void AdventureCooldown(Session s, C2S_AdventureCoolDown m)
    {
        AdventureMap map;
        if (!s.Character.Adventures.TryGetValue(m.mapID, out map) || map.ReadyTime <= Now())
        {
            AdventureError(s, World.ADVENTURE_NOT_READY);
            return;
        }
        if (!Pay(s, 0, 5 * ((map.ReadyTime - Now() - 1) / 600 + 1), AdventureError)) return;
        map.ReadyTime = 0;
        SendAdventureInfo(s);
    }

    // A better tool (the prey refreshed): one level up for AdventureRefreshTable's price, or the top for a fixed price.
    void AdventureUpgrade(Session s, C2S_AdventureUpgrade m)
    {
        Character c = s.Character;
        AdventureMap map;
        int top = Rows<AdventureExtra>("AdventureExtra").Count - 1;
        if (!c.Adventures.TryGetValue(m.mapID, out map) || map.ToolLevel >= top)
        {
            AdventureError(s, World.ADVENTURE_NOT_READY);
            return;
        }
        int cost = 200, count = c.AdventureRefreshes + 1;
        List<AdventureRefresh> prices = Rows<AdventureRefresh>("AdventureRefresh");
        for (int i = 0; i < prices.Count; i++)
        {
            if (prices[i].count > count)
            {
                cost = prices[Math.Max(0, i - 1)].rmb;
                break;
            }
        }
        if (!Pay(s, 0, m.isToMax ? World.ADVENTURE_TO_MAX_RMB : cost, AdventureError)) return;
        c.AdventureRefreshes++;
        map.ToolLevel = m.isToMax ? top : map.ToolLevel + 1;
        SendAdventureInfo(s);
    }

    // The next map of a kind (AdventureUpgradeTable's price by maps held), for the VIPs that may.
    void VipAdventureMap(Session s, C2S_AdventureVIPMap m)
    {
        Character c = s.Character;
        if (VipRow(c).adventureBuyMap == 0)
        {
            AdventureError(s, World.GUARD_VIP_ONLY);
            return;
        }
        bool hunt = m.type == AdventureType.ADVENTURE_HUNT;
        List<int> held = new List<int>(c.Adventures.Keys).FindAll(id => (id >= World.ADVENTURE_HUNT_MAP) == hunt);
        int next = int.MaxValue;
        foreach (AdventureBlock b in Rows<AdventureBlock>("AdventureBlock"))
            if ((b.mapID >= World.ADVENTURE_HUNT_MAP) == hunt && !held.Contains(b.mapID)) next = Math.Min(next, b.mapID);
        AdventureUpgrade price = Rows<AdventureUpgrade>("AdventureUpgrade").Find(u => u.adventureUpgradeLv == held.Count);
        if (next == int.MaxValue || price == null)
        {
            AdventureError(s, World.ADVENTURE_NOT_READY);
            return;
        }
        if (!Pay(s, 0, price.costRMB, AdventureError)) return;
        c.Adventures[next] = new AdventureMap();
        SendAdventureInfo(s);
    }

    // A hunting point for gold, a few times a day.
    void BuyAdventurePoint(Session s, C2S_Null m)
    {
        Character c = s.Character;
        NewDay(c);
        AdventureUpdate(c);
        if (DailyLeft(c, World.DAILY_ADVENTURE_POINT) <= 0)
        {
            DailyError(s, World.DAILY_USED_UP);
            return;
        }
        if (c.AdventurePoint >= World.ADVENTURE_MAX_POINT)
        {
            DailyError(s, World.ADVENTURE_FULL_POINT);
            return;
        }
        if (!Pay(s, 0, World.ADVENTURE_POINT_RMB, DailyError)) return;
        c.AdventurePoint++;
        c.DailyUsed[World.DAILY_ADVENTURE_POINT] = DailyUsed(c, World.DAILY_ADVENTURE_POINT) + 1;
        SendDaily(s, false, World.DAILY_ADVENTURE_POINT);
        SendAdventureInfo(s);
    }
}

// Army activities: donations (公会捐献), the feast (食神: members add food to the army's cake), the army boss day,
// the army war's sign-up and its inspiring.
public partial class Army
{
    public int ActivityDay = -1;
    public int CakePoints;
    public readonly List<ixtador.CakeLog> CakeLogs = new List<ixtador.CakeLog>();
    public int BossWeekDay;
    public readonly Dictionary<int, WorldBoss> Bosses = new Dictionary<int, WorldBoss>();   // the army's own boss, by scene
    public bool WarRegistered;
    public int InspireCount;
}

public partial class Character
{
    public int ArmyActivityDay = -1;
    public readonly int[] ArmyDonations = new int[World.ARMY_DONATION_TIERS];
    public int ArmyFoodLevel;
    public int ArmyInspireCount;
    public int ArmyWarStateTold = -1;                                   // the war's state last sent (PVPState)
}

public partial class World
{
    public const int ARMY_DONATION_TIERS = 5;
    public const int ARMY_FOOD_LEVEL = 3;
    public const int ARMY_BOSS_LEVEL = 4;
    public const int ARMY_INSPIRE_RMB = 100;
    public const int ARMY_WAR_ARMIES = 16;
    public const int ARMY_DONE_TODAY = -4108;
    public const int ARMY_LEVEL_LOW = -4107;
    public const int ARMY_NO_DAY = -4109;     // the boss's day not chosen

    // The war's bracket as the client reads it (S2C_ArmyBattleResult16.match): 16 slots, then each round's winners,
    // the list's length at the end of each round in ARMY_WAR_ROUND_ENDS; the winners of the round under way by index.
    public static readonly int[] ARMY_WAR_ROUND_ENDS = { 16, 24, 28, 30, 31 };
    public readonly List<int> ArmyWar = new List<int>();
    public readonly Dictionary<int, int> ArmyWarWinners = new Dictionary<int, int>();
    public DateTime ArmyWarDay;

    // Army war (PVPState): sign-up all week; the war on Sunday from 21:00 for an hour (the world's clock).
    public int ArmyWarState()
    {
        DateTime now = Clock;
        return now.DayOfWeek == DayOfWeek.Sunday && now.Hour == 21 ? (int)PVPState.PVPState_Fanbisaizhong : (int)PVPState.PVPState_SignIn;
    }

    // Experience makes the army's level (SD.ARMY_EXP: what each level needs to rise).
    public static void ArmyGainExp(Army a, int exp)
    {
        a.Exp += exp;
        while (a.Level < SD.ARMY_MAX_LEVEL && a.Exp >= SD.ARMY_EXP[a.Level])
        {
            a.Exp -= SD.ARMY_EXP[a.Level];
            a.Level++;
        }
    }
}

public partial class GameServer
{
    void RegisterArmyActivities()
    {
        On<C2S_EnterArmyActivity>(Packet.PacketTypeC2S.C2GS_ENTER_ARMY_ACTIVITY, EnterArmyActivity);
        On<C2S_ArmyBossSetDay>(Packet.PacketTypeC2S.C2GS_SET_ARMY_BOSS1_SET_DAY, ArmyBossSetDay);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_INSPIRE_ARMY_BATTLE, InspireArmyBattle);
        On<C2S_EnterArmyScene>(Packet.PacketTypeC2S.C2GS_ENTER_ARMY_BATTLE_SCECE, EnterArmyBattle);
    }

    // Today's counts of the army and of the character start again each day.
    void ArmyActivityDay(Army a, Character c)
    {
        int today = World.Today();
        if (a.ActivityDay != today)
        {
            a.ActivityDay = today;
            a.CakePoints = 0;
            a.CakeLogs.Clear();
        }
        if (c.ArmyActivityDay != today)
        {
            c.ArmyActivityDay = today;
            Array.Clear(c.ArmyDonations, 0, c.ArmyDonations.Length);
            c.ArmyFoodLevel = 0;
        }
    }

    void SendArmyActivityInfo(Session s)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID);
        if (a == null) return;
        ArmyActivityDay(a, c);
        c.ArmyWarStateTold = World.ArmyWarState();
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_ACTIVITY_INFO, new S2C_ArmyActivityInfo
        {
            armyLevel = a.Level,
            donation1 = c.ArmyDonations[0],
            donation2 = c.ArmyDonations[1],
            donation3 = c.ArmyDonations[2],
            donation4 = c.ArmyDonations[3],
            donation5 = c.ArmyDonations[4],
            foodLevel = c.ArmyFoodLevel,
            foodCount = a.CakePoints,
            bossWeekDay = a.BossWeekDay,
            pvpState = c.ArmyWarStateTold,
            pvpPlayerReg = a.WarRegistered,
        });
    }

    void EnterArmyActivity(Session s, C2S_EnterArmyActivity m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID);
        if (a == null)
        {
            ArmyError(s, World.ARMY_NOT_FOUND);
            return;
        }
        ArmyActivityDay(a, c);
        if (m.actType == (int)ArmyActivityType.ARMY_DONATION) ArmyDonate(s, a, m.var1);
        else if (m.actType == (int)ArmyActivityType.ARMY_FOOD) ArmyFood(s, a, m.var1);
        else ArmyWarSignUp(s, a);
    }

    // A donation of a tier the VIP level opens, once a tier a day: army experience (the giver's contribution),
    // silver back.
    void ArmyDonate(Session s, Army a, int tier)
    {
        Character c = s.Character;
        ArmyDonationConfig row = Rows<ArmyDonationConfig>("ArmyDonationConfig").Find(r => r.id == tier);
        int tiers = VipRow(c).armyDonation;
        if (row == null || tier > tiers || c.ArmyDonations[tier - 1] > 0)
        {
            ArmyError(s, World.ARMY_DONE_TODAY);
            return;
        }
        if (!Pay(s, row.needMoney, row.needRmb, ArmyError)) return;
        c.ArmyDonations[tier - 1]++;
        c.Money += row.money;
        c.ArmyWeekPoint += row.exp;
        c.ArmyTotalPoint += row.exp;
        World.ArmyGainExp(a, row.exp);
        a.Logs.Insert(0, new ixtador.ArmyLog { uid = c.Uid, name = c.Name, logType = ixtador.ArmyLog.ArmyLogType.ALT_GET_REPUATION, num = row.fame, exp = row.exp, time = Now() });
        SendWallet(s);
        SendArmyActivityInfo(s);
    }

    // Food for the army's cake, once a day, from an army of the feast's level.
    void ArmyFood(Session s, Army a, int id)
    {
        Character c = s.Character;
        ArmyFoodConfig row = Rows<ArmyFoodConfig>("ArmyFoodConfig").Find(r => r.id == id);
        if (a.Level < World.ARMY_FOOD_LEVEL)
        {
            ArmyError(s, World.ARMY_LEVEL_LOW);
            return;
        }
        if (row == null || c.ArmyFoodLevel != 0)
        {
            ArmyError(s, World.ARMY_DONE_TODAY);
            return;
        }
        if (!Pay(s, row.needMoney, row.needRmb, ArmyError)) return;
        c.ArmyFoodLevel = id;
        c.Money += row.money;
        a.CakePoints += row.point;
        a.CakeLogs.Add(new ixtador.CakeLog { uid = c.Uid, name = c.Name, cakeLevel = id });
        SendWallet(s);
        SendArmyActivityInfo(s);
    }

    // The leader or vice signs the army up for this week's war.
    void ArmyWarSignUp(Session s, Army a)
    {
        if (LedArmy(s, true) == null) return;
        if (World.ArmyWarState() != (int)PVPState.PVPState_SignIn || World.Armies.FindAll(x => x.WarRegistered).Count >= World.ARMY_WAR_ARMIES)
        {
            ArmyError(s, World.ARMY_DONE_TODAY);
            return;
        }
        a.WarRegistered = true;
        SendArmyActivityInfo(s);
    }

    // The weekday (1 Monday .. 7 Sunday) of this week's army boss, set by the leader of an army of the boss's level.
    void ArmyBossSetDay(Session s, C2S_ArmyBossSetDay m)
    {
        Army a = LedArmy(s, false);
        if (a == null) return;
        int error = a.Level < World.ARMY_BOSS_LEVEL ? World.ARMY_LEVEL_LOW : m.day < 1 || m.day > 7 ? World.ARMY_NO_DAY : 0;
        if (error != 0)
        {
            ArmyError(s, error);
            return;
        }
        a.BossWeekDay = m.day;
        foreach (int uid in a.Members)
        {
            Session o = SessionOf(World.FindCharacter(uid));
            if (o != null) SendArmyActivityInfo(o);
        }
    }

    // Inspiring the army in its war, for gold (JunTuanZhan's price).
    void InspireArmyBattle(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID);
        if (a == null || !a.WarRegistered || World.ArmyWarState() != (int)PVPState.PVPState_Fanbisaizhong)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        if (!Pay(s, 0, World.ARMY_INSPIRE_RMB, ArmyError)) return;
        a.InspireCount++;
        c.ArmyInspireCount++;
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_INSPIRE_RETURN, new S2C_ArmyInspireReturn { armyID = a.ID, selfUid = c.Uid, totalInspireCnt = a.InspireCount, selfInspireCnt = c.ArmyInspireCount });
    }

    ArmyBattleInfo ArmyBattleSide(Army a)
    {
        ArmyBattleInfo side = new ArmyBattleInfo { armyID = a.ID, armyName = a.Name, totalInspireCnt = a.InspireCount };
        for (int i = 0; i < a.Members.Count; i++)
        {
            Character m = World.FindCharacter(a.Members[i]);
            side.members.Add(new ArmyBattleMember { uid = m.Uid, name = m.Name, jobID = m.Job, level = m.Level, state = ArmyBattleState.WAITING, seqID = i });
        }
        return side;
    }

    // The signed-up armies spread over the bracket's 16 slots, so that byes bring them to the same round.
    List<int> ArmyWarSlots()
    {
        List<Army> armies = World.Armies.FindAll(x => x.WarRegistered);
        int stride = World.ARMY_WAR_ARMIES;
        while (stride > 1 && World.ARMY_WAR_ARMIES / stride < armies.Count) stride /= 2;
        List<int> slots = new List<int>();
        for (int i = 0; i < World.ARMY_WAR_ARMIES; i++) slots.Add(i % stride == 0 && i / stride < armies.Count ? armies[i / stride].ID : 0);
        return slots;
    }

    // The bracket drawn when the war opens (once a war day), the byes decided at once.
    void ArmyWarBracket()
    {
        DateTime day = World.Clock.Date;
        if (World.ArmyWarState() != (int)PVPState.PVPState_Fanbisaizhong || World.ArmyWarDay == day) return;
        World.ArmyWarDay = day;
        World.ArmyWar.Clear();
        World.ArmyWarWinners.Clear();
        World.ArmyWar.AddRange(ArmyWarSlots());
        ArmyWarAdvance();
    }

    // The next round's winners added while every match of the round under way is decided (a bye at once).
    void ArmyWarAdvance()
    {
        List<int> m = World.ArmyWar;
        int round;
        while ((round = Array.IndexOf(World.ARMY_WAR_ROUND_ENDS, m.Count)) >= 0 && round < World.ARMY_WAR_ROUND_ENDS.Length - 1)
        {
            List<int> winners = new List<int>();
            for (int i = round == 0 ? 0 : World.ARMY_WAR_ROUND_ENDS[round - 1]; i < m.Count; i += 2)
            {
                int w;
                if (m[i] == 0 || m[i + 1] == 0) w = m[i] + m[i + 1];
                else if (!World.ArmyWarWinners.TryGetValue(m.Count + winners.Count, out w)) return;
                winners.Add(w);
            }
            m.AddRange(winners);
        }
    }

    // Into the war's field during the war: the army's match of the round under way, fought at once member against
    // member in their order (the loser out, the winner on to the next) until one army has none left; each battle
    // told as it ends, the match's winner into the bracket and its battles to the record server.
    void EnterArmyBattle(Session s, C2S_EnterArmyScene m)
    {
        Character c = s.Character;
        Army a = World.FindArmy(c.ArmyID), b = null;
        ArmyWarBracket();
        int round = Array.IndexOf(World.ARMY_WAR_ROUND_ENDS, World.ArmyWar.Count), page = -1;
        List<int> w = World.ArmyWar;
        for (int i = round <= 0 ? 0 : World.ARMY_WAR_ROUND_ENDS[round - 1], p = 0; a != null && round >= 0 && i + 1 < w.Count; i += 2, p++)
            if ((w[i] == a.ID || w[i + 1] == a.ID) && w[i] != 0 && w[i + 1] != 0 && !World.ArmyWarWinners.ContainsKey(w.Count + p))
            {
                b = World.FindArmy(w[i] == a.ID ? w[i + 1] : w[i]);
                page = p;
            }
        if (b == null || World.ArmyWarState() != (int)PVPState.PVPState_Fanbisaizhong)
        {
            ArmyError(s, World.ARMY_NOT_ALLOWED);
            return;
        }
        s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_INFO, new S2C_ArmyBattleInfo { leftArmy = ArmyBattleSide(a), rightArmy = ArmyBattleSide(b), round = round, selfInspireCnt = c.ArmyInspireCount });
        S2C_TeamPVPBattleRecords records = new S2C_TeamPVPBattleRecords();
        int left = 0, right = 0;
        while (left < a.Members.Count && right < b.Members.Count)
        {
            Fighter l = PlayerFighter(World.FindCharacter(a.Members[left]), BattleActor.BattleSide.LEFT), r = PlayerFighter(World.FindCharacter(b.Members[right]), BattleActor.BattleSide.RIGHT);
            l.Atk = l.Atk * (100 + a.InspireCount) / 100;
            r.Atk = r.Atk * (100 + b.InspireCount) / 100;
            ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.TEAM_PVP, new List<Fighter> { l, r });
            records.records.Add(rec);
            S2C_ArmyBattleInfoAfterRecord after = new S2C_ArmyBattleInfoAfterRecord { round = round, battleCount = records.records.Count };
            after.deadPlayer.Add(rec.result == ixtador.BattleRecord.BattleResult.WIN ? b.Members[right++] : a.Members[left++]);
            s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_RECORD, new S2C_TeamPvPBattleRecord());
            s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_INFO_AFTER_RECORD, after);
        }
        World.ArmyWarWinners[w.Count + page] = left < a.Members.Count ? a.ID : b.ID;
        foreach (int uid in a.Members.Concat(b.Members)) RewardDue(World.FindCharacter(uid), SD.DAILY_ARMY_REWARD, round);
        World.Replays["army-" + World.ArmyWarDay.ToString("yyyyMMdd") + "-" + round + "-" + page] = records;
        ArmyWarAdvance();
    }

    // The lists of the activity pages: the feast's log, the war's sign-ups and its bracket.
    void GetArmyActivityList(Session s, Army a, C2S_GetArmyList m)
    {
        ArmyActivityDay(a, s.Character);
        List<Army> bracket = World.Armies.FindAll(x => x.WarRegistered);
        switch (m.type)
        {
            case GetArmyType.COOK_LIST:
            {
                S2C_CakeLogInfo logs = new S2C_CakeLogInfo();
                logs.logs.AddRange(a.CakeLogs);
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_CAKE_LOG_INFO, logs);
                break;
            }
            case GetArmyType.ARMYREG:
            {
                S2C_ArmyRegInfo reg = new S2C_ArmyRegInfo();
                foreach (Army r in bracket)
                {
                    int week = 0;
                    foreach (int uid in r.Members) week += World.FindCharacter(uid).ArmyWeekPoint;
                    ixtador.ArmyRegInfo info = new ixtador.ArmyRegInfo { armyID = r.ID, armyName = r.Name, level = r.Level, weekPoint = week };
                    reg.armys.Add(info);
                    if (r == a) reg.selfArmy = info;
                }
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_REG_INFO, reg);
                break;
            }
            case GetArmyType.MATCH_RESULT:
            {
                // the last war's bracket, else the one to be drawn
                ArmyWarBracket();
                S2C_ArmyBattleResult16 result = new S2C_ArmyBattleResult16 { lastSunday = World.ArmyWarDay.ToString("yyyyMMdd") };
                result.match.AddRange(World.ArmyWar.Count > 0 ? World.ArmyWar : ArmyWarSlots());
                for (int i = 0; i < World.ARMY_WAR_ARMIES; i++)
                {
                    Army r = World.FindArmy(result.match[i]);
                    if (r != null) result.armys.Add(new ixtador.ArmyBattleResultInfo { armyID = r.ID, armyName = r.Name, slot = i });
                }
                s.Send(Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_TOTAL_RESULT, result);
                break;
            }
        }
    }
}
