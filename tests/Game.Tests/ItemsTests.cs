using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ixtador;
using Xunit;

public class ItemsTests
{
    const string DOCK = "tap Globals/UI_Main/dock/btnOpen";
    const string BAG = "UI_BeiBao/m_bagPrefab(Clone)";
    const string FIRST_ITEM = "tap UI_BeiBao/m_bagPrefab(Clone)/gridlist/m_itemPrefab(Clone)";
    const string OK = "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)";
    const string STRENGTHEN = "UI_JBPMQ/contents/m_tabPrefabs4(Clone)/mess";

    // A character of the world, made as the character creation makes it; the program logs its account in.
    static Character Make(GameRun run, string account, string name)
    {
        int err;
        Account a = run.Server.World.Login(account, "secret", out err);
        return run.Server.World.CreateCharacter(a, name, 1, out err);
    }

    static string[] OpenBag(params string[] then)
    {
        return new[] { "wait 50", DOCK, "tap Globals/UI_Main/dock/buttons/BeiBao", "wait 100" }.Concat(then).ToArray();
    }

    static int Count(Character c, int itemID)
    {
        return c.Bag.Values.Where(i => i.itemID == itemID).Sum(i => i.itemNum);
    }

    [Fact]
    public void TheBagShowsWhatIsCarriedUsesADrugAndIsExtendedForGold()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            GameServer.GiveItem(c, 3001, 3);
            c.Rmb = 10;
            string shown = run.Play(GameRun.Login("alice", OpenBag(
                "tap " + BAG + "/tab0", FIRST_ITEM, "show UI_BeiBao/m_itmMessPrefab(Clone)", "tap UI_BeiBao/contents/btn6", "wait 100",
                "tap " + BAG + "/add", "wait 10", "show m_messageBoxPrefab(Clone)", OK, "wait 100", "show " + BAG)));
            Assert.Contains("\"力量药剂\"", shown);
            Assert.Contains("花费2金币扩充背包", shown);
            Assert.Contains("count  \"2\"", shown);
            Assert.Contains("count  \"1/61\"", shown);
            Assert.Equal(2, Count(c, 3001));
            Assert.Equal(61, c.BagNum);
            Assert.Equal(8, c.Rmb);
        }
    }

    [Fact]
    public void ARecipeIsShownInTheChatAndMergedFromItsMaterials()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            GameServer.GiveItem(c, 2952, 1);
            GameServer.GiveItem(c, 1001, 4);
            string shown = run.Play(GameRun.Login("alice", OpenBag(
                "tap " + BAG + "/tab2", FIRST_ITEM, "tap UI_BeiBao/contents/btnShow", "tap UI_BeiBao/contents/btn8", "wait 10",
                "show UI_BeiBao/m_compoundPrefab(Clone)", "tap UI_BeiBao/m_compoundPrefab(Clone)/btn1", "wait 100",
                "tap " + BAG + "/tab0", "show " + BAG, "tap UI_BeiBao/closeBtn", "wait 5", "show Globals/UI_Main/chat")));
            Assert.Contains("name  \"小型生命药水\"", shown);
            Assert.Contains("job  \"体力药水\"", shown);
            Assert.Contains("count  \"2/60\"", shown);
            Assert.Contains("林风", shown.Substring(shown.LastIndexOf("chat")));
            Assert.Contains("体力药水配方", shown.Substring(shown.LastIndexOf("chat")));
            Assert.Equal(0, Count(c, 2952));
            Assert.Equal(1, Count(c, 1001));
            Assert.Equal(1, Count(c, 1002));
        }
    }
}
