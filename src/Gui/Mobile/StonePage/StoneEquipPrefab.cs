/*
 * Lists the stones inlaid in each of six equipment slots, with one grid page per slot and eight
 * socket cells per page. The pages are built from the player's own collections (equip-slot
 * indices, stone data and per-equipment slot-to-stone maps), which are shared rather than copied,
 * so each SetList reads the current state. Tabs, swipes and item selection are kept in step
 * through ShowPage, which records the current page id and fires m_pageChangeCallback. A click on a
 * stone reaches m_callBack through SelectCallback. When the selected stone is no longer on any
 * equipment, SelectMiss reports it and clears the selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoneEquipPrefab : MWGUIPageMobile
{
    private SpriteText m_nameT;
    private SpriteText m_clearT;
    private MWGridList m_listT;
    private SpriteText m_texT;
    private UIRadioBtn[] m_tabs = new UIRadioBtn[6]; // tab0 - tab5
    private PackedSprite m_leftImg;      // 左提示图片
    private PackedSprite m_rightImg;     // 右提示图片

    /// <summary>
    /// Every filled cell gets this delegate in SetList; its parameters match SelectCallback (stone,
    /// page, slot, equipIndex).
    /// </summary>
    public Action<StoneInfo, int, int, int> m_innerCallBack;
    /// <summary>
    /// The bool is false for a normal click with a real slot and equipment index. It is true only
    /// from SelectMiss, which passes -1 for both.
    /// </summary>
    public Action<int, bool, int, int> m_callBack;              // 没激活的装备下，不会显示宝石
    public Action m_pageChangeCallback;                        // 点击页签的回调，让装备刷新内容
    
    // ================================================
    
    private int m_selectPage;
    /// <summary>
    /// These hold the page ids returned by AddPage, indexed by tab. m_selectPage holds a page id,
    /// not a tab number.
    /// </summary>
    private int[] m_pages = new int[6];
    private PlayerPropertyMain m_ppm;

    private Dictionary<int, Dictionary<int, int>> m_stoneEquips;     // [mainEquipIndex, [slot, stoneIndex]]
    private Dictionary<int, StoneInfo> m_datas;  //stoneIndex, data
    private int[] m_equipIndex;       // current fight equip index, array unmodified by system

    private StoneInfo m_selectItem;
    public int m_waitBackIndex;    // 等待返回的宝石index(包括神器上的和背包中的)

    public UI_StoneBag m_uiStoneBag;

    protected override void Awake()
    {
        base.Awake();

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        // These point at the player's own collections, so changes made to them in place show up on
        // the next rebuild. A negative entry in m_equipIndex means that tab has no equipment.
        m_equipIndex = m_ppm.m_equipSlots;
        m_datas = m_ppm.m_stones;
        m_stoneEquips = m_ppm.m_stoneEquips;
        m_innerCallBack = new Action<StoneInfo, int, int, int>(SelectCallback);
        m_selectPage = 0;
        m_waitBackIndex = -1;
        m_selectItem = null;

        m_nameT = GetComp<SpriteText>("name");
        m_listT = GetComp<MWGridList>("list");
        m_clearT = GetComp<SpriteText>("text");
        m_clearT.gameObject.active = false;
        m_texT = GetComp<SpriteText>("tex");
        for (int i = 0; i < m_tabs.Length; i++)
        {
            m_tabs[i] = GetComp<UIRadioBtn>("tabs/tab" + i);
        }
        m_leftImg = GetComp<PackedSprite>("left");
        m_rightImg = GetComp<PackedSprite>("right");
        // One grid page per tab; the first page starts as the selected one.
        for (int i = 0; i < m_pages.Length; i++)
        {
            m_pages[i] = m_listT.AddPage();
        }
        m_selectPage = m_pages[0];
    }

    protected override void Start()
    {
        base.Start();

        // 描述
        m_texT.Text = GUIColors.C13 + "左右滑动,可切换装备";

        // Uses the first six equipment slots, one per tab, so m_equipIndex must have at least six
        // entries.
        for (int index = 0; index < 6; index++)
        {
            int equipIndex = m_equipIndex[index];
            SetList(m_pages[index], equipIndex);
        }
        ShowPage(m_selectPage);

        // 设置滑动的回调
        m_listT.m_changePageCallback = new MWGridList.ChangePageCallback((fromPage, toPage) =>
        {
            // A swipe keeps the tab, the title and m_selectPage in step by finding the tab whose
            // page id equals toPage.
            for (int i = 0; i < m_pages.Length; i++)
            {
                if (m_pages[i] == toPage)
                {
                    ShowPage(m_pages[i]);
                    break;
                }
            }
            ShowRightLeftImg(toPage);
        });
        // 点击tab1，必须要这样才能让最左边的显示出来
        ShowRightLeftImg(0);
    }

    /// <summary>
    /// 根据是否第一页和最后一页，确定现在是否显示左右两边的指示图片
    /// </summary>
    /// <param name="nowPage"></param>
    private void ShowRightLeftImg(int nowPage)
    {
        // Page 0 hides only the left hint and page 5 only the right; every page in between shows
        // both.
        m_leftImg.Hide(nowPage == 0);
        m_rightImg.Hide(nowPage == 5);
    }

    /// <summary>
    /// 当宝石有装卸更换镶嵌时，要求更新列表UI
    /// 
    /// 此函数不仅可以由更换镶嵌来触发，还可以由合成
    /// 使用五彩宝石之类的物品进行触发。如果当前选中
    /// 的是一个成长宝石，那么在合成该宝石后，该宝石会
    /// 消失，重置为选中0。
    /// 
    /// 神装界面的 这4个宝石界面中
    /// 背包宝石界面和神装宝石界面并不是同一个对象
    /// 这边用的背包宝石界面 而UIManager的统一控制器中
    /// 用的是另一个对象，导致 镶嵌新的时候 不刷新列表UI
    /// 退到主UI以后再用时才给刷新
    /// </summary>
    public void NotifyStoneChange(object[] args)
    {
        // All six pages are rebuilt because a stone may have moved between pieces of equipment.
        // After that, the code checks whether the selected stone is still inlaid anywhere.
        for (int index = 0; index < 6; index++)
        {
            int equipIndex = m_equipIndex[index];
            SetList(m_pages[index], equipIndex);
        }

        SelectMiss();
    }

    private void SetList(int page, int equipIndex)
    {
        // The page is cleared first so that a rebuild does not add a second set of cells.
        m_listT.ClearPage(page);
        Dictionary<int, int> list;
        if (m_stoneEquips.ContainsKey(equipIndex))
        {
            list = m_stoneEquips[equipIndex];
        }
        else
        {
            list = new Dictionary<int, int>();
        }

        // Slots are numbered 1 to 8. Every page always gets eight cells; empty ones get null
        // callback, stone, equipment and bag entries.
        for (int i = 0; i < 8; i++)
        {
            int slot = i + 1;
            if (list.ContainsKey(slot))
            {
                // Every stone index in a slot map must be a key in m_datas, or this lookup throws.
                int itemindex = m_listT.AddItem(page, new object[] {page, slot, m_ppm.m_parentPro.m_level, m_innerCallBack, m_datas[list[slot]], equipIndex, m_uiStoneBag});
                // When the stone being waited for turns up in a slot, it is selected and the wait
                // is cleared, so this happens only once.
                if (list[slot] == m_waitBackIndex)
                {
                    SelectItem(page, itemindex);
                    m_waitBackIndex = -1;
                }
            }
            else
            {
                int itemindex = m_listT.AddItem(page, new object[] { page, slot, m_ppm.m_parentPro.m_level, null, null, null, null });
            }
        }
    }

    private void ShowPage(int pageSeq)
    {
        for (int i = 0; i < m_tabs.Length; i++)
        {
            // Only the tab whose page id matches is updated. The page-change callback has no null
            // check, so it must be assigned before Start runs.
            if (pageSeq == m_pages[i])
            {
                m_tabs[i].Value = true;
                m_listT.SetPage(pageSeq);

                int equipIndex = m_equipIndex[i];
                m_selectPage = m_pages[i];
                if (equipIndex < 0)
                {
                    SetNoEquip(i);
                }
                else
                {
                    EquipInfo eqm = m_ppm.m_equips[equipIndex];
                    m_nameT.Text = eqm.m_data.m_name;
                }

                m_pageChangeCallback();     // 进行页切换
            }
        }
    }

    private void SelectCallback(StoneInfo stone, int page, int slot, int equipIndex)
    {
        m_selectItem = stone;
        int selectedPage = page;
        for (int i = 0; i < m_pages.Length; i++)
        {
            // Selection is cleared on every other page, so only one cell across all six pages
            // stays highlighted.
            if (m_pages[i] != selectedPage)
            {
                m_listT.ClearPageSelection(m_pages[i]);
            }
        }
        m_callBack(stone.m_index, false, slot, equipIndex);
    }






	
	#region Update and OnDestroy

	protected override void Update ()
    {
        base.Update();
	}


    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

	#endregion







    private void SetNoEquip(int slot)
    {
        string[] equipName = new string[] { "武器", "魂器", "头盔", "胸甲", "鞋子", "护符" };
        // slot is the tab index 0–5, which picks the equipment name shown in both labels.
        m_nameT.Text = string.Format("{0}未装备{1}", GUIColors.C1, equipName[slot]);
        m_clearT.Text = string.Format("{0}未装备{1}", GUIColors.C1, equipName[slot]);
    }

    /// <summary>
    /// 获取已开启的镶嵌数量
    /// </summary>
    /// <returns></returns>
    private int GetOpenCount()
    {
        // Level 20 gives 1 open slot and level 45 gives 3; any level below 20 gives 0.
        int level = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_level;
        if (level < 20)
        {
            return 0;
        }
        return level / 10 - 1;
    }


    



    public void SetWaitBack(int index)
    {
        m_waitBackIndex = index;
    }


    /// <summary>
    /// 如果选中的宝石在神器上面
    /// 当合成时 神器上无这个物品了  就要切回那个宝石 类型tab
    /// </summary>
    public void SelectMiss()
    {
        // With nothing selected there is nothing to check.
        if (m_selectItem == null)
        {
            return;
        }
        for (int index = 0; index < 6; index++)
        {
            if(m_stoneEquips.ContainsKey(m_equipIndex[index]))
            {
                // If the selected stone is still inlaid on any of the six pieces of equipment, the
                // selection is kept.
                if(m_stoneEquips[m_equipIndex[index]].ContainsValue(m_selectItem.m_index))
                {
                    return;
                }
            }
        }

        // 没有令当前宝石在对应的神器上的时候
        // 先ClearSelection()再m_callBack
        // 因为刷新神器当前镶嵌宝石属性的时候 用的镶嵌宝石的索引 这里已经镶嵌了0 那器就显示没有镶嵌宝石
        // 如果先刷新的神器 再 ClearSelection()那么器显示的镶嵌宝石是0级宝石
        m_callBack(m_selectItem.m_index, true, -1, -1);
        ClearSelection();

        // The selection is forgotten so that later rebuilds do not report it again.
        m_selectItem = null;
    }

    public void ClearSelection()
    {
        m_listT.ClearAllSelection();
    }

    /// <summary>
    /// 获取当前页面中，空闲位置Slot
    /// </summary>
    /// <returns>-1：没有空闲位置，1-8：空闲位置</returns>
    public int GetFreeSlot()
    {
        // 获取当前页面
        for (int index = 0; index < m_tabs.Length; index++)
        {
            // Only the current tab is looked at; an empty equipment slot (negative index) falls
            // through to -1.
            if (m_selectPage == m_pages[index])
            {
                // 获取当前页面权杖的Index
                int equipIndex = m_equipIndex[index];
                if (equipIndex >= 0)
                {
                    // An empty default means equipment without any stones yet treats every open
                    // slot as free.
                    Dictionary<int, int> stoneList = new Dictionary<int, int>();
                    if (m_stoneEquips.ContainsKey(equipIndex))
                    {
                        stoneList = m_stoneEquips[equipIndex];
                    }

                    int playerLv = m_ppm.m_parentPro.m_level;

                    for (int i = 1; i <= 8; i++)
                    {
                        // A slot is free when no stone is in it and i <= level / 10 - 1. At level
                        // 35, slots 1 and 2 are open; if slot 1 is taken, 2 is returned.
                        if (!stoneList.ContainsKey(i) && i <= playerLv / 10 - 1)
                        {
                            return i;
                        }
                    }
                }
            }
        }
        return -1;
    }

    public int GetCurrEquipIndex()
    {
        for(int index = 0; index < m_tabs.Length; index++)
        {
            if(m_selectPage == m_pages[index])
            {
                // This can be negative when the current tab has no equipment; -1 is also returned
                // when m_selectPage matches no page.
                return m_equipIndex[index];
            }
        }

        return -1;
    }

    private void SelectItem(int page, int index)
    {
        // Selects the cell, forces a layout, then shows its page so the tab, the title and
        // m_selectPage move to it.
        m_listT.SelectItem(page, index);
        m_listT.ForceLayoutList();
        ShowPage(page);
    }
}
