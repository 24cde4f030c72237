/*
 * End-to-end tests of battles and their rewards. Each test builds a GameRun, prepares characters
 * by editing the server's World directly, then plays scripted client sessions. In those sessions
 * tap, wait and show steps return a text dump of the shown UI. Most tests then check both that
 * dump and the characters' server-side fields. The MakeCharacter, MakeRival and MakeTeamPlayer
 * helpers create a character through a first visit and then edit it, so the edits apply at the
 * next Login. OtherPlayer stands in for a second online player, and day boundaries are crossed by
 * moving World.Clock between logins.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UILockType = ixtador.Enums.UILockType;

public class BattleTests
{
    // A new character, put in a scene (a stage, ...) for its next login, with these features unlocked.
    static Character MakeCharacter(GameRun run, string account, string name, int scene, params UILockType[] unlocks)
    {
        // The first visit creates the character, and the lookup below finds it by name; First
        // throws if no character of that name exists.
        run.Play(GameRun.ToTown(account, name));
        Character c = run.Server.World.Characters.First(x => x.Name == name);
        // These fields are set after the first visit, so they only take effect at the following
        // Login. Unlocks are stored as the enum's int values.
        c.SceneID = scene;
        c.Unlocks.AddRange(unlocks.Select(u => (int)u));
        return c;
    }

    // The daily tasks page from the top bar, and its Nth line (every open daily job has one: the money tree, the
    // arena, the lottery, the duel, the elite stages, the caravan, the tower, ...).
    static string[] OpenDailyTask(int line)
    {
        // The two waits let the task page and then the chosen job's window open before the
        // caller's steps, appended with Then, are played.
        return new[] { "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)", "wait 30", "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)#" + line + "/m_btn", "wait 100" };
    }
    /// <summary>
    /// Lines in the daily task list. They depend on which jobs are open, so they hold only with the
    /// unlocks these tests give.
    /// </summary>
    const int ARENA_LINE = 2, DUEL_LINE = 4, TOWER_LINE = 7;

    /// <summary>
    /// The top rival's challenge button on the arena page.
    /// </summary>
    const string FIRST_RIVAL = "Globals/UI_Coliseum/contents/TiaoZhan/rival/m_rivalPrefab(Clone)/headImg/btn";

    // A character already in the arena, ranked first.
    static Character MakeRival(GameRun run)
    {
        run.Play(GameRun.ToTown("rival", "对手"));
        Character rival = run.Server.World.Characters.First(x => x.Name == "对手");
        // Ranking the rival puts it into World.ArenaRanks before any challenger; the arena test
        // expects the list [challenger, rival] after a win.
        run.Server.World.ArenaRank(rival);
        return rival;
    }

    static string[] Then(string[] first, params string[] then)
    {
        // Joins two step lists into a new array without changing either; nested calls build longer
        // scripts.
        return first.Concat(then).ToArray();
    }

    [Fact]
    public void AStageBattleIsFoughtReplayedAndRewarded()
    {
        using (GameRun run = new GameRun())
        {
            // Scene 20010 is the stage the character is placed in for the next login; the dump is
            // taken after a 1 s wait.
            Character c = MakeCharacter(run, "bella", "白羽", 20010);
            string stage = run.Play(GameRun.Login("bella", "wait 1000", "show Globals/UI_Main", "show m_battleMainPrefab(Clone)"));
            Assert.Contains("btnLeave  [button]", stage);
            // The money shown on screen must match the server's Money of 1020, and BattlesWon must
            // hold the single value 1.
            Assert.Contains("textMoney  \"1020\"", stage);
            Assert.Equal(new List<int> { 1 }, c.BattlesWon);
            Assert.Equal(1020, c.Money);
            Assert.Equal(10, c.Exp);
        }
    }

    [Fact]
    public void ATowerStageIsWonAndTheTowerIsReset()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "dora", "青岚", World.FIRST_TOWN, UILockType.UI_TOWER, UILockType.UILockType_DailyTask);
            // Wins tower stage 1 with btn1, then resets with btn2 and confirms the message box.
            // text1 is shown once before the reset and once after it.
            string tower = run.Play(GameRun.Login("dora", Then(OpenDailyTask(TOWER_LINE),
                "tap Globals/UI_Tower/content/btn1", "wait 700", "show m_battleWinPrefab(Clone)",
                "tap m_battleWinPrefab(Clone)/contents/btnOk", "wait 400", "show Globals/UI_Tower/content/text1",
                "tap Globals/UI_Tower/content/btn2", "wait 20", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 100",
                "show Globals/UI_Tower/content/text1", "show Globals/UI_Tower/content/countText")));
            Assert.Contains("value  \" + 500\"", tower);
            // Order check: "第2关" must be in the dump, and "第1关" must appear after it, so the stage
            // went back to 1 after the reset.
            int won = tower.IndexOf("\"第2关\"");
            Assert.True(won > 0);
            Assert.Contains("\"第1关\"", tower.Substring(won));
            Assert.Contains("花费20金币重置战神塔", tower);
            // 1500 is the shown +500 on the base 1000 that other tests also start from; the reset
            // raised TowerResets to 1 and put the stage back to 1.
            Assert.Equal(1500, c.Money);
            Assert.Equal(5, c.Honor);
            Assert.Equal(1, c.TowerResets);
            Assert.Equal(1, c.TowerStage);
        }
    }

    [Fact]
    public void AResetWithoutEnoughGoldOrLeftIsRefused()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "eric", "玄风", World.FIRST_TOWN, UILockType.UI_TOWER, UILockType.UILockType_DailyTask);
            // One reset used and stage 2, so a refused reset shows as both fields staying the
            // same.
            c.TowerResets = 1;
            c.TowerStage = 2;
            string refused = run.Play(GameRun.Login("eric", Then(OpenDailyTask(TOWER_LINE),
                "tap Globals/UI_Tower/content/btn2", "wait 20", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 100", "show")));
            // Rmb is left unset here, and the gold refusal text shows the reset was blocked on
            // gold.
            Assert.Contains("金币不足", refused);
            Assert.Equal(1, c.TowerResets);
            Assert.Equal(2, c.TowerStage);

            // Second case: every reset allowed by TOWER_RESETS is used, with 100 gold against the
            // 20 gold price shown in the other tower test. Only the count can block the reset, and
            // btn2 is disabled without any tap.
            c.TowerResets = World.TOWER_RESETS;
            c.Rmb = 100;
            string used = run.Play(GameRun.Login("eric", Then(OpenDailyTask(TOWER_LINE), "show Globals/UI_Tower/content")));
            Assert.Contains("今日重置次数已用完", used);
            Assert.Contains("btn2  [button disabled]", used);
        }
    }

    // Won on one day, the rank's reward (what the arena page shows) is settled at the world's midnight and taken after.
    [Fact]
    public void AnArenaChallengeWonTakesTheRivalsRank()
    {
        // StartTime 23:00 puts the win on the first day; the clock change below then crosses
        // midnight into the next day.
        using (GameRun run = new GameRun(new ServerSettings { Address = "127.0.0.1", StartTime = new System.DateTime(2026, 3, 8, 23, 0, 0) }))
        {
            Character rival = MakeRival(run);
            Character c = MakeCharacter(run, "fay", "紫电", World.FIRST_TOWN, UILockType.UI_JINGJJC, UILockType.UILockType_DailyTask);
            c.Level = 3;
            // The rank and news are shown before the challenge and the page again after it. The
            // rewards list is shown last, to check there is no rank reward button on the same day.
            string arena = run.Play(GameRun.Login("fay", Then(OpenDailyTask(ARENA_LINE),
                "show Globals/UI_Coliseum/contents/TiaoZhan/mess/rank", "show Globals/UI_Coliseum/contents/TiaoZhan/news/news2", "tap " + FIRST_RIVAL,
                "wait 800", "show m_pvpWinPrefab(Clone)", "tap m_pvpWinPrefab(Clone)/m_btnOk", "wait 300", "show Globals/UI_Coliseum/contents/TiaoZhan",
                "tap Globals/UI_Coliseum/closeBtn", "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20", "show UI_JiangLi(Clone)/m_list")));
            // Rank 2 before the fight and 1 after. The rank-2 reward shown is what the rival,
            // second after the swap, receives at midnight.
            Assert.Contains("\"排名：2\"", arena);
            Assert.Contains("排名2的奖励:\n\n94444银币\n\n466声望\n\n领取时间明天", arena);
            Assert.Contains("竞技场排名提升！您目前排名1！", arena);
            Assert.Contains("\"排名：1\"", arena);
            Assert.Contains("你 挑战了 对手,你 获胜了 排名升至第 1", arena);
            // 14 free challenges remain after the one just used.
            Assert.Contains("今日还可免费挑战 14 次", arena);
            Assert.Equal(new List<int> { c.Uid, rival.Uid }, run.Server.World.ArenaRanks);
            Assert.DoesNotContain("btn_PaiMingJiangLi", arena);
            // the world's midnight: the day's reward of the rank held then, from the rewards page (after the login day's
            // and the daily reward)
            lock (run.Server.World) run.Server.World.Clock = new System.DateTime(2026, 3, 9, 0, 0, 1);
            // The clock is set while holding a lock on the World object, so it is serialised with
            // any code locking the same object. The 1.5 s sleep gives the server time to settle
            // the day before the next login.
            System.Threading.Thread.Sleep(1500);
            // Item #3 of the rewards list carries the arena rank reward button.
            arena = run.Play(GameRun.Login("fay", "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20",
                "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#3/btn_PaiMingJiangLi(Clone)", "wait 50", "show m_messageBoxPrefab(Clone)/info"));
            Assert.Contains("你在竞技场中排名第1名，本次获得奖励100000银币,500声望", arena);
            // 1200 is the base 1000 plus the win's 200, and 100000 is rank 1's settled reward.
            // Fame is likewise 20 from the win plus 500.
            Assert.Equal(1200 + 100000, c.Money);
            Assert.Equal(20 + 500, c.Fame);
            // the arena's own request takes the same day's reward: the rival's once
            using (OtherPlayer other = new OtherPlayer(run.Server, "rival", rival))
            {
                // The rival sends both claims for the same day. The first answers with value 2,
                // the rank held at midnight; the second gets DAILY_USED_UP. The rival's money of
                // 1000 + 94444 confirms a single payment.
                other.Send(ixtador.Packet.PacketTypeC2S.C2GS_GET_RANK_REWARD, new ixtador.C2S_BlankInfo());
                other.Send(ixtador.Packet.PacketTypeC2S.C2GS_USE_DAILY, new ixtador.C2S_UseDailyType { dailyType = SD.DAILY_RANKREWARD });
                Assert.Equal(2, other.Wait<ixtador.S2C_Daily_Reward_Return>(ixtador.Packet.PacketTypeS2C.GS2C_DAILY_REWARD_RETURN, m => true).value);
                other.Wait<ixtador.S2C_CommErrorReturn>(ixtador.Packet.PacketTypeS2C.GS2C_ACTIVITY_ERROR, m => m.errorCode == World.DAILY_USED_UP);
                Assert.Equal(1000 + 94444, rival.Money);
                Assert.Equal(466, rival.Fame);
            }
        }
    }

    [Fact]
    public void AnArenaChallengeWaitsForItsCooldownWhichGoldClears()
    {
        using (GameRun run = new GameRun())
        {
            MakeRival(run);
            Character c = MakeCharacter(run, "gus", "寒霜", World.FIRST_TOWN, UILockType.UI_JINGJJC, UILockType.UILockType_DailyTask);
            // A cooldown five minutes ahead with only 5 gold, so both the challenge and the paid
            // clear must be refused.
            c.PvpCoolEnd = System.DateTime.UtcNow.AddMinutes(5);
            c.Rmb = 5;
            // Steps for clearing the cooldown, reused in both logins.
            string[] clear = { "tap Globals/UI_Coliseum/contents/TiaoZhan/rival/coolBtn", "wait 20", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 50" };
            string cooling = run.Play(GameRun.Login("gus", Then(Then(OpenDailyTask(ARENA_LINE), "tap " + FIRST_RIVAL, "wait 50", "show m_messageBoxPrefab(Clone)",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 10"), Then(clear, "show"))));
            Assert.Contains("冷却中，请稍后再来", cooling);
            Assert.Contains("金币不足", cooling);
            // No challenge is counted and no gold is taken by the refused clear.
            Assert.Equal(0, c.PvpCount);
            Assert.Equal(5, c.Rmb);

            // With 20 gold the clear goes through and costs 10, leaving 10. The clear button is
            // then hidden and PvpCoolEnd lies in the past.
            c.Rmb = 20;
            string cleared = run.Play(GameRun.Login("gus", Then(Then(OpenDailyTask(ARENA_LINE), clear), "show Globals/UI_Coliseum/contents/TiaoZhan/rival")));
            Assert.Contains("coolBtn  [button hidden]", cleared);
            Assert.Equal(10, c.Rmb);
            Assert.True(c.PvpCoolEnd < System.DateTime.UtcNow);
        }
    }

    const string DUEL = "UI_Duel(Clone)/m_duelPrefab(Clone)";

    [Fact]
    public void ADuelWonBringsPointsThatRaiseTheGrade()
    {
        // StartTime 10:00 on the first day; the move to 00:00:01 below crosses into the next day.
        using (GameRun run = new GameRun(new ServerSettings { Address = "127.0.0.1", StartTime = new System.DateTime(2026, 3, 8, 10, 0, 0) }))
        {
            MakeRival(run);
            Character c = MakeCharacter(run, "hana", "流云", World.FIRST_TOWN, UILockType.UI_ARENAFIGHT, UILockType.UILockType_DailyTask);
            c.Level = 3;
            // The rank is shown before the challenge, then the win screen, then the duel page
            // after the win.
            string duel = run.Play(GameRun.Login("hana", Then(OpenDailyTask(DUEL_LINE),
                "show " + DUEL + "/m_rankT", "tap " + DUEL + "/m_rivalPrefab(Clone)/m_btn", "wait 800", "show m_pvpWinPrefab(Clone)",
                "tap m_pvpWinPrefab(Clone)/m_btnOk", "wait 300", "show " + DUEL)));
            // the best of its grade at the world's midnight ("每日0点结算"): the duel's reward on the rewards page (its fifth
            // line, after the login day's, the daily reward, the sign-in and the newbie gift)
            lock (run.Server.World) run.Server.World.Clock = new System.DateTime(2026, 3, 9, 0, 0, 1);
            // The wait lets the midnight settlement happen before the next login.
            System.Threading.Thread.Sleep(1500);
            // Claims the duel reward from rewards item #5. It then reopens the duel page, promotes
            // from the m_rbt1 tab and confirms, and switches back with m_rbt0 to show the new
            // grade.
            duel += run.Play(GameRun.Login("hana", "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20",
                "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#5/btn_JueDouJiangLi(Clone)", "wait 50", "show m_messageBoxPrefab(Clone)/info",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)", "wait 30",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)#" + DUEL_LINE + "/m_btn", "wait 100",
                "tap UI_Duel(Clone)/m_rbt1", "wait 20", "tap UI_Duel(Clone)/m_duelUpPrefab(Clone)/m_upBtn", "wait 20",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 50", "tap UI_Duel(Clone)/m_rbt0", "wait 20", "show " + DUEL + "/m_sceneNameT",
                "show " + DUEL + "/m_rivalPrefab(Clone)"));
            // Rank 2 before the win and 1 after; 4 duels remain.
            Assert.Contains("\"排名：青铜论武场2名\"", duel);
            Assert.Contains("战斗胜利！\n获得1000银币,10荣誉", duel);
            Assert.Contains("\"排名：青铜论武场1名\"", duel);
            Assert.Contains("\"可进阶至白银论武场\"", duel);
            Assert.Contains("当前剩余可角斗次数：4", duel);
            Assert.Contains("m_sceneNameT  \"白银论武场\"", duel);
            // alone in the new grade: the old grade's rival is no longer offered
            Assert.DoesNotContain("对手", duel.Substring(duel.LastIndexOf("m_sceneNameT")));
            Assert.Contains("恭喜您称霸青铜论武场，获得了50000银币,100荣誉,50守护币", duel);
            // Grade 2 after one promotion. Money is the base 1000 plus the win's 1000, plus the
            // grade reward of 50000. Honor is the win's 10 plus 100, and Star goes from 2 plus the
            // reward's 50.
            Assert.Equal(2, c.DuelGrade);
            Assert.Equal(2000 + 50000, c.Money);
            Assert.Equal(10 + 100, c.Honor);
            Assert.Equal(2 + 50, c.Star);
        }
    }

    [Fact]
    public void ADuelWaitsForItsCooldownWhichGoldClears()
    {
        using (GameRun run = new GameRun())
        {
            MakeRival(run);
            Character c = MakeCharacter(run, "ivan", "惊雷", World.FIRST_TOWN, UILockType.UI_ARENAFIGHT, UILockType.UILockType_DailyTask);
            // Four minutes of cooldown with 10 gold: the challenge is refused while the paid clear
            // succeeds.
            c.DuelCoolEnd = System.DateTime.UtcNow.AddMinutes(4);
            c.Rmb = 10;
            string duel = run.Play(GameRun.Login("ivan", Then(OpenDailyTask(DUEL_LINE),
                "tap " + DUEL + "/m_rivalPrefab(Clone)/m_btn", "wait 50", "show m_messageBoxPrefab(Clone)",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 10",
                "tap " + DUEL + "/m_coolTimeBtn", "wait 20", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 50", "show " + DUEL)));
            Assert.Contains("冷却中，请稍后再来", duel);
            Assert.Contains("m_coolTimeBtn  [button hidden]", duel);
            // No duel was fought, so DuelFree stays at DUEL_FREE; the clear cost 3 gold, leaving
            // 7.
            Assert.Equal(World.DUEL_FREE, c.DuelFree);
            Assert.Equal(7, c.Rmb);
        }
    }

    // The daily activities page and its first item's button (the team instance, the only activity unlocked).
    static readonly string[] OpenTeamPve =
    {
        "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
        "wait 30",
        "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)/m_btnTrans/btn_CanYu(Clone)",
        "wait 100",
    };

    const string PVE = "Globals/PVEPrefab(Clone)/contents";

    static Character MakeTeamPlayer(GameRun run, string account, string name)
    {
        // Sets the character up as the team tests need: the instance and daily activities
        // unlocked, level 3, and stage 20030 in ClearedStages.
        Character c = MakeCharacter(run, account, name, World.FIRST_TOWN, UILockType.FUNC_YUNYIN_HUODONG_DUORENFUBEN, UILockType.UILockType_DailyActivity);
        c.Level = 3;
        c.ClearedStages.Add(20030);
        return c;
    }

    [Fact]
    public void ATeamLeaderStartsTheTeamInstanceAndEveryMemberIsRewarded()
    {
        using (GameRun run = new GameRun())
        {
            Character rival = MakeRival(run);
            rival.Level = 3;
            Character c = MakeTeamPlayer(run, "lena", "暮雪");
            // A ready team is added straight to the world list, led by this character with the
            // rival as its one member.
            run.Server.World.PveTeams.Add(new PveTeam { Stage = 1, Leader = c.Uid, Members = { rival.Uid } });
            // Idle seconds before a rest can begin; the check below expects no rest to start
            // during the battle.
            run.Server.World.RestIdleSeconds = 8;
            string pve;
            using (OtherPlayer member = new OtherPlayer(run.Server, "rival", rival))
            {
                // The leader's session runs on a worker task so this thread can watch the member's
                // packets at the same time; play.Result later waits for it and surfaces any
                // failure.
                System.Threading.Tasks.Task<string> play = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.Login("lena", Then(OpenTeamPve,
                    "show " + PVE + "/m_pveTeamMessagePrefab(Clone)", "tap " + PVE + "/m_pveTeamMessagePrefab(Clone)/btnStart", "wait 1000",
                    "show m_battleWinPrefab(Clone)", "tap m_battleWinPrefab(Clone)/contents/btnOk", "wait 300", "show " + PVE + "/list0"))));
                // the member online plays the battle too: no one of the team starts a rest while it lasts
                List<ixtador.S2C_TeamPveBattleRecord> battle;
                // Polls every 10 ms until the member has a battle record or the leader's script
                // has ended.
                while ((battle = member.All<ixtador.S2C_TeamPveBattleRecord>(ixtador.Packet.PacketTypeS2C.GS2C_TEAM_PVE_BATTLE_RECORD, m => true, 0)).Count == 0 && !play.IsCompleted)
                    System.Threading.Thread.Sleep(10);
                System.Func<int> rests = () => member.All<ixtador.S2C_ActorRest>(ixtador.Packet.PacketTypeS2C.GS2C_SCENE_REST, m => true, 0).Count;
                int before = rests();
                // Thread.Sleep takes milliseconds, so this waits for the last event's time. The
                // number of rest packets must be the same afterwards.
                System.Threading.Thread.Sleep(battle[0].record.events.Last().time);
                Assert.Equal(before, rests());
                pve = play.Result;
            }
            Assert.Contains("\"对手 3级\"", pve);
            Assert.Contains("value  \" + 5000\"", pve);
            Assert.Contains("\"荣誉勋章\"", pve);
            // Searching after the last list0 checks only the final team list, which must no longer
            // hold the team.
            Assert.DoesNotContain("PveTeamItem", pve.Substring(pve.LastIndexOf("list0")));
            Assert.Empty(run.Server.World.PveTeams);
            // Both the leader and the member get PveCleared [1] and one item 5001, summed over all
            // bag entries with that id.
            foreach (Character member in new[] { c, rival })
            {
                Assert.Equal(new List<int> { 1 }, member.PveCleared);
                Assert.Equal(1, member.Bag.Values.Where(i => i.itemID == 5001).Sum(i => i.itemNum));
            }
            // 6000 is the base 1000 plus the shown + 5000.
            Assert.Equal(6000, c.Money);
        }
    }

    [Fact]
    public void APlayerJoinsAndLeavesAnotherLeadersTeam()
    {
        using (GameRun run = new GameRun())
        {
            Character rival = MakeRival(run);
            Character c = MakeTeamPlayer(run, "mona", "晨露");
            // A team led by the rival with no other members; the rival's level is not raised, so
            // it shows as 1.
            PveTeam team = new PveTeam { Stage = 1, Leader = rival.Uid };
            run.Server.World.PveTeams.Add(team);
            string pve = run.Play(GameRun.Login("mona", Then(OpenTeamPve, "show " + PVE + "/list0",
                "tap " + PVE + "/list0/list/PveTeamItem(Clone)/btn", "wait 50", "show " + PVE,
                "tap " + PVE + "/m_pveTeamMessagePrefab(Clone)/btnLeave", "wait 50", "show " + PVE + "/list0")));
            // 2/3 after joining and 1/3 after leaving; LastIndexOf confines the last count to the
            // final list.
            Assert.Contains("\"队长：对手\"", pve);
            Assert.Contains("\"人数 2/3\"", pve);
            Assert.Contains("\"已加入\"", pve);
            Assert.Contains("\"对手 1级[队长]\"", pve);
            Assert.Contains("\"人数 1/3\"", pve.Substring(pve.LastIndexOf("list0")));
            Assert.Empty(team.Members);
        }
    }

    // The daily activities page and the god battle's line (after the multi-player instance and the costume ball).
    static readonly string[] OpenGodBattle =
    {
        "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
        "wait 30",
        "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#3/m_btnTrans/btn_ChaKan(Clone)",
        "wait 50",
    };

    const string GOD = "UI_CrossServerBattle(Clone)/contents";

    [Fact]
    public void APlayerRegistersForTheGodBattle()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "nina", "星河", World.FIRST_TOWN, UILockType.UILockType_DailyActivity);
            // Noon on the 10th falls in registration, as the first phase text shows.
            run.Server.World.Clock = new System.DateTime(2026, 3, 10, 12, 0, 0);
            // The page is shown before and after registering with btn1, then the schedule is
            // opened with btn4.
            string god = run.Play(GameRun.Login("nina", Then(OpenGodBattle, "show " + GOD, "tap " + GOD + "/btn1", "wait 50", "show " + GOD,
                "tap " + GOD + "/btn4", "wait 50", "show BattleSchedulePrefab(Clone)/contents/list")));
            Assert.Contains("当前活动阶段：报名，当前已报名人数：0人", god);
            Assert.Contains("我的参赛情况：未参加", god);
            Assert.Contains("当前活动阶段：报名，当前已报名人数：1人", god);
            Assert.Contains("我的参赛情况：已报名", god);
            Assert.Contains("btn1  [button disabled]", god);
            Assert.Contains("text  \"每月23号17:00：跨服争霸赛-决赛\"", god);
            Assert.Equal(new List<int> { c.Uid }, run.Server.World.GodRegistered);
        }
    }

    [Fact]
    public void TheRegisteredFightItOutAndTheBetOnTheChampionIsPaid()
    {
        using (GameRun run = new GameRun())
        {
            Character rival = MakeRival(run);
            Character c = MakeCharacter(run, "olga", "天枢", World.FIRST_TOWN, UILockType.UILockType_DailyActivity);
            c.Level = 3;
            World w = run.Server.World;
            // Registrations and the month are set while the clock is on the 10th. The clock moves
            // to the 12th only afterwards, when the login sees the in-server contest finished.
            w.Clock = new System.DateTime(2026, 3, 10, 12, 0, 0);
            w.GodMonth = new System.DateTime(2026, 3, 1);
            w.GodRegistered.AddRange(new[] { rival.Uid, c.Uid });
            // The rival's bet, stored under its uid, backs this character with the value 1.
            w.GodBets[rival.Uid] = new KeyValuePair<int, int>(c.Uid, 1);
            w.Clock = new System.DateTime(2026, 3, 12, 12, 0, 0);
            string god = run.Play(GameRun.Login("olga", Then(OpenGodBattle, "show " + GOD, "tap " + GOD + "/btn2", "wait 50", "show MyBattleResultPrefab(Clone)",
                // the champion's reward, from the rewards page
                "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20", "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#5/btn_ZhengBaZhanJiangLi(Clone)", "wait 50",
                "show m_messageBoxPrefab(Clone)/info")));
            Assert.Contains("当前活动阶段：服内争霸赛已经结束", god);
            Assert.Contains("我的参赛情况：服内争霸赛天神榜冠军", god);
            Assert.Contains("round  \"天神榜决赛\"", god);
            Assert.Contains("score  \"3:0\"", god);
            // The rival's money is the base 1000 plus the payout for backing the champion.
            Assert.Equal(1000 + World.GOD_PAYOUT * 10 * World.GOD_STAKE_UNIT, rival.Money);
            Assert.Contains("您在天神争霸赛-服内争霸赛-获得天神榜冠军，获得了100000银币,200声望,100荣誉", god);
            Assert.Equal(World.GOD_INNER_OVER * 2 - 2, rival.RewardsDue[SD.DAILY_GOD_REWARD]);     // the runner-up's

            // The stored final between these two is named by both uids and two numbers; no file
            // exists with 12 in place of 14.
            byte[] file = run.Server.GodBattleRecordFile("god_" + c.Uid + "_" + rival.Uid + "_14_1");
            // The file deserialises with the packet serializer as S2C_GodBattleRecord, whose
            // actors list the rival first.
            ixtador.S2C_GodBattleRecord replay = (ixtador.S2C_GodBattleRecord)ixtador.Packet.m_serializer.Deserialize(new System.IO.MemoryStream(file), null, typeof(ixtador.S2C_GodBattleRecord));
            Assert.Equal(new[] { rival.Uid, c.Uid }, replay.record.actors.Select(a => a.id));
            Assert.Null(run.Server.GodBattleRecordFile("god_" + c.Uid + "_" + rival.Uid + "_12_1"));
        }
    }

    const string SWEEP = "m_autoBattleRunPrefab(Clone)";

    [Fact]
    public void ASweepFightsItsBattlesInTimeAndGoldSpeedsItUp()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "pia", "扫荡者", World.FIRST_TOWN);
            c.Rmb = 10;
            // A two-round sweep of stage 20010, started 15 s in the past so part of it is already
            // fought at login. The speed-up is paid from the 10 gold held.
            c.Sweep = GameServer.MakeSweep(20010, 2, false);
            c.Sweep.Start = System.DateTime.UtcNow.AddSeconds(-15);
            string sweep = run.Play(GameRun.Login("pia", "wait 300", "show " + SWEEP,
                "tap " + SWEEP + "/contents/inner/btnSpeedUp", "wait 20", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 100", "show " + SWEEP));
            Assert.Contains("第一次战斗\n扫荡者    经验+10\n战利品：银币+20", sweep);
            Assert.Contains("副本奖励\n扫荡者    经验+50\n战利品：银币+100", sweep);
            Assert.Contains("第二轮扫荡", sweep);
            Assert.Contains("战斗中……", sweep);
            // The last sweep panel must show the finished state, with the OK button and no battle
            // in progress.
            string done = sweep.Substring(sweep.LastIndexOf(SWEEP));
            Assert.Contains("btnOk  [button]", done);
            Assert.DoesNotContain("战斗中……", done);
            // Once the sweep is done it is cleared. Money gains two rounds of 180 on the base
            // 1000, and the speed-up cost 5 of the 10 gold.
            Assert.Null(c.Sweep);
            Assert.Equal(1000 + 2 * 180, c.Money);
            Assert.Equal(2, c.Level);
            Assert.Equal(80, c.Exp);
            Assert.Equal(90, c.Stamina);
            Assert.Equal(5, c.Rmb);
        }
    }

    [Fact]
    public void StandingStillInTownRestsForExpUntilThePlayerStops()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "quin", "静修", World.FIRST_TOWN, UILockType.FUNC_XLEVEL_Rest);
            // One idle second before resting starts; the panel is shown after 0.3 s and closed 1.7
            // s later.
            run.Server.World.RestIdleSeconds = 1;
            string rest = run.Play(GameRun.Login("quin", "wait 300", "show Globals/m_restPrefab(Clone)", "wait 1700",
                "tap Globals/m_restPrefab(Clone)/closeBtn", "wait 50"));
            Assert.Contains("休息中...", rest);
            Assert.Contains("练功时间 1:59:", rest);
            // Rest exp is positive, a multiple of 5, and all of it is added to Exp. Closing the
            // panel ends the rest.
            Assert.True(c.RestExp > 0 && c.RestExp % 5 == 0);
            Assert.Equal(c.RestExp, c.Exp);
            Assert.False(c.Resting);
        }
    }

    [Fact]
    public void AnArenaBattlesReportIsReplayedFromTheRecordServer()
    {
        using (GameRun run = new GameRun())
        {
            MakeRival(run);
            Character c = MakeCharacter(run, "hal", "回放", World.FIRST_TOWN, UILockType.UI_JINGJJC, UILockType.UILockType_DailyTask);
            c.Level = 3;
            const string REPORT = "Globals/UI_Coliseum/contents/TiaoZhan/report/";
            // Wins an arena challenge, selects its report entry and opens it with btnLook.
            string arena = run.Play(GameRun.Login("hal", Then(OpenDailyTask(ARENA_LINE),
                "tap " + FIRST_RIVAL, "wait 800", "tap m_pvpWinPrefab(Clone)/m_btnOk", "wait 300",
                "tap " + REPORT + "m_reportPrefab(Clone)", "tap " + REPORT + "btnLook", "wait 200", "show")));
            // the replay, downloaded from the game port + 1000, plays on the arena's stage with both sides
            Assert.Contains("\nStage604\n", arena);
            Assert.Contains("m_battleMainPrefab(Clone)", arena);
            Assert.Contains("m_textPrefab(Clone)  \"对手\"", arena);
        }
    }

    [Fact]
    public void ABetOnAGodBattleMatchNotYetFoughtIsPaidWhenItIsWon()
    {
        using (GameRun run = new GameRun())
        {
            Character rival = MakeRival(run);
            Character c = MakeCharacter(run, "pete", "押注", World.FIRST_TOWN, UILockType.UILockType_DailyActivity);
            c.Level = 3;
            // 150000 covers the stake taken below.
            c.Money = 150000;
            World w = run.Server.World;
            w.Clock = new System.DateTime(2026, 3, 10, 12, 0, 0);
            w.GodMonth = new System.DateTime(2026, 3, 1);
            w.GodRegistered.AddRange(new[] { c.Uid, rival.Uid });
            w.Clock = new System.DateTime(2026, 3, 12, 0, 1, 0);      // the final drawn, to be fought at 00:05
            const string VIEW = "BattleAgainstViewtPrefab(Clone)/contents/";
            // btn5 opens the match view, and BtnStake0 on list4's first item opens the stake
            // panel, whose tab0 label is shown before okBtn confirms.
            string bet = run.Play(GameRun.Login("pete", Then(OpenGodBattle, "tap " + GOD + "/btn5", "wait 80", "show " + VIEW,
                "tap " + VIEW + "list4/list/m_itemPrefab(Clone)/BtnStake0", "wait 20", "show BattleStakePrefab(Clone)/contents/tab0",
                "tap BattleStakePrefab(Clone)/contents/okBtn", "wait 50")));
            Assert.Contains("BtnStake0  [button]", bet);
            // the stake is taken as its label says: 10 万 (ten thousand) silver
            Assert.Contains("text  \"10  万银币\"", bet);
            // The bet is stored under this character's uid, backing itself with the value 1. The
            // stake took 100000, from 150000 down to 50000.
            Assert.Equal(new KeyValuePair<int, int>(c.Uid, 1), w.GodBets[c.Uid]);
            Assert.Equal(50000, c.Money);
            // 00:06 is past the final's 00:05 time, so reopening the match view pays the bet.
            w.Clock = new System.DateTime(2026, 3, 12, 0, 6, 0);
            string paid = run.Play(GameRun.Login("pete", Then(OpenGodBattle, "tap " + GOD + "/btn5", "wait 80", "show Globals/UI_Main/characterInfo")));
            Assert.Empty(w.GodBets);
            // The wallet shown as 55万, that is 550000, means the payout term comes to 500000 here.
            Assert.Equal(50000 + World.GOD_PAYOUT * 10 * World.GOD_STAKE_UNIT, c.Money);
            // the payout shows at once: the wallet comes when the match is fought
            Assert.Contains("textMoney  \"55万\"", paid);
        }
    }
}
