/*
 * Runs a two-page shop grid. Page m_pages[0] lists the items the shop table gives for m_townID and
 * m_shopType, and page m_pages[1] lists buy-back items from PPM.m_getBack. Tabs and page swipes
 * are kept in step: selecting the buy tab rebuilds the buy page, selecting the buy-back tab sends
 * a request, and the "shop:get" handler fills the buy-back page and shows it. Every cell click
 * goes through ClickItem, which clears selection on the other page and forwards the item, whether
 * it is a purchase, and its list index to m_callback. Outside play mode Awake and Start return
 * early, leaving the fields unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ShopPrefab : MWGUIPageMobile
{
    public int m_townID;
    public ixtador.Enums.NPCFuncType m_shopType;

    private UIRadioBtn m_btnBuy;
    private UIRadioBtn m_btnGet;
    private MWGridList m_listT;

    /// <summary>
    /// 物品，购买状态，购买格子
    /// </summary>
    public Action<ItemSlotInfo,bool,int> m_callback;
    private ItemSlotInfo m_item;

    /// <summary>
    /// Page IDs returned by AddPage: index 0 is the buy page and index 1 the buy-back page.
    /// </summary>
    private int[] m_pages = new int[2];

    /// <summary>
    /// Cell IDs per page in creation order, reused on later refreshes instead of adding new cells.
    /// </summary>
    private List<int> m_buyIdx = new List<int>();
    private List<int> m_getIdx = new List<int>();

    private int m_selectPage;

    private ISubscriber m_subGet;
    private ISubscriber m_subUpdate;
    protected override void Awake()
    {
        base.Awake();
        if (!Application.isPlaying)
        {
            return;
        }

        m_btnBuy = GetComp<UIRadioBtn>("tab0");
        m_btnGet = GetComp<UIRadioBtn>("tab1");
        m_listT = GetComp<MWGridList>("gridlist");

        m_subGet = EventManager.Subscribe("shop:get");//响应回购结果
        m_subGet.Handler = delegate(object[] args)
        {
            List<ItemSlotInfo> inf = Globals.PPM.m_getBack;
            // Existing cells are updated, extra ones added, and cells past the list blanked; e.g.
            // 5 cells and 3 buy-back items update 3 and blank 2.
            if (inf.Count > 0)
            {
                int infoCount = m_getIdx.Count;
                for (int i = 0; i < inf.Count; i++)
                {
                    // A per-iteration copy of i is passed as the item index, so ClickItem reports
                    // the item's position in PPM.m_getBack.
                    int tempIdx = i;
                    if (i < infoCount)
                    {
                        m_listT.UpdateItem(m_pages[1], m_getIdx[i], inf[i], false, new Action<ItemSlotInfo, bool, int>(ClickItem), tempIdx);
                    }
                    else
                    {
                        int id = m_listT.AddItem(m_pages[1], inf[i], false, new Action<ItemSlotInfo, bool, int>(ClickItem), tempIdx);
                        m_getIdx.Add(id);
                    }
                }
                for (int i = inf.Count; i < m_listT.GetPageItemCount(m_pages[1]); i++)
                {
                    m_listT.UpdateItem(m_pages[1], m_getIdx[i], null, null, null, -1);
                }
            }
            else
            {
                // An empty buy-back list clears the page and forgets its cell IDs, so the next
                // non-empty result adds cells afresh.
                m_listT.ClearPage(m_pages[1]);
                m_getIdx.Clear();
            }
            m_listT.SetPage(m_pages[1]);
        };

        m_subUpdate = EventManager.Subscribe("shop:update");//响应购买后，更新物品信息
        m_subUpdate.Handler = delegate(object[] args)
        {
            // After a purchase update, the buy-back list is requested again only while the
            // buy-back tab is selected.
            if (m_btnGet.Value)
            {
                NetSender.Instance.SendGetBuyBack();
            }
        };
    }
    protected override void Start()
    {
        base.Start();
        if (!Application.isPlaying)
        {
            return;
        }
        // StartCoroutine runs DoRun up to its first yield at once, so the tabs, the pages and the
        // buy tab selection are set up during Start.
        StartCoroutine(DoRun());
    }

    /// <summary>
    /// 处理
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoRun()
    {
        m_btnBuy.SetValueChangedDelegate(ClickBuyBtn);
        m_btnGet.SetValueChangedDelegate(ClickGetBtn);

        // Keeps the tabs matching whichever page the list moves to.
        m_listT.m_changePageCallback = CutPage;
        m_pages[0] = m_listT.AddPage();
        m_pages[1] = m_listT.AddPage();
        m_btnBuy.Value = true;

        yield return null;
    }

    /// <summary>
    /// 切换页面
    /// </summary>
    /// <param name="fromPage"></param>
    /// <param name="toPage"></param>
    private void CutPage(int fromPage, int toPage)
    {
        m_listT.SetPage(toPage);
        //选择页面
        if (toPage == m_pages[0])
        {
            m_btnBuy.Value = true;
        }
        else if (toPage == m_pages[1])
        {
            m_btnGet.Value = true;
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The null checks cover the early return in Awake outside play mode, where no subscription
        // was made.
        if (m_subGet != null)
        {
            m_subGet.Unsubscribe();
        }
        if (m_subUpdate != null)
        {
            m_subUpdate.Unsubscribe();
        }
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="ui"></param>
    public void ClickBuyBtn(IUIObject ui)
    {
        UIRadioBtn btn = (UIRadioBtn)ui;
        // Radio buttons also report being turned off; only the selected state rebuilds the page.
        if (btn.Value)
        {
            // If the shop table has no entry, the buy page keeps whatever cells it had and is
            // still shown.
            ShopData data = Globals.Instance.ShopTable.GetShopDataByTownIDAndShopType(m_townID, m_shopType);
            if (data != null)
            {
                List<int> itmids = data.m_itemIDs;
                int infoCount = m_buyIdx.Count;
                for (int i = 0; i < itmids.Count; i++)
                {
                    int tempIdx = i;
                    ItemData itm = Globals.Instance.ItemTable.GetItem(itmids[i]);
                    if (i < infoCount)
                    {
                        // Each shop item is wrapped in a new ItemSlotInfo built from its ID.
                        m_listT.UpdateItem(m_pages[0], m_buyIdx[i], new ItemSlotInfo(itm.m_id, 0, (-1)), true, new Action<ItemSlotInfo, bool, int>(ClickItem), tempIdx);
                    }
                    else
                    {
                        int id = m_listT.AddItem(m_pages[0], new ItemSlotInfo(itm.m_id, 0, (-1)), true, new Action<ItemSlotInfo, bool, int>(ClickItem), tempIdx);
                        m_buyIdx.Add(id);
                    }
                }
            }
            m_listT.SetPage(m_pages[0]);
        }
    }

    /// <summary>
    /// 点击回购
    /// </summary>
    public void ClickGetBtn(IUIObject ui)
    {
        UIRadioBtn btn = (UIRadioBtn)ui;
        if (btn.Value)
        {
            NetSender.Instance.SendGetBuyBack();
        }
    }

    /// <summary>
    /// 清除所有选择
    /// </summary>
    public void ClearAllSelection()
    {
        m_listT.ClearAllSelection();
    }

    /// <summary>
    /// 选择物品
    /// </summary>
    /// <param name="isi"></param>
    /// <param name="isBuy"></param>
    /// <param name="itemIndex"></param>
    private void ClickItem(ItemSlotInfo isi, bool isBuy, int itemIndex)
    {
        m_item = isi;
        // Clearing the other page's selection keeps at most one item highlighted across both
        // pages.
        if (isBuy)
        {
            m_selectPage = m_pages[0];
            m_listT.ClearPageSelection(m_pages[1]);
        }
        else
        {
            m_selectPage = m_pages[1];
            m_listT.ClearPageSelection(m_pages[0]);
        }
        // m_callback is called without a null check, so the owner must assign it before any cell
        // is clicked.
        m_callback(isi, isBuy, itemIndex);
    }
}
