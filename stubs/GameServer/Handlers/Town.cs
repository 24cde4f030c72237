// Stand-in for the game's servers: the town jobs: moving, changing scene and the other players of a town; quests;
// stages and elite stages; unlocks and lessons; cutscene ids; town buffs.
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;

public partial class Character
{
    public const int NO_POSITION = -999999;

    public int TownID = World.FIRST_TOWN;                               // the town the character was last in
    public Dictionary<int, int> Quests = new Dictionary<int, int>();    // quest -> SD.QuestState (not done)
    public List<int> DoneQuests = new List<int>();
    public Dictionary<int, int> QuestKills = new Dictionary<int, int>();    // kill quest taken -> monsters of its kind beaten
    public List<int> ClearedStages = new List<int>();
    public List<int> EliteCleared = new List<int>();                    // elite stages cleared since the last reset
    public int EliteStage;                                              // the last elite stage cleared, in play order
    public bool StageWon;                                               // the battles of the current stage are won (set by the battle requests)
    public List<int> Unlocks = new List<int>();
    public Dictionary<int, int> Lessons = new Dictionary<int, int>();
    public int CGID;                                                    // the last cutscene seen
}

public partial class World
{
    // The town buffs the game runs now (events: richer rewards, a bounty on a monster), for every player. Nothing in the
    // client or its tables starts one (no request, no schedule): none unless put here by a call of the server's keeper.
    public readonly List<TownBuffOn> TownBuffs = new List<TownBuffOn>();
}

// A town buff: its id (TownBuff table), value (for a bounty: the monster) and end (for a buff of a day: the day's end).
public class TownBuffOn
{
    public int ID;
    public int Value;
    public TownBuff.TownBuffType Type;
    public DateTime End;
}

public partial class GameServer
{
    // Common errors (S2C_CommErrorReturn.errorCode) and quest errors (S2C_QuestReturn.result).
    public const int SCENE_LOCKED = -1001;
    public const int QUEST_CANNOT_ACCEPT = -1701;
    public const int QUEST_NOT_COMPLETE = -1702;
    public const int NO_NEXT_STAGE = 29999;
    public const int NO_CHARACTER = -1101;
    public const int NOT_ENOUGH_GOLD = -1002;

    // The game's tables, read from the table files the game ships.
    static class TownTables
    {
        public static List<T> Rows<T>(string file) { return Tables.Rows<T>(file); }

        public static List<TaskConfig> Quests { get { return Rows<TaskConfig>("TaskConfig.protodata"); } }
        public static List<StageConfig> Stages { get { return Rows<StageConfig>("StageConfig.protodata"); } }

        public static TaskConfig Quest(int id) { return Quests.FirstOrDefault(q => q.id == id); }
        public static StageConfig Stage(int id) { return Stages.FirstOrDefault(q => q.id == id); }

        public static bool IsElite(int stageID) { return stageID > 27000 && stageID < 28000; }

        // The main stages in the order they are played: by town, then by their place in it (as StageTable orders them).
        public static List<StageConfig> MainStages
        {
            get { return Stages.Where(s => !IsElite(s.id) && s.linkTown != 0).OrderBy(s => s.linkTown).ThenBy(s => s.seqid).ToList(); }
        }

        // The elite stages, by town from the first town that has them (as the elite page shows them).
        public static List<StageConfig> EliteStages
        {
            get { return Stages.Where(s => IsElite(s.id) && s.linkTown >= SD.ELITE_START_TOWN_ID).OrderBy(s => s.linkTown).ThenBy(s => s.seqid).ToList(); }
        }
    }

    void RegisterTown()
    {
        On<C2S_Walk>(Packet.PacketTypeC2S.C2GS_MOVE, Walk);
        On<C2S_Walk>(Packet.PacketTypeC2S.C2GS_REACH_DEST, (s, m) => { if (s.Character != null && m.point != null) s.Character.Position = m.point; });
        On<C2S_MoveToScene>(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, MoveToScene);
        On<C2S_FinishScene>(Packet.PacketTypeC2S.C2GS_FINISH_SCENE, (s, m) => FinishScene(s));
        On<C2S_GetPlayerDetailInfo>(Packet.PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO, GetDetailCharInfo);
        On<C2S_AcceptQuest>(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, AcceptQuest);
        On<C2S_FinishQuest>(Packet.PacketTypeC2S.C2GS_FINISH_QUEST, FinishQuest);
        On<C2S_DropQuest>(Packet.PacketTypeC2S.C2GS_DROP_QUEST, DropQuest);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_ELITE_INFO, (s, m) => { if (s.Character != null) s.Send(Packet.PacketTypeS2C.GS2C_ELITE_INFO, EliteInfo(s.Character)); });
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_RESET_ELITE, (s, m) => { if (s.Character != null) ResetElite(s); });
        On<C2S_SetCGID>(Packet.PacketTypeC2S.C2GS_SET_CG_ID, (s, m) => { if (s.Character != null) s.Character.CGID = m.cg_id; });
        On<C2S_SetLesson>(Packet.PacketTypeC2S.C2GS_SET_LESSON, (s, m) => { if (s.Character != null) s.Character.Lessons[m.id] = m.value; });
        OnEnterGame(s =>
        {
            OfferQuests(s.Character);
            s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, QuestList(s.Character));
            s.Send(Packet.PacketTypeS2C.GS2C_UNLOCK_INFO, UnlockInfo(s.Character));
            s.Send(Packet.PacketTypeS2C.GS2C_TOWN_BUFF_INFO, TownBuffInfo());
            EnterScene(s);
        });
    }

    // The town buffs still running.
    S2C_TownBuffInfo TownBuffInfo()
    {
        DateTime now = DateTime.Now;
        World.TownBuffs.RemoveAll(b => b.End <= now);
        S2C_TownBuffInfo info = new S2C_TownBuffInfo { bInit = true };
        foreach (TownBuffOn b in World.TownBuffs)
            info.buffs.Add(new TownBuff { buffID = b.ID, value = b.Value, buffType = b.Type, remainSeconds = (int)(b.End - now).TotalSeconds });
        return info;
    }

    // ---- the town and the other players in it

    IEnumerable<Session> OthersInTown(Session me, int sceneID)
    {
        List<Session> all;
        lock (m_sessions) all = m_sessions.ToList();
        return all.Where(o => o != me && o.Character != null && o.Character != me.Character && o.Character.SceneID == sceneID && SceneManager.isTown(sceneID));
    }

    static ScenePlayerInfo SceneInfoOf(Character c)
    {
        return new ScenePlayerInfo
        {
            uid = c.Uid,
            name = c.Name,
            jobid = c.Job,
            lv = c.Level,
            maxHp = 100 * c.Level,
            armyName = c.ArmyName,
            titleID = c.TitleID,
            pet = BattlePetID(c),
            scenePos = new ScenePosition { sceneID = c.SceneID, position = c.Position },
        };
    }

    // The partner the character takes into battle (-1: none).
    static int BattlePetID(Character c)
    {
        GrowthPet p = c.Pets.Values.FirstOrDefault(x => x.State == Pet.PetState.BATTLE);
        return p == null ? -1 : p.Id;
    }

    // The character is in its scene: it is told who else is there, and they are told of it.
    void EnterScene(Session s)
    {
        S2C_SceneInfo info = new S2C_SceneInfo();
        foreach (Session o in OthersInTown(s, s.Character.SceneID))
        {
            info.playerInfos.Add(SceneInfoOf(o.Character));
            o.Send(Packet.PacketTypeS2C.GS2C_ENTER_SCENE, new S2C_EnterSceneInfo { player = SceneInfoOf(s.Character) });
        }
        s.Send(Packet.PacketTypeS2C.GS2C_SCENE_INFO, info);
    }

    void ChangeScene(Session s, int sceneID)
    {
        Character c = s.Character;
        foreach (Session o in OthersInTown(s, c.SceneID))
            o.Send(Packet.PacketTypeS2C.GS2C_EXIT_SCENE, new S2C_ExitSceneInfo { uid = c.Uid });
        if (SceneManager.isTown(c.SceneID)) c.TownID = c.SceneID;
        c.SceneID = sceneID;
        c.Position = new Point { x = Character.NO_POSITION, y = Character.NO_POSITION };
        c.StageWon = false;
        s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, new S2C_PlayerLocation { location = new ScenePosition { sceneID = c.SceneID, position = c.Position } });
        if (sceneID >= SceneManager.Stage_ID) SendStageMonsters(s);
        EnterScene(s);
    }

    void Walk(Session s, C2S_Walk m)
    {
        Character c = s.Character;
        if (c == null || m.point == null) return;
        c.Position = m.point;
        foreach (Session o in OthersInTown(s, c.SceneID))
            o.Send(Packet.PacketTypeS2C.GS2C_MOVE, new S2C_Walk { uid = c.Uid, point = m.point, type = S2C_Walk.WalkType.WALKTYPEMOVE });
    }

    // A town is open once the quest it names is accepted; a stage once the stages before it are cleared.
    bool CanEnter(Character c, int sceneID)
    {
        if (SceneManager.isTown(sceneID))
        {
            TownConfig town = TownTables.Rows<TownConfig>("TownConfig.protodata").FirstOrDefault(t => t.id == sceneID);
            return town != null && (town.questID == 0 || c.DoneQuests.Contains(town.questID) || c.Quests.ContainsKey(town.questID) && c.Quests[town.questID] >= (int)SD.QuestState.QUEST_ACCEPT);
        }
        StageConfig stage = TownTables.Stage(sceneID);
        if (stage == null || c.Level < stage.levelLimit) return false;
        if (TownTables.IsElite(sceneID)) return EliteOpen(c).Contains(sceneID) && !c.EliteCleared.Contains(sceneID);
        List<StageConfig> main = TownTables.MainStages;
        int next = NextStage(c);
        return next == NO_NEXT_STAGE || main.FindIndex(x => x.id == sceneID) <= main.FindIndex(x => x.id == next);
    }

    void MoveToScene(Session s, C2S_MoveToScene m)
    {
        Character c = s.Character;
        if (c == null) return;
        if (m.sceneID == c.SceneID || !CanEnter(c, m.sceneID))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = SCENE_LOCKED });
            return;
        }
        ChangeScene(s, m.sceneID);
    }

    // Leaving a stage (or another scene that is not a town) for the town it was entered from; a won stage is cleared.
    void FinishScene(Session s)
    {
        Character c = s.Character;
        if (c == null || SceneManager.isTown(c.SceneID)) return;
        if (c.StageWon) ClearStage(s, c.SceneID);
        ChangeScene(s, c.TownID);
    }

    void GetDetailCharInfo(Session s, C2S_GetPlayerDetailInfo m)
    {
        Character o = World.Characters.FirstOrDefault(x => x.Uid == m.uid);
        if (o == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = NO_CHARACTER });
            return;
        }
        CharacterConfig job = TownTables.Rows<CharacterConfig>("CharacterConfig.protodata").FirstOrDefault(j => j.id == o.Job) ?? new CharacterConfig();
        CharInfo info = new CharInfo
        {
            uid = o.Uid,
            level = o.Level,
            maxHP = 100 * o.Level,
            STR = job.strBase,
            DEX = job.dexBase,
            INT = job.intBase,
            PATK = job.ATK.v / 1000,
            PDEF = job.DEF.v / 1000,
            MATK = job.MATK.v / 1000,
            MDEF = job.MDEF.v / 1000,
            HIT = job.hit.v,
            CRI = job.cri.v,
            PAR = job.par.v,
            DOD = job.dod.v,
            RES = job.res.v,
            PEN = job.pen.v,
            CRIX = job.criPer.v,
            PARX = job.parPer.v,
            attackSpeed = job.baseSpd.v,
        };
        s.Send(Packet.PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO, new S2C_MoreCharInfo { charInfo = info, otherCharInfo = new OtherCharInfo { name = o.Name, jobid = o.Job } });
    }

    // ---- quests: each line (main 1xxxxx, branch 2xxxxx, elite 25xxxx+) is offered one quest at a time, in id order

    static int QuestLine(int id)
    {
        return id < 200000 ? 0 : id <= 250000 ? 1 : 2;
    }

    // Offers the next quest of each line (the level it needs is checked when it is accepted); the quests newly offered.
    static List<int> OfferQuests(Character c)
    {
        List<int> offered = new List<int>();
        foreach (IGrouping<int, TaskConfig> line in TownTables.Quests.OrderBy(q => q.id).GroupBy(q => QuestLine(q.id)))
        {
            TaskConfig next = line.FirstOrDefault(q => !c.DoneQuests.Contains(q.id));
            if (next == null || c.Quests.ContainsKey(next.id)) continue;
            c.Quests[next.id] = (int)SD.QuestState.QUEST_CAN_ACCEPT;
            offered.Add(next.id);
        }
        return offered;
    }

    static S2C_QuestList QuestList(Character c)
    {
        S2C_QuestList list = new S2C_QuestList();
        foreach (KeyValuePair<int, int> q in c.Quests) list.quests.Add(new Quest { questID = q.Key, state = q.Value });
        list.doneQuestList.AddRange(c.DoneQuests);
        return list;
    }

    static Quest QuestOf(Character c, int id)
    {
        Quest quest = new Quest { questID = id, state = c.Quests[id] };
        int kills;
        if (c.QuestKills.TryGetValue(id, out kills)) quest.questVar.Add(new QuestVar { questVarNum = kills });
        return quest;
    }

    void QuestReturn(Session s, int result, int questID)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, new S2C_QuestReturn { result = result, questID = questID });
    }

    int QuestStateOf(Character c, int id)
    {
        int state;
        return c.Quests.TryGetValue(id, out state) ? state : int.MinValue;
    }

    void AcceptQuest(Session s, C2S_AcceptQuest m)
    {
        Character c = s.Character;
        TaskConfig q = TownTables.Quest(m.questID);
        if (c == null || q == null || QuestStateOf(c, q.id) != (int)SD.QuestState.QUEST_CAN_ACCEPT || q.getNpc != m.npcID || c.Level < q.lvl)
        {
            QuestReturn(s, QUEST_CANNOT_ACCEPT, m.questID);
            return;
        }
        // a talk is done by going to the NPC that ends it; a stage cleared before counts, and so do the items in the bag
        bool done = q.taskType == SD.TaskType.TALK || q.taskType == SD.TaskType.TASK_LEVEL && c.ClearedStages.Contains(q.sceneID) && !TownTables.IsElite(q.sceneID)
            || q.taskType == SD.TaskType.TASK_COLLECT && Collected(c, q);
        c.Quests[q.id] = (int)(done ? SD.QuestState.QUEST_COMPLETE : SD.QuestState.QUEST_ACCEPT);
        S2C_QuestList list = new S2C_QuestList();
        list.quests.Add(QuestOf(c, q.id));
        s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
        QuestReturn(s, 0, q.id);
    }

    void FinishQuest(Session s, C2S_FinishQuest m)
    {
        Character c = s.Character;
        TaskConfig q = TownTables.Quest(m.questID);
        if (c == null || q == null || QuestStateOf(c, q.id) != (int)SD.QuestState.QUEST_COMPLETE || q.finNpc != m.npcID
            || q.taskType == SD.TaskType.TASK_COLLECT && !Collected(c, q))
        {
            QuestReturn(s, QUEST_NOT_COMPLETE, m.questID);
            return;
        }
        // the items collected are handed in
        if (q.taskType == SD.TaskType.TASK_COLLECT) SendBagReturn(s, 0, TakeItem(c, q.collectID, q.collectNum));
        c.Quests.Remove(q.id);
        c.QuestKills.Remove(q.id);
        c.DoneQuests.Add(q.id);
        CountTitles(s, 0, 1);
        Unlock(s, l => l.finishQuestID == q.id);
        c.Money += q.rewardMoney;
        S2C_QuestReward reward = new S2C_QuestReward { reward = new BattleReward() };
        reward.reward.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = q.rewardMoney, bSucc = true });
        reward.reward.rewards.Add(new Reward { type = Reward.RewardType.EXP, count = q.rewardExp, bSucc = true });
        if (q.rewardItemID1 > 0) reward.reward.rewards.Add(new Reward { type = Reward.RewardType.ITEM, id = q.rewardItemID1, count = q.rewardItemNum1, bSucc = true });
        if (q.rewardItemID2 > 0) reward.reward.rewards.Add(new Reward { type = Reward.RewardType.ITEM, id = q.rewardItemID2, count = q.rewardItemNum2, bSucc = true });
        s.Send(Packet.PacketTypeS2C.GS2C_QUEST_REWARD, reward);
        List<Item> given = new List<Item>();
        if (q.rewardItemID1 > 0) given.AddRange(GiveItem(c, q.rewardItemID1, q.rewardItemNum1) ?? new List<Item>());
        if (q.rewardItemID2 > 0) given.AddRange(GiveItem(c, q.rewardItemID2, q.rewardItemNum2) ?? new List<Item>());
        if (given.Count > 0) SendBought(s, given);
        SendWallet(s);
        TownGainExp(s, q.rewardExp);
        S2C_QuestList list = new S2C_QuestList();
        list.doneQuestList.Add(q.id);
        foreach (int id in OfferQuests(c)) list.quests.Add(QuestOf(c, id));
        s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
        QuestReturn(s, 0, q.id);
    }

    void DropQuest(Session s, C2S_DropQuest m)
    {
        Character c = s.Character;
        int state = c == null ? int.MinValue : QuestStateOf(c, m.questID);
        if (state != (int)SD.QuestState.QUEST_ACCEPT && state != (int)SD.QuestState.QUEST_COMPLETE)
        {
            QuestReturn(s, QUEST_CANNOT_ACCEPT, m.questID);
            return;
        }
        c.Quests[m.questID] = (int)SD.QuestState.QUEST_CAN_ACCEPT;
        c.QuestKills.Remove(m.questID);
        S2C_QuestList list = new S2C_QuestList();
        list.quests.Add(QuestOf(c, m.questID));
        s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
    }

    // Monsters beaten count for the titles and the kill quests taken; a quest that reaches its number is complete.
    void CountKills(Session s, List<Fighter> monsters)
    {
        Character c = s.Character;
        foreach (IGrouping<int, Fighter> kind in monsters.GroupBy(f => f.MonsterJob)) CountTitles(s, kind.Key, kind.Count());
        S2C_QuestList list = new S2C_QuestList();
        foreach (int id in c.Quests.Keys.ToList())
        {
            TaskConfig q = TownTables.Quest(id);
            int killed = monsters.Count(f => f.MonsterJob == q.killID), kills;
            if (q.taskType != SD.TaskType.TASK_KILL || c.Quests[id] != (int)SD.QuestState.QUEST_ACCEPT || killed == 0) continue;
            c.QuestKills.TryGetValue(id, out kills);
            c.QuestKills[id] = Math.Min(kills + killed, q.killNum);
            if (c.QuestKills[id] == q.killNum) c.Quests[id] = (int)SD.QuestState.QUEST_COMPLETE;
            list.quests.Add(QuestOf(c, id));
        }
        if (list.quests.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
    }

    // The bag holds a collect quest's number of its item.
    static bool Collected(Character c, TaskConfig q)
    {
        return CountOf(c, q.collectID) >= q.collectNum;
    }

    // A collect quest taken is complete once the bag holds its number of the item.
    void CountCollects(Session s)
    {
        Character c = s.Character;
        S2C_QuestList list = new S2C_QuestList();
        foreach (int id in c.Quests.Keys.ToList())
        {
            TaskConfig q = TownTables.Quest(id);
            if (q.taskType != SD.TaskType.TASK_COLLECT || c.Quests[id] != (int)SD.QuestState.QUEST_ACCEPT || !Collected(c, q)) continue;
            c.Quests[id] = (int)SD.QuestState.QUEST_COMPLETE;
            list.quests.Add(QuestOf(c, id));
        }
        if (list.quests.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
    }

    // Experience: a level is reached with the experience its row names (ExpConfig); what is left over stays.
    void TownGainExp(Session s, int exp)
    {
        Character c = s.Character;
        bool up = false;
        c.Exp += exp;
        List<ExpConfig> levels = TownTables.Rows<ExpConfig>("ExpConfig.protodata");
        ExpConfig row;
        while ((row = levels.FirstOrDefault(l => l.level == c.Level)) != null && row.needExp > 0 && c.Exp >= row.needExp && levels.Any(l => l.level == c.Level + 1))
        {
            c.Exp -= row.needExp;
            c.Level++;
            up = true;
        }
        s.Send(Packet.PacketTypeS2C.GS2C_EXP_UP, new S2C_LevelUp { levelup = new LevelUpInfo { lv = c.Level, exp = c.Exp, bLevelUp = up } });
    }

    // ---- stages

    // The next main stage to play: the first not cleared, in play order.
    static int NextStage(Character c)
    {
        StageConfig next = TownTables.MainStages.FirstOrDefault(st => !c.ClearedStages.Contains(st.id));
        return next == null ? NO_NEXT_STAGE : next.id;
    }

    // The elite stages open: those of the character's level.
    static List<int> EliteOpen(Character c)
    {
        return TownTables.EliteStages.Where(e => e.levelLimit <= c.Level).Select(e => e.id).ToList();
    }

    static S2C_EliteInfo EliteInfo(Character c)
    {
        S2C_EliteInfo info = new S2C_EliteInfo();
        info.clearStages.AddRange(c.EliteCleared);
        return info;
    }

    // A reset opens again the elite stages cleared, for gold, as many times a day as the VIP level allows.
    void ResetElite(Session s)
    {
        Character c = s.Character;
        NewDay(c);
        int cost = TownTables.Rows<PayConfig>("PayConfig.protodata").First(p => p.id == 1).resetEliteCost;
        int error = DailyLeft(c, SD.DAILY_ELITE_RESET_COUNT) <= 0 ? World.DAILY_USED_UP : c.Pay(0, cost) != 0 ? NOT_ENOUGH_GOLD : 0;
        if (error != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = error });
            return;
        }
        c.DailyUsed[SD.DAILY_ELITE_RESET_COUNT] = DailyUsed(c, SD.DAILY_ELITE_RESET_COUNT) + 1;
        c.EliteCleared.Clear();
        SendWallet(s);
        SendDaily(s, false, SD.DAILY_ELITE_RESET_COUNT);
        s.Send(Packet.PacketTypeS2C.GS2C_ELITE_INFO, EliteInfo(c));
    }

    // The next elite stage: the first after the last cleared (the page shows it; entering it waits for its level).
    static int NextElite(Character c)
    {
        List<StageConfig> elite = TownTables.EliteStages;
        int last = elite.FindIndex(e => e.id == c.EliteStage);
        StageConfig next = elite.Skip(last + 1).FirstOrDefault();
        return next == null ? NO_NEXT_STAGE : next.id;
    }

    static S2C_Get_Unlock_Info UnlockInfo(Character c)
    {
        S2C_Get_Unlock_Info info = new S2C_Get_Unlock_Info
        {
            stage = c.ClearedStages.Count == 0 ? 0 : c.ClearedStages[c.ClearedStages.Count - 1],
            nextStage = NextStage(c),
            eliteStage = c.EliteStage,
            nextEliteStage = NextElite(c),
        };
        foreach (KeyValuePair<int, int> l in c.Lessons) info.lessons.Add(new KeyValueInt { key = l.Key, value = l.Value });
        info.unlocks.AddRange(c.Unlocks);
        // what the UILock table does not lock behind a stage or a quest is open from the start
        List<int> locked = TownTables.Rows<UILockConfig>("UILockConfig.protodata").Where(l => l.stageID != 0 || l.finishQuestID != 0).Select(l => (int)l.lockType).ToList();
        info.unlocks.AddRange(Enum.GetValues(typeof(Enums.UILockType)).Cast<int>().Distinct().Where(t => !locked.Contains(t)));
        return info;
    }

    // What a cleared stage or a finished quest unlocks (UILock table), told to the player.
    void Unlock(Session s, Func<UILockConfig, bool> by)
    {
        Character c = s.Character;
        S2C_New_UnLock news = new S2C_New_UnLock();
        foreach (UILockConfig l in TownTables.Rows<UILockConfig>("UILockConfig.protodata"))
        {
            if (!by(l) || c.Unlocks.Contains((int)l.lockType)) continue;
            c.Unlocks.Add((int)l.lockType);
            news.newUnlocks.Add((int)l.lockType);
        }
        if (news.newUnlocks.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_NEW_UNLOCK, news);
    }

    void ClearStage(Session s, int stageID)
    {
        Character c = s.Character;
        if (TownTables.IsElite(stageID))
        {
            List<StageConfig> elite = TownTables.EliteStages;
            if (!c.EliteCleared.Contains(stageID)) c.EliteCleared.Add(stageID);
            if (elite.FindIndex(e => e.id == stageID) > elite.FindIndex(e => e.id == c.EliteStage)) c.EliteStage = stageID;
            s.Send(Packet.PacketTypeS2C.GS2C_ELITE_STAGE_CLEAR, new S2C_Stage_Clear { stage = c.EliteStage, nextStage = NextElite(c) });
            s.Send(Packet.PacketTypeS2C.GS2C_ELITE_INFO, EliteInfo(c));
        }
        else
        {
            if (!c.ClearedStages.Contains(stageID)) c.ClearedStages.Add(stageID);
            s.Send(Packet.PacketTypeS2C.GS2C_STAGE_CLEAR, new S2C_Stage_Clear { stage = stageID, nextStage = NextStage(c) });
        }
        S2C_QuestList list = new S2C_QuestList();
        foreach (int id in c.Quests.Keys.ToList())
        {
            TaskConfig q = TownTables.Quest(id);
            if (q.taskType != SD.TaskType.TASK_LEVEL || q.sceneID != stageID || c.Quests[id] != (int)SD.QuestState.QUEST_ACCEPT) continue;
            c.Quests[id] = (int)SD.QuestState.QUEST_COMPLETE;
            list.quests.Add(QuestOf(c, id));
        }
        if (list.quests.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_QUEST_LIST, list);
        Unlock(s, l => l.stageID == stageID);
        if (Rows<SkillPlateConfig>("SkillPlateConfig").Exists(p => p.jobid == c.Job && p.stageID == stageID)) s.Send(Packet.PacketTypeS2C.GS2C_SKILL_PLATE_INFO, SkillPlates(c));
    }
}
