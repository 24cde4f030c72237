/*
 * Merges a bag item into the next item in its merge chain. The panel contains a list of required
 * materials, a comparison of the current and resulting item, and a scroll list for choosing other
 * merge sources. SetData must be called right after instantiation with the owning parent, because
 * Update destroys the panel as soon as that parent is null. The current selection is the merge
 * slot, whether the needed equipment is in the bag or on the body, and that equipment's slot.
 * Compound or Back sends the request when needed, then destroys the panel and reports false
 * through m_showSelfCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompoundPrefab : UI_TabContent 
{
    public const int SLOT_IN_BAG = 0;
    /// <summary>
    /// Values of m_slotPos; NOT_HAVE_EQUIP (-1) marks that the material is not equipment or was not
    /// found.
    /// </summary>
    public const int SLOT_IN_BODY = 1;

    public const int NOT_HAVE_EQUIP = -1;
    public const int MERGE_ITEM_BASE_INDEX = 0;

    public GameObject m_needListPrefab;
    public GameObject m_messPrefab;
    public GameObject m_scrollListPrefab;

    public System.Action<bool> m_showSelfCallBack;

    private ScrollNeeditemListPrefab m_needListT;
    private ScrollMessPrefab m_messT;
    private ScrollListPrefab m_scrollListT;

    private UIButton m_compoundBtn;
    private UIButton m_backBtn;

    private GameObject m_parent;
    private int m_slotPos;
    private int m_mergeSlot;
    /// <summary>
    /// A body equip-slot index when m_slotPos is SLOT_IN_BODY, a bag key when it is SLOT_IN_BAG,
    /// otherwise -1.
    /// </summary>
    private int m_bodySlotOrBagSlot;

    protected override void Awake()
    {
        base.Awake();

        m_compoundBtn = this.GetComp<UIButton>("btn1");
        m_backBtn = this.GetComp<UIButton>("btn2");

        // The three child panels are created from prefabs, parented here and placed side by side
        // at x = 5, 273 and 560.
        GameObject needList = Object.Instantiate(m_needListPrefab) as GameObject;
        needList.transform.parent = this.transform;
        needList.transform.localPosition = new Vector3(5, -74, -0.1f);
        m_needListT = needList.GetComponent<ScrollNeeditemListPrefab>();

        GameObject mess = Object.Instantiate(m_messPrefab) as GameObject;
        mess.transform.parent = this.transform;
        mess.transform.localPosition = new Vector3(273, -74, -0.1f);
        m_messT = mess.GetComponent<ScrollMessPrefab>();

        GameObject scrollList = Object.Instantiate(m_scrollListPrefab) as GameObject;
        scrollList.transform.parent = this.transform;
        scrollList.transform.localPosition = new Vector3(560, -74, -0.1f);
        m_scrollListT = scrollList.GetComponent<ScrollListPrefab>();
    }

	protected override void Start () 
	{
        base.Start();

        m_compoundBtn.SetValueChangedDelegate(Compound);
        m_backBtn.SetValueChangedDelegate(BackParent);
        m_scrollListT.m_callBack = ClickItem;
	}

	protected override void Update () 
	{
        base.Update();

        // Closes this panel together with its owner, and also before SetData has set a parent.
        if (m_parent == null)
        {
            Destroy(this.gameObject);
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Compound(IUIObject ui)
    {
        Do();
    }

    void Do()
    {
        ItemSlotInfo item = Globals.PPM.m_bags[m_mergeSlot];
        MergeItem mergeItem = item.itemData.m_mergeItem;
        // Only the first material decides whether an equipment slot is sent; the final argument
        // tells the server whether that equipment is on the body.
        int needID = mergeItem.m_needItems[0].m_needID;
        ItemData needItemData = Globals.Instance.ItemTable.GetItem(needID);
        if (needItemData.IsEquip())
        {
            if (m_slotPos == SLOT_IN_BAG)
            {
                NetSender.Instance.SendMergeItem(m_mergeSlot, m_bodySlotOrBagSlot, false);
            }
            else if (m_slotPos == SLOT_IN_BODY)
            {
                NetSender.Instance.SendMergeItem(m_mergeSlot, m_bodySlotOrBagSlot, true);
            }
        }
        else
        {
            NetSender.Instance.SendMergeItem(m_mergeSlot, NOT_HAVE_EQUIP, false);
        }
        Destroy(this.gameObject);
        // Runs after Destroy is queued; Unity destroys the object at the end of the frame, so the
        // callback still runs.
        m_showSelfCallBack(false);
    }

    void BackParent(IUIObject ui)
    {
        Destroy(this.gameObject);
        m_showSelfCallBack(false);
    }

    public void SetData(GameObject parent,int slotPost, int mergeSlot, int bodySlotOrBagSlot)
    {
        m_parent = parent;
        m_slotPos = slotPost;
        m_mergeSlot = mergeSlot;
        m_bodySlotOrBagSlot = bodySlotOrBagSlot;
        SetCompoundBtnState();
        SetNeedListData();
        SetMessData();
        SetScrollListSelect(false);
    }

    /// <summary>
    /// Called when another source is picked in the scroll list; it resets the equipment location
    /// and then looks it up again only when the merge result is equipment.
    /// </summary>
    void ClickItem(int scrollSlot)
    {
        m_slotPos = NOT_HAVE_EQUIP;
        m_mergeSlot = scrollSlot;
        m_bodySlotOrBagSlot = NOT_HAVE_EQUIP;
        bool isEquipItem = GetMergeTypeIsEquip(scrollSlot);
        if (isEquipItem)
        {
            int[] slot_pos_index = GetMergeNeedEquipSlotAndPos(scrollSlot);
            m_slotPos = slot_pos_index[0];
            m_bodySlotOrBagSlot = slot_pos_index[1];
        }
        SetCompoundBtnState();
        SetNeedListData();
        SetMessData();
    }

    void SetScrollListSelect(bool clickSelf)
    {
        m_scrollListT.SelectItem(this.m_mergeSlot, clickSelf);
    }

    void SetNeedListData()
    {
        // Assumes m_mergeSlot is a key in the bag and that its item has merge data; otherwise this
        // throws.
        ItemSlotInfo item = Globals.PPM.m_bags[m_mergeSlot];
        MergeItem mergeItem = item.itemData.m_mergeItem;
        List<NeedItem> needItemList = mergeItem.m_needItems;
        m_needListT.SetData(needItemList);
    }

    void SetMessData()
    {
        ItemData nowItemData = null;
        ItemSlotInfo nextItemSlotInfo = null;

        ItemSlotInfo itemSlotInfo = Globals.PPM.m_bags[m_mergeSlot];
        MergeItem mergeItem = itemSlotInfo.itemData.m_mergeItem;

        nowItemData = itemSlotInfo.itemData;
        ItemData nextItemData = Globals.Instance.ItemTable.GetItem(mergeItem.m_mergeItemID);
        // The resulting item is shown through a temporary slot record; for equipment it takes the
        // equip index of the material that will be consumed.
        nextItemSlotInfo = new ItemSlotInfo(nextItemData.m_id, MERGE_ITEM_BASE_INDEX, -1);
        
        if (nextItemData.IsEquip())
        {
            nextItemSlotInfo.m_equipIndex = GetCompoundEquipIndex();
        }
        m_messT.SetData(nowItemData, nextItemSlotInfo);
    }

    void SetCompoundBtnState()
    {
        bool isEnough = true;

        ItemSlotInfo itemSlotInfo = Globals.PPM.m_bags[m_mergeSlot];
        MergeItem mergeItem = itemSlotInfo.itemData.m_mergeItem;
        List<NeedItem> needItemList = mergeItem.m_needItems;

        // Every material is checked against the player's total count, and one short material
        // disables the button; an empty list leaves the button enabled.
        for (int i = 0; i < needItemList.Count; ++i)
        {
            NeedItem needItem = needItemList[i];
            int hadNum = Globals.Instance.ItemTable.GetItemSum(needItem.m_needID);
            int needNum = needItem.m_needCnt;
            if (hadNum < needNum)
            {
                isEnough = false;
            }
        }

        m_compoundBtn.controlIsEnabled = isEnough;
        m_needListT.SetItemEnough(isEnough);
    }

    int GetCompoundEquipIndex()
    {
        
        // Body slots map to equip indexes through m_equipSlots, and bag slots carry their own
        // m_equipIndex.
        if (m_slotPos == SLOT_IN_BODY)
        {
            int[] equipSlots = Globals.PPM.m_equipSlots;
            return equipSlots[m_bodySlotOrBagSlot];
        }
        else if (m_slotPos == SLOT_IN_BAG)
        {
            ItemSlotInfo itemSlotInfo = Globals.PPM.m_bags[m_bodySlotOrBagSlot];
            return itemSlotInfo.m_equipIndex;
        }
        return NOT_HAVE_EQUIP;
    }

    public bool GetMergeTypeIsEquip(int mergeSlot)
    {
        ItemSlotInfo itemSlotInfo = Globals.PPM.m_bags[mergeSlot];
        MergeItem mergeItem = itemSlotInfo.itemData.m_mergeItem;

        // An item with no merge data counts as not equipment.
        if (mergeItem != null)
        {
            int mergeItemId = mergeItem.m_mergeItemID;
            ItemData itemData = Globals.Instance.ItemTable.GetItem(mergeItemId);
            if (itemData.IsEquip())
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns {location, slot} for the first material's equipment: a worn copy comes first,
    /// returned as {SLOT_IN_BODY, equip slot}; otherwise the highest-level copy in bag keys 0 to
    /// 119; otherwise {-1, -1}.
    /// </summary>
    public int[] GetMergeNeedEquipSlotAndPos(int mergeSlot)
    {
        int slot = NOT_HAVE_EQUIP;
        int buttonPos = NOT_HAVE_EQUIP;

        ItemSlotInfo itemSlotInfo = Globals.PPM.m_bags[mergeSlot];
        MergeItem mergeItem = itemSlotInfo.itemData.m_mergeItem;
        List<NeedItem> needItemList = mergeItem.m_needItems;
        NeedItem needItem = needItemList[MERGE_ITEM_BASE_INDEX];
        ItemData itemData = Globals.Instance.ItemTable.GetItem(needItem.m_needID);
        int equipId = itemData.m_equipID;

        int[] bodyEquipSlots = Globals.PPM.m_equipSlots;

        for (int i = 0; i < bodyEquipSlots.Length; ++i)
        {
            int equipIndex = bodyEquipSlots[i];
            // Empty body slots hold -1 and are skipped.
            if (equipIndex != NOT_HAVE_EQUIP)
            {
                EquipInfo equipInfo = Globals.PPM.m_equips[equipIndex];
                if (equipInfo.m_data.m_id == equipId)
                {
                    slot = SLOT_IN_BODY;
                    buttonPos = i;
                    return new int[] { slot, buttonPos };
                }
            }
        }

        int bagEquipMaxLevel = NOT_HAVE_EQUIP;
        int bagEquipMaxLevelButtonPos = NOT_HAVE_EQUIP;
        Dictionary<int, ItemSlotInfo> bag = Globals.PPM.m_bags;

        foreach (KeyValuePair<int, ItemSlotInfo> item in bag)
        {
            int bagSlot = item.Key;
            if (bagSlot >= 0 && bagSlot < 120)
            {
                ItemSlotInfo bag_ItemSlotInfo = item.Value;
                if (bag_ItemSlotInfo.itemData.m_equipID == equipId)
                {
                    int bagEquipIndex = bag_ItemSlotInfo.m_equipIndex;
                    // The best level starts at -1, so the first match replaces it; the comparison
                    // is strict, so on equal levels the bag entry found first is kept. For
                    // example, levels 3, 5 and 5 keep the first bag slot with level 5.
                    if (bagEquipMaxLevel < Globals.PPM.m_equips[item.Value.m_equipIndex].m_level)
                    {
                        bagEquipMaxLevelButtonPos = bagSlot; 
                        bagEquipMaxLevel = Globals.PPM.m_equips[item.Value.m_equipIndex].m_level;
                    }
                }
            }
        }

        if (bagEquipMaxLevel >= 0)
        {
            slot = SLOT_IN_BAG;
            buttonPos = bagEquipMaxLevelButtonPos;
            return new int[] { slot, buttonPos };
        }

        foreach (KeyValuePair<int, ItemSlotInfo> item in bag)
        {
            int bagSlot = item.Key;
            if (bagSlot >= 1000 && bagSlot < 1000)
            {
                ItemSlotInfo bag_ItemSlotInfo = item.Value;
                if (bag_ItemSlotInfo.itemData.m_equipID == equipId)
                {
                    int bagEquipIndex = bag_ItemSlotInfo.m_equipIndex;
                    if (bagEquipMaxLevel < Globals.PPM.m_equips[item.Value.m_equipIndex].m_level)
                    {
                        bagEquipMaxLevelButtonPos = bagSlot; 
                        bagEquipMaxLevel = Globals.PPM.m_equips[item.Value.m_equipIndex].m_level;
                    }
                }
            }
        }

        if (bagEquipMaxLevel >= 0)
        {
            slot = SLOT_IN_BAG;
            buttonPos = bagEquipMaxLevelButtonPos;
            return new int[] { slot, buttonPos };
        }

        return new int[] { NOT_HAVE_EQUIP, NOT_HAVE_EQUIP };
    }
}
