using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ixtador;
using ProtoBuf;
using Xunit;

public class TownTests
{
    const string TRACE = "tap Globals/UI_Main/btnTrace";
    const string TALK_LINK = "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn";

    static Character Find(GameRun run, string name)
    {
        return run.Server.World.Characters.First(c => c.Name == name);
    }

    [Fact]
    public void PlayersInATownSeeEachOtherWalkAndChangeTownByTheWorldMap()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            string town = run.Play(GameRun.ToTown("alice", "林风", TRACE, "wait 300", "show 3DUIParent", "show m_npcTalkPrefab(Clone)"));
            int alice = Find(run, "林风").Uid;
            Assert.Contains("\"Bob\"", town);
            Assert.Contains("年轻人，北边的森林里最近不太平。", town);
            Assert.Equal(alice, bob.Wait<S2C_EnterSceneInfo>(Packet.PacketTypeS2C.GS2C_ENTER_SCENE, m => true).player.uid);
            Assert.NotNull(bob.Wait<S2C_Walk>(Packet.PacketTypeS2C.GS2C_MOVE, m => m.uid == alice));
            // leaving the game leaves the town
            Assert.Equal(alice, bob.Wait<S2C_ExitSceneInfo>(Packet.PacketTypeS2C.GS2C_EXIT_SCENE, m => true).uid);

            // the letter for the guard of the second town: the quest's NPC is in another town, so the world map opens
            Character c = Find(run, "林风");
            c.Level = 3;
            c.DoneQuests.AddRange(new[] { 100001, 100002, 100003 });
            c.Quests.Clear();
            c.Quests[100004] = (int)SD.QuestState.QUEST_COMPLETE;
            string map = run.Play(GameRun.Login("alice", "wait 50", TRACE, "wait 30", "show UI_WorldMap", "wait 400", "show m_npcTalkPrefab(Clone)"));
            Assert.Contains("m_btns1  [button]", map);
            Assert.Contains("m_btns6  [button disabled]", map);
            Assert.Contains("落日城的来信 (已完成)", map);
            Assert.Equal(10002, c.SceneID);
            Assert.Equal(2, bob.All<S2C_ExitSceneInfo>(Packet.PacketTypeS2C.GS2C_EXIT_SCENE, m => m.uid == alice, 2).Count);
        }
    }

    [Fact]
    public void ANpcGivesAQuestAndRewardsItWhenDone()
    {
        using (GameRun run = new GameRun())
        {
            string accepted = run.Play(GameRun.ToTown("alice", "林风", TRACE, "wait 300", "show m_npcTalkPrefab(Clone)",
                TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", "show Actors"));
            Assert.Contains("初入村庄 (可接)", accepted);
            Assert.Contains("NFTask", accepted);
            Character c = Find(run, "林风");
            Assert.Equal((int)SD.QuestState.QUEST_ACCEPT, c.Quests[100001]);

            c.Quests[100001] = (int)SD.QuestState.QUEST_COMPLETE;
            string done = run.Play(GameRun.Login("alice", "wait 50", TRACE, "wait 300", "show m_npcTalkPrefab(Clone)",
                TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", "show Globals/UI_Main/characterInfo", TRACE, "wait 50", "show UI_Quest"));
            Assert.Contains("初入村庄 (已完成)", done);
            Assert.Contains("textMoney  \"1100\"", done);
            Assert.Contains("驱逐野狼(2级可接)", done);
            Assert.Contains(100001, c.DoneQuests);
            Assert.Equal(50, c.Exp);
            Assert.Equal(2, c.Bag.Values.Where(i => i.itemID == 1001).Sum(i => i.itemNum));
        }
    }

    [Fact]
    public void TheQuestsStageIsEnteredFromTheInstancePagePlaysItsCutsceneAndIsClearedWhenItsBattlesAreWon()
    {
        using (GameRun run = new GameRun())
        {
            string stage = run.Play(GameRun.ToTown("alice", "林风", TRACE, "wait 300", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100",
                "tap Globals/UI_Main/btnTrace2", "wait 300", "show UI_Instance", "tap UI_Instance/contents/list/m_itemPrefab(Clone)",
                "wait 150", "show Globals/GUI/Fader", "wait 300", "show"));
            Assert.Contains("text  \"森林小径\"", stage);
            Assert.Contains("很久以前，魔物从北方的森林中涌来……", stage);
            Assert.Contains("btnLeave  [button]", stage);
            Character c = Find(run, "林风");
            Assert.Equal(20010, c.SceneID);
            Assert.Equal(1, c.CGID);

            c.StageWon = true;
            string back = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/btnLeave", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 300", "show"));
            Assert.Contains("Town001", back);
            Assert.Contains("ReTask", back);
            Assert.Equal(10001, c.SceneID);
            Assert.Contains(20010, c.ClearedStages);
            Assert.Equal((int)SD.QuestState.QUEST_COMPLETE, c.Quests[100001]);
        }
    }

    [Fact]
    public void ClosedScenesQuestsNotOpenToThePlayerAndUnknownPlayersAreRefused()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            Character c = Find(run, "Bob");
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 10002 });
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 20020 });
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30002, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30002, questID = 200001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_FINISH_QUEST, new C2S_FinishQuest { npcID = 30001, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO, new C2S_GetPlayerDetailInfo { uid = 99 });
            Assert.Equal(2, bob.All<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.SCENE_LOCKED, 2).Count);
            Assert.NotNull(bob.Wait<S2C_QuestReturn>(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, m => m.questID == 200001 && m.result == GameServer.QUEST_CANNOT_ACCEPT));
            Assert.NotNull(bob.Wait<S2C_QuestReturn>(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, m => m.questID == 100001 && m.result == GameServer.QUEST_NOT_COMPLETE));
            Assert.NotNull(bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.NO_CHARACTER));
            Assert.Equal(10001, c.SceneID);
            Assert.Equal((int)SD.QuestState.QUEST_CAN_ACCEPT, c.Quests[200001]);

            // accepted from the right NPC, dropped, accepted again; a stage left before its battles are won is not cleared
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30001, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_DROP_QUEST, new C2S_DropQuest { questID = 100001 });
            bob.Wait<S2C_QuestList>(Packet.PacketTypeS2C.GS2C_QUEST_LIST, m => m.quests.Any(q => q.questID == 100001 && q.state == (int)SD.QuestState.QUEST_CAN_ACCEPT));
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 20010 });
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 20010);
            bob.Send(Packet.PacketTypeC2S.C2GS_FINISH_SCENE, new C2S_FinishScene());
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 10001);
            Assert.Empty(c.ClearedStages);

            // an elite stage cleared today opens again after a reset, which costs gold
            c.Level = 5;
            c.EliteCleared.Add(27030);
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 27030 });
            bob.Send(Packet.PacketTypeC2S.C2GS_RESET_ELITE, new C2S_BlankInfo());
            Assert.Equal(3, bob.All<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.SCENE_LOCKED, 3).Count);
            Assert.NotNull(bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.NOT_ENOUGH_GOLD));
            c.Rmb = 50;
            bob.Send(Packet.PacketTypeC2S.C2GS_RESET_ELITE, new C2S_BlankInfo());
            bob.Wait<S2C_EliteInfo>(Packet.PacketTypeS2C.GS2C_ELITE_INFO, m => m.clearStages.Count == 0);
            Assert.Equal(30, c.Rmb);
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 27030 });
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 27030);

            run.Play(GameRun.ToTown("alice", "林风"));
            bob.Send(Packet.PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO, new C2S_GetPlayerDetailInfo { uid = Find(run, "林风").Uid });
            Assert.Equal("林风", bob.Wait<S2C_MoreCharInfo>(Packet.PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO, m => true).otherCharInfo.name);
        }
    }

    [Fact]
    public void AClearedStageUnlocksFeaturesAndAFinishedQuestClosesItsLesson()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Find(run, "林风");
            c.Quests.Clear();
            c.DoneQuests.AddRange(new[] { 100001, 100002 });
            c.Quests[100003] = (int)SD.QuestState.QUEST_COMPLETE;
            c.SceneID = 20010;
            c.StageWon = true;
            const string OK = "tap m_unlockPrefab(Clone)/contents/btnOk";
            string played = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/btnLeave", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "wait 300", "show m_unlockPrefab(Clone)", OK, "wait 300", "show m_unlockPrefab(Clone)", OK, "wait 100",
                TRACE, "wait 300", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100"));
            Assert.Contains("技能", played);
            Assert.Contains("装备强化", played);
            Assert.Contains((int)Enums.UILockType.Enhance, c.Unlocks);
            Assert.Contains((int)Enums.UILockType.com_skill_puton, c.Unlocks);
            Assert.Contains(100003, c.DoneQuests);
            Assert.Equal(-1, c.Lessons[(int)Enums.LessonType.QIANGHUA]);
        }
    }

    [Fact]
    public void TheTownBuffsRunningAreShownInTheTownsBuffBar()
    {
        using (GameRun run = new GameRun())
        {
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 1, Type = TownBuff.TownBuffType.AUTO_DEL_TIME, End = DateTime.Today.AddDays(1) });
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 51, Value = 1001, Type = TownBuff.TownBuffType.TIME, End = DateTime.Now.AddHours(1) });
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 51, Value = 1002, Type = TownBuff.TownBuffType.TIME, End = DateTime.Now.AddHours(-1) });
            string town = run.Play(GameRun.ToTown("alice", "林风", "show Globals/UI_Main/townBuffs"));
            Assert.Equal(2, town.Split("m_buffPrefab(Clone)").Length - 1);
            Assert.Equal(2, run.Server.World.TownBuffs.Count);
        }
    }

    [Fact]
    public void TheEliteQuestOpensTheElitePageWhoseStageIsClearedOnceADay()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Find(run, "林风");
            c.Level = 5;
            c.Quests.Clear();
            c.DoneQuests.AddRange(new[] { 100001, 100002, 100003, 100004, 200001 });
            c.Quests[250001] = (int)SD.QuestState.QUEST_ACCEPT;
            string elite = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/btnTrace2", "wait 100", "show m_jingYingFuBenPrefab(Clone)",
                "tap m_jingYingFuBenPrefab(Clone)/contents/list/m_itemPrefab(Clone)", "wait 300", "show Globals/UI_Main"));
            Assert.Contains("m_townName  \"寒风堡\"", elite);
            Assert.Contains("text  \"精英·寒风要塞\"", elite);
            Assert.Contains("btnLeave  [button]", elite);
            Assert.Equal(27030, c.SceneID);

            c.StageWon = true;
            run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/btnLeave", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 200"));
            Assert.Equal(10001, c.SceneID);
            Assert.Equal(new[] { 27030 }, c.EliteCleared);
            Assert.Equal(27030, c.EliteStage);
            Assert.Equal((int)SD.QuestState.QUEST_COMPLETE, c.Quests[250001]);
        }
    }
}

// Another player: a plain connection speaking the game's framing that logs in, makes a character (and so enters the
// first town) and keeps what the server sends it.
sealed class OtherPlayer : IDisposable
{
    readonly TcpClient m_tcp;
    readonly List<KeyValuePair<int, object>> m_got = new List<KeyValuePair<int, object>>();

    public OtherPlayer(GameServer server, string account, string name)
    {
        m_tcp = new TcpClient("127.0.0.1", server.GamePort);
        new Thread(Read) { IsBackground = true }.Start();
        Send(Packet.PacketTypeC2S.C2LS_LOGIN, new User { username = account, password = "secret" });
        Wait<LoginReturn>(Packet.PacketTypeS2C.LS2C_LOGIN, m => true);
        Send(Packet.PacketTypeC2S.C2GS_CREATE_CHARACTER, new C2S_CreateCharacter { job = JobType.TANK, username = name });
        Wait<S2C_LoginEnd>(Packet.PacketTypeS2C.GS2C_LOGIN_END, m => true);
    }

    public void Send(Packet.PacketTypeC2S type, IExtensible msg)
    {
        MemoryStream ms = new MemoryStream();
        Packet.m_serializer.Serialize(ms, msg);
        byte[] payload = ms.ToArray();
        byte[] buf = new byte[payload.Length + 4];
        buf[0] = (byte)((payload.Length + 2) & 0xff);
        buf[1] = (byte)((payload.Length + 2) >> 8);
        buf[2] = (byte)type;
        Array.Copy(payload, 0, buf, 4, payload.Length);
        m_tcp.GetStream().Write(buf, 0, buf.Length);
    }

    // The first message of this type the server sent that matches (waiting for it up to 10 s).
    public T Wait<T>(Packet.PacketTypeS2C type, Func<T, bool> match)
    {
        return All(type, match, 1)[0];
    }

    // The messages of this type that match, once there are at least count of them (waiting up to 10 s).
    public List<T> All<T>(Packet.PacketTypeS2C type, Func<T, bool> match, int count)
    {
        for (int i = 0; i < 1000; i++)
        {
            List<T> found;
            lock (m_got) found = m_got.Where(m => m.Key == (int)type && match((T)m.Value)).Select(m => (T)m.Value).ToList();
            if (found.Count >= count) return found;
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
                byte[] payload = ReadBytes(s, (head[0] | (head[1] << 8)) - 2);
                Stream body = new MemoryStream(payload);
                if ((head[3] & 2) != 0) body = new InflaterInputStream(body);
                object msg = Deserialize(head[2], body);
                lock (m_got) m_got.Add(new KeyValuePair<int, object>(head[2], msg));
            }
        }
        catch (Exception)
        {
        }
    }

    static readonly Dictionary<int, Type> ms_types = new Dictionary<int, Type>
    {
        { (int)Packet.PacketTypeS2C.LS2C_LOGIN, typeof(LoginReturn) },
        { (int)Packet.PacketTypeS2C.GS2C_LOGIN_END, typeof(S2C_LoginEnd) },
        { (int)Packet.PacketTypeS2C.GS2C_ENTER_SCENE, typeof(S2C_EnterSceneInfo) },
        { (int)Packet.PacketTypeS2C.GS2C_EXIT_SCENE, typeof(S2C_ExitSceneInfo) },
        { (int)Packet.PacketTypeS2C.GS2C_MOVE, typeof(S2C_Walk) },
        { (int)Packet.PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO, typeof(S2C_MoreCharInfo) },
        { (int)Packet.PacketTypeS2C.GS2C_QUEST_LIST, typeof(S2C_QuestList) },
        { (int)Packet.PacketTypeS2C.GS2C_QUEST_RETURN, typeof(S2C_QuestReturn) },
        { (int)Packet.PacketTypeS2C.GS2C_COMM_ERROR, typeof(S2C_CommErrorReturn) },
        { (int)Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, typeof(S2C_PlayerLocation) },
        { (int)Packet.PacketTypeS2C.GS2C_ELITE_INFO, typeof(S2C_EliteInfo) },
    };

    static object Deserialize(int type, Stream body)
    {
        Type t;
        return ms_types.TryGetValue(type, out t) ? Packet.m_serializer.Deserialize(body, null, t) : null;
    }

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
        m_tcp.Close();
    }
}
