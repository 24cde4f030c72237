/*
 * Plays social features between two accounts: world chat with masking, an item shown in chat,
 * mail, following and private messages, flowers, the spending confirmation setting and GM reports.
 * The second player is either a character that Make creates directly in the server's world, or an
 * OtherPlayer that sends raw packets and waits for replies. When both must be online at once, one
 * client script runs on a Task while the test thread drives the other side, and the Task's text is
 * read last.
 */
using ixtador;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class SocialTests
{
    const string OPEN_DOCK = "tap Globals/UI_Main/dock/btnOpen";
    const string MSGBOX = "m_messageBoxPrefab(Clone)";
    const string ADD_FRIEND = "UI_Social/m_addFriendPrefab(Clone)";

    // A character made in the server's world, already welcomed, to log in as (password "secret").
    static Character Make(GameRun run, string account, string name)
    {
        int err;
        // Both calls go to the world directly, so the character exists before any client logs in
        // and can be found by name, followed or sent mail.
        Character c = run.Server.World.CreateCharacter(run.Server.World.Login(account, "secret", out err), name, 1, out err);
        c.Welcomed = true;
        return c;
    }

    static string[] Follow(string name)
    {
        // Opens the add-friend dialog from the social page, types the name, taps add and waits for
        // the server's answer; callers then show and close the message box that follows.
        return new[] { "tap UI_Social/contents/btnAdd", "type " + ADD_FRIEND + "/m_input " + name, "tap " + ADD_FRIEND + "/m_btnAdd", "wait 80" };
    }

    [Fact]
    public async Task ChatReachesEveryoneInTheWorldChannelWithSensitiveWordsFilteredAndGMCommandsKept()
    {
        using (GameRun run = new GameRun())
        {
            Make(run, "bob", "小明");
            // alice's script starts on a Task before bob logs in and waits 700 in town, so bob's
            // two chat lines can reach her before her chat and broadcast are dumped.
            Task<string> alice = Task.Run(() => run.Play(GameRun.ToTown("alice", "林风", "wait 700", "show Globals/UI_Main/chat/text", "show Globals/GUI/broadcast")));
            // bob sends the GM command line first, then a line with a sensitive word; both go
            // through the same send button.
            string bob = run.Play(GameRun.Login("bob",
                "wait 250",
                "tap Globals/UI_Main/chat/btn",
                "wait 50",
                "type UI_Chat/contents/chatBox/textField /gm_config_chargedebug open",
                "tap UI_Chat/contents/chatBox/btnSend",
                "type UI_Chat/contents/chatBox/textField 大家好 fuck",
                "tap UI_Chat/contents/chatBox/btnSend",
                "wait 100",
                "show UI_Chat/contents/chatView"));

            // Four letters become four stars; bob's own line has a ">" after his name, which
            // alice's copy does not.
            Assert.Contains("小明>：大家好 ****", bob);
            Assert.DoesNotContain("gm_config", bob);
            // Awaited only after bob's checks, so bob's sends happen while alice is still inside
            // her wait.
            string seen = await alice;
            Assert.Contains("小明：大家好 ****", seen);
            Assert.Contains("broadcast  \"欢迎林风来到新手村！\"", seen);
        }
    }

    // Bob buys the smith's sword and shows it in the chat; its link opens the sword's detail on alice's screen.
    [Fact]
    public void AnEquipmentShownInTheChatOpensItsDetailOnAnotherPlayersScreen()
    {
        using (GameRun run = new GameRun())
        {
            // alice opens her chat after waiting 600 and taps the link text in the chat list item
            // marked #3. After the detail is dumped, she touches the ground and dumps UI_Chat
            // again.
            Task<string> alice = Task.Run(() => run.Play(GameRun.ToTown("alice", "林风", "wait 600", "tap Globals/UI_Main/chat/btn", "wait 50",
                "tap UI_Chat/contents/chatView/list/m_itemPrefab(Clone)#3/m_text 新手剑", "wait 100", "show UI_Chat/m_itmMessPrefab(Clone)",
                "touch Ground", "wait 20", "show UI_Chat")));
            while (run.Server.World.FindCharacter("林风") == null) System.Threading.Thread.Sleep(50);
            // bob connects only after alice's character is in the world, polled every 50 ms, so
            // her client is in town to receive his chat.
            using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "小明"))
            {
                bob.Send(Packet.PacketTypeC2S.C2GS_SHOP_BUY, new C2S_ShopBuy { npcType = 3, townID = 10001, itemID = 2001, bagSlot = -1 });
                // The shop's return is awaited before the show request, so the bought sword is in
                // bag slot 0 when it is shown from there.
                bob.Wait<S2C_ShopReturn>(Packet.PacketTypeS2C.GS2C_SHOP_RETURN, m => true);
                bob.Send(Packet.PacketTypeC2S.C2GS_SHOW_ITEM, new C2S_ShowItem { inEquip = false, slot = 0 });
                // Result blocks until alice's whole script has run, including the ground touch.
                string seen = alice.Result;
                Assert.Contains("name  \"新手剑\"", seen);
                Assert.Contains("text3  \"青铜 1级\"", seen);
                // a touch outside the detail closes it
                Assert.DoesNotContain("m_itmMessPrefab", seen.Substring(seen.LastIndexOf("UI_Chat\n")));
            }
        }
    }

    [Fact]
    public void TheWorldsWelcomeMailIsReadAndLeavesTheMailbox()
    {
        using (GameRun run = new GameRun())
        {
            // The mail list holds the world's welcome mail for a new character; its button opens a
            // message box whose OK reads the mail and removes it.
            string output = run.Play(GameRun.ToTown("alice", "林风",
                "show Globals/UI_Main/m_mailBox",
                "tap Globals/UI_Main/m_mailBox/m_mailBtnPrefab(Clone)",
                "wait 5",
                "show " + MSGBOX,
                "tap " + MSGBOX + "/btns/MsgBoxBtnOk(Clone)",
                "show Globals/UI_Main/m_mailBox"));

            Assert.Contains("m_mailBtnPrefab(Clone)  [button]", output);
            Assert.Contains("info  \"欢迎来到刀塔幻想，林风。\"", output);
            // Only the text after the last m_mailBox dump is searched, so the first dump, which
            // still shows the button, does not count.
            Assert.DoesNotContain("m_mailBtnPrefab", output.Substring(output.LastIndexOf("m_mailBox")));
            // The server's mailbox is empty too, so reading removed the mail in the world and not
            // just on screen.
            Assert.Empty(run.Server.World.FindCharacter("林风").Mailbox);
        }
    }

    [Fact]
    public async Task AMailToAPlayerInTheGameIsThereAfterARelogin()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "小明"))
        {
            Character alice = Make(run, "alice", "林风");
            // alice logs in on a Task and waits 300. bob waits for her ENTER_SCENE, matched by
            // uid, so the gift goes out while she is online.
            Task<string> online = Task.Run(() => run.Play(GameRun.Login("alice", "wait 300", "show Globals/UI_Main/m_mailBox")));
            bob.Wait<S2C_EnterSceneInfo>(Packet.PacketTypeS2C.GS2C_ENTER_SCENE, m => m.player.uid == alice.Uid);
            // A gift of type 1 to alice's uid; its mail reports one flower, 200 honor and 10 fame.
            bob.Send(Packet.PacketTypeC2S.C2GS_GIVE_DIAMOND, new C2S_GiveDiamond { targetUid = alice.Uid, type = 1 });
            Assert.Contains("m_mailBtnPrefab(Clone)  [button]", await online);

            // A second login, made after the first script ended, still finds the mail button and
            // opens the mail, so the mail outlived the session.
            string again = run.Play(GameRun.Login("alice", "tap Globals/UI_Main/m_mailBox/m_mailBtnPrefab(Clone)", "wait 5", "show " + MSGBOX));
            Assert.Contains("info  \"刚才小明送给你1朵鲜花，获得荣誉200，声望10\"", again);
            Assert.Equal(200, alice.Honor);
            Assert.Equal(10, alice.Fame);
        }
    }

    [Fact]
    public void TwoAccountsBefriendAndMessageEachOther()
    {
        using (GameRun run = new GameRun())
        {
            Character alice = Make(run, "alice", "林风");
            // bob first follows a name with no character and closes the error box. He then follows
            // alice, opens her entry in his list and sends her a private message.
            string bob = run.Play(GameRun.ToTown("bob", "小明", new[] { OPEN_DOCK, "tap Globals/UI_Main/dock/buttons/SheJiao", "wait 80" }
                .Concat(Follow("没有这人"))
                .Concat(new[] { "show " + MSGBOX, "tap " + MSGBOX + "/btns/MsgBoxBtnOk(Clone)" })
                .Concat(Follow("林风"))
                .Concat(new[]
                {
                    "show " + MSGBOX,
                    "tap " + MSGBOX + "/btns/MsgBoxBtnOk(Clone)",
                    "tap UI_Social/contents/list/m_itemPrefab(Clone)",
                    "wait 80",
                    "type UI_Social/contents/chatBox/textField 你好林风",
                    "tap UI_Social/contents/chatBox/btnSend",
                    "wait 80",
                    "show UI_Social/contents",
                }).ToArray()));
            Assert.Contains("info  \"该玩家不存在\"", bob);
            Assert.Contains("info  \"你已关注了林风。\"", bob);
            Assert.Contains("name  \"林风\"", bob);
            Assert.Contains("你好林风", bob.Substring(bob.IndexOf("chatView")));

            // Following alice leaves exactly one mail in her mailbox, of type 3; Single fails on
            // none or on more.
            Assert.Equal(3, alice.Mailbox.Single().type);
            // alice reads the follow mail and follows back from its box. She then opens the recent
            // tab, answers bob, blocks him and dumps the listener list.
            string reply = run.Play(GameRun.Login("alice",
                "tap Globals/UI_Main/m_mailBox/m_mailBtnPrefab(Clone)",
                "wait 5",
                "show " + MSGBOX,
                "tap " + MSGBOX + "/btns/MsgBoxBtnGuanZhu(Clone)",
                "wait 80",
                "show " + MSGBOX,
                "tap " + MSGBOX + "/btns/MsgBoxBtnOk(Clone)",
                OPEN_DOCK,
                "tap Globals/UI_Main/dock/buttons/SheJiao",
                "wait 80",
                "tap UI_Social/tabs/tabRecent",
                "tap UI_Social/contents/list/m_itemPrefab(Clone)",
                "wait 80",
                "type UI_Social/contents/chatBox/textField 你好小明",
                "tap UI_Social/contents/chatBox/btnSend",
                "wait 80",
                "show UI_Social/contents/chatView",
                "tap UI_Social/contents/btnBlock",
                "wait 80",
                "show " + MSGBOX,
                "tap UI_Social/tabs/tabListener",
                "show UI_Social/contents/list"));
            Assert.Contains("info  \"你已经被小明关注了。\"", reply);
            Assert.Contains("info  \"你已关注了小明。\"", reply);
            Assert.Contains("你好林风", reply);
            Assert.Contains("你好小明", reply);
            Assert.Contains("info  \"你已屏蔽小明。\"", reply);
            // Searched from the last "list" on, the listener tab's dump still names bob after he
            // is blocked.
            Assert.Contains("name  \"小明\"", reply.Substring(reply.LastIndexOf("list")));
            Character bobC = run.Server.World.FindCharacter("小明");
            Assert.Equal(2, run.Server.World.PrivateChat(alice.Uid, bobC.Uid).Count);
            Assert.Contains(bobC.Uid, alice.Blocked);
        }
    }

    [Fact]
    public void FlowersCostTheirPriceAndTheDaysCountAndRankTheReceiver()
    {
        using (GameRun run = new GameRun())
        {
            Character alice = Make(run, "alice", "林风");
            Character bob = Make(run, "bob", "小明");
            bob.Rmb = 20;
            // bob follows alice, opens her entry and the flower page, and sends with m_btnSend1.
            // He then dumps the flower page before and after switching to the ladder tab.
            string sent = run.Play(GameRun.Login("bob", new[] { OPEN_DOCK, "tap Globals/UI_Main/dock/buttons/SheJiao", "wait 80" }
                .Concat(Follow("林风"))
                .Concat(new[]
                {
                    "tap " + MSGBOX + "/btns/MsgBoxBtnOk(Clone)",
                    "tap UI_Social/contents/list/m_itemPrefab(Clone)",
                    "wait 20",
                    "tap UI_Social/contents/btnSendFlower",
                    "wait 80",
                    "tap UI_Flower/contents/SendFlower(Clone)/m_btnSend1",
                    "wait 80",
                    "show " + MSGBOX,
                    "show UI_Flower/contents",
                    "tap UI_Flower/tabs/tabLadder",
                    "wait 80",
                    "show UI_Flower/contents",
                }).ToArray()));

            Assert.Contains("info  \"成功赠送鲜花给林风。\"", sent);
            // m_btnSend1 sent 9 flowers: the total, the record line and the ladder all show 9.
            Assert.Contains("m_flowerNum  \"鲜花总数   9\"", sent);
            Assert.Contains("m_text  \"小明：赠送了[9朵鲜花]\"", sent);
            Assert.Contains("m_btnSend0  [button disabled]", sent);
            Assert.Contains("m_textName  \"林风\"", sent);
            Assert.Contains("m_textNum  \"9\"", sent);
            // 20 Rmb less 9 leaves 11, so the 9 flowers cost one each.
            Assert.Equal(11, bob.Rmb);
            Assert.Equal(9, alice.FlowerTotal);
            Assert.Equal(0, run.Server.World.FlowersLeft(bob));
            // alice's mails in order: the follow mail (type 3, as in the follow test) and then one
            // of type 4 from the flowers.
            Assert.Equal(new[] { 3, 4 }, alice.Mailbox.Select(m => m.type));
        }
    }

    [Fact]
    public void TurningASpendingConfirmationOffIsKeptOnTheServerAndSkipsThePayBoxAndLogoutGoesToTheLoginPage()
    {
        using (GameRun run = new GameRun())
        {
            string bag = "tap Globals/UI_Main/dock/buttons/BeiBao";
            // bob taps the bag's add twice. After the first tap the pay box is shown and
            // cancelled. Between the taps, the first entry of the spending settings is disabled.
            // The second tap is followed by a bare show of the whole screen. The system page's
            // switch button then takes him to the login page.
            string output = run.Play(GameRun.ToTown("bob", "小明",
                OPEN_DOCK, bag, "wait 80",
                "tap UI_BeiBao/m_bagPrefab(Clone)/add",
                "wait 5",
                "show " + MSGBOX,
                "tap " + MSGBOX + "/btns/MsgBoxBtnCancel(Clone)",
                "tap UI_BeiBao/closeBtn",
                OPEN_DOCK, "tap Globals/UI_Main/dock/buttons/XiTong", "wait 80",
                "tap UI_System/m_btnXiaoFei",
                "wait 20",
                "tap m_xiaoFeiSheZhiPrefab(Clone)/m_list/m_itemPrefab(Clone)/m_btnDisable",
                "tap m_xiaoFeiSheZhiPrefab(Clone)/closeBtn",
                "wait 50",
                OPEN_DOCK, bag, "wait 80",
                "tap UI_BeiBao/m_bagPrefab(Clone)/add",
                "wait 50",
                "show",
                "tap UI_BeiBao/closeBtn",
                OPEN_DOCK, "tap Globals/UI_Main/dock/buttons/XiTong", "wait 80",
                "tap UI_System/m_btnZhanHaoQieHuan",
                "wait 100",
                "show UI_Login/contents",
                "show Globals/UI_Main"));

            // The first PreStart in the output splits it: the pay box and toggle dumped after the
            // first add tap lie before it, and the second tap's screen lies after it.
            int second = output.IndexOf("PreStart");
            Assert.Contains("金币扩充背包", output.Substring(0, second));
            Assert.Contains("chkOption  [toggle 1]", output.Substring(0, second));
            Assert.DoesNotContain("金币扩充背包", output.Substring(second));
            Assert.Contains("btnLogin  [button]", output.Substring(output.LastIndexOf("contents")));
            Assert.Contains("no active object at Globals/UI_Main", output);     // the town is left
            // The disabled option is stored on the server as setting 30001 with value 0.
            Assert.Equal(0, run.Server.World.FindCharacter("小明").Settings[30001]);
        }
    }

    [Fact]
    public void AReportGoesToTheGMAndTheGMsAnswerIsShownAtTheNextLogin()
    {
        using (GameRun run = new GameRun())
        {
            // The GM reply is put on bob's character before he logs in, and it shows in the report
            // list beside his new report.
            Make(run, "bob", "小明").GMReplies.Add("已经修好了");
            string output = run.Play(GameRun.Login("bob",
                OPEN_DOCK, "tap Globals/UI_Main/dock/buttons/XiTong", "wait 80",
                "tap UI_System/m_btnBug",
                "wait 20",
                "tap m_bugReportPrefab(Clone)/m_chkJianYi",
                "type m_bugReportPrefab(Clone)/m_text 背包打不开",
                "tap m_bugReportPrefab(Clone)/m_btnOk",
                "wait 50",
                "show m_bugReportPrefab(Clone)/m_list"));

            Assert.Contains("GM回复：已经修好了", output);
            Assert.Contains("背包打不开", output);
            GMReport report = run.Server.World.GMReports.Single();
            Assert.Equal("背包打不开", report.Text);
            // Type 2 goes with the m_chkJianYi toggle tapped before typing.
            Assert.Equal(2, report.Type);
        }
    }
}
