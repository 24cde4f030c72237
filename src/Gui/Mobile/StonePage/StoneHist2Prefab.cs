/*
 * Exchange screen where stone fragments are spent on stones from the stone table's buy list. The
 * list shows eight stones per page. Clicking an entry calls SetMess, which shows the stone in an
 * embedded message panel, shows its fragment cost, and enables the exchange button only when the
 * player has enough fragments. A subscription to the fragment-update event refreshes the count and
 * the button, and is dropped in OnDestroy. Exchanging locks a server wait before sending, so
 * further taps during the wait only show a network-delay hint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoneExchangePrefab : MWGUIPageMobile
{
    public StoneMessagePrefab m_stoneMessPrefab;
    public GameObject m_parent;
    public UI_StoneHole m_stoneHole;

    private SpriteText m_clipT;       // 碎片
    private UIButton m_btnBag;        // 背包按钮
    private UIButton m_btnExchange;   // 兑换按钮
    private UIButton m_btnHole;       // 孔位按钮
    private MWGridList m_listT;
    private SpriteText m_needClipT;   // 需求碎片
    private UIButton m_closeBtn;      // 关闭按钮

    private StoneMessagePrefab m_stoneMess;

    private List<int> m_pages = new List<int>();
    private PageMonitor m_page;
    private StoneData m_nowStone;
    private ISubscriber m_subClipUpdate;


    protected override void Awake()
    {
        base.Awake();

        // Places the screen at the top-left corner of the standard screen size, at the stone-bag
        // GUI depth.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_StoneBag);

        m_clipT = GetComp<SpriteText>("contents/clip");
        m_btnBag = GetComp<UIButton>("contents/btnBag");
        m_btnExchange = GetComp<UIButton>("contents/btnExchange");
        m_btnHole = GetComp<UIButton>("contents/btnHole");
        m_listT = GetComp<MWGridList>("contents/list");
        m_needClipT = GetComp<SpriteText>("contents/needClip");
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_page = GetComp<PageMonitor>("contents/pageMonitor");

        m_stoneMess = GameObject.Instantiate(m_stoneMessPrefab) as StoneMessagePrefab;
        m_stoneMess.transform.parent = transform;
        m_stoneMess.transform.localPosition = new Vector3(714, -71, -0.1f);

        m_listT.m_changePageCallback = new MWGridList.ChangePageCallback((from, to) =>
        {
            // Turns the page id back into its position for the page indicator; FindIndex returns
            // -1 for an id it does not know.
            int index = m_pages.FindIndex((page) => { return to == page; });
            m_page.SetPage(index);
        });

        m_subClipUpdate = EventManager.Subscribe("stone:clipupdate");
        m_subClipUpdate.Handler = new Action<object[]>((args) => {
            // args[0] is the new fragment count. The button check reads Globals.PPM.m_clipCount,
            // not args[0].
            m_clipT.Text = GUIColors.C5 + "宝石碎片  " + (int)args[0];
            SetDHBtnState();
        });
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.SetValueChangedDelegate((ui) =>
        {
            ShowParent();
        });
        m_btnBag.SetValueChangedDelegate(EnterBag);
        m_btnHole.SetValueChangedDelegate(EnterHole);
        m_btnExchange.SetValueChangedDelegate(ExchangeStone);

        // SetList must build the pages before the first page is selected, and the buy list must be
        // non-empty for m_pages[0] and list[0].
        SetList();

        m_page.SetPage(0);
        m_listT.SelectItem(m_pages[0], 0);

        List<StoneData> list = Globals.Instance.StoneTable.GetBuyList();
        // Shows the first buy-list entry so m_nowStone is set before any button can be pressed.
        SetMess(list[0].m_id);

        m_clipT.Text = GUIColors.C5 + "宝石碎片  " + Globals.PPM.m_clipCount;
    }

    private void ShowParent()
    {
        MWGUITools.Hide(gameObject);
        MWGUITools.Show(m_parent);
    }

    #region Update and OnDestroy

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subClipUpdate != null)
        {
            m_subClipUpdate.Unsubscribe();
        }
    }

    #endregion

    /// <summary>
    /// 向server发送兑换宝石数据
    /// </summary>
    /// <param name="ui"></param>
    private void ExchangeStone(IUIObject ui)
    {
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BuyStone))
        {
            ErrorHint.AddNetworkDelay();
        }
        else
        {
            // The lock is taken before sending, so a second tap while waiting takes the branch
            // above instead of sending again.
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BuyStone);
            NetSender.Instance.SendBuyStone(m_nowStone.m_id);
        }
    }

    /// <summary>
    /// 进入背包包开到页面
    /// </summary>
    /// <param name="ui"></param>
    private void EnterBag(IUIObject ui)
    {
        ShowParent();
    }

    /// <summary>
    /// 显示孔位信息界面
    /// </summary>
    /// <param name="ui"></param>
    private void EnterHole(IUIObject ui)
    {
        // Does nothing when no hole screen is assigned.
        if (m_stoneHole != null)
        {
            // 点击原则，进入谁，谁就对谁赋值，其他页面的m_stoneHole为空
            m_stoneHole.m_parent = gameObject;
            ShowStoneHole();
        }
    }

    private void ShowStoneHole()
    {
        MWGUITools.Hide(gameObject);
        MWGUITools.Show(m_stoneHole.gameObject);
    }

    /// <summary>
    /// 设置宝石信息列表
    /// </summary>
    private void SetList()
    {
        List<StoneData> stoneData = Globals.Instance.StoneTable.GetBuyList();
        // Rounds the page count up: 17 entries need 3 pages, 16 need 2, and 0 need none.
        int pageNum = (stoneData.Count % 8 == 0) ? stoneData.Count / 8 : stoneData.Count / 8 + 1;
        for (int i = 0; i < pageNum; i++)
        {
            m_pages.Add(m_listT.AddPage());
        }
        for (int i = 0; i < stoneData.Count; i++)
        {
            StoneData data = stoneData[i];
            // Entry i goes on page i / 8, with its stone id and SetMess as the click callback.
            m_listT.AddItem(m_pages[i / 8], new object[] { data.m_id, new Action<int>(SetMess) });
        }
        m_page.SetPageCount(pageNum);
    }

    /// <summary>
    /// 显示宝石信息
    /// </summary>
    /// <param name="id"></param>
    private void SetMess(int id)
    {
        StoneData data = Globals.Instance.StoneTable.GetStoneDataById(id);
        m_nowStone = data;
        m_stoneMess.SetData(m_nowStone);
        m_needClipT.Text = string.Format("{0}需求碎片：{1}", GUIColors.C1, data.m_needClip);

        SetDHBtnState();
    }

    private void SetDHBtnState()
    {
        int clip = Globals.PPM.m_clipCount;
        int needClip = m_nowStone.m_needClip;
        // Having exactly the needed amount is enough: 30 fragments against a cost of 30 enables
        // the button.
        if (clip >= needClip)
        {
            m_btnExchange.controlIsEnabled = true;
        }
        else
        {
            m_btnExchange.controlIsEnabled = false;
        }
    }
}
