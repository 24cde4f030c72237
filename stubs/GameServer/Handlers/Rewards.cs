// Stand-in for the game's servers: the lines of the rewards page (奖励, UI_JiangLi), daily counts by the ids of SD
// (DAILY_*): each is offered (a count) when its occasion comes in the world and paid on its button, the value that
// MainUIMobile.OnDailyRewardReturn prints going with it. A reward no other table names is the RegisterRewardConfig
// row of its daily id.
using System;
using System.Collections.Generic;
using ixtador;

public partial class Character
{
    public int LoginDays;                                               // the days the character has been in the game
    public DateTime OnlineSince;                                        // since when the next online reward is counted (the world's clock)
    public Dictionary<int, int> RewardsDue = new Dictionary<int, int> { { SD.DAILY_NEW_PLAYER_CARD, 0 } };   // a reward won once -> its value, until taken
    public int RewardsTold = -1;                                        // the lines that could be taken when last told, a bit each
}

public partial class World
{
    public static readonly double[] STAMINA_REWARD_HOURS = { 12.5, 18.5 };

    public int RanksSettledDay = -1;                                    // the day (Today) whose 0:00 settled the rankings' rewards
}

public partial class GameServer
{
    static bool IsReward(int type)
    {
        return Array.IndexOf(ms_rewardTypes, type) >= 0;
    }

    // The online reward due next today (OnlineRewardConfig by its number), if any.
    static OnlineRewardConfig NextOnlineReward(Character c)
    {
        return Rows<OnlineRewardConfig>("OnlineRewardConfig").Find(r => r.id == DailyUsed(c, SD.DAILY_NEWPLAYER_ONLINE_REWARD) + 1);
    }

    // The seconds to stay online before the next online reward.
    int OnlineWait(Character c)
    {
        OnlineRewardConfig row = NextOnlineReward(c);
        return row == null ? 0 : Math.Max(0, row.second - (int)(World.Clock - c.OnlineSince).TotalSeconds);
    }

    // The value of a reward that can be taken now (the day, a rank, a grade, a state), else -1.
    int RewardValue(Character c, int type)
    {
        int value;
        if (c.RewardsDue.TryGetValue(type, out value)) return value;
        if (DailyUsed(c, type) > 0 && type != SD.DAILY_NEWPLAYER_ONLINE_REWARD && type != SD.DAILY_STAMINA_REWARD) return -1;
        switch (type)
        {
            case SD.DAILY_NEWPLAYER_LOGIN_REWARD:
                return c.LoginDays;
            case SD.DAILY_NEWPLAYER_ONLINE_REWARD:
                return NextOnlineReward(c) != null && OnlineWait(c) == 0 ? DailyUsed(c, type) + 2 : -1;
            case SD.DAILY_STAMINA_REWARD:
                int passed = Array.FindAll(World.STAMINA_REWARD_HOURS, h => World.Clock.TimeOfDay.TotalHours >= h).Length;
                return passed > DailyUsed(c, type) ? 0 : -1;
        }
        return -1;
    }

    // 0:00 of the world's clock (the arena's "领取时间明天", the duel's "每日0点结算"): each character then ranked in the
    // arena is due its rank's reward, the best of each duel grade its grade's, to be taken from that day on.
    void SettleRanks()
    {
        int today = World.Today();
        if (World.RanksSettledDay == today) return;
        bool midnight = World.RanksSettledDay >= 0;     // else the server's start
        World.RanksSettledDay = today;
        if (!midnight) return;
        for (int i = 0; i < World.ArenaRanks.Count; i++)
        {
            Character c = World.FindCharacter(World.ArenaRanks[i]);
            if (c != null && ArenaReward(i + 1) != null) RewardDue(c, SD.DAILY_RANKREWARD, i + 1);
        }
        foreach (Character c in World.Characters)
            if (c.DuelElo > 0 && DuelLadder(c.DuelGrade)[0] == c) RewardDue(c, SD.DAILY_DUAL_RANK_REWARD, c.DuelGrade);
    }

    // An arena rank's reward as the arena page shows it (RankRewardTable.GetRankReward): a row's own, else blended
    // between the rows around the rank; none past the last row.
    static RankRewardConfig ArenaReward(int rank)
    {
        List<RankRewardConfig> rows = Rows<RankRewardConfig>("RankRewardConfig");
        int after = rows.FindIndex(r => r.rank >= rank);
        if (after < 0) return null;
        if (rows[after].rank == rank) return rows[after];
        RankRewardConfig a = rows[after - 1], b = rows[after];
        float f = (float)(rank - a.rank) / (float)(b.rank - a.rank);
        return new RankRewardConfig { rank = rank, fame = (int)(a.fame - f * (a.fame - b.fame)), money = (int)(a.money - f * (a.money - b.money)) };
    }

    // A duel reward (DualRewardConfig's first, the best's) as the duel page works it out for a grade (DualRewardInfo).
    static int DuelReward(int value, TFloat k, TFloat b, int grade)
    {
        float v = value;
        for (int i = 0; i < grade - 1; ++i) v = (v + b.ToFloat()) * k.ToFloat();
        return (int)v;
    }

    // A line of the page: offered when it can be taken (the online reward all day, with the seconds to wait).
    GetDailyInfo RewardInfo(Character c, int type)
    {
        GetDailyInfo info = new GetDailyInfo { type = type, cnt = RewardValue(c, type) >= 0 ? 1 : 0 };
        if (type == SD.DAILY_NEWPLAYER_ONLINE_REWARD && NextOnlineReward(c) != null)
        {
            info.cnt = 1;
            info.useCnt = OnlineWait(c);
        }
        return info;
    }

    int RewardsReady(Character c)
    {
        int ready = 0;
        for (int i = 0; i < ms_rewardTypes.Length; i++)
            if (RewardValue(c, ms_rewardTypes[i]) >= 0) ready |= 1 << i;
        return ready;
    }

    // The lines that can be taken changed (a time come, a rank won, a boss down): the page is told.
    void TellRewards(Session s)
    {
        int ready = RewardsReady(s.Character);
        if (ready == s.Character.RewardsTold) return;
        s.Character.RewardsTold = ready;
        SendDaily(s, false, ms_rewardTypes);
    }

    // A reward won once, to take from the page.
    static void RewardDue(Character c, int type, int value)
    {
        c.RewardsDue[type] = value;
    }

    // Pays the reward that can be taken now, with the value the client prints.
    void TakeReward(Session s, int type)
    {
        Character c = s.Character;
        int value = RewardValue(c, type);
        List<Reward> given;
        c.RewardsDue.Remove(type);
        switch (type)
        {
            case SD.DAILY_NEWPLAYER_ONLINE_REWARD:
                OnlineRewardConfig online = NextOnlineReward(c);
                c.OnlineSince = World.Clock;
                given = GiveReward(s, online.money, online.rmb, online.stamina, online.fame, online.honor, 0, online.item1, 1, online.item2, 1);
                break;
            case SD.DAILY_RANKREWARD:
                RankRewardConfig row = ArenaReward(value);
                given = GiveReward(s, row.money, 0, 0, row.fame, 0, 0);
                break;
            case SD.DAILY_DUAL_RANK_REWARD:
                DualRewardConfig duel = Rows<DualRewardConfig>("DualRewardConfig").Find(r => r.rank >= 1);
                DualConfig k = Rows<DualConfig>("DualConfig")[0];
                given = GiveReward(s, DuelReward(duel.money, k.moneyK, k.moneyB, value), 0, 0, 0, DuelReward(duel.honor, k.honorK, k.honorB, value),
                    DuelReward(duel.star, k.starK, k.starB, value));
                break;
            default:
                given = GiveReward(s, Rows<RegisterRewardConfig>("RegisterRewardConfig").Find(r => r.id == type));
                break;
        }
        DailyReward(s, type, value, given.ToArray());
    }

    List<Reward> GiveReward(Session s, RegisterRewardConfig row)
    {
        return GiveReward(s, row.money, row.rmb, row.stamina, row.fame, row.honor, 0, row.item1, row.item1Count, row.item2, row.item2Count, row.item3, row.item3Count);
    }

    // Hands out (Give) what a reward's columns give (items: id and count, into the bag); what the client shows of it.
    List<Reward> GiveReward(Session s, int money, int rmb, int stamina, int fame, int honor, int star, params int[] items)
    {
        BattleReward reward = new BattleReward();
        int[] counts = { money, rmb, stamina, fame, honor, star };
        Reward.RewardType[] types = { Reward.RewardType.MONEY, Reward.RewardType.GOLD, Reward.RewardType.ENERGY, Reward.RewardType.FAME, Reward.RewardType.HONOR, Reward.RewardType.DEMONCOIN };
        for (int i = 0; i < counts.Length; i++)
            if (counts[i] > 0) reward.rewards.Add(new Reward { type = types[i], count = counts[i] });
        for (int i = 0; i + 1 < items.Length; i += 2)
            if (items[i] > 0) reward.rewards.Add(new Reward { type = Reward.RewardType.ITEM, id = items[i], count = items[i + 1] });
        Give(s, reward);
        return reward.rewards;
    }
}
