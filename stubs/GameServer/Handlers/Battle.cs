// Stand-in for the game's servers: the requests of the battle jobs (see RegisterHandlers in GameServer.cs).
// One battle computation serves them all: two sides take turns with their normal attacks until one side falls.
using System;
using System.Collections.Generic;
using ixtador;

public partial class Character
{
    // The stage whose battles are being fought and the battles won there.
    public int BattleStage;
    public List<int> BattlesWon = new List<int>();
    public int Crystal;
    // The tower: the layer and stage to fight next, the highest layer reached, the resets used today.
    public int TowerLayer = 1;
    public int TowerStage = 1;
    public int TowerMaxLayer = 1;
    public int TowerResets;
    // The arena: challenges made today, when the challenge cooldown ends, wins in a row, the last battles.
    public int PvpCount;
    public DateTime PvpCoolEnd;
    public int PvpWins;
    public List<KeyValuePair<DateTime, RecentBattle>> PvpBattles = new List<KeyValuePair<DateTime, RecentBattle>>();
    // The duel: the grade (DualSceneConfig), its points, the duels today (free, then paid), the gold refreshes of
    // rivals today, the cooldown, the rivals offered and those beaten, the guardian coins won.
    public int DuelGrade = 1;
    public int DuelElo;
    public int DuelFree = World.DUEL_FREE;
    public int DuelPaid;
    public int DuelRefreshes;
    public DateTime DuelCoolEnd;
    public List<int> DuelRivals = new List<int>();
    public List<int> DuelBeaten = new List<int>();
    // The world boss: when the next fight may start, the inspires and revives (each +20% damage) of this boss.
    public DateTime BossCoolEnd;
    public int BossInspires;
    public int BossRevives;
    public int BossesOpen;              // the bosses open when the daily counts were last sent, a bit each
    // Team instances: the stages (PveConfig.stage) cleared today, whether today's were reset, whether the team
    // instance page is open (it is told of the teams' changes).
    public List<int> PveCleared = new List<int>();
    public bool PveReset;
    public bool InPveHall;
    // The sweep (auto-battle) under way, if any; resting in town: since when the character has stood still where,
    // whether it rests, the rest time left today and the exp it brought.
    public Sweep Sweep;
    public Point RestPoint;
    public int RestScene;
    public DateTime StillSince;
    public bool Resting;
    public DateTime RestTick;
    public int RestSecondsLeft = World.REST_SECONDS;
    public int RestExp;
}

// A sweep: the battles of its stages, round after round, one every SWEEP_SECONDS from its start.
public class Sweep
{
    public List<int> Stages = new List<int>();
    public int Rounds;
    public bool Sell;
    public DateTime Start;
    public List<KeyValuePair<int, int>> Battles = new List<KeyValuePair<int, int>>();   // (round, stage) of each battle
    public List<int> BattleIDs = new List<int>();
    public int Done;
}

// A match of the god battle: its players, the round's state (GodInfo.state) and the records of its bouts (none
// before it is fought; the first to win three takes the match).
public class GodMatch
{
    public int Left;
    public int Right;
    public int State;
    public List<ixtador.BattleRecord> Records;
    public bool LeftWon { get { return Records.FindAll(r => r.result == ixtador.BattleRecord.BattleResult.WIN).Count >= World.GOD_WINS; } }
}

// A team of a team instance: its leader and up to two members.
public class PveTeam
{
    public int Stage;
    public int Leader;
    public List<int> Members = new List<int>();
}

// A world boss of a day: its hp and the damage each character dealt.
public class WorldBoss
{
    public int Scene;
    public DateTime Day;
    public int Level;
    public int MaxHp;
    public int Hp;
    public Dictionary<int, int> Damage = new Dictionary<int, int>();
    public int Killer;
}

public partial class GameServer
{
    public const int BATTLE_ROUNDS = 30;
    public const int MONSTER_ID_BASE = 1000;
    const int MONSTER_NORMAL_ATTACK = 9;
    const int ROUND_TIME = 1000;
    const int ACTION_TIME = 100;

    // A fighter of a computed battle.
    public class Fighter
    {
        public int Id;
        public BattleActor.BattleSide Side;
        public int Pos;
        public int Hp;
        public int MaxHp;
        public int Atk;
        public int Skill;
        public int MonsterJob;
        public ScenePlayerInfo Player;
    }

    void RegisterBattle()
    {
        On<C2S_StartBattle>(Packet.PacketTypeC2S.C2GS_BATTLE, StartBattle);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_TOWER_INFO, (s, m) => SendTowerInfo(s));
        On<C2S_TowerBattle>(Packet.PacketTypeC2S.C2GS_START_TOWER_BATTLE, TowerBattle);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_RESET_TOWER, ResetTower);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_PVP_INFO, (s, m) => SendPvpInfo(s));
        On<C2S_PvpBattle>(Packet.PacketTypeC2S.C2GS_PVP_BATTLE, PvpBattle);
        On<C2S_GetRankTopInfo>(Packet.PacketTypeC2S.C2GS_GET_PVP_TOP_INFO, PvpTopInfo);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_CLEAR_PVP_COOLDOWN, ClearPvpCooldown);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_RANK_REWARD, (s, m) => UseDaily(s, new C2S_UseDailyType { dailyType = SD.DAILY_RANKREWARD }));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_DUAL_INFO, (s, m) => SendDuelInfo(s));
        On<C2S_DualBattle>(Packet.PacketTypeC2S.C2GS_DUAL_BATTLE, DuelBattle);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DUAL_CLEAR_COOLDOWN, DuelClearCooldown);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DUAL_GOLD_REFRESH, DuelRefresh);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DUAL_UPGRADE, DuelUpgrade);
        On<C2S_DualChallnageDown>(Packet.PacketTypeC2S.C2GS_DUAL_CHALLANGE_DOWN, DuelChallengeDown);
        On<C2S_EnterBossScene>(Packet.PacketTypeC2S.C2GS_ENTER_BOSS_SCENE, EnterBossScene);
        On<C2S_DailyEnterBossBattle>(Packet.PacketTypeC2S.C2GS_DAILY_ENTER_BOSS_BATTLE, BossFight);
        On<C2S_BossRevive>(Packet.PacketTypeC2S.C2GS_BOSS_INSPIRE, BossInspire);
        On<C2S_BossRevive>(Packet.PacketTypeC2S.C2GS_BOSS_REVIVE, BossRevive);
        On<C2S_TeamPveEnter>(Packet.PacketTypeC2S.C2GS_TEAMPVE_ENTER, PveEnter);
        On<C2S_TeamPveCreate>(Packet.PacketTypeC2S.C2GS_TEAMPVE_CREATE, PveCreate);
        On<C2S_TeamPveJoinRoom>(Packet.PacketTypeC2S.C2GS_TEAMPVE_JOIN, PveJoin);
        On<C2S_TeamPveKick>(Packet.PacketTypeC2S.C2GS_TEAMPVE_KICK, PveKick);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_TEAMPVE_BATTLE, PveBattle);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_TEAMPVE_RESET, PveReset);
        On<C2S_GodInfoType>(Packet.PacketTypeC2S.C2GS_GET_GOD_BATTLE_INFO, GodBattleInfo);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GOD_BATTLE_REGISTER, GodRegister);
        On<C2S_GodGuess>(Packet.PacketTypeC2S.C2GS_GOD_BATTLE_GUESS, GodGuess);
        On<C2S_StartAutoBattle>(Packet.PacketTypeC2S.C2GS_START_AUTOBATTLE, StartSweep);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_STOP_AUTOBATTLE, (s, m) => s.Character.Sweep = null);
        On<C2S_SpeedUpAutoBattle>(Packet.PacketTypeC2S.C2GS_SPEEDUP_AUTOBATTLE, SpeedUpSweep);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_START_REST, (s, m) => { });
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_STOP_REST, (s, m) => StopRest(s.Character));
        m_battleClock = new System.Threading.Timer(o => BattleClock(), null, 1000, 1000);
        OnEnterGame(s =>
        {
            if (s.Character.SceneID >= 20000) SendStageMonsters(s);
            if (s.Character.Sweep != null) SendSweep(s, new List<AutoBattleRecord>());
            s.Character.Resting = false;
            s.Character.StillSince = DateTime.UtcNow;
            SendBattleDaily(s);
        });
    }

    static MonsterConfig Monster(int job)
    {
        return Tables.Rows<MonsterConfig>("MonsterConfig.protodata").Find(m => m.id == job);
    }

    // The monsters of a stage's battle: ids from MONSTER_ID_BASE, one a row of BattleSceneConfig; a boss or an elite
    // (MonsterConfig isBoss, isElite) has half again the hp and attack of its level.
    static List<Fighter> StageMonsters(int stage, int battle)
    {
        List<Fighter> list = new List<Fighter>();
        foreach (BattleSceneConfig row in Tables.Rows<BattleSceneConfig>("BattleSceneConfig.protodata"))
        {
            if (row.sceneId != stage || row.battleID != battle) continue;
            Fighter f = MonsterFighter(MONSTER_ID_BASE + battle * 10 + list.Count, row.jobid, list.Count);
            if (Monster(row.jobid).isBoss != 0 || Monster(row.jobid).isElite != 0)
            {
                f.Hp = f.MaxHp = f.MaxHp * 3 / 2;
                f.Atk = f.Atk * 3 / 2;
            }
            list.Add(f);
        }
        return list;
    }

    public static Fighter MonsterFighter(int id, int job, int pos)
    {
        int lv = Monster(job).level;
        return new Fighter
        {
            Id = id, Side = BattleActor.BattleSide.RIGHT, Pos = pos, MonsterJob = job,
            Hp = 40 * lv + 20, MaxHp = 40 * lv + 20, Atk = 6 * lv + 4, Skill = MONSTER_NORMAL_ATTACK,
        };
    }

    public static Fighter PlayerFighter(Character c, BattleActor.BattleSide side)
    {
        int hp = 100 * c.Level;
        Fighter f = new Fighter
        {
            Id = c.Uid, Side = side, Pos = (int)BattlePos.MiddleFront, Hp = hp, MaxHp = hp, Atk = 20 + 10 * c.Level, Skill = c.Job,
            Player = SceneInfoOf(c),
        };
        f.Player.scenePos.position = new Point { x = SceneManager.UNDEFINE_POSITION, y = SceneManager.UNDEFINE_POSITION };
        return f;
    }

    public static List<int> StageBattles(int stage)
    {
        List<int> ids = new List<int>();
        foreach (BattleSceneConfig row in Tables.Rows<BattleSceneConfig>("BattleSceneConfig.protodata"))
            if (row.sceneId == stage && !ids.Contains(row.battleID)) ids.Add(row.battleID);
        return ids;
    }

    // The monsters of the stage the character enters (or is in at login), where its spawner's slots hold them: a stage
    // entered starts over, as the client sets all its triggers again.
    public void SendStageMonsters(Session s)
    {
        Character c = s.Character;
        c.BattleStage = c.SceneID;
        c.BattlesWon.Clear();
        S2C_SceneMonsterInfo info = new S2C_SceneMonsterInfo();
        foreach (int battle in StageBattles(c.SceneID))
        {
            foreach (Fighter f in StageMonsters(c.SceneID, battle))
                info.monsters.Add(new MonsterInfo { monsterID = f.Id, jobid = f.MonsterJob, hp = f.MaxHp, slot = f.Pos });
        }
        s.Send(Packet.PacketTypeS2C.GS2C_SCENE_MONSTER_INFO, info);
    }

    // The battle: each round every living fighter in turn (left side first) hits the first living enemy, until a side
    // has fallen or the rounds are over (then the left side has lost).
    public static ixtador.BattleRecord Fight(ixtador.BattleRecord.BattleType type, List<Fighter> fighters)
    {
        return Fight(type, fighters, BATTLE_ROUNDS);
    }

    public static ixtador.BattleRecord Fight(ixtador.BattleRecord.BattleType type, List<Fighter> fighters, int rounds)
    {
        ixtador.BattleRecord rec = new ixtador.BattleRecord { battleType = type };
        foreach (Fighter f in fighters)
            rec.actors.Add(new BattleActor
            {
                id = f.Id, side = f.Side, pos = f.Pos, hp = f.Hp, maxHP = f.MaxHp, monsterJobID = f.MonsterJob, playerInfo = f.Player,
            });
        for (int round = 0; round < rounds && Alive(fighters, BattleActor.BattleSide.LEFT) && Alive(fighters, BattleActor.BattleSide.RIGHT); round++)
        {
            int time = (round + 1) * ROUND_TIME;
            foreach (Fighter f in fighters)
            {
                if (f.Hp <= 0) continue;
                Fighter target = fighters.Find(t => t.Side != f.Side && t.Hp > 0);
                if (target == null) break;
                int damage = Math.Min(f.Atk, target.Hp);
                target.Hp -= damage;
                BattleEvent hit = new BattleEvent { type = BattleEvent.EventType.SKILL, time = time, actor = f.Id, id = f.Skill };
                hit.targets.Add(new BattleTarget { target = target.Id, hitType = BattleTarget.HitType.HIT_NORMAL, damage = damage });
                rec.events.Add(hit);
                if (target.Hp <= 0)
                    rec.events.Add(new BattleEvent { type = BattleEvent.EventType.DEAD, time = time + ACTION_TIME, actor = target.Id });
                time += ACTION_TIME;
            }
        }
        rec.result = Alive(fighters, BattleActor.BattleSide.RIGHT) ? ixtador.BattleRecord.BattleResult.LOSE : ixtador.BattleRecord.BattleResult.WIN;
        return rec;
    }

    static bool Alive(List<Fighter> fighters, BattleActor.BattleSide side)
    {
        return fighters.Exists(f => f.Side == side && f.Hp > 0);
    }

    // A battle trigger of the stage the character is in: its monsters against the character.
    void StartBattle(Session s, C2S_StartBattle m)
    {
        Character c = s.Character;
        List<Fighter> monsters = StageMonsters(c.SceneID, m.battleID);
        if (c.BattleStage != c.SceneID || monsters.Count == 0 || c.BattlesWon.Contains(m.battleID))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = World.NO_SUCH_BATTLE });
            return;
        }
        List<Fighter> fighters = new List<Fighter> { PlayerFighter(c, BattleActor.BattleSide.LEFT) };
        fighters.AddRange(monsters);
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.NORMAL, fighters);
        if (rec.result == ixtador.BattleRecord.BattleResult.WIN)
        {
            c.BattlesWon.Add(m.battleID);
            rec.battleReward = MonsterReward(monsters, c.SceneID);
            if (StageBattles(c.SceneID).TrueForAll(b => c.BattlesWon.Contains(b)))
            {
                rec.stageReward = StageReward(Tables.Rows<StageConfig>("StageConfig.protodata").Find(r => r.id == c.SceneID));
                c.StageWon = true;
            }
        }
        s.Send(Packet.PacketTypeS2C.GS2C_BATTLE_RECORD, new S2C_BattleRecord { record = rec });
        if (rec.battleReward != null) Give(s, rec.battleReward);
        if (rec.stageReward != null) Give(s, rec.stageReward);
        if (rec.battleReward != null) CountKills(s, monsters);
    }

    // Beating monsters: exp and money by their levels; each drops one of every item whose row (ItemConfig sceneID) places it in the stage.
    static BattleReward MonsterReward(List<Fighter> monsters, int stage)
    {
        int exp = 0, money = 0;
        foreach (Fighter f in monsters)
        {
            exp += 10 * Monster(f.MonsterJob).level;
            money += 20 * Monster(f.MonsterJob).level;
        }
        BattleReward r = new BattleReward();
        r.rewards.Add(new Reward { type = Reward.RewardType.EXP, count = exp });
        r.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = money });
        foreach (ItemConfig item in Tables.Rows<ItemConfig>("ItemConfig.protodata").FindAll(i => i.sceneID == stage))
            r.rewards.Add(new Reward { type = Reward.RewardType.ITEM, id = item.id, count = monsters.Count });
        return r;
    }

    // Clearing a stage: money and exp by the stage's level limit.
    static BattleReward StageReward(StageConfig stage)
    {
        int lv = Math.Max(1, stage.levelLimit);
        BattleReward r = new BattleReward();
        r.rewards.Add(new Reward { type = Reward.RewardType.EXP, count = 50 * lv });
        r.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = 100 * lv });
        return r;
    }

    // Rewards given to the character for real, and what the client shows of them; items into the bag (a collect
    // quest may be complete then).
    void Give(Session s, BattleReward reward)
    {
        Character c = s.Character;
        foreach (Reward r in reward.rewards)
        {
            if (r.type == Reward.RewardType.MONEY) c.Money += r.count;
            else if (r.type == Reward.RewardType.GOLD) c.Rmb += r.count;
            else if (r.type == Reward.RewardType.EXP) GiveExp(s, r.count);
            else if (r.type == Reward.RewardType.ITEM) Grant(c, r.id, r.count);
            else if (r.type == Reward.RewardType.FAME) c.Fame += r.count;
            else if (r.type == Reward.RewardType.HONOR) c.Honor += r.count;
            else if (r.type == Reward.RewardType.DEMONCOIN) c.Star += r.count;
            else if (r.type == Reward.RewardType.ENERGY) c.Stamina += r.count;
        }
        if (reward.rewards.Exists(r => r.type == Reward.RewardType.ENERGY)) SendStamina(s);
        SendWallet(s);
        CountCollects(s);
    }

    // Exp rises the level by ExpConfig: needExp of a level is what it takes to leave it.
    public void GiveExp(Session s, int exp)
    {
        Character c = s.Character;
        c.Exp += exp;
        bool up = false;
        ExpConfig row;
        while ((row = Tables.Rows<ExpConfig>("ExpConfig.protodata").Find(r => r.level == c.Level)) != null && row.needExp > 0 && c.Exp >= row.needExp)
        {
            c.Exp -= row.needExp;
            c.Level++;
            up = true;
        }
        s.Send(Packet.PacketTypeS2C.GS2C_EXP_UP, new S2C_LevelUp { levelup = new LevelUpInfo { lv = c.Level, exp = c.Exp, bLevelUp = up } });
    }
}

public partial class World
{
    // Errors (FailTipConfig ids).
    public const int NO_SUCH_BATTLE = -7001;
    public const int NO_COUNT_LEFT = -7002;
    public const int TOWER_OVER = -7003;
    public const int BATTLE_NOT_ENOUGH_RMB = -7004;
    public const int NOT_ENOUGH_STAMINA = -2800;
    public const int COOLING_DOWN = -7006;
    public const int NOT_OPEN = -7007;
    public const int REGISTERED = -7008;
    public const int NO_SUCH_TEAM = -7009;
    public const int NOT_ENOUGH_HONOR = -7011;
    public const int BATTLE_NOT_ENOUGH_MONEY = -7012;

    // Daily counts (DailyItem types the pages read).
    public const int DAILY_TOWER_RESET = 1012;
    public const int TOWER_RESETS = 3;
    public const int DAILY_PVP = 1001;
    public const int PVP_FREE = 15;
    public const int PVP_DAILY = 20;
    public const int PVP_COOLDOWN = 600;
    public const int PVP_CLEAR_COOLDOWN_RMB = 10;
    public const int DAILY_DUEL = 1031;
    public const int DUEL_FREE = 5;
    public const int DUEL_COOLDOWN = 300;
    public const int DUEL_WIN_POINTS = 100;
    public const int DUEL_LOSE_POINTS = 50;
    public const int DAILY_BOSS1 = 1002;
    public const int DAILY_ARMY_BOSS = 1016;
    public const int BOSS_ROUNDS = 5;
    public const int BOSS_COOLDOWN = 30;
    public const int BOSS_MARK = 49001;
    public const int BOSS_INSPIRE_HONOR = 20;
    public const int BOSS_INSPIRE_RMB = 100;
    public const int BOSS_REVIVE_RMB = 2;
    public static readonly int[] BOSS_SPECIAL_REVIVE_RMB = { 5, 10, 15, 20, 25 };

    public readonly Dictionary<int, WorldBoss> Bosses = new Dictionary<int, WorldBoss>();
    public readonly Dictionary<string, ProtoBuf.IExtensible> Replays = new Dictionary<string, ProtoBuf.IExtensible>();   // the record server's files by name

    public const int DAILY_PVE = 1013;
    public const int PVE_MEMBERS = 2;
    public readonly List<PveTeam> PveTeams = new List<PveTeam>();

    // The god battle of this month: who registered, the bets (uid -> the player bet on and the stake's level), the
    // matches once fought.
    public const int GOD_NOT_STARTED = 1;
    public const int GOD_REGISTER = 2;
    public const int GOD_INNER_OVER = 15;
    public const int GOD_NO_CROSS_SERVER = 2;
    public const int GOD_PAYOUT = 5;
    public const int GOD_STAKE_UNIT = 10000;                            // a stake's money is in 万 (ten thousand) silver, as the bet page shows it
    public DateTime GodMonth;
    public readonly List<int> GodRegistered = new List<int>();
    public readonly Dictionary<int, KeyValuePair<int, int>> GodBets = new Dictionary<int, KeyValuePair<int, int>>();
    public readonly List<GodMatch> GodMatches = new List<GodMatch>();
    public readonly List<int> GodLeft = new List<int>();               // the players still in, before the round to fight
    public const int GOD_ROUND_MINUTES = 5;
    public const int GOD_WINS = 3;

    public const int STAMINA_A_STAGE = 5;
    public const int SWEEP_SECONDS = 10;
    public const int HALF_HOUR = 1800;
    public const int TWO_HOURS = 7200;
    public const int REST_SECONDS = 7200;
    public const int REST_EXP_SECONDS = 15;
    public int RestIdleSeconds = 30;

    public PveTeam PveTeamOf(Character c)
    {
        return PveTeams.Find(t => t.Leader == c.Uid || t.Members.Contains(c.Uid));
    }

    // The arena's ladder: the characters' uids, best first; a character joins at the bottom.
    public readonly List<int> ArenaRanks = new List<int>();

    public Character CharacterOf(int uid)
    {
        Character c;
        return m_characters.TryGetValue(uid, out c) ? c : null;
    }

    public int ArenaRank(Character c)
    {
        if (!ArenaRanks.Contains(c.Uid)) ArenaRanks.Add(c.Uid);
        return ArenaRanks.IndexOf(c.Uid);
    }
}

public partial class GameServer
{
    // The daily counts of the battle jobs: cnt left, useCnt the number of the next use.
    void SendBattleDaily(Session s)
    {
        Character c = s.Character;
        S2C_Get_Daily_Info daily = new S2C_Get_Daily_Info { bStart = false };
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_TOWER_RESET, cnt = World.TOWER_RESETS - c.TowerResets, useCnt = c.TowerResets + 1 });
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_PVP, cnt = World.PVP_DAILY, useCnt = c.PvpCount + 1 });
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_DUEL, cnt = c.DuelFree, useCnt = c.DuelFree > 0 ? 0 : c.DuelPaid + 1 });
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_PVE, cnt = PveRows().Count - c.PveCleared.Count });
        int bosses = Tables.Rows<BossConfig>("BossConfig.protodata").Count;
        c.BossesOpen = OpenBosses(c);
        for (int i = 0; i < bosses; i++)
            daily.infos.Add(new GetDailyInfo { type = World.DAILY_BOSS1 + i, cnt = c.BossesOpen >> i & 1 });
        daily.infos.Add(new GetDailyInfo { type = World.DAILY_ARMY_BOSS, cnt = c.BossesOpen >> bosses & 1 });
        s.Send(Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO, daily);
    }

    // The bosses open now for a character, a bit each: BossConfig's rows, then the army's.
    int OpenBosses(Character c)
    {
        List<BossConfig> bosses = Tables.Rows<BossConfig>("BossConfig.protodata");
        int open = OpenBoss(ArmyBossScene(), c) != null ? 1 << bosses.Count : 0;
        for (int i = 0; i < bosses.Count; i++)
            if (OpenBoss(bosses[i].sceneID) != null) open |= 1 << i;
        return open;
    }

    // ---- The tower: its stages in table order, each a battle against the row's monsters.

    static List<TowerConfig> TowerRows()
    {
        return Tables.Rows<TowerConfig>("TowerConfig.protodata");
    }

    static TowerConfig TowerRow(Character c)
    {
        return TowerRows().Find(r => r.layer == c.TowerLayer && r.stage == c.TowerStage);
    }

    void SendTowerInfo(Session s)
    {
        Character c = s.Character;
        s.Send(Packet.PacketTypeS2C.GS2C_TOWER_INFO, new S2C_TowerInfo
        {
            layer = c.TowerLayer, stage = c.TowerStage, maxLayer = c.TowerMaxLayer, canAutoBattle = c.TowerLayer < c.TowerMaxLayer,
        });
        SendCrystal(s);
    }

    static ixtador.BattleRecord TowerFight(Character c, TowerConfig row)
    {
        List<Fighter> fighters = new List<Fighter> { PlayerFighter(c, BattleActor.BattleSide.LEFT) };
        int[] jobs = { row.FL, row.FM, row.FR, row.BL, row.BM, row.BR };
        for (int i = 0; i < jobs.Length; i++)
            if (jobs[i] > 0) fighters.Add(MonsterFighter(MONSTER_ID_BASE + 1 + i, jobs[i], i));
        return Fight(ixtador.BattleRecord.BattleType.TOWER, fighters);
    }

    // A won stage: its rewards given, the character on to the next stage (the next layer after the last; past the
    // table's last row the tower is over: layer 6).
    TowerReward WinTowerStage(Session s, TowerConfig row)
    {
        Character c = s.Character;
        TowerReward reward = new TowerReward { exp = row.exp, money = row.money, honor = row.honor, crystal = row.crystal, rmb = row.rmb };
        c.Money += row.money;
        c.Rmb += row.rmb;
        c.Honor += row.honor;
        c.Crystal += row.crystal;
        GiveExp(s, row.exp);
        int next = TowerRows().IndexOf(row) + 1;
        if (next < TowerRows().Count)
        {
            c.TowerLayer = TowerRows()[next].layer;
            c.TowerStage = TowerRows()[next].stage;
        }
        else
        {
            c.TowerLayer = 6;
            c.TowerStage = 1;
        }
        c.TowerMaxLayer = Math.Max(c.TowerMaxLayer, c.TowerLayer);
        return reward;
    }

    // One stage, replayed; or (auto) every stage of a layer reached before, told as one reward.
    void TowerBattle(Session s, C2S_TowerBattle m)
    {
        Character c = s.Character;
        TowerConfig row = TowerRow(c);
        if (row == null || (m.bAutoBattle && c.TowerLayer >= c.TowerMaxLayer))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_TOWER_ERROR, new S2C_CommErrorReturn { errorCode = World.TOWER_OVER });
            return;
        }
        if (!m.bAutoBattle)
        {
            ixtador.BattleRecord rec = TowerFight(c, row);
            InBattle(c, rec);
            TowerReward reward = rec.result == ixtador.BattleRecord.BattleResult.WIN ? WinTowerStage(s, row) : null;
            s.Send(Packet.PacketTypeS2C.GS2C_TOWER_BATTLE_RECORD, new S2C_TowerBattleRecord { stageID = row.sceneId, record = rec, reward = reward });
        }
        else
        {
            TowerReward total = new TowerReward();
            int layer = c.TowerLayer;
            while ((row = TowerRow(c)) != null && c.TowerLayer == layer && TowerFight(c, row).result == ixtador.BattleRecord.BattleResult.WIN)
            {
                TowerReward r = WinTowerStage(s, row);
                total.exp += r.exp;
                total.money += r.money;
                total.honor += r.honor;
                total.crystal += r.crystal;
                total.rmb += r.rmb;
            }
            s.Send(Packet.PacketTypeS2C.GS2C_TOWER_REWARD, new S2C_TowerReward { reward = total });
        }
        SendWallet(s);
        SendTowerInfo(s);
    }

    // Back to the first stage, paid by the reset's number (TowerResetConfig), a few times a day.
    void ResetTower(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        TowerResetConfig pay = Tables.Rows<TowerResetConfig>("TowerResetConfig.protodata").Find(r => r.count == c.TowerResets + 1);
        int error = pay == null ? World.NO_COUNT_LEFT : c.Pay(0, pay.rmb) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_TOWER_ERROR, new S2C_CommErrorReturn { errorCode = error });
            return;
        }
        c.TowerResets++;
        c.TowerLayer = 1;
        c.TowerStage = 1;
        SendWallet(s);
        SendBattleDaily(s);
        SendTowerInfo(s);
    }
}

public partial class GameServer
{

    // ---- The arena: challenge a character ranked above; a win takes its rank.

    static RankSimpleInfo RankInfo(World w, int rank)
    {
        Character o = w.CharacterOf(w.ArenaRanks[rank]);
        return new RankSimpleInfo { uid = o.Uid, name = o.Name, level = o.Level, jobID = o.Job, rank = rank };
    }

    static int PvpCoolDown(Character c)
    {
        double left = (c.PvpCoolEnd - DateTime.UtcNow).TotalMilliseconds;
        return left > 0 ? (int)left : -1;
    }

    void SendPvpInfo(Session s)
    {
        Character c = s.Character;
        int rank = World.ArenaRank(c);
        S2C_PvpInfo info = new S2C_PvpInfo
        {
            selfInfo = new RankDteailInfo { rank = rank, winCnt = c.PvpWins, challengeCoolDown = PvpCoolDown(c) },
            firstInfo = new RankFirstInfo(),
        };
        foreach (KeyValuePair<DateTime, RecentBattle> b in c.PvpBattles) info.selfInfo.battles.Add(Report(b, c));
        foreach (KeyValuePair<DateTime, RecentBattle> b in World.CharacterOf(World.ArenaRanks[0]).PvpBattles)
            if (b.Value.attackRank == 0 || b.Value.defendRank == 0) info.firstInfo.battles.Add(Report(b, null));
        // the five ranked nearest above (below for the first ones)
        for (int r = Math.Max(0, rank - 5); r < World.ArenaRanks.Count && info.oppInfos.Count < 5; r++)
            if (r != rank) info.oppInfos.Add(RankInfo(World, r));
        s.Send(Packet.PacketTypeS2C.GS2C_GET_PVP_INFO, info);
        SendDaily(s, false, World.DAILY_LOTTERY);     // the lottery's page shows the rank
    }

    void PvpBattle(Session s, C2S_PvpBattle m)
    {
        Character c = s.Character;
        int rank = World.ArenaRank(c);
        int cost = c.PvpCount + 1 <= World.PVP_FREE ? 0 : PvpCost(c.PvpCount + 1);
        int error = m.rank < 0 || m.rank >= World.ArenaRanks.Count || m.rank == rank ? World.NO_SUCH_BATTLE
            : c.PvpCount + 1 > World.PVP_FREE && c.PvpCount + 1 >= World.PVP_DAILY ? World.NO_COUNT_LEFT
            : PvpCoolDown(c) > 0 ? World.COOLING_DOWN
            : c.Pay(0, cost) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_PVP_BATTLE_RECORD, new S2C_PvpBattleRecord { errCode = error });
            return;
        }
        Character o = World.CharacterOf(World.ArenaRanks[m.rank]);
        c.PvpCount++;
        c.PvpCoolEnd = DateTime.UtcNow.AddSeconds(World.PVP_COOLDOWN);
        Fighter defender = PlayerFighter(o, BattleActor.BattleSide.RIGHT);
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.PVP, new List<Fighter> { PlayerFighter(c, BattleActor.BattleSide.LEFT), defender });
        InBattle(c, rec);
        bool win = rec.result == ixtador.BattleRecord.BattleResult.WIN;
        if (win && m.rank < rank)
        {
            World.ArenaRanks[m.rank] = c.Uid;
            World.ArenaRanks[rank] = o.Uid;
        }
        c.PvpWins = win ? c.PvpWins + 1 : 0;
        RecentBattle b = new RecentBattle
        {
            replayID = "pvp_" + c.Uid + "_" + o.Uid + "_" + c.PvpCount, attackID = c.Uid, attackName = c.Name, attackRank = World.ArenaRanks.IndexOf(c.Uid),
            defendID = o.Uid, defendName = o.Name, defendRank = World.ArenaRanks.IndexOf(o.Uid), attackWin = win,
        };
        World.Replays[b.replayID] = rec;
        c.PvpBattles.Insert(0, new KeyValuePair<DateTime, RecentBattle>(DateTime.UtcNow, b));
        o.PvpBattles.Insert(0, new KeyValuePair<DateTime, RecentBattle>(DateTime.UtcNow, b));
        S2C_PvpBattleRecord reply = new S2C_PvpBattleRecord { record = rec };
        reply.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = win ? 200 : 100 });
        reply.rewards.Add(new Reward { type = Reward.RewardType.FAME, count = win ? 20 : 5 });
        c.Money += win ? 200 : 100;
        c.Fame += win ? 20 : 5;
        s.Send(Packet.PacketTypeS2C.GS2C_PVP_BATTLE_RECORD, reply);
        SendWallet(s);
        SendBattleDaily(s);
        SendPvpInfo(s);
    }

    // A battle report as a character sees it: its own name left out ("你"), the time since in milliseconds.
    static RecentBattle Report(KeyValuePair<DateTime, RecentBattle> b, Character viewer)
    {
        RecentBattle r = b.Value;
        return new RecentBattle
        {
            replayID = r.replayID, time = (int)(DateTime.UtcNow - b.Key).TotalMilliseconds, attackID = r.attackID, attackRank = r.attackRank,
            defendID = r.defendID, defendRank = r.defendRank, attackWin = r.attackWin,
            attackName = viewer != null && viewer.Uid == r.attackID ? string.Empty : r.attackName,
            defendName = viewer != null && viewer.Uid == r.defendID ? string.Empty : r.defendName,
        };
    }

    // A paid challenge costs what PayPvpConfig asks for its number (its last row for any other).
    static int PvpCost(int number)
    {
        List<PayPvpConfig> rows = Tables.Rows<PayPvpConfig>("PayPvpConfig.protodata");
        PayPvpConfig row = rows.Find(r => r.count == number) ?? rows.Find(r => r.count == -1);
        return row.rmb;
    }

    void PvpTopInfo(Session s, C2S_GetRankTopInfo m)
    {
        World.ArenaRank(s.Character);
        S2C_PvpTopInfo top = new S2C_PvpTopInfo { topInfo = new RankTopInfo { num = World.ArenaRanks.Count } };
        for (int r = m.page * 20; r < World.ArenaRanks.Count && r < (m.page + 1) * 20; r++) top.topInfo.tops.Add(RankInfo(World, r));
        s.Send(Packet.PacketTypeS2C.GS2C_GET_PVP_TOP_INFO, top);
    }

    void ClearPvpCooldown(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        int error = PvpCoolDown(c) < 0 ? World.NO_SUCH_BATTLE : c.Pay(0, World.PVP_CLEAR_COOLDOWN_RMB) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error == 0)
        {
            c.PvpCoolEnd = DateTime.MinValue;
            SendWallet(s);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_CLEAR_PVP_COOLDOWN_RETURN, new S2C_ClearPvpCoolDownReturn { errCode = error });
    }
}

public partial class GameServer
{
    // ---- The duel: rivals of the same grade; wins bring points, enough points the next grade; the grade's best is
    // its overlord, whom the grade above may challenge.

    static DualSceneConfig DuelGrade(int grade)
    {
        return Tables.Rows<DualSceneConfig>("DualSceneConfig.protodata").Find(r => r.id == grade);
    }

    // The characters of a grade, best (most points) first.
    List<Character> DuelLadder(int grade)
    {
        List<Character> list = new List<Character>();
        foreach (Character o in World.Characters) if (o.DuelGrade == grade) list.Add(o);
        list.Sort((a, b) => a.DuelElo != b.DuelElo ? b.DuelElo - a.DuelElo : a.Uid - b.Uid);
        return list;
    }

    DualPlayerInfo DuelPlayer(Character viewer, Character o)
    {
        if (o == null) return null;
        return new DualPlayerInfo
        {
            uid = o.Uid, name = o.Name, jobID = o.Job, level = o.Level, pvpRank = World.ArenaRanks.IndexOf(o.Uid) + 1,
            dualRank = DuelLadder(o.DuelGrade).IndexOf(o) + 1, dualGrade = o.DuelGrade, bWin = viewer.DuelBeaten.Contains(o.Uid),
        };
    }

    static int DuelCoolDown(Character c)
    {
        double left = (c.DuelCoolEnd - DateTime.UtcNow).TotalSeconds;
        return left > 0 ? (int)Math.Ceiling(left) : 0;
    }

    // Up to five other characters of the grade (after the ones offered before when refreshed).
    void PickDuelRivals(Character c, bool next)
    {
        List<Character> others = DuelLadder(c.DuelGrade).FindAll(o => o != c);
        int start = 0;
        if (next && c.DuelRivals.Count > 0)
            start = (others.FindIndex(o => o.Uid == c.DuelRivals[c.DuelRivals.Count - 1]) + 1) % Math.Max(1, others.Count);
        c.DuelRivals.Clear();
        c.DuelBeaten.Clear();
        for (int i = 0; i < others.Count && i < 5; i++) c.DuelRivals.Add(others[(start + i) % others.Count].Uid);
    }

    void SendDuelInfo(Session s)
    {
        Character c = s.Character;
        if (c.DuelRivals.Count == 0) PickDuelRivals(c, false);
        List<Character> ladder = DuelLadder(c.DuelGrade);
        List<Character> lower = DuelLadder(c.DuelGrade - 1);
        S2C_DualInfo info = new S2C_DualInfo
        {
            coolDown = DuelCoolDown(c), elo = c.DuelElo, goldCount = c.DuelRefreshes + 1, grade = c.DuelGrade, rank = ladder.IndexOf(c) + 1,
            currentGradePlayer = DuelPlayer(c, ladder[0]), lowGradePlayer = DuelPlayer(c, lower.Count > 0 ? lower[0] : null),
        };
        foreach (int uid in c.DuelRivals) info.players.Add(DuelPlayer(c, World.CharacterOf(uid)));
        // alone in the grade: the client reads one at least (DuelInfo.Parse keeps the last list, or none, for an empty one)
        if (info.players.Count == 0) info.players.Add(info.currentGradePlayer);
        s.Send(Packet.PacketTypeS2C.GS2C_DUAL_INFO, info);
    }

    void DuelError(Session s, int error)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_DUAL_ERROR, new S2C_ErrorCode { errCode = error });
    }

    // A duel against a rival offered: the free ones first, then paid by their number (DualCountConfig).
    void DuelBattle(Session s, C2S_DualBattle m)
    {
        Character c = s.Character;
        Character o = c.DuelRivals.Contains(m.uid) ? World.CharacterOf(m.uid) : null;
        int cost = c.DuelFree > 0 ? 0 : DuelCost(c.DuelPaid + 1);
        int error = o == null ? World.NO_SUCH_BATTLE : DuelCoolDown(c) > 0 ? World.COOLING_DOWN : c.Pay(0, cost) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            DuelError(s, error);
            return;
        }
        if (c.DuelFree > 0) c.DuelFree--;
        else c.DuelPaid++;
        c.DuelCoolEnd = DateTime.UtcNow.AddSeconds(World.DUEL_COOLDOWN);
        S2C_DualBattleRecord reply = Duel(s, o, DuelGrade(c.DuelGrade));
        if (reply.record.result == ixtador.BattleRecord.BattleResult.WIN) c.DuelBeaten.Add(o.Uid);
        s.Send(Packet.PacketTypeS2C.GS2C_DUAL_BATTLE, reply);
        SendWallet(s);
        SendBattleDaily(s);
        SendDuelInfo(s);
    }

    // The duel itself, its points and the grade's rewards (DualSceneConfig) given.
    S2C_DualBattleRecord Duel(Session s, Character o, DualSceneConfig grade)
    {
        Character c = s.Character;
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.DUAL, new List<Fighter> { PlayerFighter(c, BattleActor.BattleSide.LEFT), PlayerFighter(o, BattleActor.BattleSide.RIGHT) });
        InBattle(c, rec);
        bool win = rec.result == ixtador.BattleRecord.BattleResult.WIN;
        c.DuelElo = Math.Max(0, c.DuelElo + (win ? World.DUEL_WIN_POINTS : -World.DUEL_LOSE_POINTS));
        S2C_DualBattleRecord reply = new S2C_DualBattleRecord { record = rec };
        reply.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = win ? grade.winMoney : grade.loseMoney });
        reply.rewards.Add(new Reward { type = Reward.RewardType.HONOR, count = win ? grade.winHonor : grade.loseHonor });
        c.Money += win ? grade.winMoney : grade.loseMoney;
        c.Honor += win ? grade.winHonor : grade.loseHonor;
        c.Star += win ? grade.winStar : grade.loseStar;
        return reply;
    }

    static int DuelCost(int number)
    {
        List<DualCountConfig> rows = Tables.Rows<DualCountConfig>("DualCountConfig.protodata");
        DualCountConfig row = rows.Find(r => r.id == number);
        int max = 0;
        foreach (DualCountConfig r in rows) max = Math.Max(max, r.costRmb);
        return row != null ? row.costRmb : max;
    }

    // A gold coin a minute of cooldown left.
    void DuelClearCooldown(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        int cost = DuelCoolDown(c) / 60;
        if (c.Pay(0, cost) != 0)
        {
            DuelError(s, World.BATTLE_NOT_ENOUGH_RMB);
            return;
        }
        c.DuelCoolEnd = DateTime.MinValue;
        SendWallet(s);
        SendDuelInfo(s);
    }

    // Other rivals, paid by the refresh's number (DualRefreshConfig, its dearest after the last row).
    void DuelRefresh(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        List<DualRefreshConfig> rows = Tables.Rows<DualRefreshConfig>("DualRefreshConfig.protodata");
        DualRefreshConfig row = rows.Find(r => r.id == c.DuelRefreshes + 1);
        int cost = row != null ? row.cost : rows[rows.Count - 1].cost;
        if (c.Pay(0, cost) != 0)
        {
            DuelError(s, World.BATTLE_NOT_ENOUGH_RMB);
            return;
        }
        c.DuelRefreshes++;
        PickDuelRivals(c, true);
        SendWallet(s);
        SendDuelInfo(s);
    }

    // Enough points: on to the next grade, starting from none.
    void DuelUpgrade(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        DualSceneConfig grade = DuelGrade(c.DuelGrade);
        if (DuelGrade(c.DuelGrade + 1) == null || c.DuelElo < grade.upPoint)
        {
            DuelError(s, World.NO_SUCH_BATTLE);
            return;
        }
        c.DuelGrade++;
        c.DuelElo = 0;
        PickDuelRivals(c, false);
        SendDuelInfo(s);
    }

    // A paid duel against the overlord of the grade below: a win takes its place there.
    void DuelChallengeDown(Session s, C2S_DualChallnageDown m)
    {
        Character c = s.Character;
        DualSceneConfig lowGrade = DuelGrade(c.DuelGrade - 1);
        List<Character> lower = DuelLadder(c.DuelGrade - 1);
        int error = m.grade != c.DuelGrade || lowGrade == null || lower.Count == 0 ? World.NO_SUCH_BATTLE : c.Pay(0, lowGrade.challangeRmb) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            DuelError(s, error);
            return;
        }
        Character boss = lower[0];
        S2C_DualBattleRecord reply = Duel(s, boss, lowGrade);
        if (reply.record.result == ixtador.BattleRecord.BattleResult.WIN)
        {
            c.DuelGrade = lowGrade.id;
            c.DuelElo = boss.DuelElo + 1;
            PickDuelRivals(c, false);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_DUAL_BATTLE, reply);
        SendWallet(s);
        SendDuelInfo(s);
    }
}

public partial class GameServer
{
    // ---- The world boss: open at its hours (BossConfig) until killed; each fight of a few rounds takes from its hp.

    static BossConfig BossRow(int scene)
    {
        return Tables.Rows<BossConfig>("BossConfig.protodata").Find(r => r.sceneID == scene);
    }

    // The boss of a scene if it is open now and alive (a new one each day); the army's boss (ArmyBossConfig) is the
    // army's own, open on the weekday its leader set (1 Monday .. 7 Sunday).
    WorldBoss OpenBoss(int scene, Character who = null)
    {
        BossConfig row = BossRow(scene);
        ArmyBossConfig armyRow = Tables.Rows<ArmyBossConfig>("ArmyBossConfig.protodata").Find(r => r.sceneID == scene);
        Army army = who == null ? null : World.FindArmy(who.ArmyID);
        DateTime now = World.Clock;
        if (row == null && (armyRow == null || army == null || army.BossWeekDay != ((int)now.DayOfWeek + 6) % 7 + 1)) return null;
        double hour = now.TimeOfDay.TotalHours;
        double start = row != null ? row.startTime.ToFloat() : armyRow.startTime.ToFloat(), duration = row != null ? row.duration.ToFloat() : armyRow.duration.ToFloat();
        if (hour < start || hour >= start + duration) return null;
        Dictionary<int, WorldBoss> bosses = row != null ? World.Bosses : army.Bosses;
        WorldBoss boss;
        if (!bosses.TryGetValue(scene, out boss) || boss.Day != now.Date)
        {
            int lv = Monster(row != null ? row.bossID : armyRow.bossID).level;
            boss = new WorldBoss { Scene = scene, Day = now.Date, Level = lv, MaxHp = 100 * lv, Hp = 100 * lv };
            bosses[scene] = boss;
            foreach (Character c in World.Characters) c.BossInspires = c.BossRevives = 0;
        }
        return boss.Hp > 0 ? boss : null;
    }

    List<BossRank> BossRanks(WorldBoss boss)
    {
        List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(boss.Damage);
        list.Sort((a, b) => b.Value - a.Value);
        List<BossRank> ranks = new List<BossRank>();
        foreach (KeyValuePair<int, int> kv in list)
            ranks.Add(new BossRank { rank = ranks.Count + 1, uid = kv.Key, name = World.CharacterOf(kv.Key).Name, damage = kv.Value });
        return ranks;
    }

    IEnumerable<Session> InScene(int scene)
    {
        List<Session> all;
        lock (m_sessions) all = new List<Session>(m_sessions);
        return all.FindAll(o => o.Character != null && o.Character.SceneID == scene);
    }

    void SendBossSelf(Session s, WorldBoss boss)
    {
        Character c = s.Character;
        int cool = (int)Math.Max(0, (c.BossCoolEnd - DateTime.UtcNow).TotalMilliseconds);
        int damage;
        boss.Damage.TryGetValue(c.Uid, out damage);
        s.Send(Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_SINGLE_INFO, new S2C_BossBattleSingleInfo { coolDown = cool, damage = damage, inspireCnt = c.BossInspires, reviveCnt = c.BossRevives });
    }

    static int ArmyBossScene()
    {
        return Tables.Rows<ArmyBossConfig>("ArmyBossConfig.protodata")[0].sceneID;
    }

    // Into the boss's scene (a town of its own) while it is open; the army's boss when no scene is named.
    void EnterBossScene(Session s, C2S_EnterBossScene m)
    {
        Character c = s.Character;
        if (m.sceneID == 0) m.sceneID = ArmyBossScene();
        WorldBoss boss = OpenBoss(m.sceneID, c);
        s.Send(Packet.PacketTypeS2C.GS2C_ENTER_BOSS_SCENE_RETURN, new S2C_ErrorCode { errCode = boss == null ? World.NOT_OPEN : 0 });
        if (boss == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_ERROR, new S2C_BossBattleError { errCode = World.NOT_OPEN });
            return;
        }
        if (SceneManager.isTown(c.SceneID)) c.TownID = c.SceneID;     // left for the town it was entered from
        c.SceneID = m.sceneID;
        c.Position = new Point { x = SceneManager.UNDEFINE_POSITION, y = SceneManager.UNDEFINE_POSITION };
        s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, new S2C_PlayerLocation { location = new ScenePosition { sceneID = c.SceneID, position = c.Position } });
        s.Send(Packet.PacketTypeS2C.GS2C_BOSS_DETAIL_INFO, new S2C_BossDetailInfo { bossScene = boss.Scene, level = boss.Level, maxHp = boss.MaxHp, coolTime = World.BOSS_COOLDOWN * 1000 });
        S2C_BossInfo info = new S2C_BossInfo { bossScene = boss.Scene, hp = boss.Hp };
        info.ranks.AddRange(BossRanks(boss));
        s.Send(Packet.PacketTypeS2C.GS2C_BOSS_INFO, info);
        SendBossSelf(s, boss);
    }

    void BossError(Session s, int error)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_ERROR, new S2C_BossBattleError { errCode = error });
    }

    // A fight of a few rounds against the boss (its hp as the world has it); the damage dealt is paid in silver.
    void BossFight(Session s, C2S_DailyEnterBossBattle m)
    {
        Character c = s.Character;
        WorldBoss boss = c.SceneID == m.bossSceneID ? OpenBoss(m.bossSceneID, c) : null;
        int error = boss == null ? World.NOT_OPEN : c.BossCoolEnd > DateTime.UtcNow ? World.COOLING_DOWN : 0;
        if (boss == null && c.BossCoolEnd > DateTime.UtcNow) return;     // asked as the boss fell (ready before the kill): no box, the cooldown told at the kill stands
        if (error != 0)
        {
            BossError(s, error);
            return;
        }
        Fighter me = PlayerFighter(c, BattleActor.BattleSide.LEFT);
        me.Atk = me.Atk * (5 + c.BossInspires + c.BossRevives) / 5;
        Fighter monster = new Fighter { Id = MONSTER_ID_BASE + 999, Side = BattleActor.BattleSide.RIGHT, Pos = (int)BattlePos.MiddleFront, Hp = boss.Hp, MaxHp = boss.MaxHp, Atk = 6 * boss.Level + 4, Skill = MONSTER_NORMAL_ATTACK, MonsterJob = World.BOSS_MARK };
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.BOSS, new List<Fighter> { me, monster }, World.BOSS_ROUNDS);
        int damage = boss.Hp - monster.Hp;
        boss.Hp = monster.Hp;
        int total;
        boss.Damage.TryGetValue(c.Uid, out total);
        boss.Damage[c.Uid] = total + damage;
        c.Money += damage;
        c.BossCoolEnd = DateTime.UtcNow.AddSeconds(World.BOSS_COOLDOWN);
        s.Send(Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_RECORD, new S2C_BossBattleRecord { record = rec });
        SendWallet(s);
        SendBossSelf(s, boss);
        S2C_BossInfo info = new S2C_BossInfo { bossScene = boss.Scene, hp = boss.Hp };
        info.ranks.AddRange(BossRanks(boss));
        foreach (Session o in InScene(boss.Scene)) o.Send(Packet.PacketTypeS2C.GS2C_BOSS_INFO, info);
        if (boss.Hp <= 0)
        {
            // all in the scene are told a cooldown till the boss is next open (the next day at its hour), so they ask no more fights
            BossConfig row = BossRow(boss.Scene);
            double start = row != null ? row.startTime.ToFloat() : Tables.Rows<ArmyBossConfig>("ArmyBossConfig.protodata").Find(r => r.sceneID == boss.Scene).startTime.ToFloat();
            foreach (Session o in InScene(boss.Scene))
            {
                o.Character.BossCoolEnd = DateTime.UtcNow + (boss.Day.AddDays(1).AddHours(start) - World.Clock);
                SendBossSelf(o, boss);
            }
            boss.Killer = c.Uid;
            // a world boss's ranking reward for each who fought it, by rank (the bosses' rows of BossConfig from 2002)
            int index = Tables.Rows<BossConfig>("BossConfig.protodata").FindIndex(r => r.sceneID == boss.Scene);
            if (index >= 0) foreach (BossRank r in info.ranks) RewardDue(World.CharacterOf(r.uid), SD.DAILY_REWARD_BOSS1 + index, r.rank);
            S2C_BossKilled killed = new S2C_BossKilled();
            killed.ranks.AddRange(info.ranks);
            killed.killers.Add(c.Uid);
            foreach (Session o in InScene(boss.Scene)) o.Send(Packet.PacketTypeS2C.GS2C_BOSS_KILL_INFO, killed);
        }
    }

    // Inspire: +20% damage, five times at most, paid with honor or (special) gold.
    void BossInspire(Session s, C2S_BossRevive m)
    {
        Character c = s.Character;
        WorldBoss boss = OpenBoss(m.bossSceneID, c);
        int error = boss == null ? World.NOT_OPEN : c.BossInspires >= 5 ? World.NO_COUNT_LEFT
            : m.special ? (c.Pay(0, World.BOSS_INSPIRE_RMB) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0) : (c.Honor < World.BOSS_INSPIRE_HONOR ? World.NOT_ENOUGH_HONOR : 0);
        if (error != 0)
        {
            BossError(s, error);
            return;
        }
        if (!m.special) c.Honor -= World.BOSS_INSPIRE_HONOR;
        c.BossInspires++;
        SendWallet(s);
        SendBossSelf(s, boss);
    }

    // Revive: fight again at once for gold; the special revive (its price rising) also adds 20% damage.
    void BossRevive(Session s, C2S_BossRevive m)
    {
        Character c = s.Character;
        WorldBoss boss = OpenBoss(m.bossSceneID, c);
        int cost = m.special ? (c.BossRevives < 5 ? World.BOSS_SPECIAL_REVIVE_RMB[c.BossRevives] : -1) : World.BOSS_REVIVE_RMB;
        int error = boss == null ? World.NOT_OPEN : c.BossCoolEnd <= DateTime.UtcNow || cost < 0 ? World.NO_SUCH_BATTLE : c.Pay(0, cost) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            BossError(s, error);
            return;
        }
        if (m.special) c.BossRevives++;
        c.BossCoolEnd = DateTime.MinValue;
        SendWallet(s);
        SendBossSelf(s, boss);
    }
}

public partial class GameServer
{
    // ---- Team instances: a leader opens a team for a stage, others join, the leader starts the battle of all of
    // them against the stage's monsters (PveConfig), each stage once a day.

    static List<PveConfig> PveRows()
    {
        return Tables.Rows<PveConfig>("PveConfig.protodata");
    }

    ixtador.TeamPveInfo PveInfo(PveTeam t, bool closed)
    {
        ixtador.TeamPveInfo info = new ixtador.TeamPveInfo { stageID = t.Stage, leader = PvePlayer(t.Leader), bClose = closed };
        foreach (int uid in t.Members) info.members.Add(PvePlayer(uid));
        return info;
    }

    ixtador.TeamPvePlayer PvePlayer(int uid)
    {
        Character c = World.CharacterOf(uid);
        return new ixtador.TeamPvePlayer { uid = c.Uid, userName = c.Name, level = c.Level, jobID = c.Job };
    }

    void SendPveHall(Session s)
    {
        Character c = s.Character;
        S2C_TeamPveInfo info = new S2C_TeamPveInfo { bInit = true, bReseted = c.PveReset };
        foreach (PveTeam t in World.PveTeams) info.infos.Add(PveInfo(t, false));
        info.clearStages.AddRange(c.PveCleared);
        s.Send(Packet.PacketTypeS2C.GS2C_TEAM_PVE_INFO, info);
    }

    // A team's change, told to everyone on the team instance page.
    void PveChanged(PveTeam t, bool closed)
    {
        S2C_TeamPveInfo info = new S2C_TeamPveInfo();
        info.infos.Add(PveInfo(t, closed));
        List<Session> all;
        lock (m_sessions) all = new List<Session>(m_sessions);
        foreach (Session o in all)
            if (o.Character != null && o.Character.InPveHall) o.Send(Packet.PacketTypeS2C.GS2C_TEAM_PVE_INFO, info);
    }

    void PveError(Session s, int error)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_TEAM_PVE_ERROR, new S2C_CommErrorReturn { errorCode = error });
    }

    void PveEnter(Session s, C2S_TeamPveEnter m)
    {
        Character c = s.Character;
        c.InPveHall = m.bEnter;
        if (m.bEnter) SendPveHall(s);
        else LeavePveTeam(c);
    }

    void PveCreate(Session s, C2S_TeamPveCreate m)
    {
        Character c = s.Character;
        PveConfig row = PveRows().Find(r => r.stage == m.stageID);
        int error = row == null || c.PveCleared.Contains(m.stageID) ? World.NO_SUCH_BATTLE : World.PveTeamOf(c) != null ? World.REGISTERED : 0;
        if (error != 0)
        {
            PveError(s, error);
            return;
        }
        PveTeam t = new PveTeam { Stage = m.stageID, Leader = c.Uid };
        World.PveTeams.Add(t);
        PveChanged(t, false);
    }

    // Join the team of a leader (gameID: the leader's uid), or leave one's team.
    void PveJoin(Session s, C2S_TeamPveJoinRoom m)
    {
        Character c = s.Character;
        if (!m.bEnter)
        {
            LeavePveTeam(c);
            return;
        }
        PveTeam t = World.PveTeams.Find(x => x.Leader == m.gameID);
        int error = t == null || t.Members.Count >= World.PVE_MEMBERS ? World.NO_SUCH_TEAM
            : World.PveTeamOf(c) != null ? World.REGISTERED : c.PveCleared.Contains(t.Stage) ? World.NO_COUNT_LEFT : 0;
        if (error != 0)
        {
            PveError(s, error);
            return;
        }
        t.Members.Add(c.Uid);
        PveChanged(t, false);
    }

    // A leader leaving closes the team; a member leaving leaves it.
    void LeavePveTeam(Character c)
    {
        PveTeam t = World.PveTeamOf(c);
        if (t == null) return;
        if (t.Leader == c.Uid)
        {
            World.PveTeams.Remove(t);
            PveChanged(t, true);
            return;
        }
        t.Members.Remove(c.Uid);
        PveChanged(t, false);
    }

    void PveKick(Session s, C2S_TeamPveKick m)
    {
        PveTeam t = World.PveTeamOf(s.Character);
        if (t == null || t.Leader != s.Character.Uid || !t.Members.Remove(m.kickID))
        {
            PveError(s, World.NO_SUCH_TEAM);
            return;
        }
        PveChanged(t, false);
    }

    // The leader's team (two at least) against the stage's monsters; a win clears the stage for each and pays them.
    void PveBattle(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        PveTeam t = World.PveTeamOf(c);
        if (t == null || t.Leader != c.Uid || t.Members.Count == 0)
        {
            PveError(s, World.NO_SUCH_TEAM);
            return;
        }
        PveConfig row = PveRows().Find(r => r.stage == t.Stage);
        List<int> team = new List<int> { t.Leader };
        team.AddRange(t.Members);
        List<Fighter> fighters = new List<Fighter>();
        for (int i = 0; i < team.Count; i++)
        {
            Fighter f = PlayerFighter(World.CharacterOf(team[i]), BattleActor.BattleSide.LEFT);
            f.Pos = i;
            fighters.Add(f);
        }
        int[] jobs = { row.FL, row.FM, row.FR, row.BL, row.BM, row.BR };
        for (int i = 0; i < jobs.Length; i++)
            if (jobs[i] > 0) fighters.Add(MonsterFighter(MONSTER_ID_BASE + 1 + i, jobs[i], i));
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.TEAM_PVE, fighters);
        bool win = rec.result == ixtador.BattleRecord.BattleResult.WIN;
        World.PveTeams.Remove(t);
        List<Session> all;
        lock (m_sessions) all = new List<Session>(m_sessions);
        foreach (int uid in team)
        {
            Character member = World.CharacterOf(uid);
            Session ms = all.Find(o => o.Character == member);
            InBattle(member, rec);
            if (win)
            {
                member.PveCleared.Add(t.Stage);
                member.Money += row.money;
                member.Honor += row.honor;
                GiveItem(member, row.medal, row.medalNum);
            }
            if (ms == null) continue;
            S2C_TeamPveBattleRecord reply = new S2C_TeamPveBattleRecord { stageID = row.sceneId, record = rec };
            if (win)
            {
                reply.money = row.money;
                reply.honor = row.honor;
                reply.medal = row.medal;
                reply.medalCount = row.medalNum;
            }
            ms.Send(Packet.PacketTypeS2C.GS2C_TEAM_PVE_BATTLE_RECORD, reply);
            SendWallet(ms);
            SendBattleDaily(ms);
        }
        PveChanged(t, true);
    }

    // Today's stages again, for gold, once a day.
    void PveReset(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        int cost = Tables.Rows<PayConfig>("PayConfig.protodata")[0].resetTeamPve;
        int error = c.PveReset || c.PveCleared.Count == 0 ? World.NO_COUNT_LEFT : c.Pay(0, cost) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            PveError(s, error);
            return;
        }
        c.PveReset = true;
        c.PveCleared.Clear();
        SendWallet(s);
        SendBattleDaily(s);
        SendPveHall(s);
    }
}

public partial class GameServer
{
    // ---- The god battle (天神争霸), this server's part: registration from the 10th of the month at 10:00, then from
    // the 12th the registered fight it out in knockout rounds, one every few minutes, the last one the final (state
    // 14); bets are taken on the matches of a round not yet fought. There is no other server here, so no
    // cross-server part follows.

    int GodState()
    {
        DateTime now = World.Clock;
        DateTime month = new DateTime(now.Year, now.Month, 1);
        if (World.GodMonth != month)
        {
            World.GodMonth = month;
            World.GodRegistered.Clear();
            World.GodBets.Clear();
            World.GodMatches.Clear();
            World.GodLeft.Clear();
        }
        if (now < month.AddDays(9).AddHours(10)) return World.GOD_NOT_STARTED;
        if (now < month.AddDays(11)) return World.GOD_REGISTER;
        if (World.GodMatches.Count == 0 && World.GodRegistered.Count > 1)
        {
            int rounds = 0;
            for (int n = World.GodRegistered.Count; n > 1; n = (n + 1) / 2) rounds++;
            World.GodLeft.AddRange(World.GodRegistered);
            GodDraw(14 - 2 * (rounds - 1));
        }
        GodMatch pending;
        while ((pending = World.GodMatches.Find(g => g.Records == null)) != null
            && now >= month.AddDays(11).AddMinutes(World.GOD_ROUND_MINUTES * ((pending.State - World.GodMatches[0].State) / 2 + 1)))
            GodRound(pending.State);
        return pending != null ? pending.State : World.GOD_INNER_OVER;
    }

    // A round's matches drawn from the players still in, in the order of registration (an odd one out goes on).
    void GodDraw(int state)
    {
        for (int i = 0; i + 1 < World.GodLeft.Count; i += 2)
            World.GodMatches.Add(new GodMatch { Left = World.GodLeft[i], Right = World.GodLeft[i + 1], State = state });
    }

    // A round fought: bouts until one side has won three; the bets on its matches settled (the winner's paid),
    // the next round drawn until the final (state 14) is fought.
    void GodRound(int state)
    {
        List<int> next = new List<int>();
        List<GodGuessConfig> stakes = Tables.Rows<GodGuessConfig>("GodGuessConfig.protodata");
        foreach (GodMatch m in World.GodMatches.FindAll(g => g.State == state))
        {
            Character a = World.CharacterOf(m.Left), b = World.CharacterOf(m.Right);
            m.Records = new List<ixtador.BattleRecord>();
            while (m.Records.FindAll(r => r.result == ixtador.BattleRecord.BattleResult.WIN).Count < World.GOD_WINS
                && m.Records.FindAll(r => r.result != ixtador.BattleRecord.BattleResult.WIN).Count < World.GOD_WINS)
                m.Records.Add(Fight(ixtador.BattleRecord.BattleType.PVP, new List<Fighter> { PlayerFighter(a, BattleActor.BattleSide.LEFT), PlayerFighter(b, BattleActor.BattleSide.RIGHT) }));
            int winner = m.LeftWon ? a.Uid : b.Uid;
            next.Add(winner);
            // the final's champion and runner-up: the reward of their place (the value: the place's state, twice)
            if (state == World.GOD_INNER_OVER - 1)
            {
                RewardDue(World.CharacterOf(winner), SD.DAILY_GOD_REWARD, World.GOD_INNER_OVER * 2);
                RewardDue(winner == a.Uid ? b : a, SD.DAILY_GOD_REWARD, state * 2);
            }
            foreach (KeyValuePair<int, KeyValuePair<int, int>> bet in new List<KeyValuePair<int, KeyValuePair<int, int>>>(World.GodBets))
            {
                if (bet.Value.Key != m.Left && bet.Value.Key != m.Right) continue;
                World.GodBets.Remove(bet.Key);
                if (bet.Value.Key != winner) continue;
                Character bettor = World.CharacterOf(bet.Key);
                bettor.Money += World.GOD_PAYOUT * stakes.Find(g => g.level == bet.Value.Value).money * World.GOD_STAKE_UNIT;
                Session o = SessionOf(bettor);
                if (o != null) SendWallet(o);
            }
        }
        if (World.GodLeft.Count % 2 == 1) next.Add(World.GodLeft[World.GodLeft.Count - 1]);
        World.GodLeft.Clear();
        World.GodLeft.AddRange(next);
        if (next.Count > 1) GodDraw(state + 2);
    }

    // The round a player reached: the state of the match lost, or 15 for the champion (the state after the final).
    int GodOwnState(Character c)
    {
        if (!World.GodRegistered.Contains(c.Uid)) return 0;
        int state = 0;
        foreach (GodMatch m in World.GodMatches)
        {
            if (m.Left != c.Uid && m.Right != c.Uid) continue;
            state = m.State;
            if (m.Records != null && (m.Left == c.Uid) == m.LeftWon && m.State == 14) state = World.GOD_INNER_OVER;
        }
        return state;
    }

    void SendGodInfo(Session s)
    {
        Character c = s.Character;
        int state = GodState();
        KeyValuePair<int, int> bet;
        if (!World.GodBets.TryGetValue(c.Uid, out bet)) bet = new KeyValuePair<int, int>(-1, 0);
        S2C_GodInfo info = new S2C_GodInfo
        {
            state = state, bRegister = World.GodRegistered.Contains(c.Uid), ownFirst = true, ownState = GodOwnState(c), guessUid = bet.Key, guessType = bet.Value,
        };
        info.varList.Add(state == World.GOD_REGISTER ? World.GodRegistered.Count : World.GOD_NO_CROSS_SERVER);
        s.Send(Packet.PacketTypeS2C.GS2C_GOD_INFO, info);
    }

    // 1: the state; 2, 3: one's own matches; 4 to 7: the brackets (this server's only).
    void GodBattleInfo(Session s, C2S_GodInfoType m)
    {
        Character c = s.Character;
        if (m.infoType <= 1)
        {
            SendGodInfo(s);
            return;
        }
        GodState();
        if (m.infoType <= 3)
        {
            S2C_GodOwnInfo own = new S2C_GodOwnInfo();
            foreach (GodMatch g in World.GodMatches)
            {
                if (g.Left != c.Uid && g.Right != c.Uid || g.Records == null) continue;
                int opp = g.Left == c.Uid ? g.Right : g.Left;
                GodOwnInfo o = new GodOwnInfo { ownUid = c.Uid, oppUid = opp, oppName = World.CharacterOf(opp).Name, state = g.State, bFirst = true };
                foreach (ixtador.BattleRecord r in g.Records) o.result.Add((g.Left == c.Uid) == (r.result == ixtador.BattleRecord.BattleResult.WIN) ? 1 : 0);
                own.infos.Add(o);
            }
            s.Send(Packet.PacketTypeS2C.GS2C_GOD_OWN_RECORD, own);
            return;
        }
        S2C_GodCupInfo cup = new S2C_GodCupInfo();
        foreach (int uid in World.GodRegistered)
        {
            Character p = World.CharacterOf(uid);
            cup.players.Add(new GodPlayerInfo { uid = p.Uid, name = p.Name, level = p.Level, jobid = p.Job, server = 1 });
        }
        foreach (GodMatch g in World.GodMatches)
        {
            GodCupRound round = cup.cups.Find(r => r.state == g.State);
            if (round == null) cup.cups.Add(round = new GodCupRound { state = g.State });
            GodDataInfo d = new GodDataInfo { leftUid = g.Left, rightUid = g.Right };
            if (g.Records != null) foreach (ixtador.BattleRecord r in g.Records) d.result.Add(r.result == ixtador.BattleRecord.BattleResult.WIN ? 1 : 0);
            round.datas.Add(d);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_GOD_CUP_RECORD, cup);
    }

    void GodRegister(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        int error = GodState() != World.GOD_REGISTER ? World.NOT_OPEN : World.GodRegistered.Contains(c.Uid) ? World.REGISTERED : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_GOD_ERROR, new S2C_ErrorCode { errCode = error });
            return;
        }
        World.GodRegistered.Add(c.Uid);
        SendGodInfo(s);
    }

    // A bet (id: the stake's level, GodGuessConfig) on a player of a match not yet fought; one open at a time.
    void GodGuess(Session s, C2S_GodGuess m)
    {
        Character c = s.Character;
        GodGuessConfig stake = Tables.Rows<GodGuessConfig>("GodGuessConfig.protodata").Find(g => g.level == m.id);
        GodState();
        int error = stake == null || !World.GodMatches.Exists(g => g.Records == null && (g.Left == m.uid || g.Right == m.uid)) ? World.NOT_OPEN
            : World.GodBets.ContainsKey(c.Uid) ? World.REGISTERED : c.Pay(stake.money * World.GOD_STAKE_UNIT, 0) != 0 ? World.BATTLE_NOT_ENOUGH_MONEY : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_GOD_ERROR, new S2C_ErrorCode { errCode = error });
            return;
        }
        World.GodBets[c.Uid] = new KeyValuePair<int, int>(m.uid, m.id);
        SendWallet(s);
        SendGodInfo(s);
    }

    // The file of a god battle's replay ("god_LEFT_RIGHT_STATE_ROUND", LocalLogic.PlayGodBattleRecord), for the HTTP
    // side to serve at LoginCharInfo.masterRecordUrl:masterRecordPort; null when there is no such match.
    public byte[] GodBattleRecordFile(string name)
    {
        string[] p = name.Split('_');
        int left, right, state;
        if (p.Length != 5 || p[0] != "god" || !int.TryParse(p[1], out left) || !int.TryParse(p[2], out right) || !int.TryParse(p[3], out state)) return null;
        GodMatch g;
        int round;
        lock (World) g = World.GodMatches.Find(x => x.State == state && ((x.Left == left && x.Right == right) || (x.Left == right && x.Right == left)));
        if (g == null || g.Records == null || !int.TryParse(p[4], out round) || round < 1 || round > g.Records.Count) return null;
        return ReplayFile(new S2C_GodBattleRecord { record = g.Records[round - 1] });
    }
}

public partial class GameServer
{
    // ---- Sweeps (挂机扫荡) and rest: the battle clock, once a second, fights the sweeps' battles whose time has come
    // and rests the characters that stand still in a town.

    System.Threading.Timer m_battleClock;

    void BattleClock()
    {
        if (!m_running)
        {
            m_battleClock.Dispose();
            return;
        }
        List<Session> all;
        lock (m_sessions) all = new List<Session>(m_sessions);
        lock (World)
        {
            SettleRanks();
            foreach (Session s in all)
            {
                if (s.Character == null) continue;
                if (s.Character.Sweep != null) SweepTo(s, DateTime.UtcNow);
                Rest(s);
                // a boss opening or closing changes the daily counts by which the client offers its entry
                if (OpenBosses(s.Character) != s.Character.BossesOpen) SendBattleDaily(s);
                // a new day on the world's clock starts the day's counts again (rewards, sign-in, lottery)
                if (s.Character.DailyDay != World.Today()) SendDaily(s, false, ms_dailyTypes);
                TellRewards(s);
                // the army war opening or closing changes the state by which the client offers its sign-up or field
                if (s.Character.ArmyID > 0 && World.ArmyWarState() != s.Character.ArmyWarStateTold) SendArmyActivityInfo(s);
            }
        }
    }

    // A sweep of a stage for some rounds, or (count -1) of a town's elite stages once; none without battles.
    public static Sweep MakeSweep(int stageID, int count, bool sell)
    {
        Sweep w = new Sweep { Rounds = count, Sell = sell, Start = DateTime.UtcNow };
        if (count < 0)
        {
            w.Rounds = 1;
            foreach (StageConfig st in Tables.Rows<StageConfig>("StageConfig.protodata"))
                if (st.id > 27000 && st.id < 28000 && st.linkTown == stageID) w.Stages.Add(st.id);
        }
        else if (Tables.Rows<StageConfig>("StageConfig.protodata").Exists(st => st.id == stageID))
        {
            w.Stages.Add(stageID);
        }
        for (int r = 1; r <= w.Rounds; r++)
            foreach (int stage in w.Stages)
                foreach (int battle in StageBattles(stage))
                {
                    w.Battles.Add(new KeyValuePair<int, int>(r, stage));
                    w.BattleIDs.Add(battle);
                }
        return w.Battles.Count == 0 ? null : w;
    }

    void StartSweep(Session s, C2S_StartAutoBattle m)
    {
        Character c = s.Character;
        Sweep w = MakeSweep(m.stageID, m.count, m.bSell);
        int error = w == null || c.Sweep != null ? World.NO_SUCH_BATTLE : c.Stamina < World.STAMINA_A_STAGE * w.Rounds * w.Stages.Count ? World.NOT_ENOUGH_STAMINA : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_AUTOBATTLE_ERROR, new S2C_CommErrorReturn { errorCode = error });
            return;
        }
        c.Sweep = w;
        SendSweep(s, new List<AutoBattleRecord>());
    }

    // The battles due by this time fought: their rewards given, the stamina of a stage taken at its first battle; a
    // lost battle ends the sweep.
    void SweepTo(Session s, DateTime until)
    {
        Character c = s.Character;
        Sweep w = c.Sweep;
        List<AutoBattleRecord> records = new List<AutoBattleRecord>();
        while (w.Done < w.Battles.Count && w.Start.AddSeconds((w.Done + 1) * World.SWEEP_SECONDS) <= until)
        {
            int round = w.Battles[w.Done].Key, stage = w.Battles[w.Done].Value, battle = w.BattleIDs[w.Done];
            if (StageBattles(stage)[0] == battle) c.Stamina -= World.STAMINA_A_STAGE;
            List<Fighter> monsters = StageMonsters(stage, battle);
            List<Fighter> fighters = new List<Fighter> { PlayerFighter(c, BattleActor.BattleSide.LEFT) };
            fighters.AddRange(monsters);
            w.Done++;
            if (Fight(ixtador.BattleRecord.BattleType.NORMAL, fighters).result != ixtador.BattleRecord.BattleResult.WIN)
            {
                w.Done = w.Battles.Count;
                break;
            }
            AutoBattleRecord r = new AutoBattleRecord { stageCount = round, battleID = battle, battleReward = MonsterReward(monsters, stage), expPercent = 100, moneyPercent = 100 };
            Give(s, r.battleReward);
            if (StageBattles(stage)[StageBattles(stage).Count - 1] == battle)
            {
                StageConfig row = Tables.Rows<StageConfig>("StageConfig.protodata").Find(x => x.id == stage);
                r.stageReward = StageReward(row);
                Give(s, r.stageReward);
            }
            records.Add(r);
        }
        if (records.Count == 0 && w.Done < w.Battles.Count) return;
        SendStamina(s);
        SendSweep(s, records);
        if (w.Done >= w.Battles.Count) c.Sweep = null;
    }

    void SendSweep(Session s, List<AutoBattleRecord> records)
    {
        Sweep w = s.Character.Sweep;
        bool over = w.Done >= w.Battles.Count;
        S2C_AutoBattleInfo info = new S2C_AutoBattleInfo
        {
            totalCount = w.Battles.Count - w.Done, bSell = w.Sell,
            currCount = over ? w.Rounds : w.Battles[w.Done].Key, currBattle = over ? 0 : w.BattleIDs[w.Done],
            remainSeconds = over ? -1 : (int)(w.Start.AddSeconds(w.Battles.Count * World.SWEEP_SECONDS) - DateTime.UtcNow).TotalSeconds,
        };
        info.stageIDs.AddRange(w.Stages);
        info.records.AddRange(records);
        s.Send(Packet.PacketTypeS2C.GS2C_AUTOBATTLE_INFO, info);
    }

    // Half an hour (two hours when more is left) of the sweep at once, for gold (PayConfig).
    void SpeedUpSweep(Session s, C2S_SpeedUpAutoBattle m)
    {
        Character c = s.Character;
        PayConfig pay = Tables.Rows<PayConfig>("PayConfig.protodata")[0];
        int cost = m.bLong ? pay.autoBattleTwoHour : pay.autoBattleHalfHour;
        int error = c.Sweep == null ? World.NO_SUCH_BATTLE : c.Pay(0, cost) != 0 ? World.BATTLE_NOT_ENOUGH_RMB : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_AUTOBATTLE_ERROR, new S2C_CommErrorReturn { errorCode = error });
            return;
        }
        c.Sweep.Start = c.Sweep.Start.AddSeconds(-(m.bLong ? World.TWO_HOURS : World.HALF_HOUR));
        SweepTo(s, DateTime.UtcNow);
    }

    // Standing still in a town for a while starts a rest (told to the others there): its exp every
    // REST_EXP_SECONDS (RestExpConfig), until the day's rest time is spent.
    void Rest(Session s)
    {
        Character c = s.Character;
        DateTime now = DateTime.UtcNow;
        if (!SceneManager.isTown(c.SceneID) || c.RestScene != c.SceneID || c.RestPoint == null || c.RestPoint.x != c.Position.x || c.RestPoint.y != c.Position.y)
        {
            c.RestScene = c.SceneID;
            c.RestPoint = new Point { x = c.Position.x, y = c.Position.y };
            c.StillSince = now;
            c.Resting = false;
            return;
        }
        if (!c.Resting)
        {
            if (c.RestSecondsLeft <= 0 || c.StillSince.AddSeconds(World.RestIdleSeconds) > now) return;
            c.Resting = true;
            c.RestTick = now;
            s.Send(Packet.PacketTypeS2C.GS2C_REST_INFO, new S2C_RestInfo { exp = c.RestExp, remainSecond = c.RestSecondsLeft });
            foreach (Session o in InScene(c.SceneID))
                if (o != s) o.Send(Packet.PacketTypeS2C.GS2C_SCENE_REST, new S2C_ActorRest { uid = c.Uid });
            return;
        }
        if (c.RestTick.AddSeconds(World.REST_EXP_SECONDS) > now) return;
        c.RestTick = now;
        c.RestSecondsLeft -= World.REST_EXP_SECONDS;
        RestExpConfig row = Tables.Rows<RestExpConfig>("RestExpConfig.protodata").Find(r => r.level == c.Level);
        int exp = row == null ? 0 : row.exp;
        c.RestExp += exp;
        GiveExp(s, exp);
        if (c.RestSecondsLeft <= 0)
        {
            c.Resting = false;
            s.Send(Packet.PacketTypeS2C.GS2C_REST_SERVER_STOP, new S2C_BlankInfo());
        }
    }

    // A battle the player's client plays from the town: not idle in town (no rest) until it is over.
    void InBattle(Character c, ixtador.BattleRecord rec)
    {
        StopRest(c);
        c.StillSince = c.StillSince.AddMilliseconds(rec.events.Count == 0 ? 0 : rec.events[rec.events.Count - 1].time);
    }

    // The player moved or closed the rest: it stands still from now.
    void StopRest(Character c)
    {
        c.Resting = false;
        c.StillSince = DateTime.UtcNow;
    }
}
