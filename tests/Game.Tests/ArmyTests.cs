/*
 * Xunit tests that drive the game client through scripted steps (tap, type, touch, wait, show) run
 * by GameRun against the in-process server, then check both the text returned by each Play and the
 * server's World objects. Between plays, a test often edits a Character or Army directly (money,
 * gold, daily counts, army level) to set up the case it wants. Where a step depends on the time,
 * Play runs on a worker Task: the test polls World state until the client has reached a given
 * point, moves World.Clock, and then reads Task.Result, which blocks until the script ends. The
 * features covered are armies, the helper's daily lines, sign-in and rewards, stamina, the money
 * tree, the lottery, caravans, hunting, the army war and the army boss.
 */
using System.Linq;
using Xunit;

public class ArmyTests
{
    /// <summary>
    /// Path of the army page once the player belongs to an army; the tests below append tab,
    /// content and button names to it.
    /// </summary>
    const string MY_ARMY = "UI_MyArmy/contents/MyArmy(Clone)";

    /// <summary>
    /// Opens the dock and taps its army button, then waits so the army window can load before the
    /// next tap. Every army test starts from this prefix.
    /// </summary>
    static readonly string[] OPEN_ARMY = { "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/JunTuan", "wait 80" };

    /// <summary>
    /// Joins two step lists into one script, in order, so a shared prefix such as OPEN_ARMY runs
    /// before the test's own steps.
    /// </summary>
    static string[] Then(string[] first, params string[] then)
    {
        return first.Concat(then).ToArray();
    }

    /// <summary>
    /// Looks the character up in the server's world by name. First throws if none matches, so a
    /// misspelt name or a character that was never created fails the test at this point rather than
    /// later.
    /// </summary>
    static Character Named(GameRun run, string name)
    {
        return run.Server.World.Characters.First(c => c.Name == name);
    }

    [Fact]
    public void OneAccountCreatesAnArmyAnotherAppliesAndIsAccepted()
    {
        // The GameRun is disposed at the end of the using block, so each test starts from a fresh
        // server and world.
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            // The default 1000 silver is raised to 150000. The display of 50000 checked below then
            // means creating the army took 100000.
            Named(run, "林风").Money = 150000;
            string created = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type UI_JunTuan/contents/CreateArmy(Clone)/value 青龙会",
                "tap UI_JunTuan/contents/CreateArmy(Clone)/okBtn",
                "wait 80",
                "show Globals/UI_Main/characterInfo")));
            // 150000 − 100000 = 50000, which the money field shows in units of ten thousand as
            // "5万".
            Assert.Contains("textMoney  \"5万\"", created);

            // The second account applies to the only listed army and then opens the look window.
            // The window shows one member of twenty and the founder as leader, and the apply
            // button is disabled after applying.
            string applied = run.Play(GameRun.ToTown("bob", "石头", Then(OPEN_ARMY,
                "tap UI_JunTuan/contents/ArmyList(Clone)/List/m_itemPrefab(Clone)",
                "tap UI_JunTuan/contents/ArmyList(Clone)/applyBtn",
                "wait 50",
                "show UI_JunTuan",
                "tap UI_JunTuan/contents/ArmyList(Clone)/checkBtn",
                "wait 50",
                "show m_lookWindowPrefab(Clone)")));
            Assert.Contains("text2  \"青龙会\"", applied);
            Assert.Contains("applyBtn  [button disabled]", applied);
            Assert.Contains("value3  \"1/20\"", applied);
            Assert.Contains("text1  \"林风\"", applied);
            Assert.Contains("text3  \"会长\"", applied);

            // once accepted, a line said in the army channel reaches the member
            using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", Named(run, "石头")))
            {
                // While the second player is connected through OtherPlayer, the founder approves
                // the request on the audit tab, reopens the member tab, and sends a line in the
                // army chat channel.
                string accepted = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                    "tap " + MY_ARMY + "/tabs/tab4",
                    "wait 50",
                    "tap " + MY_ARMY + "/contents/Audit(Clone)/agreeBtn",
                    "wait 50",
                    "tap " + MY_ARMY + "/tabs/tab1",
                    "wait 50",
                    "show " + MY_ARMY,
                    "tap UI_MyArmy/closeBtn",
                    "tap Globals/UI_Main/chat/btn",
                    "wait 50",
                    "tap UI_Chat/contents/chatBox/btnWorld",
                    "tap UI_Chat/contents/chatBox/menuArmy",
                    "type UI_Chat/contents/chatBox/textField 今晚八点集合",
                    "tap UI_Chat/contents/chatBox/btnSend",
                    "wait 50")));
                // The count goes from 1/20 to 2/20 once the application is approved, and the new
                // member is listed with the member title.
                Assert.Contains("value3  \"2/20\"", accepted);
                Assert.Contains("text1  \"石头\"", accepted);
                Assert.Contains("text3  \"成员\"", accepted);
                // Single throws unless exactly one army exists, so this also checks that the
                // approval did not create a second army.
                Army army = run.Server.World.Armies.Single();
                Assert.Equal("青龙会", army.Name);
                Assert.Equal(army.ID, Named(run, "石头").ArmyID);
                // The chat message that reaches the other player carries the army's ID in its id
                // field, tying the channel to this army.
                Assert.Equal(army.ID, bob.Wait<ixtador.S2C_Chat>(ixtador.Packet.PacketTypeS2C.GS2C_CHAT_MSG, m => m.chatMsg.msg == "今晚八点集合").chatMsg.id);
            }
        }
    }

    [Fact]
    public void AnArmyNeedsAValidFreeNameAndTheMoney()
    {
        using (GameRun run = new GameRun())
        {
            const string CREATE = "UI_JunTuan/contents/CreateArmy(Clone)";
            // The first name tried is rejected as invalid; after its message box is dismissed, a
            // valid name is tried with only the default 1000 silver, which gives the
            // not-enough-silver message.
            string poor = run.Play(GameRun.ToTown("alice", "林风", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type " + CREATE + "/value 外挂",
                "tap " + CREATE + "/okBtn",
                "show m_messageBoxPrefab(Clone)",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "type " + CREATE + "/value 青龙会",
                "tap " + CREATE + "/okBtn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)")));
            Assert.Contains("无效的公会名", poor);
            Assert.Contains("银币不足", poor);
            // Neither failed attempt may leave an army behind.
            Assert.Empty(run.Server.World.Armies);

            int err;
            // A third account and character are made directly on the World, without a client, so
            // that their army can take the name first.
            Account carol = run.Server.World.Login("carol", "secret", out err);
            run.Server.World.CreateArmy(run.Server.World.CreateCharacter(carol, "石头", 1, out err), "青龙会");
            // Enough money for creation is given, so the only cause left for a refusal is the
            // taken name.
            Named(run, "林风").Money = 150000;
            string taken = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type " + CREATE + "/value 青龙会",
                "tap " + CREATE + "/okBtn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)")));
            Assert.Contains("公会名已存在", taken);
            // A refusal for a taken name takes no money: the balance is still 150000, and the
            // character has no army (ArmyID 0).
            Assert.Equal(150000, Named(run, "林风").Money);
            Assert.Equal(0, Named(run, "林风").ArmyID);
        }
    }

    [Fact]
    public void AMemberLeavesAndTheLeaderDissolvesTheArmy()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            run.Play(GameRun.ToTown("bob", "石头"));
            World world = run.Server.World;
            // The army and its member are set up directly on the World, so the client scripts only
            // have to leave and dissolve.
            Army army = world.CreateArmy(Named(run, "林风"), "青龙会");
            world.JoinArmy(army, Named(run, "石头"), ixtador.ArmyTitle.MEMBER);

            string left = run.Play(GameRun.Login("bob", Then(OPEN_ARMY,
                "show " + MY_ARMY,
                "tap " + MY_ARMY + "/tuiChuBtn",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "wait 50")));
            // This "2/20" comes from the show step that runs before the leave button is tapped.
            // The dissolve button is hidden for a plain member.
            Assert.Contains("value3  \"2/20\"", left);
            Assert.Contains("dissolutionBtn  [button hidden]", left);
            Assert.Equal(0, Named(run, "石头").ArmyID);
            // Assert.Equal compares the sequences, so after leaving, Members must hold the
            // leader's Uid and nothing else.
            Assert.Equal(new[] { Named(run, "林风").Uid }, army.Members);

            run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap " + MY_ARMY + "/dissolutionBtn",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "wait 50")));
            // Dissolving removes the army from the World and clears the leader's ArmyID as well.
            Assert.Empty(world.Armies);
            Assert.Equal(0, Named(run, "林风").ArmyID);
        }
    }

    // The helper's list holds every open job's daily line: the Nth line's button.
    static string HelpButton(int n, string button)
    {
        // Builds the path of a named button in the helper list's nth item, written as the item
        // name followed by '#' and n.
        return "UI_Help(Clone)/contents/list/m_itemPrefab(Clone)#" + n + "/" + button;
    }
    /// <summary>
    /// Step that confirms the open message box; it is shared by most of the tests below.
    /// </summary>
    const string MESSAGE_OK = "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)";

    [Fact]
    public void TheHelperListsTheDailyRewardAndHandsItOutOnce()
    {
        using (GameRun run = new GameRun())
        {
            // In a single session, the script opens the helper, shows its list, claims the third
            // line's reward, confirms the box, then shows the list and the character panel again.
            string town = run.Play(GameRun.ToTown("alice", "林风",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "show UI_Help(Clone)",
                "tap " + HelpButton(3, "m_LingQuBtnPrefab(Clone)"),
                "wait 50",
                "show m_messageBoxPrefab(Clone)",
                MESSAGE_OK,
                "show UI_Help(Clone)",
                "show Globals/UI_Main/characterInfo"));
            Assert.Contains("今日还可领取奖励银币1100", town);
            Assert.Contains("每日上线获得奖励1100银币", town);
            Assert.Contains("今日奖励已领取", town);
            // Start money 1000 + the daily reward 1100 = 2100.
            Assert.Contains("textMoney  \"2100\"", town);
            // The daily login reward's use count becomes 1 after one claim.
            Assert.Equal(1, Named(run, "林风").DailyUsed[World.DAILY_LOGIN_REWARD]);
        }
    }

    [Fact]
    public void YesterdaysUnusedRewardCanBeGotBackForGold()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Named(run, "林风");
            // Setting the day back by one and the login reward's use to zero means the next login
            // finds yesterday's reward unclaimed.
            c.DailyDay = run.Server.World.Today() - 1;
            c.DailyUsed.Clear();
            c.DailyUsed[World.DAILY_LOGIN_REWARD] = 0;
            // Exactly the 10 gold the get-back costs, so after it the gold is 0.
            c.Rmb = 10;
            // Today's reward is claimed first; then the get-back button on the same line buys back
            // yesterday's.
            string back = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "tap " + HelpButton(3, "m_LingQuBtnPrefab(Clone)"),
                "wait 50",
                MESSAGE_OK,
                "show UI_Help(Clone)",
                "tap " + HelpButton(3, "m_ZhaoHuiBtnPrefab(Clone)"),
                "wait 50",
                "show UI_Help(Clone)"));
            Assert.Contains("今日奖励已领取(花费10金币，找回昨日的在线奖励)", back);
            // 1000 start + 1100 for today's claim + 1100 got back = 3200.
            Assert.Equal(1000 + 1100 * 2, c.Money);
            Assert.Equal(0, c.Rmb);
            // The get-back count for the login reward is 0 after the buy.
            Assert.Equal(0, c.DailyBack[World.DAILY_LOGIN_REWARD]);
        }
    }

    [Fact]
    public void SigningInOpensTheDaysBoxAndHandsOutItsReward()
    {
        using (GameRun run = new GameRun())
        {
            const string OPEN_SIGN_IN = "tap Globals/UI_Main/topbar/JiangLi(Clone)";
            // after the login day's and the daily reward's lines (the next day, the online reward's too)
            const string SIGN_IN = "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#3/btn_MeiRiQianDao(Clone)";
            // Run on a Task so the test can move the world's clock while the client is still on
            // its wait steps. The script signs in on day 0, checks the bag, then signs in on day 1
            // from the fourth line.
            System.Threading.Tasks.Task<string> play = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.ToTown("alice", "林风",
                OPEN_SIGN_IN,
                "wait 20",
                SIGN_IN,
                "wait 20",
                "show m_qianDaoPrefab(Clone)/contents/day0",
                "tap m_qianDaoPrefab(Clone)/contents/day0/btnSmall",
                MESSAGE_OK,
                "wait 50",
                "show m_qianDaoPrefab(Clone)/contents/day0",
                "show Globals/UI_Main/characterInfo",
                "tap Globals/UI_Main/dock/btnOpen",
                "tap Globals/UI_Main/dock/buttons/BeiBao",
                "wait 100",
                "tap UI_BeiBao/m_bagPrefab(Clone)/tab0",
                "show UI_BeiBao/m_bagPrefab(Clone)/gridlist",
                "show UI_BeiBao/innerFrame3",
                "tap UI_BeiBao/closeBtn",
                "wait 300",
                OPEN_SIGN_IN,
                "wait 20",
                SIGN_IN.Replace("#3", "#4"),
                "wait 20",
                "tap m_qianDaoPrefab(Clone)/contents/day1/btnSmall",
                MESSAGE_OK,
                "wait 50",
                "tap m_qianDaoPrefab(Clone)/closeBtn",
                "tap Globals/UI_Main/dock/btnOpen",
                "tap Globals/UI_Main/dock/buttons/BeiBao",
                "wait 100",
                "show UI_BeiBao/innerFrame3")));
            // the first day signed, the world's clock comes to the next day: the day's counts come again at once
            Character c = null;
            while ((c = run.Server.World.Characters.FirstOrDefault(x => x.Name == "林风")) == null || c.SignInDays == 0) System.Threading.Thread.Sleep(50);
            // The clock is advanced while holding the World object's monitor, and only after the
            // poll above has seen the first sign-in recorded.
            lock (run.Server.World) run.Server.World.Clock = run.Server.World.Clock.AddDays(1);
            string signed = play.Result;
            // The first show sees day 0's button active and the second sees it hidden, so the day
            // can be signed only once.
            Assert.Contains("btnSmall  [button]", signed);
            Assert.Contains("btnSmall  [button hidden", signed);
            Assert.Contains("textMoney  \"2000\"", signed);
            Assert.Contains("count  \"5\"", signed);
            // the second day's row gives its honour (and fame) too
            Assert.Contains("value  \"0\"", signed);
            Assert.Contains("value  \"10\"", signed);
            // Two sign-ins, one on each world day, give SignInDays of 2. The honour of 10 matches
            // the "10" value shown after the second day.
            Assert.Equal(2, c.SignInDays);
            Assert.Equal(10, c.Honor);
        }
    }

    // The rewards page's own lines: the newbie gift and the login day's reward at once, the online reward once the
    // player has been online long enough and the stamina reward from 12:30 of the world's clock, each paid once.
    [Fact]
    public void TheRewardsPageOffersEachLineWhenItsTimeComesAndPaysItOnce()
    {
        // A fixed start time is given so that the time-gated lines (online time, the afternoon
        // stamina reward) fall where the script expects them.
        using (GameRun run = new GameRun(new ServerSettings { Address = "127.0.0.1", StartTime = new System.DateTime(2026, 3, 8, 12, 0, 0) }))
        {
            const string OPEN = "tap Globals/UI_Main/topbar/JiangLi(Clone)";
            const string LINE = "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)";
            const string BOX = "show m_messageBoxPrefab(Clone)/info";
            // The script takes the newbie gift and the login-day reward, waits, then takes the
            // online and stamina rewards, and finally shows the page once more.
            System.Threading.Tasks.Task<string> play = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.ToTown("alice", "林风",
                "show Globals/UI_Main/topbar/JiangLi(Clone)/m_hintText",
                OPEN, "wait 20", "show UI_JiangLi(Clone)", LINE + "#4/btn_XinShouLiBao(Clone)", "wait 50", BOX, MESSAGE_OK,
                OPEN, "wait 20", LINE + "/btn_XinShouJiangLi(Clone)", "wait 50", BOX, MESSAGE_OK,
                "wait 300",
                OPEN, "wait 20", LINE + "#2/btn_ZaiXianJiangLi(Clone)", "wait 50", BOX, MESSAGE_OK,
                OPEN, "wait 20", LINE + "#3/btn_TiLiJiangLi(Clone)", "wait 50", BOX, MESSAGE_OK,
                OPEN, "wait 20", "show UI_JiangLi(Clone)")));
            // the two lines taken, the world's clock comes to 12:35: five minutes online, past 12:30
            Character c = null;
            while ((c = run.Server.World.Characters.FirstOrDefault(x => x.Name == "林风")) == null || c.LoginDays == 0 || c.Money < 8000) System.Threading.Thread.Sleep(50);
            lock (run.Server.World) run.Server.World.Clock = run.Server.World.Clock.AddMinutes(35);
            string taken = play.Result;
            Assert.Contains("m_hintText  \"3\"", taken);      // the login day's and the daily reward, the sign-in
            Assert.Contains("btn_XinShouJiangLi(Clone)", taken);
            Assert.Contains("获得新手奖励5000银币,新手宝箱*1,小型生命药水*5", taken);
            Assert.Contains("这是你第1天登录游戏，你今天的奖励是2000银币,10体力,小型生命药水*2", taken);
            Assert.Contains("你这次的在线奖励是1000银币,5体力,小型生命药水*1，下一次在线奖励可在15分钟之后领取", taken);
            Assert.Contains("本次获得体力奖励30体力", taken);
            // Only the text after the last rewards-page dump is searched, so the three
            // DoesNotContain checks below see the page as it was after every line was taken.
            string last = taken.Substring(taken.LastIndexOf("UI_JiangLi(Clone)"));
            Assert.DoesNotContain("XinShou", last);
            Assert.DoesNotContain("ZaiXian", last);
            Assert.DoesNotContain("TiLi", last);
            // Default 100 stamina + 10 (login day) + 5 (online) + 30 (stamina reward) = 145.
            Assert.Equal(100 + 10 + 5 + 30, c.Stamina);
            // 1000 + 5000 newbie + 2000 login day + 1000 online = 9000.
            Assert.Equal(1000 + 5000 + 2000 + 1000, c.Money);
            Assert.Equal(1, c.DailyUsed[SD.DAILY_NEWPLAYER_ONLINE_REWARD]);
        }
    }

    // The stage list's buy button: gold for 40 stamina (StaminaConfig's price by the buy), two buys a day at VIP 0.
    [Fact]
    public void StaminaIsBoughtForGoldFromTheStageList()
    {
        using (GameRun run = new GameRun())
        {
            // Touching the portal twice, with a wait between, reaches the stage list whose
            // buy-stamina button is then tapped and its box confirmed. The script is reused for
            // both the poor and the paying attempt.
            string[] buy = { "touch Portal", "wait 200", "touch Portal", "wait 50", "tap UI_Instance/contents/btnBuyTili", "wait 20", "show m_messageBoxPrefab(Clone)/info",
                MESSAGE_OK, "wait 50" };
            // With the default 0 gold, the box shows the price (20 gold for 40 stamina) and then
            // the not-enough-gold message.
            string poor = run.Play(GameRun.ToTown("alice", "林风", Then(buy, "show m_messageBoxPrefab(Clone)/info")));
            Assert.Contains("花费20金币购买40体力", poor);
            Assert.Contains("金币不足", poor);
            Character c = Named(run, "林风");
            // 20 gold is exactly one buy, so afterwards the gold is 0 and the stamina is 100 + 40
            // = 140.
            c.Rmb = 20;
            string bought = run.Play(GameRun.Login("alice", Then(buy, "show UI_Instance/contents/textTili", "tap UI_Instance/closeBtn",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)", "wait 20", "show UI_Help(Clone)/contents/list/m_itemPrefab(Clone)/text")));
            Assert.Contains("textTili  \"体力：140\"", bought);
            // After one of the two daily buys, the helper line reports one left.
            Assert.Contains("今日还可购买体力1次(花费20金币购买40体力)", bought);
            Assert.Equal(140, c.Stamina);
            Assert.Equal(0, c.Rmb);
        }
    }

    [Fact]
    public void TheMoneyTreeAndTheLotteryTakeGoldForSilver()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Named(run, "林风");
            // 60 gold pays for both the money-tree shake and the lottery draw, since the gold is
            // back to 0 after both.
            c.Rmb = 60;
            string used = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)",
                "wait 20",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)/m_btn",
                "wait 20",
                "tap UI_ZhaoCaiShenFu(Clone)/contents/btn",
                "wait 100",
                "show UI_ZhaoCaiShenFu(Clone)",
                "tap UI_ZhaoCaiShenFu(Clone)/closeBtn",
                "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)",
                "wait 20",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)#2/m_btn",
                "wait 50",
                "tap Globals/UI_Coliseum/closeBtn",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "tap " + HelpButton(6, "m_QianWangPrefab(Clone)"),
                "wait 50",
                "show m_athleticsDraw(Clone)",
                "tap m_athleticsDraw(Clone)/contents/drawBtn",
                MESSAGE_OK,
                "wait 50",
                "show m_messageBoxPrefab(Clone)"));
            Assert.Contains("今天还可以使用4次", used);
            // The arena page is opened and closed before the lottery. The check expects rank 1 on
            // the arena's ladder to show up in the lottery window.
            Assert.Contains("昨日竞技场结算排名: 1", used);     // the arena's ladder, joined on its page
            Assert.Contains("特等奖剩余量：1名(总1名)", used);
            Assert.Contains("恭喜你，你抽中", used);
            Assert.Equal(0, c.Rmb);
            ixtador.LotteryRecord won = run.Server.World.LotteryRecords.Single();
            Assert.Equal("林风", won.name);
            // A lower bound is used because the drawn prize is not fixed: start 1000, plus 5500
            // and 10000, gives at least 16500.
            Assert.True(c.Money >= 1000 + 5500 + 10000);
        }
    }

    [Fact]
    public void TheMoneyTreeWantsGoldAndCanBeShakenAgainAfterARefusal()
    {
        using (GameRun run = new GameRun())
        {
            // With the default 0 gold the shake is refused, its button stays enabled, and the
            // silver stays at 1000.
            string poor = run.Play(GameRun.ToTown("alice", "林风",
                "tap Globals/UI_Main/topbar/MeiRiRenWu(Clone)",
                "wait 20",
                "tap UI_MeiRiRenWu(Clone)/m_list/MeiRiRenWuItem(Clone)/m_btn",
                "wait 20",
                "tap UI_ZhaoCaiShenFu(Clone)/contents/btn",
                "wait 100",
                "show m_messageBoxPrefab(Clone)",
                MESSAGE_OK,
                "wait 50",
                "show UI_ZhaoCaiShenFu(Clone)/contents"));
            Assert.Contains("金币不足", poor);
            Assert.Contains("btn  [button]", poor);
            Assert.Equal(1000, Named(run, "林风").Money);
        }
    }

    [Fact]
    public void AnEscortedCaravanPaysSilverAndAMaterialThenCoolsDown()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Named(run, "林风");
            // Today's counts are set to mark the lottery used and the hunting-point buys spent. In
            // the previous test the sixth helper line led to the lottery; here the seventh leads
            // to the caravan.
            c.DailyDay = run.Server.World.Today();
            c.DailyUsed[World.DAILY_LOTTERY] = 1;
            c.DailyUsed[World.DAILY_ADVENTURE_POINT] = World.ADVENTURE_POINT_BUYS;
            // 10 gold covers the choice refresh (it leaves 5) but not the cooldown clear, which
            // gives the not-enough-gold message.
            c.Rmb = 10;
            string escorted = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "tap " + HelpButton(7, "m_QianWangPrefab(Clone)"),
                "wait 50",
                "tap UI_Caravan(Clone)/m_escortBtn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)",
                MESSAGE_OK,
                "show UI_Caravan(Clone)",
                "tap UI_Caravan(Clone)/m_refreshChoiceBtn",
                MESSAGE_OK,
                "wait 50",
                "tap UI_Caravan(Clone)/m_clearTimeBtn",
                MESSAGE_OK,
                "wait 50",
                "show m_messageBoxPrefab(Clone)"));
            Assert.Contains("您成功的护送了商队,获得了", escorted);
            Assert.Contains("今日还可护送次数 3", escorted);
            Assert.Contains("冷却时间：9时59分", escorted);
            Assert.Contains("金币不足", escorted);
            // Start 1000 + the escort's 100 silver = 1100. The material is the bag's only item,
            // and GuardReadyTime being set shows the cooldown has begun.
            Assert.Equal(1100, c.Money);
            Assert.Equal(5, c.Rmb);
            Assert.Single(c.Bag);
            Assert.True(c.GuardReadyTime > 0);
        }
    }

    // A hunting point bought for gold; the partner sent hunting with a tool one better (bought for gold, the second of
    // five, +10%) brings what the window says.
    [Fact]
    public void AHuntingPointIsBoughtAndAPartnerSentHuntingOnTheAdventureMap()
    {
        using (GameRun run = new GameRun())
        {
            const string WINDOW = "m_adventureWindowPrefab(Clone)/contents/";
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Named(run, "林风");
            c.DailyDay = run.Server.World.Today();
            c.DailyUsed[World.DAILY_LOTTERY] = 1;
            // The 12 gold covers one hunting point plus the tool upgrade and leaves 0. The five
            // points become six after the buy and go back to five once the partner is sent. The
            // pet in slot 1 is the partner listed.
            c.Rmb = 12;
            c.AdventurePoint = 5;
            c.Pets[1] = new GrowthPet { Id = 1 };
            string bought = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "tap " + HelpButton(6, "m_QianWangPrefab(Clone)"),
                "wait 50",
                "show UI_AdventureMap/contents/base",
                "tap UI_AdventureMap/contents/pointAdd",
                MESSAGE_OK,
                "wait 50",
                "show UI_AdventureMap/contents/pointText",
                "tap UI_AdventureMap/contents/base/btnMoney",
                "wait 20",
                "show " + WINDOW + "text1",
                "tap " + WINDOW + "btn1",
                MESSAGE_OK,
                "wait 50",
                "show " + WINDOW + "list",
                "show " + WINDOW + "text0",
                "show " + WINDOW + "text1",
                "tap " + WINDOW + "btnXunBao",
                "wait 80",
                "show m_messageBoxPrefab(Clone)"));
            Assert.Contains("狩猎地点：林间空地", bought);
            Assert.Contains("狩猎奖励：1100", bought);
            Assert.Contains("狩猎点：6", bought);
            Assert.Contains("text1  \"狩猎奖励 1100银币\"", bought);
            Assert.Contains("text  \"小狼 LV1\"", bought);
            Assert.Contains("text0  \"狩猎目标 铁铲猎物\"", bought);
            // The base reward of 1100 plus the tool's 10% is 1100 × 1.1 = 1210, the same amount
            // paid into money below.
            Assert.Contains("text1  \"狩猎奖励 1210银币\"", bought);
            Assert.Contains("获得狩猎奖励1210银币！", bought);
            Assert.Equal(1000 + 1210, c.Money);
            Assert.Equal(5, c.AdventurePoint);
            // Hunting site 101's tool level is back to 0 once the hunt is sent.
            Assert.Equal(0, c.Adventures[101].ToolLevel);
            Assert.Equal(0, c.Rmb);
            // One hunting-point buy is counted for today.
            Assert.Equal(1, c.DailyUsed[World.DAILY_ADVENTURE_POINT]);
        }
    }

    [Fact]
    public void AMemberDonatesFeedsTheCakeAndTheLeaderSignsUpForTheWar()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Character c = Named(run, "林风");
            Army army = run.Server.World.CreateArmy(c, "青龙会");
            // The army level is raised to the level the food (cake) activity needs, so its helper
            // line and page are usable.
            army.Level = World.ARMY_FOOD_LEVEL;
            c.Money = 100000;
            // Third line of the daily-activities list: the army war's join button, which opens the
            // war rule window. Its btn1 and btn2 are tapped in turn.
            const string WAR = "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#3/m_btnTrans/btn_CanYu(Clone)";
            string done = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "show UI_Help(Clone)",
                "tap " + HelpButton(5, "m_JuanZengBtnPrefab(Clone)"),
                "wait 50",
                "tap UI_ArmyActivityDonation/contents/innerFrame/d2/btn",
                "wait 50",
                "show UI_ArmyActivityDonation/contents/innerFrame/d2",
                "tap UI_ArmyActivityDonation/closeBtn",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "tap " + HelpButton(6, "m_JiaLiaoBtnPrefab(Clone)"),
                "wait 50",
                "tap UI_ArmyFood/contents/innerFrame/d1/btn",
                "wait 50",
                "show UI_ArmyFood/contents/innerFrame/f",
                "tap UI_ArmyFood/closeBtn",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                WAR,
                "tap m_warRulePrefab(Clone)/contents/btn1",
                "wait 50",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                WAR,
                "tap m_warRulePrefab(Clone)/contents/btn2",
                "wait 50",
                "show UI_LookArmyApply(Clone)"));
            Assert.Contains("今日还可领取宝箱2次", done);
            Assert.Contains("今日还可为食神加料1次", done);
            Assert.Contains("btn  [button disabled]", done);
            Assert.Contains("目前烹饪点    10", done);
            Assert.Contains("text0  \"青龙会\"", done);
            // Army exp 200 and the member's week points 200 come from the one donation. The 10
            // cooking points come from one feeding.
            Assert.Equal(200, army.Exp);
            Assert.Equal(10, army.CakePoints);
            Assert.True(army.WarRegistered);
            // 100000 − 30000 + 3000 − 5000 + 2000 = 70000 silver left.
            Assert.Equal(100000 - 30000 + 3000 - 5000 + 2000, c.Money);
            Assert.Equal(200, c.ArmyWeekPoint);
        }
    }

    [Fact]
    public void TheArmyWarIsFoughtOnEnteringTheFieldAndItsWinnerBracketed()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            run.Play(GameRun.ToTown("bob", "石头"));
            World w = run.Server.World;
            // Two armies, one per character, both marked as registered, so the war has exactly two
            // sides.
            Army mine = w.CreateArmy(Named(run, "林风"), "青龙会"), theirs = w.CreateArmy(Named(run, "石头"), "白虎堂");
            mine.WarRegistered = theirs.WarRegistered = true;
            w.Clock = new System.DateTime(2026, 3, 8, 20, 59, 0);     // a Sunday, just before the war's hour
            System.Threading.Tasks.Task<string> play = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.Login("alice",
                "wait 300",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#3/m_btnTrans/btn_CanYu(Clone)",
                "wait 50",
                "tap m_warRulePrefab(Clone)/contents/btn5",
                "wait 100",
                "tap m_warRulePrefab(Clone)/contents/btn3",
                "wait 100",
                "show UI_ArmyLookBattle/contents",
                "tap UI_ArmyLookBattle/contents/btn",
                "wait 300",
                "show")));
            // the leader in town when the war opens is told: the war page offers the field (btn5) with no other step
            Character leader = Named(run, "林风");
            while (leader.ArmyWarStateTold != (int)ixtador.PVPState.PVPState_SignIn) System.Threading.Thread.Sleep(50);
            // The clock is set under the World object's monitor, as in the other tests that change
            // it during play.
            lock (w) w.Clock = new System.DateTime(2026, 3, 8, 21, 0, 0);
            string war = play.Result;
            // The war's list has as many entries as ARMY_WAR_ROUND_ENDS[4]. Entry 30 must be one
            // of the two armies, the winner checked below.
            Assert.Equal(World.ARMY_WAR_ROUND_ENDS[4], w.ArmyWar.Count);
            Assert.Contains(w.ArmyWar[30], new[] { mine.ID, theirs.ID });
            // entering the field opens the war page (ARMY_BATTLE_INFO)
            Assert.Contains("m_junTuanZhanPrefab(Clone)", war);
            // the bracket opens at the final (two armies), its match decided: the replay button is on
            Assert.Contains("tab3  [radio on]", war);
            Assert.Contains("name0  \"青龙会\"", war);
            Assert.Contains("name1  \"白虎堂\"", war);
            // The winner's side keeps its win mark: if this account's army won (it is name0), the
            // other side's win1 sprite is hidden, and the other way round.
            Assert.Contains(w.ArmyWar[30] == mine.ID ? "win1  [sprite hidden]" : "win0  [sprite hidden]", war);
            Assert.Contains("btn  [button]", war);
            // the sides' members are listed on it
            Assert.Contains("m_name  \"石头\"", war);
            // and the match's battles play on the field, downloaded from the record server
            Assert.Contains("m_battleMainPrefab(Clone)", war);
            Assert.Contains("RunningSkills", war);
            // the war's reward for each member of the armies that fought, from the rewards page
            string reward = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/topbar/JiangLi(Clone)", "wait 20",
                "tap UI_JiangLi(Clone)/m_list/JiangLiItem(Clone)#4/btn_JunTuanZhanJiangLi(Clone)", "wait 50", "show m_messageBoxPrefab(Clone)/info"));
            Assert.Contains("你的公会奖励是20000银币,50声望,50荣誉", reward);
            // The other army's member also has the war reward waiting under SD.DAILY_ARMY_REWARD.
            Assert.Contains(SD.DAILY_ARMY_REWARD, Named(run, "石头").RewardsDue.Keys);
        }
    }

    [Fact]
    public void TheLeaderSetsTheArmysBossDayAndTheArmyFightsItThen()
    {
        // server.json's settings: a Saturday before the boss's half hour, the money, level and army level it needs
        ServerSettings settings = new ServerSettings { Address = "127.0.0.1", StartTime = new System.DateTime(2026, 3, 7, 20, 0, 0),
            StartMoney = 100000, StartLevel = 3, StartArmyLevel = World.ARMY_BOSS_LEVEL };
        // The OtherPlayer logs the second account in with a new character, so it is online when it
        // is added to the army below.
        using (GameRun run = new GameRun(settings))
        using (OtherPlayer member = new OtherPlayer(run.Server, "bob", "石头"))
        {
            const string LIST = "UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#4";
            // The leader creates the army, first presses OK with no day chosen, then picks tab5
            // and sets the boss day, and then shows the activity line.
            System.Threading.Tasks.Task<string> setting = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.ToTown("alice", "林风", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type UI_JunTuan/contents/CreateArmy(Clone)/value 青龙会",
                "tap UI_JunTuan/contents/CreateArmy(Clone)/okBtn",
                "wait 200",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                "tap " + LIST + "/m_btnTrans/btn_CanYu(Clone)",
                "tap m_bossSettingPrefab(Clone)/contents/btn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)",
                MESSAGE_OK,
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                "tap " + LIST + "/m_btnTrans/btn_CanYu(Clone)",
                "tap m_bossSettingPrefab(Clone)/contents/tab5",
                "tap m_bossSettingPrefab(Clone)/contents/btn",
                "wait 50",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                "show " + LIST))));
            // an online member of the new army is told the day the leader sets
            Character c = null;
            while ((c = run.Server.World.Characters.FirstOrDefault(x => x.Name == "林风")) == null || c.ArmyID == 0) System.Threading.Thread.Sleep(50);
            lock (run.Server.World) run.Server.World.JoinArmy(run.Server.World.FindArmy(c.ArmyID), Named(run, "石头"), ixtador.ArmyTitle.MEMBER);
            string set = setting.Result;
            Assert.Contains("请选择公会BOSS的日期", set);     // OK with no day chosen
            Assert.Contains("本周六20:30开启", set);
            Assert.DoesNotContain("Exception", set);
            // Waits until the member receives activity info whose bossWeekDay is 6, the day the
            // leader set.
            member.Wait<ixtador.S2C_ArmyActivityInfo>(ixtador.Packet.PacketTypeS2C.GS2C_ARMY_ACTIVITY_INFO, m => m.bossWeekDay == 6);
            // StillSince is recorded so the test can tell when the next session's character has
            // arrived and is standing in town.
            System.DateTime before = c.StillSince;
            System.Threading.Tasks.Task<string> play = System.Threading.Tasks.Task.Run(() => run.Play(GameRun.Login("alice",
                "wait 500",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 20",
                "tap " + LIST + "/m_btnTrans/btn_CanYu(Clone)",
                "wait 1500",
                "show Globals/UI_Main/m_bossUiPrefab(Clone)")));
            // in the town, the boss's half hour comes: the entry is offered then
            while (c.StillSince == before) System.Threading.Thread.Sleep(50);
            // Moves the clock forty minutes past the start hour, inside the boss's half hour named
            // in the message above, while the client is on its long wait.
            run.Server.World.Clock = new System.DateTime(2026, 3, 7, 20, 40, 0);
            string boss = play.Result;
            Assert.Contains("m_bossName  \"公会魔像\"", boss);
            Assert.Contains("你对BOSS造成伤害 ", boss);
            // Taking the entry puts the character in scene 10505, and the army's boss record for
            // that scene holds damage under its Uid.
            Assert.Equal(10505, c.SceneID);
            Assert.True(run.Server.World.FindArmy(c.ArmyID).Bosses[10505].Damage[c.Uid] > 0);
        }
    }
}
