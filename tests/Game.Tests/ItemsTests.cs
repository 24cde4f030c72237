using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;
using Xunit;

public class ItemsTests
{
    /// <summary>
    /// Opens the main page's dock so its buttons can be tapped.
    /// </summary>
    const string DOCK = "tap Globals/UI_Main/dock/btnOpen";
    const string BAG = "UI_BeiBao/m_bagPrefab(Clone)";
    const string FIRST_ITEM = "tap UI_BeiBao/m_bagPrefab(Clone)/gridlist/m_itemPrefab(Clone)";
    /// <summary>
    /// Presses OK on the open message box, used after each step that asks for confirmation.
    /// </summary>
    const string OK = "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)";
    /// <summary>
    /// The strengthen panel on tab5 of the character page; the tests below tap its btn to
    /// strengthen and its btn2 to clear the cooldown.
    /// </summary>
    const string STRENGTHEN = "UI_JBPMQ/contents/m_tabPrefabs4(Clone)/mess";

    // A character of the world, made as the character creation makes it; the program logs its account in.
    static Character Make(GameRun run, string account, string name)
    {
        int err;
        Account a = run.Server.World.Login(account, "secret", out err);
        // err is not read; the returned Character is the object the asserts read after Play, and
        // the tests expect the program's changes to show up on it.
        return run.Server.World.CreateCharacter(a, name, 1, out err);
    }

    static string[] OpenBag(params string[] then)
    {
        // Waits 50 ms for the main page, opens the dock and its bag button, and waits 100 ms for
        // the bag before the caller's steps.
        return new[] { "wait 50", DOCK, "tap Globals/UI_Main/dock/buttons/BeiBao", "wait 100" }.Concat(then).ToArray();
    }

    static int Count(Character c, int itemID)
    {
        // Sums itemNum over every bag stack with this ID, so split stacks count together and an
        // absent item gives 0.
        return c.Bag.Values.Where(i => i.itemID == itemID).Sum(i => i.itemNum);
    }

    /// <summary>
    /// With three of item 3001 and 10 gold: using one leaves "2", extending the bag costs 2 gold
    /// (10 to 8) and takes it from 60 to 61 slots with 1 in use, then discarding the rest leaves
    /// "0/61".
    /// </summary>
    [Fact]
    public void TheBagShowsWhatIsCarriedUsesADrugIsExtendedForGoldAndDiscards()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            GameServer.GiveItem(c, 3001, 3);
            c.Rmb = 10;
            string shown = run.Play(GameRun.Login("alice", OpenBag(
                "tap " + BAG + "/tab0", FIRST_ITEM, "show UI_BeiBao/m_itmMessPrefab(Clone)", "tap UI_BeiBao/contents/btn6", "wait 100",
                "show m_messageBoxPrefab(Clone)", OK, "tap " + BAG + "/add", "wait 10", "show m_messageBoxPrefab(Clone)", OK, "wait 100", "show " + BAG,
                FIRST_ITEM, "tap UI_BeiBao/contents/btn1", "wait 10", "show m_messageBoxPrefab(Clone)", OK, "wait 100", "show " + BAG)));
            Assert.Contains("\"力量药剂\"", shown);
            Assert.Contains("服用了力量药剂，增加10点力量", shown);
            Assert.Contains("花费2金币扩充背包", shown);
            // Only output before the discard confirmation, so the "2" and "1/61" counts are
            // checked as they stood before the discard.
            string used = shown.Substring(0, shown.IndexOf("确定丢弃"));
            Assert.Contains("count  \"2\"", used);
            Assert.Contains("count  \"1/61\"", used);
            Assert.Contains("count  \"0/61\"", shown.Substring(shown.IndexOf("确定丢弃")));
            Assert.Equal(0, Count(c, 3001));
            Assert.Equal(61, c.BagNum);
            Assert.Equal(8, c.Rmb);
        }
    }

    /// <summary>
    /// Buys at the grocer (goods #4 once, the first goods four times), then shows a recipe from the
    /// bag in the chat and merges it on the compound panel.
    /// </summary>
    [Fact]
    public void ARecipeIsShownInTheChatAndMergedFromItsMaterials()
    {
        using (GameRun run = new GameRun())
        {
            const string GOODS = "tap UI_Shop/contents/m_shopPrefab(Clone)/gridlist/m_itemPrefab(Clone)";
            const string BUY = "tap UI_Shop/contents/btnBuy";
            string[] grocer = { "touch Actors/NpcProto(Clone)#2", "wait 300", "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn", "wait 100",
                GOODS + "#4", BUY, "wait 50", GOODS, BUY, "wait 50", BUY, "wait 50", BUY, "wait 50", BUY, "wait 50", "tap UI_Shop/closeBtn" };
            string shown = run.Play(GameRun.ToTown("alice", "林风", grocer.Concat(OpenBag(
                "tap " + BAG + "/tab2", FIRST_ITEM, "tap UI_BeiBao/contents/btnShow", "tap UI_BeiBao/contents/btn8", "wait 10",
                "show UI_BeiBao/m_compoundPrefab(Clone)", "tap UI_BeiBao/m_compoundPrefab(Clone)/btn1", "wait 100",
                "tap " + BAG + "/tab0", "show " + BAG, "tap UI_BeiBao/closeBtn", "wait 5", "show Globals/UI_Main/chat")).ToArray()));
            Character c = run.Server.World.Characters.Single();
            Assert.Contains("name  \"小型生命药水\"", shown);
            Assert.Contains("job  \"体力药水\"", shown);
            Assert.Contains("count  \"2/60\"", shown);
            // Cutting at the last "chat" looks for the name and recipe in the final chat dump, not
            // in earlier panels.
            Assert.Contains("林风", shown.Substring(shown.LastIndexOf("chat")));
            Assert.Contains("体力药水配方", shown.Substring(shown.LastIndexOf("chat")));
            // The recipe 2952 is used up by the merge while 1001 and 1002 stay at one each; Money
            // 700 pins the total paid at the grocer.
            Assert.Equal(0, Count(c, 2952));
            Assert.Equal(1, Count(c, 1001));
            Assert.Equal(1, Count(c, 1002));
            Assert.Equal(700, c.Money);
        }
    }

    /// <summary>
    /// With item 2001, level 10 and the DIANHUA unlock seeded before login, the item is put on and
    /// one strengthen for 25 silver raises it to level 2, showing a next cost of 100 and a 4-minute
    /// cooldown.
    /// </summary>
    [Fact]
    public void AnEquipmentIsPutOnAndStrengthenedForSilverWithACooldown()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            GameServer.GiveItem(c, 2001, 1);
            c.Level = 10;
            c.Unlocks.Add((int)Enums.UILockType.DIANHUA);
            string shown = run.Play(GameRun.Login("alice", OpenBag(
                "tap " + BAG + "/tab2", FIRST_ITEM, "tap UI_BeiBao/contents/btn2", "wait 100",
                "tap UI_BeiBao/m_playerInfoPrefab(Clone)/btn0", "show UI_BeiBao/contents", "show UI_BeiBao/m_itmMessPrefab(Clone)",
                "tap UI_BeiBao/closeBtn", DOCK, "tap Globals/UI_Main/dock/buttons/JueSe", "wait 100", "tap UI_JBPMQ/tabs/tab5", "wait 10",
                "show " + STRENGTHEN, "tap " + STRENGTHEN + "/btn", "wait 100", "show " + STRENGTHEN)));
            // Only output up to the first "mess" is searched for btn3; the strengthen panel's
            // dumps come after it.
            string worn = shown.Substring(0, shown.IndexOf("mess"));
            Assert.Contains("btn3  [button]", worn);
            Assert.Contains("name  \"新手剑\"", shown);
            Assert.Contains("需消耗银币    25", shown);
            Assert.Contains("当前可进行强化", shown);
            // The last "mess" starts the dump taken after strengthening, so level, next cost and
            // cooldown are read from the updated panel.
            string after = shown.Substring(shown.LastIndexOf("mess"));
            Assert.Contains("lv  \"青铜 2级\"", after);
            Assert.Contains("需消耗银币    100", after);
            Assert.Contains("冷却中 4分", after);
            // EquipSlots gives the index into Equips for the slot; level 2 is stored there, the
            // item has left the bag, and 975 follows the 25-silver cost shown before the tap.
            int index = c.EquipSlots[(int)EquipType.PANTS];
            Assert.Equal(1, c.Equips[index].equipID);
            Assert.Equal(2, c.Equips[index].equipLv);
            Assert.Equal(975, c.Money);
            Assert.Equal(0, Count(c, 2001));
        }
    }

    // The secret merchant is reached as a person reaches it: by the hint that its stock is new ("前往").
    [Fact]
    public void TheSecretShopSellsForSilverRefusesWhatCannotBePaidAndIsRestockedForGoldAtVip3()
    {
        // VipPoint 300 is VIP3: the VIP test shows 150 points as VIP2 with 150 more needed for
        // VIP3.
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            c.ClearedStages.Add(20041);
            c.VipPoint = 300;
            c.Rmb = 10;
            // Slot 0 holds 2005, the armour bought below; slots 1 to 5 hold 1001, offered as a
            // stack of 99.
            int[] stock = { 2005, 1001, 1001, 1001, 1001, 1001 };
            for (int i = 0; i < stock.Length; i++) c.SecretShop.Add(new SecretItem { slot = i, itemID = stock[i] });
            c.SecretShopStocked = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            const string SHOP = "UI_ShopSecret/contents/content/items";
            string shown = run.Play(GameRun.Login("alice", "wait 700", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnQianWang(Clone)", "wait 400",
                "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn", "wait 100", "show " + SHOP,
                "tap " + SHOP + "/item0/btn", "wait 100", "show " + SHOP + "/item0", "show UI_ShopSecret/m_moneyPrefab(Clone)",
                "show UI_ShopSecret/contents/content/messList",
                "tap " + SHOP + "/item1/btn", "wait 100", "show m_messageBoxPrefab(Clone)", OK,
                "tap " + SHOP + "/time/vip/btn", "wait 10", OK, "wait 100"));
            Assert.Contains("name  \"布甲\"", shown);
            Assert.Contains("name  \"小型生命药水 x99\"", shown);
            Assert.Contains("price  \"银币：4950\"", shown);
            Assert.Contains("did  \"已购买\"", shown);
            Assert.Contains("text  \"[林风]刚购买了[布甲]\"", shown);
            Assert.Contains("\"600\"", shown);
            // The x99 stack costs 4950 silver, more than the 600 left after the first purchase, so
            // buying item1 is refused.
            Assert.Contains("银币不足", shown);
            Assert.Equal(1, Count(c, 2005));
            Assert.Equal(600, c.Money);
            // Restocking takes all 10 gold and resets every slot's bBuyed, including the armour
            // just bought, while the purchase stays in the world's SecretBuys.
            Assert.Equal(0, c.Rmb);
            Assert.True(c.SecretShop.All(i => !i.bBuyed));
            Assert.Contains(run.Server.World.SecretBuys, b => b.name == "林风" && b.itemID == 2005);
        }
    }

    /// <summary>
    /// 150 points show VIP2 with 150 more needed for VIP3; the real-money top-up is tried, but
    /// neither Rmb nor VipPoint moves.
    /// </summary>
    [Fact]
    public void TheVipPageShowsTheLevelAndARealMoneyTopUpComesBackUnpaid()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            c.VipPoint = 150;
            string shown = run.Play(GameRun.Login("alice", "wait 50", "tap Globals/UI_Main/characterInfo/btnChongZhi", "wait 100", "show UI_VIP",
                "tap UI_VIP/contents/tabs/tab3", "show UI_VIP/contents/gridlist", "tap UI_VIP/contents/btn", "wait 20", "show m_topUpPrefab(Clone)/contents/item0", "tap m_topUpPrefab(Clone)/contents/item0/btn",
                "wait 100", "show"));
            Assert.Contains("您当前的等级：VIP2", shown);
            Assert.Contains("再充值150金币，您可以升级为VIP3", shown);
            Assert.Contains("可重置精英副本1次", shown);
            Assert.Contains("60金币", shown);
            Assert.Contains("强化无冷却", shown);     // the VIP 4 tab's rights
            // Only output after the last "PreStart" is checked, where the top-up page no longer
            // appears and the gold shown is 0.
            string after = shown.Substring(shown.LastIndexOf("PreStart"));
            Assert.DoesNotContain("m_topUpPrefab(Clone)", after);
            Assert.Contains("textRmb  \"0\"", after);
            Assert.Equal(0, c.Rmb);
            Assert.Equal(150, c.VipPoint);
        }
    }

    /// <summary>
    /// The cooldown ends 1319 s after seeding, shown as 21 minutes (21 m 59 s rounded down); the
    /// 11-gold price matches 22 started minutes at one gold each, halved by the 50% discount, so 30
    /// gold falls to 19.
    /// </summary>
    [Fact]
    public void ALockedStrengthenCooldownIsClearedForGoldAMinuteAtTheDiscountOfTheDay()
    {
        using (GameRun run = new GameRun())
        {
            Character c = Make(run, "alice", "林风");
            GameServer.GiveItem(c, 2001, 1);
            c.Level = 10;
            c.Unlocks.Add((int)Enums.UILockType.DIANHUA);
            c.Rmb = 30;
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            c.EnhanceCoolEnd = now + 1319;
            c.EnhanceLocked = true;
            // The discount window covers the run (started 60 s ago, 3600 s long), and its types
            // list holds 2 as given.
            S2C_DiscountStateInfo discount = new S2C_DiscountStateInfo { startTime = now - 60, duration = 3600, percent = 50 };
            discount.types.Add(2);
            run.Server.World.Discount = discount;
            string shown = run.Play(GameRun.Login("alice", "wait 50", DOCK, "tap Globals/UI_Main/dock/buttons/JueSe", "wait 100",
                "tap UI_JBPMQ/tabs/tab5", "wait 10", "show " + STRENGTHEN, "tap " + STRENGTHEN + "/btn2", "wait 10",
                "show m_messageBoxPrefab(Clone)", OK, "wait 100", "show " + STRENGTHEN));
            // Before the confirmation box, the locked cooldown hides the strengthen btn and shows
            // btn2 in its place.
            string before = shown.Substring(0, shown.IndexOf("m_messageBoxPrefab"));
            Assert.Contains("btn  [button hidden]", before);
            Assert.Contains("btn2  [button]", before);
            Assert.Contains("冷却中 21分", before);
            Assert.Contains("现在为折扣时间，花费11金币消除冷却", shown);
            string after = shown.Substring(shown.LastIndexOf("mess"));
            Assert.Contains("当前可进行强化", after);
            Assert.Contains("btn  [button]", after);
            Assert.Equal(19, c.Rmb);
        }
    }

    // The grocer's shop, opened by touching him: an item bought, one the player cannot pay refused, sold from the bag, bought back.
    [Fact]
    public void TheGrocersShopSellsBuysFromTheBagAndBuysBackWhatWasSold()
    {
        using (GameRun run = new GameRun())
        {
            // Buys goods #2 and the first goods, sells the first bag item, then buys it back from
            // tab1 for 10 silver: the 960 shown after the sale becomes 950 and the bag reads 1/60.
            const string SHOP = "UI_Shop/contents/";
            const string GOODS = "tap " + SHOP + "m_shopPrefab(Clone)/gridlist/m_itemPrefab(Clone)";
            string shown = run.Play(GameRun.ToTown("alice", "林风", "touch Actors/NpcProto(Clone)#2", "wait 300",
                "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn", "wait 100",
                GOODS + "#2", "tap " + SHOP + "btnBuy", "wait 100", GOODS, "tap " + SHOP + "btnBuy", "wait 100",
                "tap " + SHOP + "m_bagPrefab(Clone)/tab0", "tap " + SHOP + "m_bagPrefab(Clone)/gridlist/m_itemPrefab(Clone)", "tap " + SHOP + "btnSale", "wait 100",
                "show " + SHOP + "m_moneyPrefab(Clone)", "tap " + SHOP + "m_shopPrefab(Clone)/tab1", "wait 50", "show " + SHOP + "m_shopPrefab(Clone)",
                GOODS, "tap " + SHOP + "btnGet", "wait 100", "show " + SHOP));
            // The trailing newline keeps "960" from matching a longer value that starts with those
            // digits.
            Assert.Contains("value  \"960\"\n", shown);
            string back = shown.Substring(shown.IndexOf("m_shopPrefab(Clone)"));
            Assert.Contains("name  \"小型生命药水\"", back);
            Assert.Contains("money  \"银币：10\"", back);
            string after = shown.Substring(shown.LastIndexOf("contents"));
            Assert.Contains("count  \"1/60\"", after);
            Assert.Contains("value  \"950\"\n", after);
            Character c = run.Server.World.Characters.Single();
            Assert.Equal(950, c.Money);
            Assert.Equal(1, Count(c, 1001));
            Assert.Equal(0, Count(c, 1002));
            // The bought-back entry no longer appears in BuyBack.
            Assert.Empty(c.BuyBack);
        }
    }

    // The village chief's "兑换礼券": a code of server.json gives its reward once; typed again it is refused.
    [Fact]
    public void AnActivationCodeTypedAtTheVillageChiefGivesItsRewardOnce()
    {
        // Writes a server.json with one code worth 5000 silver and five of item 1001, loads it
        // into settings, and deletes the file before the server starts.
        string json = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(json, "{ \"Address\": \"127.0.0.1\", \"Tickets\": { \"DTHX2013\": [ { \"type\": \"MONEY\", \"count\": 5000 }, { \"type\": \"ITEM\", \"id\": 1001, \"count\": 5 } ] } }");
        ServerSettings settings = ServerSettings.Load(json);
        System.IO.File.Delete(json);
        using (GameRun run = new GameRun(settings))
        {
            // The trace button opens the talk list, and its #2 entry takes the code; the script is
            // played twice so the second entry meets the used-code refusal.
            string[] code = { "tap Globals/UI_Main/btnTrace", "wait 300", "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)#2/btn", "wait 50",
                "type m_activationCodePrefab(Clone)/contents/inputFrame/textField DTHX2013", "tap m_activationCodePrefab(Clone)/contents/btnOk", "wait 100" };
            string shown = run.Play(GameRun.ToTown("alice", "林风", code.Concat(code).Concat(new[] { "show Globals/UI_Main/characterInfo", "show" }).ToArray()));
            Assert.Contains("激活码兑换成功，获得奖励5000银币小型生命药水*5", shown);
            Assert.Contains("激活码已被使用", shown);
            // 6000 silver and five items show the reward was granted once; a second grant would
            // add another 5000 and five more.
            Assert.Contains("textMoney  \"6000\"", shown);
            Character c = run.Server.World.Characters.Single();
            Assert.Equal(6000, c.Money);
            Assert.Equal(5, Count(c, 1001));
        }
    }
}
