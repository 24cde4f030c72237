/*
 * Shows the warehouse part of the bag as a grid page and keeps it in step with the player's bag
 * data. DoRun, started from Start, looks up the child controls and builds the page once. It then
 * subscribes to "bag:change" and "bag:extend" so each event recounts and rebuilds the grid, and
 * OnDestroy drops both subscriptions. A click reports the chosen item through m_callBack with
 * false, and SelectMiss reports it with true once its slot has left m_bags. SetWaitBack names a
 * slot that every later rebuild selects again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class WarehousePrefab : MWGUIPageMobile
{
    private MWGridList m_listT;
    private SpriteText m_addText;
    private UIButton m_addBtn;
    private SpriteText m_countText;
    /// <summary>
    /// The owner must assign this before any grid item is clicked or a selected item disappears.
    /// The bool is true only when SelectMiss reports that the selected item is gone.
    /// </summary>
    public Action<ItemSlotInfo, bool> m_callBack;
    private int m_page;
    private ISubscriber m_subTranslocation;
    private ISubscriber m_subExtend;
    private List<int> m_itemIdx = new List<int>();
    public ItemSlotInfo m_selectItem;
    /// <summary>
    /// Slot to select again on each rebuild. Awake sets it to -1 before Start builds the list.
    /// </summary>
    private int m_waitBackSlot;

    

    protected override void Awake()
    {
        base.Awake();
        m_waitBackSlot = -1;
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(DoRun());
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subTranslocation != null)
        {
            m_subTranslocation.Unsubscribe();
        }
        if (m_subExtend != null)
        {
            m_subExtend.Unsubscribe();
        }

    }

    System.Collections.IEnumerator DoRun()
    {
        m_listT = GetComp<MWGridList>("gridlist");
        m_addBtn = GetComp<UIButton>("add");
        m_addText = GetComp<SpriteText>("text");
        m_countText = GetComp<SpriteText>("count");
        m_addBtn.SetValueChangedDelegate(AddVolume);

        m_addText.Text = string.Format("{0}扩充仓库", GUIColors.C1);

        // The page index is kept so SetList can clear and refill this same page on every event.
        m_page = m_listT.AddPage();
        SetCount();
        SetList();
        m_subTranslocation = EventManager.Subscribe("bag:change");
        m_subTranslocation.Handler = delegate(object[] args)
        {
            // This runs before the rebuild so the owner hears about a vanished selected item, and
            // the grid selection is cleared, before new cells are added.
            SelectMiss();
            SetCount();
            SetList();
        };
        m_subExtend = EventManager.Subscribe("bag:extend");
        m_subExtend.Handler = delegate(object[] args)
        {
            SetCount();
            SetList();
        };
        yield return null;
    }

    private void SetList()
    {
        // The warehouse view is the four category lists at indices 4 to 7 of m_classifyBags,
        // joined in that order.
        List<List<ItemSlotInfo>> list = Globals.PPM.m_classifyBags;
        List<ItemSlotInfo> allList = new List<ItemSlotInfo>();
        allList.AddRange(list[4]);
        allList.AddRange(list[5]);
        allList.AddRange(list[6]);
        allList.AddRange(list[7]);
        m_itemIdx.Clear();
        m_listT.ClearPage(m_page);

        for (int i = 0; i < allList.Count; i++)
        {
            ItemSlotInfo item = allList[i];
            int idx = m_listT.AddItem(m_page, item, new Action<ItemSlotInfo>(WareHouseSelectCallback));
            m_itemIdx.Add(idx);
            // Keeps a selection across rebuilds: the item whose slot equals m_waitBackSlot is
            // selected again in the new page.
            if(m_waitBackSlot == item.slot)
            {
                m_listT.SelectItem(m_page, idx);
            }
        }

        // Pads the page with empty cells up to 12. With 12 or more items this loop does not run
        // and no padding is added.
        for (int i = allList.Count; i < 12; i++)
        {
            int idx = m_listT.AddItem(m_page, null, null);

        }

    }

    private void AddVolume(IUIObject ui)
    {
        int slot = Globals.PPM.m_storageSlot;
        if (slot < 1000)
        {
            var ncurcnt = slot - 1000;
            var nextcnt = ncurcnt + 1;
            int extendCost = Globals.Instance.PayTable.GetExtendBagCost(ncurcnt, nextcnt);

            string tips = string.Format("{0}花费{1}{2}金币{3}扩充仓库", GUIColors.C1, GUIColors.C3, extendCost, GUIColors.C1);
            Globals.Instance.GUIManagerMobile.ShowPayBox(tips, 30002, delegate()
            {
				// The wait lock blocks a second extend request while one is still pending, so a
				// repeat tap only shows the network-delay hint.
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ExtendBag))
				{
					ErrorHint.AddNetworkDelay();
					return;
				}
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ExtendBag);
                NetSender.Instance.SendExtendBag(slot);
            });

        }
    }

    /// <summary>
    /// 设置空格子数
    /// </summary>
    private void SetCount()
    {
        Dictionary<int, ItemSlotInfo> dic = Globals.PPM.m_bags;
        int count = 0;
        foreach (var de in dic)
        {
            int slot = de.Key;
            ItemSlotInfo item = de.Value;
            // Only keys from 1000 up to, but not including, m_storageSlot are counted, so bag
            // slots below 1000 are ignored. For example, with m_storageSlot 1020 and keys 3, 1000
            // and 1005, the label reads 2/20.
            if (slot >= 1000 && slot < Globals.PPM.m_storageSlot)
            {
                count++;
            }
        }

        var extend = Globals.PPM.m_storageSlot - 1000;
        m_countText.Text = string.Format("{0}{1}/{2}", GUIColors.C1, count, extend);
        // When there is no capacity above slot 1000, the add button and its label are hidden.
        if (extend == 0)
        {
            m_addText.Hide(true);
            m_addBtn.Hide(true);
        }
        else
        {
            m_addText.Hide(false);
            m_addBtn.Hide(false);
        }
    }

    private void WareHouseSelectCallback(ItemSlotInfo item)
    {
        // Stored so that SelectMiss can later check whether this item is still in the bag.
        m_selectItem = item;
        m_callBack(item, false);
    }


    /// <summary>
    /// 清除选中
    /// </summary>
    public void ClearSelection()
    {
        m_listT.ClearAllSelection();
    }

    /// <summary>
    /// 选中的物品已不在背包中时取消选中
    /// </summary>
    public void SelectMiss()
    {
        if (m_selectItem == null)
            return;
        if (!Globals.PPM.m_bags.ContainsKey(m_selectItem.slot))
        {
            m_callBack(m_selectItem, true);
            ClearSelection();
            m_selectItem = null;
        }
    }

    public void SetWaitBack(int slot)
    {
        m_waitBackSlot = slot;
    }

    
}
