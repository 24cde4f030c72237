/*
 * Loads the game's data tables with TableWorld and checks lookups on them without a client or
 * server: item merge recipes, VIP levels and pay costs, and sensitive-word masking and name
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;
using static ixtador.Enums;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests that share the "engine" collection one after another, not in parallel.
/// </summary>
[Collection("engine")]
public class TableTests
{
    [Fact]
    public void ItemMergeRecipesNameTheirTargetAndWhatTheyNeed()
    {
        ItemTable items = TableWorld.Table<ItemTable>();
        MergeItem recipe = items.GetItem(2951).m_mergeItem;
        Assert.Equal(2901, recipe.m_mergeItemID);
        Assert.Equal(new[] { "2001x1", "1101x5" }, recipe.m_needItems.Select(n => n.m_needID + "x" + n.m_needCnt));
        // the equipment a fragment upgrades leads to the fragment
        Assert.Equal(2951, items.m_equipMergeMap[items.GetItem(2001).m_equipID]);
        // The map has a single entry, so only item 2001's equipment leads to a fragment.
        Assert.Single(items.m_equipMergeMap);
        // An item with no recipe has a null m_mergeItem.
        Assert.Null(items.GetItem(1101).m_mergeItem);
    }

    [Fact]
    public void VipLevelsAndPayCosts()
    {
        VIPUpgradeTable vip = TableWorld.Table<VIPUpgradeTable>();
        for (int lv = 0; lv <= VIPUpgradeTable.VIP_MAX_LEVEL; lv++) Assert.NotNull(vip.GetData(lv));
        Assert.Null(vip.GetData(VIPUpgradeTable.VIP_MAX_LEVEL + 1));
        // the values come from the server: each from its level up to the next given one
        vip.ParseServerData(new List<VipUpgradeInfo>
        {
            new VipUpgradeInfo { key = "rmb", value = { new VipUpgradeLevel { level = 1, value = 10 }, new VipUpgradeLevel { level = 2, value = 100 }, new VipUpgradeLevel { level = 3, value = 300 } } },
            new VipUpgradeInfo { key = "autoSign", value = { new VipUpgradeLevel { level = 5, value = 1 } } },
        });
        Assert.Equal(0, vip.GetRmbByLv(0));
        Assert.Equal(100, vip.GetRmbByLv(2));
        // Levels past the last given one keep its value: 12 and 99 both give level 3's 300.
        Assert.Equal(300, vip.GetRmbByLv(12));
        Assert.Equal(300, vip.GetRmbByLv(99));
        Assert.Equal(0, vip.GetLvByRmb(5));
        // 150 lies between level 2's 100 and level 3's 300, so the level is 2; 5 is below level
        // 1's 10, so it gives 0.
        Assert.Equal(2, vip.GetLvByRmb(150));
        // 299 falls back to level 2's data.
        Assert.Equal(100, vip.GetDataByRmb(299).m_rmb);
        // autoSign is given only from level 5, so level 4 cannot auto-sign while 5 and 12 can.
        Assert.False(vip.CheckCanAutoSign(4));
        Assert.True(vip.CheckCanAutoSign(5));
        Assert.True(vip.CheckCanAutoSign(12));

        PayTable pay = TableWorld.Table<PayTable>();
        // Ten rmb give 10000 money.
        Assert.Equal(500 * (10 + 10), pay.GetRmbToMoney(10));
        Assert.Equal(2 * (3 + 5), pay.GetDrugRmb(3));
        Assert.Equal(1 * 5 + 2 * 5, pay.GetStoneExtendRmb(8, 9));
        Assert.Equal(11 * 2 + 12 * 2, pay.GetExtendBagCost(10, 12));
        Assert.Equal(2, pay.GetClearEquipCooldownCost(90f));
        Assert.Equal(10, pay.GetSecretShopRefreshRmb());
    }

    [Fact]
    public void SensitiveWordsAreMaskedAndMakeANameInvalid()
    {
        SensitiveWordTable words = TableWorld.Table<SensitiveWordTable>();
        // Each character of a matched word becomes a star, with case ignored (FuCk gives four
        // stars), and text without a match comes back unchanged.
        Assert.Equal("我用**了", words.GetWord("我用外挂了"));
        Assert.Equal("****", words.GetWord("FuCk"));
        Assert.Equal("林风", words.GetWord("林风"));
        Assert.True(words.CheckUserNameValid("林风"));
        Assert.False(words.CheckUserNameValid("系统"));
        // Besides 系统, names holding # or angle brackets are refused.
        Assert.False(words.CheckUserNameValid("a#b"));
        Assert.False(words.CheckUserNameValid("<林风>"));
    }
}
