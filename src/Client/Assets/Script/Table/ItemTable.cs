/*
 * Builds the item catalogue from the packed ItemConfig data. ItemTable.InitData loads every row,
 * turns each into an ItemData through Parse, and keys it by item id. It then derives two equipment
 * lookups from the loaded items. Parse copies the row, picks the display name and description for
 * the static language setting, and gathers up to six ingredient pairs into a MergeItem. GetItem
 * logs an unknown id and returns a shared default ItemData instead of null. Awake creates the
 * dictionaries and InitData fills them, so both must run before any lookup.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ingredient of a merge recipe: the item id needed and how many of it.
/// </summary>
public struct NeedItem
{
    public int m_needID;
    public int m_needCnt;

    public NeedItem(int needID, int needCnt)
    {
        m_needID = needID;
        m_needCnt = needCnt;
    }
}

public class MergeItem
{
    public int m_mergeItemID;           // 合成的目标道具ID
    public List<NeedItem> m_needItems;  // 合成这个道具需要的物品ID和物品数量
}

public class ItemData
{
    public int m_id;
    public string m_name;
    public string m_desString;
    public int m_sceneID;
    public int m_buyPrice;
    public int m_sellPrice;
    public string m_icon;
    public ItemType m_itemType;
    public int m_equipID;

    public int m_maxCount;

    public ItemConfig m_data;
    public MergeItem m_mergeItem;

    public int m_quality;

    public int m_levelLimit;

    public string m_costType;

    /// <summary>
    /// Shared by every ItemData and read by Parse, so it must be set before InitData for names and
    /// descriptions to come out in the chosen language.
    /// </summary>
    public static MWLanguage m_lang = MWLanguage.Chs;

    /// <summary>
    /// The raw name from the row, without the quality colour prefix; it always comes from the
    /// Chinese column, whatever m_lang is.
    /// </summary>
    public string m_nameOriginal;

    public int m_buyMedalID;
    public int m_buyMedalCount;
    public int m_buyRmb;
    public int m_buyDiamon;
    public int m_buyArmyPoint;

    public int m_costK;
    public int m_costB;

    /// <summary>
    /// m_mergeItem stays null unless Parse finds a positive merge target, so callers must test it
    /// for null.
    /// </summary>
    public ItemData()
    {
        m_mergeItem = null;
    }

    public void Parse(ItemConfig data)
    {
        m_data = data;
        m_id = data.id;

        m_quality = data.quality;

        m_nameOriginal = data.name;
        // Only Chs and Eng are handled; for any other language value m_name and m_desString stay
        // null.
        switch (m_lang)
        {
            case MWLanguage.Chs:
                // 名字增加品质颜色
                m_name = MWGUIStringUtility.GetColorByItemQuality(m_quality) + data.name;
                m_desString = data.des;
                break;
            case MWLanguage.Eng:
                m_name = MWGUIStringUtility.GetColorByItemQuality(m_quality) + data.name_eng;
                m_desString = data.des_eng;
                break;
        }

        m_sceneID = data.sceneID;
        m_buyPrice = data.buyPrice;
        m_sellPrice = data.sellPrice;
        m_icon = data.icon;
        m_itemType = data.itemType;
        m_equipID = data.equipID;
        m_maxCount = data.maxCount;

        m_levelLimit = data.levelLimit;

        m_costType = data.costType;

        // 需要合成的数据
        if (data.mergeItem > 0)
        {
            // The target is recorded even when no ingredient pair is valid; in that case
            // m_needItems stays null, and InitData checks for that before indexing it.
            m_mergeItem = new MergeItem();
            m_mergeItem.m_mergeItemID = data.mergeItem;

            List<NeedItem> needItems = new List<NeedItem>();

            // A pair is kept only when both its id and its count are positive. A row with
            // mergeID1=101, mergeCnt1=2 and every other pair zero yields one NeedItem(101, 2).
            // Slots are checked in order 1 to 6, so list order follows the columns and skipped
            // slots leave no gap.
            if (data.mergeID1 > 0 && data.mergeCnt1 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID1, data.mergeCnt1));
            }

            if (data.mergeID2 > 0 && data.mergeCnt2 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID2, data.mergeCnt2));
            }

            if (data.mergeID3 > 0 && data.mergeCnt3 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID3, data.mergeCnt3));
            }

            if (data.mergeID4 > 0 && data.mergeCnt4 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID4, data.mergeCnt4));
            }

            if (data.mergeID5 > 0 && data.mergeCnt5 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID5, data.mergeCnt5));
            }

            if (data.mergeID6 > 0 && data.mergeCnt6 > 0)
            {
                needItems.Add(new NeedItem(data.mergeID6, data.mergeCnt6));
            }


            if (needItems.Count > 0)
            {
                m_mergeItem.m_needItems = needItems;
            }
        }

        m_buyMedalID = data.buyMedalID;
        m_buyMedalCount = data.buyMedalCount;
        m_buyRmb = data.buyRmb;
        m_buyDiamon = data.buyDiamond;
        m_buyArmyPoint = data.buyArmyPoint;

        m_costK = data.costK;
        m_costB = data.costB;
    }

    /// <summary>
    /// 是不是装备
    /// </summary>
    /// <returns></returns>
    public bool IsEquip()
    {
        return m_itemType == ItemType.EQUIP;
    }

    /// <summary>
    /// Does nothing for scene ids of zero or below; otherwise it asks the local logic to jump to
    /// that stage, passing null as the second argument.
    /// </summary>
    public void ClickHyperLink()
    {
        if(m_sceneID <= 0)
        {
            return;
        }
        
        LocalLogic logic = Globals.Instance.LocalLogic;
        logic.HyperLinkStage(m_sceneID, null);
    }

    public int GetLinkSceneID()
    {
        return m_sceneID;
    }

    /// <summary>
    /// Builds one display line per positive price, in the fixed order medal, guild contribution,
    /// flowers, gold, silver. The gold line uses colour C3 and the rest use C1. An item with no
    /// positive prices gives an empty list.
    /// </summary>
    public List<string> GetPriceList()
    {
        List<string> list = new List<string>();
        if (m_buyMedalID > 0)
        {
            // An unknown medal id still yields a line, using the name of the shared default item
            // that GetItem returns.
            ItemData item = Globals.Instance.ItemTable.GetItem(m_buyMedalID);
            list.Add(string.Format("{0} {1}x{2}", item.m_name, GUIColors.C1, m_buyMedalCount));
        }
        if (m_buyArmyPoint > 0)
        {
            list.Add(string.Format("{0}公会贡献：{1}", GUIColors.C1, m_buyArmyPoint));
        }
        if (m_buyDiamon > 0)
        {
            list.Add(string.Format("{0}鲜花 x{1}", GUIColors.C1, m_buyDiamon));
        }
        if (m_buyRmb > 0)
        {
            list.Add(string.Format("{0}金币：{1}", GUIColors.C3, m_buyRmb));
        }
        if (m_buyPrice > 0)
        {
            list.Add(string.Format("{0}银币：{1}", GUIColors.C1, m_buyPrice));
        }
        return list;
    }
}

//道具表
public class ItemTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, ItemData> m_ItemData;

    /// <summary>
    /// Returned by GetItem for unknown ids. Every miss gets this same instance, so changes a caller
    /// makes to it show up in later misses.
    /// </summary>
    private ItemData m_bakItemData;

    /// <summary>
    /// Maps an equipment's equipID to the id of the fragment item whose recipe uses that equipment
    /// as its first ingredient.
    /// </summary>
    public Dictionary<int, int> m_equipMergeMap;

    /// <summary>
    /// Maps equipID to item id for every item of type EQUIP.
    /// </summary>
    public Dictionary<int, int> m_equipToItem;

    // Use this for initialization
    void Awake()
    {
        m_ItemData = new Dictionary<int, ItemData>();
        m_bakItemData = new ItemData();

        m_equipMergeMap = new Dictionary<int, int>();
        m_equipToItem = new Dictionary<int, int>();
    }

    public void InitData()
    {
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "ItemConfig.protodata", false);
        ProtoData<ItemConfig> data = new ProtoData<ItemConfig>(textAsset.bytes);
        for (int i = 0; i < data.Count; ++i)
        {
            ItemConfig item = data[i];
            ItemData itemdata = new ItemData();
            itemdata.Parse(item);
            // Add throws on a duplicate item id, so ids in the data must be unique.
            m_ItemData.Add(itemdata.m_id, itemdata);
        }

        // 初始化装备的合成关系，这里会匹配
        foreach (var item in m_ItemData)
        {
            // 把数据是装备碎片，而且有合成关系的找出来
            if (item.Value.m_itemType == ItemType.EQUIP_FRAGMENTS && item.Value.m_mergeItem != null && item.Value.m_mergeItem.m_needItems != null)
            {
                // Scans the whole table once for each fragment, so this step grows with the square
                // of the item count. Only the first ingredient is matched; a fragment whose first
                // ingredient is not an EQUIP item adds nothing.
                foreach (var item2 in m_ItemData)
                {

                    // 装备碎片的合成材料id和装备的ID对应的上
                    if (item2.Key == item.Value.m_mergeItem.m_needItems[0].m_needID &&
                        item2.Value.m_itemType == ItemType.EQUIP)
                    {
                        // Add throws if two fragments point at the same equipment, or if two
                        // equipment items share one equipID.
                        m_equipMergeMap.Add(item2.Value.m_equipID, item.Value.m_id);
                    }
                }
            }

            if (item.Value.m_itemType == ItemType.EQUIP)
            {
                // Uses the raw row's equipID, which Parse also copied to m_equipID.
                m_equipToItem.Add(item.Value.m_data.equipID, item.Value.m_id);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Never returns null. A missing id is logged and answered with the shared default item, whose
    /// id is 0 and whose other fields hold their type defaults.
    /// </summary>
    public ItemData GetItem(int itemID)
    {
        ItemData data = null;
        if (!m_ItemData.ContainsKey(itemID))
        {
            MWDebug.LogError("cant find itemid:" + itemID);
            data = m_bakItemData;
        }
        else
        {
            data = m_ItemData[itemID];
        }
        return data;
    }

    /// <summary>
    /// Returns null when no EQUIP item has this equipID; otherwise it resolves the item id through
    /// GetItem.
    /// </summary>
    public ItemData GetItemByEquipId(int equipId)
    {
        ItemData ret = null;
        if (m_equipToItem.ContainsKey(equipId))
        {
            ret = GetItem(m_equipToItem[equipId]);
        }
        return ret;
    }

    /// <summary>
    /// Counts how many of an item the player holds. It sums the count of every bag slot holding
    /// that item id, and for equipment adds one for each equipment slot whose equipped piece has
    /// the item's equipID. For example, two bag slots of 3 and 1 plus the same equipment worn in
    /// one slot give 5.
    /// </summary>
    public int GetItemSum(int itemID)
    {
        int count = 0;
        ItemData itemData = Globals.Instance.ItemTable.GetItem(itemID);
        Dictionary<int, ItemSlotInfo> bags = Globals.PPM.m_bags;
        foreach (var bag in bags)
        {
            if (bag.Value.itemData.m_id == itemID)
            {
                count += bag.Value.count;
            }
        }
        if (itemData.IsEquip())
        {
            Dictionary<int, EquipInfo> eb = Globals.PPM.m_equips;
            int[] equipSlot = Globals.PPM.m_equipSlots;
            // Each slot value is used as a key into m_equips; slots whose key is absent are
            // skipped.
            for (int i = 0; i < equipSlot.Length; i++)
            {
                if (eb.ContainsKey(equipSlot[i]))
                {
                    EquipInfo info = eb[equipSlot[i]];
                    if (itemData.m_equipID == info.m_data.m_id)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }
}
