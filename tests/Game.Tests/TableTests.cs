using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ixtador;
using static ixtador.Enums;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class TableTests
{
    const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // The rows a table holds: the entries of its collections, and its one-row records that hold values.
    static int Rows(Component table)
    {
        int rows = 0;
        for (Type t = table.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(FIELDS))
            {
                object v = f.GetValue(table);
                if (v is ICollection) rows += ((ICollection)v).Count;
                else if (v != null && !(v is string) && f.FieldType.IsClass && HoldsValues(v, 0)) rows++;
            }
        }
        return rows;
    }

    static bool HoldsValues(object record, int depth)
    {
        foreach (FieldInfo f in record.GetType().GetFields(FIELDS))
        {
            object v = f.GetValue(record);
            if (v == null) continue;
            bool held = v is string ? (string)v != string.Empty
                : v.GetType().IsPrimitive ? !v.Equals(Activator.CreateInstance(v.GetType()))
                : v.GetType().IsClass && depth < 2 && HoldsValues(v, depth + 1);
            if (held) return true;
        }
        return false;
    }

    [Fact]
    public void EveryTableOfGlobalsReadsItsRows()
    {
        Assert.Equal(78, TableWorld.Tables.Length);
        Assert.Empty(TableWorld.Failures);
        Assert.Same(TableWorld.Globals, Globals.Instance);
        List<string> empty = TableWorld.Tables.Where(t => Rows(TableWorld.Globals.GetComponent(t)) == 0).Select(t => t.Name).ToList();
        Assert.Empty(empty);
    }

    [Fact]
    public void LookupsByIdAndByTypeAndOfAMissingId()
    {
        BossTable bosses = TableWorld.Table<BossTable>();
        Assert.Equal("魔龙来袭", bosses.GetBossBySceneID(10500).m_activityName);
        Assert.Equal(new[] { 10500, 10501 }, bosses.GetAllBossDataByLockType(UILockType.FUNC_XLEVEL_BOSS).Select(b => b.m_sceneID).OrderBy(id => id));
        BossData army = Assert.Single(bosses.GetAllBossDataByLockType(UILockType.CASTLE_RELEATED));
        Assert.Equal(10505, army.m_sceneID);
        Assert.Equal(10001, army.m_townID);
        Assert.Null(bosses.GetBossBySceneID(1));

        ItemTable items = TableWorld.Table<ItemTable>();
        Assert.Equal("狼牙", items.GetItem(1101).m_nameOriginal);
        Assert.Equal(2001, items.GetItemByEquipId(1).m_id);
        Assert.True(items.GetItem(2001).IsEquip());
        Assert.Equal(0, items.GetItem(999999).m_id);
        Assert.Null(items.GetItemByEquipId(999999));
    }

    [Fact]
    public void ItemMergeRecipesNameTheirTargetAndWhatTheyNeed()
    {
        ItemTable items = TableWorld.Table<ItemTable>();
        MergeItem recipe = items.GetItem(2951).m_mergeItem;
        Assert.Equal(2901, recipe.m_mergeItemID);
        Assert.Equal(new[] { "2001x1", "1101x5" }, recipe.m_needItems.Select(n => n.m_needID + "x" + n.m_needCnt));
        // the equipment a fragment upgrades leads to the fragment
        Assert.Equal(2951, items.m_equipMergeMap[items.GetItem(2001).m_equipID]);
        Assert.Single(items.m_equipMergeMap);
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
        Assert.Equal(300, vip.GetRmbByLv(12));
        Assert.Equal(300, vip.GetRmbByLv(99));
        Assert.Equal(0, vip.GetLvByRmb(5));
        Assert.Equal(2, vip.GetLvByRmb(150));
        Assert.Equal(100, vip.GetDataByRmb(299).m_rmb);
        Assert.False(vip.CheckCanAutoSign(4));
        Assert.True(vip.CheckCanAutoSign(5));
        Assert.True(vip.CheckCanAutoSign(12));

        PayTable pay = TableWorld.Table<PayTable>();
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
        Assert.Equal("我用**了", words.GetWord("我用外挂了"));
        Assert.Equal("****", words.GetWord("FuCk"));
        Assert.Equal("林风", words.GetWord("林风"));
        Assert.True(words.CheckUserNameValid("林风"));
        Assert.False(words.CheckUserNameValid("系统"));
        Assert.False(words.CheckUserNameValid("a#b"));
        Assert.False(words.CheckUserNameValid("<林风>"));
    }
}
