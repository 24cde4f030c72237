/*
 * Plays town, quest, stage, elite and world-boss behaviour through client UI scripts and raw
 * packets. Results are checked in the dumped screen text and in the server world's Character
 * records. Scripts are built from string constants and helpers: Join flattens step arrays,
 * FirstBattle gives the steps to enter a stage and leave after its first battle, and
 * GameRun.ClearFirstStage is spliced in between. OtherPlayer stands for a second client that sends
 * C2S packets and waits for S2C ones. Several tests set Character fields directly between logins,
 * relying on the next login to pick them up. Timing rests on wait steps and on polling the world
 * until a character appears.
 */
using System;
using System.Linq;
using ixtador;
using Xunit;

public class TownTests
{
    /// <summary>
    /// Walks the player toward the current quest's target, an NPC or a stage list.
    /// </summary>
    const string TRACE = "tap Globals/UI_Main/btnTrace";
    /// <summary>
    /// Scripts tap it three times to go through one quest's talk.
    /// </summary>
    const string TALK_LINK = "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn";
    const string CHIEF = "touch Actors/NpcProto(Clone)#1";
    const string UNLOCK_OK = "tap m_unlockPrefab(Clone)/contents/btnOk";

    static Character Find(GameRun run, string name)
    {
        // First throws when no character has the name; where a character may not exist yet,
        // FindCharacter is polled in a loop instead.
        return run.Server.World.Characters.First(c => c.Name == name);
    }

    [Fact]
    public void PlayersInATownSeeEachOtherWalkAndLeave()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            // bob is already in town when alice arrives, so her 3DUIParent dump shows his name;
            // TRACE walks her to the NPC whose talk box is dumped.
            string town = run.Play(GameRun.ToTown("alice", "林风", TRACE, "wait 300", "show 3DUIParent", "show m_npcTalkPrefab(Clone)"));
            int alice = Find(run, "林风").Uid;
            Assert.Contains("\"Bob\"", town);
            Assert.Contains("年轻人，北边的森林里最近不太平。", town);
            // The packets bob waits for come in this order: alice entering, her walk, then her
            // exit once her script and its session end.
            Assert.Equal(alice, bob.Wait<S2C_EnterSceneInfo>(Packet.PacketTypeS2C.GS2C_ENTER_SCENE, m => true).player.uid);
            Assert.NotNull(bob.Wait<S2C_Walk>(Packet.PacketTypeS2C.GS2C_MOVE, m => m.uid == alice));
            // leaving the game leaves the town
            Assert.Equal(alice, bob.Wait<S2C_ExitSceneInfo>(Packet.PacketTypeS2C.GS2C_EXIT_SCENE, m => true).uid);
        }
    }

    [Fact]
    public void AnotherPlayersWalkAndExitAreFollowedOnScreen()
    {
        using (GameRun run = new GameRun())
        {
            // alice's two 3DUIParent dumps are separated by TRACE and a 400 wait: the first comes
            // while bob is in town, the last after he has gone.
            System.Threading.Tasks.Task<string> alice = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.ToTown("alice", "林风",
                "wait 300", "show 3DUIParent", TRACE, "wait 400", "show 3DUIParent")));
            while (run.Server.World.FindCharacter("林风") == null) System.Threading.Thread.Sleep(50);
            // A second's pause after alice's character appears gives her client time to reach town
            // before bob joins.
            System.Threading.Thread.Sleep(1000);
            using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
            {
                // bob walks to (10, 10), so alice's client has a walk of his to follow.
                bob.Send(Packet.PacketTypeC2S.C2GS_MOVE, new C2S_Walk { point = new Point { x = 10, y = 10 } });
                // alice walks to the quest's NPC once she has seen bob
                bob.Wait<S2C_Walk>(Packet.PacketTypeS2C.GS2C_MOVE, m => m.uid == Find(run, "林风").Uid);
            }
            string seen = alice.Result;
            Assert.True(Find(run, "Bob").Uid > PlayerManager.PLAYER_MIN);
            // Split at the last 3DUIParent: Bob is in the earlier dump and gone from the final
            // one.
            Assert.Contains("\"Bob\"", seen.Substring(0, seen.LastIndexOf("3DUIParent")));
            Assert.DoesNotContain("\"Bob\"", seen.Substring(seen.LastIndexOf("3DUIParent")));
        }
    }

    [Fact]
    public void APlayerWalksWhereTheGroundIsTouchedAndTalksToTheNpcTouched()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            // One script covers several actions. A ground touch makes alice walk, and NPC #2's
            // talk link opens its shop. The portal is touched twice, a stage button is tried, and
            // the skill page's upgrade is tapped with no skill.
            string town = run.Play(GameRun.ToTown("alice", "林风", "touch Ground", "wait 200",
                "touch Actors/NpcProto(Clone)#2", "wait 300", "show m_npcTalkPrefab(Clone)/contents", TALK_LINK, "wait 100", "show UI_Shop",
                "touch Portal", "wait 200", "touch Portal", "wait 50", "tap UI_Instance/contents/list/m_itemPrefab(Clone)/btn",
                "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/JiNeng", "wait 100", "tap UI_Skill/contents/base/UpBtn",
                "show Globals/UI_Main/characterInfo/lv"));
            int alice = Find(run, "林风").Uid;
            // This is the y that the point (0, 0, -8) converts to. bob must see a walk of alice's
            // with a larger y, so the ground touch moved her past it.
            int start = C2SUtil.C2S(new UnityEngine.Vector3(0f, 0f, -8f)).y;
            Assert.NotNull(bob.Wait<S2C_Walk>(Packet.PacketTypeS2C.GS2C_MOVE, m => m.uid == alice && m.point.y > start));
            Assert.Contains("药水、药剂，应有尽有！", town);
            // The shop link's button is found exactly once in the dump.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(town, "button \"道具商店\""));
            Assert.Contains("name  \"小型生命药水\"", town);
            // the portal walked to and touched opens the stages; a new player's sweep button is not seen
            Assert.Contains("not seen: UI_Instance/contents/list/m_itemPrefab(Clone)/btn", town);
            // the skill page's upgrade with no skill: the fault is logged and the program goes on
            Assert.Contains("lv  \"1\"", town);
        }
    }

    const string TRACE2 = "tap Globals/UI_Main/btnTrace2";
    const string LEAVE = "tap Globals/UI_Main/btnLeave";
    const string MSG_OK = "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)";
    /// <summary>
    /// The stage number is appended after the #, as in STAGE + 1.
    /// </summary>
    const string STAGE = "tap UI_Instance/contents/list/m_itemPrefab(Clone)#";
    const string ACTIVITIES = "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)";
    const string FIRST_ACTIVITY = "UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#1";
    const string BOSS_UI = "Globals/UI_Main/m_bossUiPrefab(Clone)";
    const string HINT_CANCEL = "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnCancel(Clone)";     // a hint of the town (a new skill, partner, ...) closed

    static string[] Join(params string[][] parts)
    {
        // Flattens the step arrays, in order, into one script.
        return parts.SelectMany(p => p).ToArray();
    }

    // The Nth stage of the list the trace leads to, entered again: it starts over, its first battle fought on entering; then left.
    static string[] FirstBattle(string trace, int stage)
    {
        // After the stage tap, a 1000 wait covers the battle fought on entering. Leaving asks for
        // confirmation, and its OK returns the player to town within the 200 wait.
        return new[] { trace, "wait 300", "show UI_Instance/contents/text", STAGE + stage, "wait 1000", LEAVE, MSG_OK, "wait 200" };
    }

    [Fact]
    public void TheQuestChainIsPlayedFromANewAccountToTheSecondTownAndTheWorldBoss()
    {
        // server.json: the clock at the world boss's hour (魔龙来袭, 12:00-13:00)
        using (GameRun run = new GameRun(new ServerSettings { Address = "127.0.0.1", StartTime = new DateTime(2026, 3, 7, 12, 20, 0) }))
        {
            // The chain is one script. Each quest's talk is tapped through at its NPC, and each
            // stage is reached by TRACE or TRACE2 plus the stage number. Unlock pages are closed
            // as they appear.
            string played = run.Play(GameRun.ToTown("alice", "林风", Join(
                // 100001, from the chief: the first stage, by touch
                new[] { CHIEF, "wait 300", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", "touch Portal", "wait 200", "touch Portal", "wait 50", STAGE + 1, "wait 150", "show Globals/GUI/Fader" },
                GameRun.ClearFirstStage,
                new[]
                {
                    "show m_unlockPrefab(Clone)", UNLOCK_OK, "wait 80", "show 3DUIParent", "wait 220", "show m_unlockPrefab(Clone)", UNLOCK_OK, "wait 100",
                    TRACE, "wait 300", "show m_npcTalkPrefab(Clone)", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", "show Globals/UI_Main/characterInfo",
                    // 100002, three wolves: the second stage cleared, then the first one's first battle twice
                    TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", TRACE, "wait 300", STAGE + 2, "wait 150",
                },
                GameRun.ClearFirstStage,
                new[] { UNLOCK_OK, "wait 300", UNLOCK_OK, "wait 100" },
                FirstBattle(TRACE, 1),
                FirstBattle(TRACE, 1),
                new[]
                {
                    TRACE, "wait 300", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100",
                    // 100003, two wolf fangs: the first battle of 狼王巢穴 drops one; its wolf king beats a player who has just
                    // reached the stage's level (the fail page); the stage entered again, its first battle drops the second
                    TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", TRACE2, "wait 300", STAGE + 3, "wait 1150", "show Globals/UI_Main/characterInfo/textMoney",
                    "touch BattleTrigger3", "wait 1300", "show m_battleFailPrefab(Clone)", "tap m_battleFailPrefab(Clone)/contents/btnClose", "wait 50",
                    "show Globals/UI_Main", LEAVE, MSG_OK, "wait 200",
                },
                FirstBattle(TRACE2, 3),
                new[]
                {
                    // handed in at the smith, who offers 100004: the letter for the guard of 落日城, the world map opens on the way
                    TRACE, "wait 300", "show m_npcTalkPrefab(Clone)/contents", TALK_LINK, TALK_LINK, TALK_LINK, "wait 100",
                    TALK_LINK, TALK_LINK, TALK_LINK, "wait 100", TRACE, "wait 30", "show UI_WorldMap", "wait 400", "show m_npcTalkPrefab(Clone)/contents",
                    TALK_LINK, TALK_LINK, TALK_LINK, "wait 100",
                    // 100003's treasure box opened in the bag
                    "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/BeiBao", "wait 100", "tap UI_BeiBao/m_bagPrefab(Clone)/gridlist/m_itemPrefab(Clone)",
                    "show UI_BeiBao/m_itmMessPrefab(Clone)/job", "tap UI_BeiBao/contents/btn6", "wait 100", "show m_messageBoxPrefab(Clone)", MSG_OK, "tap UI_BeiBao/closeBtn", "wait 10",
                    // the world boss, open since 100003, fought on entering its scene
                    ACTIVITIES, "wait 30", "show " + FIRST_ACTIVITY, "tap " + FIRST_ACTIVITY + "/m_btnTrans/btn_CanYu(Clone)", "wait 1350", "show " + BOSS_UI, LEAVE, MSG_OK, "wait 200",
                })));
            Character c = Find(run, "林风");
            Assert.Contains("很久以前，魔物从北方的森林中涌来……", played);
            Assert.Contains("value  \" + 180\"", played);
            Assert.Contains("技能", played);
            Assert.Contains("Unlock1(Clone)", played);      // the dock shows where the skills opened
            Assert.Contains("装备强化", played);
            Assert.Contains("初入村庄 (已完成)", played);
            Assert.Contains("textMoney  \"1280\"", played);
            Assert.Contains("去击败野狼(1/3)", played);
            Assert.Contains("去击败野狼(2/3)", played);
            // lost starts at the fail page's dump, so its checks cover that page and everything
            // after it.
            string lost = played.Substring(played.IndexOf("m_battleFailPrefab(Clone)\n"));
            Assert.Contains("btnGo  [button]", lost);
            Assert.Matches("text  \"[^\"]+：可以", lost);     // a way to grow stronger, described
            // LastIndexOf with a start index searches back from the fail page's dump, so money is
            // the textMoney line dumped before the losing fight; Split keeps only its first line.
            string money = played.Substring(played.LastIndexOf("textMoney", played.IndexOf("m_battleFailPrefab(Clone)\n"))).Split('\n')[0];
            string after = lost.Substring(lost.IndexOf("UI_Main\n"));
            // The UI_Main dump after the loss, up to its leave button, repeats that same money
            // line.
            Assert.Contains(money, after.Substring(0, after.IndexOf("btnLeave  [button]")));     // the lost battle gave nothing
            Assert.Contains("去狼王巢穴收集狼牙(1/2)", played);
            Assert.Contains("狼王之牙 (已完成)", played);
            Assert.Contains("m_btns1  [button]", played);
            Assert.Contains("m_btns6  [button disabled]", played);
            Assert.Contains("落日城的来信 (已完成)", played);
            Assert.Contains("job  \"新手宝箱\"", played);
            Assert.Contains("打开了新手宝箱，获得了1000银币", played);
            Assert.Contains("魔龙来袭", played);
            Assert.Contains("btn_CanYu(Clone)  [button]", played);
            Assert.Contains("你对BOSS造成伤害 180", played);
            Assert.Contains("m_bossHpText  \"94%\"", played);
            Assert.Equal(1, c.CGID);
            // Only the first two stages are cleared: the TRACE2 stage was left twice with its
            // battles not all won, so it is not listed.
            Assert.Equal(new[] { 20010, 20020 }, c.ClearedStages);
            Assert.Contains((int)Enums.UILockType.com_skill_puton, c.Unlocks);
            Assert.Contains((int)Enums.UILockType.Enhance, c.Unlocks);
            Assert.Contains((int)Enums.UILockType.FUNC_XLEVEL_BOSS, c.Unlocks);
            // The four quests are recorded in the order they were played.
            Assert.Equal(new[] { 100001, 100002, 100003, 100004 }, c.DoneQuests);
            Assert.Equal(-1, c.Lessons[(int)Enums.LessonType.QIANGHUA]);
            // the fangs handed in, the box opened into one of its potions (the two of 100001, the one of 100003)
            Assert.DoesNotContain(c.Bag.Values, i => i.itemID == 1101 || i.itemID == 4001);
            Assert.Equal(4, c.Bag.Values.Where(i => i.itemID == 1001 || i.itemID == 1002).Sum(i => i.itemNum));
            Assert.Equal(10002, c.SceneID);     // back in the town the boss was entered from

            // inspired with honor, the boss at its last hp dies; staying in its scene past the fight's cooldown, the player
            // is asked no more fights (no "不在活动时间内" over the leave confirmation); then it is no longer offered
            c.Honor = 20;
            // The boss's hp is set to 50, below the 180 a single hit dealt earlier, so the next
            // fight kills it.
            run.Server.World.Bosses[10500].Hp = 50;
            // alice joins the boss again and spends honor on an inspire, then waits past the
            // fight. She closes three town hints and leaves, reopens the activity list, and claims
            // the boss reward from rewards item #4.
            string killed = run.Play(GameRun.Login("alice", "wait 50", ACTIVITIES, "wait 30", "tap " + FIRST_ACTIVITY + "/m_btnTrans/btn_CanYu(Clone)", "wait 150",
                "tap " + BOSS_UI + "/m_btnRongYuGuWu", "wait 50", "show " + BOSS_UI + "/m_txtValue", "wait 2500", "show " + BOSS_UI + "/m_bossHpText",
                "wait 3000", HINT_CANCEL, HINT_CANCEL, HINT_CANCEL, "wait 10", "show m_messageBoxPrefab(Clone)", LEAVE, "show m_messageBoxPrefab(Clone)", MSG_OK, "wait 200", ACTIVITIES, "wait 30", "show " + FIRST_ACTIVITY,
                // its ranking reward, from the rewards page (after the login day's, the daily reward and the sign-in)
                "tap UI_RiChangHuoDong(Clone)/closeBtn", "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20",
                "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#4/btn_BossJiangLi(Clone)", "wait 50", "show m_messageBoxPrefab(Clone)/info"));
            Assert.Contains("伤害值提升：+20%", killed);
            Assert.Contains("m_bossHpText  \"0%\"", killed);
            Assert.DoesNotContain("不在活动时间内", killed);
            Assert.Contains("确定要离开副本吗？", killed);
            // After the kill, the activity no longer offers btn_CanYu.
            Assert.DoesNotContain("btn_CanYu", killed.Substring(killed.LastIndexOf("RiChangHuoDongItem")));
            Assert.Equal(1, c.BossInspires);
            Assert.Equal(50, c.Honor);      // the inspire's 20 spent, the ranking reward's 50 won
            Assert.Equal(c.Uid, run.Server.World.Bosses[10500].Killer);
            Assert.Contains("你在BOSS战中表现英勇，排名第1名，获得奖励20000银币,50荣誉", killed);
        }
    }

    [Fact]
    public void ClosedScenesQuestsNotOpenToThePlayerAndUnknownPlayersAreRefused()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            // Bob's character exists once OtherPlayer is constructed, so Find succeeds here.
            Character c = Find(run, "Bob");
            // Six requests a new character is not yet allowed: moves to 10002 and 20020, accepting
            // 100001 at NPC 30002, accepting 200001, finishing 100001 before it is done, and
            // asking for uid 99.
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 10002 });
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 20020 });
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30002, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30002, questID = 200001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_FINISH_QUEST, new C2S_FinishQuest { npcID = 30001, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO, new C2S_GetPlayerDetailInfo { uid = 99 });
            // Both scene moves are refused with SCENE_LOCKED, and the SceneID check below shows
            // neither went through.
            Assert.Equal(2, bob.All<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.SCENE_LOCKED, 2).Count);
            Assert.NotNull(bob.Wait<S2C_QuestReturn>(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, m => m.questID == 200001 && m.result == GameServer.QUEST_CANNOT_ACCEPT));
            Assert.NotNull(bob.Wait<S2C_QuestReturn>(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, m => m.questID == 100001 && m.result == GameServer.QUEST_NOT_COMPLETE));
            Assert.NotNull(bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.NO_CHARACTER));
            Assert.Equal(10001, c.SceneID);
            // 200001 is refused but stays QUEST_CAN_ACCEPT on the record.
            Assert.Equal((int)SD.QuestState.QUEST_CAN_ACCEPT, c.Quests[200001]);

            // accepted from the right NPC, dropped, accepted again; a stage left before its battles are won is not cleared
            bob.Send(Packet.PacketTypeC2S.C2GS_ACCEPT_QUEST, new C2S_AcceptQuest { npcID = 30001, questID = 100001 });
            bob.Send(Packet.PacketTypeC2S.C2GS_DROP_QUEST, new C2S_DropQuest { questID = 100001 });
            // The quest list sent after the drop shows 100001 back at QUEST_CAN_ACCEPT.
            bob.Wait<S2C_QuestList>(Packet.PacketTypeS2C.GS2C_QUEST_LIST, m => m.quests.Any(q => q.questID == 100001 && q.state == (int)SD.QuestState.QUEST_CAN_ACCEPT));
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 20010 });
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 20010);
            // Finishing the stage right after entering, with no battle won, sends bob back to
            // 10001 without clearing it.
            bob.Send(Packet.PacketTypeC2S.C2GS_FINISH_SCENE, new C2S_FinishScene());
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 10001);
            Assert.Empty(c.ClearedStages);
            // a collect quest is handed in only with its items in the bag
            c.Quests[100003] = (int)SD.QuestState.QUEST_COMPLETE;
            bob.Send(Packet.PacketTypeC2S.C2GS_FINISH_QUEST, new C2S_FinishQuest { npcID = 30003, questID = 100003 });
            Assert.NotNull(bob.Wait<S2C_QuestReturn>(Packet.PacketTypeS2C.GS2C_QUEST_RETURN, m => m.questID == 100003 && m.result == GameServer.QUEST_NOT_COMPLETE));

            // an elite stage cleared today opens again after a reset (a VIP 1's), which costs gold
            c.Level = 5;
            c.VipPoint = 10;
            c.EliteCleared.Add(27030);
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 27030 });
            bob.Send(Packet.PacketTypeC2S.C2GS_RESET_ELITE, new C2S_BlankInfo());
            // The count of 3 includes the two SCENE_LOCKED errors asserted earlier, so the move to
            // the cleared 27030 is the third.
            Assert.Equal(3, bob.All<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.SCENE_LOCKED, 3).Count);
            // The first reset is refused for lack of gold.
            Assert.NotNull(bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_COMM_ERROR, m => m.errorCode == GameServer.NOT_ENOUGH_GOLD));
            c.Rmb = 50;
            bob.Send(Packet.PacketTypeC2S.C2GS_RESET_ELITE, new C2S_BlankInfo());
            bob.Wait<S2C_EliteInfo>(Packet.PacketTypeS2C.GS2C_ELITE_INFO, m => m.clearStages.Count == 0);
            // 50 less the 30 left means the reset cost 20.
            Assert.Equal(30, c.Rmb);
            bob.Send(Packet.PacketTypeC2S.C2GS_MOVE_TO_SCENE, new C2S_MoveToScene { sceneID = 27030 });
            // After the reset, 27030 can be entered.
            bob.Wait<S2C_PlayerLocation>(Packet.PacketTypeS2C.GS2C_CHANGE_SCENE, m => m.location.sceneID == 27030);

            // alice is made through the client, so that a real uid can be asked for.
            run.Play(GameRun.ToTown("alice", "林风"));
            bob.Send(Packet.PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO, new C2S_GetPlayerDetailInfo { uid = Find(run, "林风").Uid });
            Assert.Equal("林风", bob.Wait<S2C_MoreCharInfo>(Packet.PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO, m => true).otherCharInfo.name);
        }
    }

    [Fact]
    public void AFeatureNotYetOpenAndChattingTooFastAreToldByAHint()
    {
        using (GameRun run = new GameRun())
        {
            const string SEND = "tap UI_Chat/contents/chatBox/btnSend", SAY = "type UI_Chat/contents/chatBox/textField 你好";
            // Tapping the HuanShen dock button opens no page but puts a hint in PreStart. Two
            // quick sends make the second one draw the too-fast hint, yet a line still reaches the
            // chat view.
            string shown = run.Play(GameRun.ToTown("alice", "林风", "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/HuanShen",
                "wait 20", "show UI_Pet", "show PreStart", "tap Globals/UI_Main/chat/btn", "wait 80", SAY, SEND, SAY, SEND, "show PreStart", "wait 50", "show UI_Chat/contents/chatView"));
            Assert.Contains("no active object at UI_Pet", shown);
            Assert.Contains("伙伴尚未开启", shown);
            Assert.Contains("您发言过快", shown);
            Assert.Contains("你好", shown.Substring(shown.LastIndexOf("chatView")));
        }
    }

    [Fact]
    public void TheTownBuffsRunningAreShownInTheTownsBuffBar()
    {
        using (GameRun run = new GameRun())
        {
            // Three buffs: an AUTO_DEL_TIME one ending tomorrow, and two TIME ones of ID 51, one
            // ending in an hour and one an hour ago.
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 1, Type = TownBuff.TownBuffType.AUTO_DEL_TIME, End = DateTime.Today.AddDays(1) });
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 51, Value = 1001, Type = TownBuff.TownBuffType.TIME, End = DateTime.Now.AddHours(1) });
            run.Server.World.TownBuffs.Add(new TownBuffOn { ID = 51, Value = 1002, Type = TownBuff.TownBuffType.TIME, End = DateTime.Now.AddHours(-1) });
            string town = run.Play(GameRun.ToTown("alice", "林风", "show Globals/UI_Main/townBuffs"));
            // Splitting on the prefab name gives one piece more than its count, so 3 pieces mean 2
            // buffs shown; the expired one is gone from the world's list as well.
            Assert.Equal(2, town.Split("m_buffPrefab(Clone)").Length - 1);
            Assert.Equal(2, run.Server.World.TownBuffs.Count);
        }
    }

    [Fact]
    public void TheEliteQuestOpensTheElitePageWhoseStageIsClearedOnceADay()
    {
        using (GameRun run = new GameRun())
        {
            string early = run.Play(GameRun.ToTown("alice", "林风", "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)", "wait 30",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)#5/m_btn", "wait 100", "show m_jingYingFuBenPrefab(Clone)/contents/list"));
            Assert.Contains("text  \"精英·寒风要塞\"", early);    // shown from the daily tasks before its level
            Character c = Find(run, "林风");
            // The record is set to level 5, quests cleared, the chain up to 200001 done and 250001
            // accepted. With it, the next login's TRACE2 leads to the elite page.
            c.Level = 5;
            c.Quests.Clear();
            c.DoneQuests.AddRange(new[] { 100001, 100002, 100003, 100004, 200001 });
            c.Quests[250001] = (int)SD.QuestState.QUEST_ACCEPT;
            // The waits of 300 and 700 cover the entry and its battle before the chest is touched.
            string elite = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/btnTrace2", "wait 100", "show m_jingYingFuBenPrefab(Clone)",
                "tap m_jingYingFuBenPrefab(Clone)/contents/list/m_itemPrefab(Clone)", "wait 300", "show Globals/UI_Main",
                "wait 700", "touch treasurechest(Clone)", "wait 200", "tap m_battleWinPrefab(Clone)/contents/btnOk", "wait 300"));
            Assert.Contains("m_townName  \"寒风堡\"", elite);
            Assert.Contains("text  \"精英·寒风要塞\"", elite);
            Assert.Contains("btnLeave  [button]", elite);
            // its one battle, fought on entering, won: the chest, the win page, the town
            Assert.Equal(10001, c.SceneID);
            // 27030 is cleared for today and is the elite stage, and the elite quest is complete.
            Assert.Equal(new[] { 27030 }, c.EliteCleared);
            Assert.Equal(27030, c.EliteStage);
            Assert.Equal((int)SD.QuestState.QUEST_COMPLETE, c.Quests[250001]);

            // a VIP 1 (gold topped up by the test) resets the cleared stage for gold, once a day
            c.VipPoint = 10;
            // Rmb 20 is exactly the reset's price, which the box shows and which leaves 0.
            c.Rmb = 20;
            string reset = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)", "wait 30",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)#5/m_btn", "wait 100", "show m_jingYingFuBenPrefab(Clone)",
                "tap m_jingYingFuBenPrefab(Clone)/m_btnReset", "wait 20", "show m_messageBoxPrefab(Clone)/info", MSG_OK, "wait 50",
                "show m_jingYingFuBenPrefab(Clone)"));
            Assert.Contains("本次重置将花费20金币", reset);
            Assert.Empty(c.EliteCleared);
            Assert.Equal(0, c.Rmb);
            // The day's reset count is now 1.
            Assert.Equal(1, c.DailyUsed[SD.DAILY_ELITE_RESET_COUNT]);
        }
    }
}
