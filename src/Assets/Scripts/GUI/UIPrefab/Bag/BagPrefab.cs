/*
 * Shows the player's bag as one paged grid list with four category tabs, one page per
 * BagClassifyType bucket. DoRun wires the tabs, creates the pages and subscribes to the bag change
 * and bag extend events; both events rebuild every page through SetList and refresh the counter
 * through SetCount. SetList snapshots the slots shown before so that a newly arrived slot can be
 * auto-selected according to the SetWaitBack rule. Item clicks go through BagSelectCallback to the
 * owner's m_callBack. SelectMiss reports a selected item that has left the bag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BagPrefab : UI_TabContent {

    /// <summary>
    /// Static, so it is shared by every bag instance; Start copies it into m_selectPage so the bag
    /// opens on that tab.
    /// </summary>
    public static int SET_TAB = 0;

    public Action m_equipTabCallback;

    UIRadioBtn m_costBtn;
    UIRadioBtn m_scrollBtn;
    UIRadioBtn m_equipBtn;
    UIRadioBtn m_collectBtn;

    MWGridList m_listT;

    SpriteText m_addText;
    UIButton m_addBtn;

    SpriteText m_countText;

    /// <summary>
    /// Page ids returned by AddPage, indexed by BagClassifyType, so each category bucket owns one
    /// page of m_listT.
    /// </summary>
    int[] m_pages = new int[4];

    /// <summary>
    /// Each of these maps a bag slot number to the grid index SetList gave it on that page; they
    /// are rebuilt from scratch on every refresh.
    /// </summary>
    Dictionary<int, int> m_costIdxs = new Dictionary<int, int>();
    Dictionary<int, int> m_scrollIdxs = new Dictionary<int, int>();
    Dictionary<int, int> m_equipIdxs = new Dictionary<int, int>();
    Dictionary<int, int> m_collectIdxs = new Dictionary<int, int>();

    public Action<ItemSlotInfo, bool> m_callBack;

    public Action<ItemSlotInfo> m_innerCallBack;

    public ItemSlotInfo m_selectItem;
    /// <summary>
    /// Rule for auto-selecting an item when it next appears: -1 selects nothing, -20 selects any
    /// newly appearing slot, and a value of 0 or more selects only that slot.
    /// </summary>
    int m_waitBackSlot;
    /// <summary>
    /// Slots shown by the last SetList; the next refresh compares against this list to find items
    /// that just arrived.
    /// </summary>
    List<int> m_currBagSlots = new List<int>();

    /// <summary>
    /// Page id and grid index queued for selection; m_selectDirty tells SetList to apply them only
    /// after all four pages are rebuilt.
    /// </summary>
    int m_selectPage;
    int m_selectIndex;
    bool m_selectDirty;

    ISubscriber m_subTranslocation;
    ISubscriber m_subExtend;

    protected override void Awake()
    {
        base.Awake();

        m_innerCallBack = BagSelectCallback;

        m_waitBackSlot = -1;
        m_selectPage = 0;
        m_selectIndex = 0;
        m_selectDirty = false;

    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Outside play mode Start stops here, so the coroutine and the event subscriptions exist
        // only in a running game.
        if (!Application.isPlaying)
        {
            return;
        }

        m_selectPage = SET_TAB; //先用set，然后每次初始化用常量
        StartCoroutine(DoRun());

    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The subscriptions are created in DoRun, so they are still null if the object is
        // destroyed before DoRun ran.
        if (m_subTranslocation != null)
        {
            m_subTranslocation.Unsubscribe();
        }
        if (m_subExtend != null)
        {
            m_subExtend.Unsubscribe();
        }
    }

    IEnumerator DoRun()
    {
        m_costBtn = GetComp<UIRadioBtn>("tab0");
        m_scrollBtn = GetComp<UIRadioBtn>("tab1");
        m_equipBtn = GetComp<UIRadioBtn>("tab2");
        m_collectBtn = GetComp<UIRadioBtn>("tab3");

        m_listT = GetComp<MWGridList>("gridlist");

        m_addBtn = GetComp<UIButton>("add");
        m_addText = GetComp<SpriteText>("text");

        m_countText = GetComp<SpriteText>("count");
        m_countText.Text = "";
        if (Globals.PPM.CheckBagFull())
        {
            m_countText.Text = "" + GUIColors.C9 + "背包已满";
        }

        // Each tab moves the shared grid list to its own bucket's page; the equip tab also
        // notifies m_equipTabCallback when it is set.
        m_costBtn.SetValueChangedDelegate((ui) =>
        {
            m_listT.SetPage(m_pages[(int)BagClassifyType.Cost]);
        });
        m_scrollBtn.SetValueChangedDelegate((ui) =>
        {
            m_listT.SetPage(m_pages[(int)BagClassifyType.Scroll]);
        });
        m_equipBtn.SetValueChangedDelegate((ui) =>
        {
            m_listT.SetPage(m_pages[(int)BagClassifyType.Equip]);
            if (m_equipTabCallback != null)
            {
                m_equipTabCallback();
            }
        });
        m_collectBtn.SetValueChangedDelegate((ui) =>
        {
            m_listT.SetPage(m_pages[(int)BagClassifyType.Collect]);
        });

        m_addText.Text = string.Format("{0}扩充背包", GUIColors.C1);
        m_addBtn.SetValueChangedDelegate(ExtendBag);

        // The pages must exist before SetList fills them and before ShowPage compares against
        // their ids.
        for(int i=0;i<m_pages.Length;++i)
        {
            m_pages[i] = m_listT.AddPage();
        }

        SetList();
        ShowPage(m_selectPage);
        SetCount();

        //换页回调
        m_listT.m_changePageCallback = (fromPage, toPage) =>
        {
            for (int i = 0; i < m_pages.Length; ++i)
            {
                if (m_pages[i] == toPage)
                {
                    ShowPage(m_pages[i]);
                    break;
                }
            }
        };

        //订阅背包改变事件
        m_subTranslocation = EventManager.Subscribe("bag:change");
        // The lists are rebuilt and the counter refreshed first, then a selected item that is no
        // longer in the bag is dropped.
        m_subTranslocation.Handler = (object[] args) =>
        {
            SetList();
            SetCount();
            SelectMiss();
        };

        //订阅背包扩充
        m_subExtend = EventManager.Subscribe("bag:extend");
        m_subExtend.Handler = (object[] args) =>
        {
            SetList();
            SetCount();
        };

        // All setup above runs synchronously before this single yield.
        yield return null;

    }

    void SetList()
    {

        // The previous slots are copied before m_currBagSlots is cleared, so each page can tell
        // which slots are new.
        List<int> oldBagSlots = new List<int>();
        oldBagSlots.AddRange(m_currBagSlots);
        m_currBagSlots.Clear();
        m_selectDirty = false;

        List<List<ItemSlotInfo>> allSlots = Globals.PPM.m_classifyBags;

        List<ItemSlotInfo> lst = allSlots[(int)BagClassifyType.Cost];
        SetList(m_pages[(int)BagClassifyType.Cost], lst, m_costIdxs, oldBagSlots);

        lst = allSlots[(int)BagClassifyType.Scroll];
        SetList(m_pages[(int)BagClassifyType.Scroll], lst, m_scrollIdxs, oldBagSlots);

        lst = allSlots[(int)BagClassifyType.Equip];
        SetList(m_pages[(int)BagClassifyType.Equip], lst, m_equipIdxs, oldBagSlots);

        lst = allSlots[(int)BagClassifyType.Collect];
        SetList(m_pages[(int)BagClassifyType.Collect], lst, m_collectIdxs, oldBagSlots);

        // The selection is applied after all four pages exist. If several new slots qualify, the
        // last one processed wins, and the Collect page is processed last.
        if (m_selectDirty)
        {
            SelectItem(m_selectPage, m_selectIndex);
        }

    }

    void SetList(int page, List<ItemSlotInfo> list, Dictionary<int, int> idxs, List<int> oldSlots)
    {
        idxs.Clear();
        m_listT.ClearPage(page);
        for (int i = 0; i < list.Count; ++i)
        {
            ItemSlotInfo item = list[i];
            int idx = m_listT.AddItem(page, item, m_innerCallBack);
            // Records slot to grid index for this page and adds the slot to the current snapshot.
            idxs[item.slot] = idx;
            m_currBagSlots.Add(item.slot);

            // Only newly appearing slots can be auto-selected. On the first refresh the snapshot
            // is empty, so every slot counts as new.
            if (!oldSlots.Contains(item.slot))
            {
                if (m_waitBackSlot == -20)
                {
                    m_selectDirty = true;
                    m_selectPage = page;
                    m_selectIndex = idx;
                }
                else if (m_waitBackSlot >= 0 && m_waitBackSlot == item.slot)
                {
                    m_selectDirty = true;
                    m_selectPage = page;
                    m_selectIndex = idx;
                }
            }

        }

        //不足9个补空
        for (int i = list.Count; i < 9; ++i)
        {
            // Pads each page to 9 cells. A page with 4 items gets 5 empty cells, and a page with 9
            // or more items gets none.
            int idx = m_listT.AddItem(page, new object[2]); //传空就是空格子了
        }
    }

    void SetCount()
    {

        // 显示总背包格
        int totalBagSlot = Globals.PPM.m_bagSlot;
        // Counts bag entries whose slot lies in 0–119; entries with other slot numbers are left
        // out of the shown total.
        int totalItemSlot = 0;
        foreach (var item in Globals.PPM.m_bags)
        {
            if (item.Value.slot >= 0 && item.Value.slot < 120)
            {
                totalItemSlot++;
            }
        }

        // 满了的情况下不显示扩充背包提示
        if (totalBagSlot == 120)
        {
            // At a capacity of 120 the extend button and its label are hidden; any other capacity
            // shows them.
            m_addText.Hide(true);
            m_addBtn.Hide(true);
        }
        else
        {
            m_addText.Hide(false);
            m_addBtn.Hide(false);
        }
                
        if (Globals.PPM.CheckBagFull())
        {
            m_countText.Text = "" + GUIColors.C9 + "背包已满";
        }
        else
        {
            // Example: 45 counted items with 72 slots prints 45/72 after the color prefix.
            m_countText.Text = string.Format("{0}{1}/{2}", GUIColors.C1, totalItemSlot, totalBagSlot);
        }

    }

    void ExtendBag(IUIObject ui)
    {

        // 己开放的格
        int oldSlot = Globals.PPM.m_bagSlot - 60;
        // 将要开放的格
        int newSlot = oldSlot + 1;

        // The cost is looked up from the capacity above 60 to one slot more: with m_bagSlot 72 the
        // lookup is 12 to 13.
        int extendBagCost = Globals.Instance.PayTable.GetExtendBagCost(oldSlot, newSlot);
        string text = string.Format("{0}花费{1}{2}金币{3}扩充背包", GUIColors.C1, GUIColors.C3, extendBagCost, GUIColors.C1);
        Globals.Instance.GUIManagerMobile.ShowPayBox(text, 30001, () =>
        {
            // The ServerWait lock keeps a second extend request from going out while one is
            // pending, so a repeated confirm only shows the network delay hint. The bag:extend
            // subscription refreshes the view.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ExtendBag))
            {
                ErrorHint.AddNetworkDelay();
                return;
            }

            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ExtendBag);
            NetSender.Instance.SendExtendBag(Globals.PPM.m_bagSlot);
        });

    }

    /// <summary>
    /// Takes a page id from m_pages, not a bucket index, and sets the tab that owns it; an unknown
    /// id changes nothing.
    /// </summary>
    void ShowPage(int pageSeq)
    {
        if (pageSeq == m_pages[(int)BagClassifyType.Cost])
        {
            m_costBtn.Value = true;
        }
        else if (pageSeq == m_pages[(int)BagClassifyType.Scroll])
        {
            m_scrollBtn.Value = true;
        }
        else if (pageSeq == m_pages[(int)BagClassifyType.Equip])
        {
            m_equipBtn.Value = true;
        }
        else if (pageSeq == m_pages[(int)BagClassifyType.Collect])
        {
            m_collectBtn.Value = true;
        }
    }

    void BagSelectCallback(ItemSlotInfo item)
    {

        m_selectItem = item;

        // This is an index into m_pages. Every other bucket's page loses its highlight, so at most
        // one page keeps a selection across the tabs.
        int selectPage = GetPageFromItemType(item);
        for (int i = 0; i < m_pages.Length; ++i)
        {
            if (i != selectPage)
            {
                m_listT.ClearPageSelection(m_pages[i]);
            }
        }
        // false marks a normal selection, while SelectMiss passes true for an item that has left
        // the bag. m_callBack is invoked with no null check, so the owner must assign it before
        // items can be clicked.
        m_callBack(item, false);

    }



    int GetPageFromItemType(ItemSlotInfo item)
    {
        // A classify type and the same type plus 4 map to one bucket; for example, both Scroll and
        // Scroll+4 return the Scroll index. Any other value falls back to 0.
        int type = item.GetClassifyType();
        int retPage = 0;
        switch (type)
        {
            case (int)BagClassifyType.Cost:
            case (int)BagClassifyType.Cost + 4:
                retPage = (int)BagClassifyType.Cost;
                break;
            case (int)BagClassifyType.Scroll:
            case (int)BagClassifyType.Scroll + 4:
                retPage = (int)BagClassifyType.Scroll;
                break;
            case (int)BagClassifyType.Equip:
            case (int)BagClassifyType.Equip + 4:
                retPage = (int)BagClassifyType.Equip;
                break;
            case (int)BagClassifyType.Collect:
            case (int)BagClassifyType.Collect + 4:
                retPage = (int)BagClassifyType.Collect;
                break;
        }

        return retPage;
    }

    public void ClearSelection()
    {
        m_listT.ClearAllSelection();
    }

    public void SelectMiss()
    {
        //当前选择的东西已经不在包里了（换装， 使用消耗等）
        if(m_selectItem == null)
        {
            return;
        }
        // The item is looked up by its slot in the player's bag; if the slot is gone, the owner is
        // told, the highlight is cleared and the reference is dropped.
        if (!Globals.PPM.m_bags.ContainsKey(m_selectItem.slot))
        {
            m_callBack(m_selectItem, true);
            ClearSelection();
            m_selectItem = null;
        }

    }

    public void SetWaitBack(int slot)
    {
        // Sets the auto-select rule that the next SetList uses; see m_waitBackSlot for the
        // accepted values.
        m_waitBackSlot = slot;
    }

    void SelectItem(int page, int index)
    {
        // Highlights the cell first, then selects the tab that owns its page.
        m_listT.SelectItem(page, index);
        ShowPage(page);
    }

}
