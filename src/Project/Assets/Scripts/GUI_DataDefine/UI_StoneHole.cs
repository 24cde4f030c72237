/*
 * Runs the stone-mine page. Awake asks the server for hole info, finds the page's child controls
 * and subscribes to "stone:holeinfo". That event's handler refreshes all state from the main
 * player's property object (free count, hole level, stones in the hole, bag space) and then
 * redraws the hole buttons, the stone grid and the command buttons. Clicks on holes, command
 * buttons and the radar button send network commands. Each command first takes a ServerWait lock,
 * so a second request gets a delay hint while one is pending. Grid cells and pick/sell helpers
 * index stones through m_oldList, the sorted slot keys of the last stone dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// 宝石矿洞
/// </summary>
public class UI_StoneHole : MWGUIPageMobile
{
    #region Public
    /// <summary>
    /// Invoked by ShowStoneBag after the bag page is shown, only when set.
    /// </summary>
    public Action m_openBagCallback = null;
    // 探矿回调
    public Action m_clickRadarCallBack = null;
    // 探矿确定回调
    public Action m_clickRadarOkCallBack = null;
    /// <summary>
    /// Set to true once the first "stone:holeinfo" event has been handled; nothing here sets it
    /// back.
    /// </summary>
    public bool m_stoneHoleInfo = false;

    //-------------------------------------------
    // Prefab
    public StonePrefab1 m_iconPrefab = null;
    /// <summary>
    /// Cloned once in Awake and parented to this page to show the rmb balance.
    /// </summary>
    public RmbPrefab m_rmbPrefab = null;
    public MoneyPrefab m_moneyPrefab = null;

    //-------------------------------------------
    // UI
    public GameObject m_parent = null;
    /// <summary>
    /// Shown by the bag button after this page is hidden.
    /// </summary>
    public GameObject m_stoneBag = null;
    #endregion

    #region Private
    //------------------------------------------
    // UI
    // 打开洞
    private UIButton[] m_holes = new UIButton[5];
    // 命令按钮 0自动狩猎1全部拾取2全部出售
    private UIButton[] m_btns = new UIButton[3];

    private UIButton m_closeBtn = null;
    private SpriteText m_count = null;
    private UIButton m_enterBag = null;
    private UIButton m_vip = null;
    //--------------------------------------------
    private PlayerPropertyMain m_ppm = null;
    /// <summary>
    /// Copied from m_ppm.m_freeCount on each hole-info event; while it is non-zero, ClickHole digs
    /// even when money is short.
    /// </summary>
    private int m_freeCount = 0;
    /// <summary>
    /// Copied from m_ppm.m_holeLevel; SetCanDigHole enables hole button m_holeLv - 1 besides button
    /// 0, and level 4 or more disables the radar.
    /// </summary>
    private int m_holeLv = 0;

    // 命令来源
    private int m_cmdSource = 0;

    // 能打开的洞数据
    private Dictionary<int, HoleData> m_holeDatas = null;

    // 临时背包中是否还有空间
    private bool m_noSpace = false;
    // 矿探雷达需要的rmb
    private int m_radarRmb = 0;
    /// <summary>
    /// Worked out once in Awake from the player's VIP rmb; SetVipMess reads it only in Start, so
    /// later changes are not picked up while the page lives.
    /// </summary>
    private int m_vipLv = 0;
    /// <summary>
    /// Rebuilt by SetChangeList: maps a position in the previous slot order to the stone id that
    /// left that slot.
    /// </summary>
    private Dictionary<int, int> m_changeList = new Dictionary<int, int>();
    /// <summary>
    /// Sorted slot keys of m_oldMess; position i is grid cell i and the index used by GetStone and
    /// SellStone.
    /// </summary>
    private List<int> m_oldList = new List<int>();
    /// <summary>
    /// Slot-to-stone-id dictionary from the last hole-info event; SetBtnState counts and inspects
    /// it.
    /// </summary>
    private Dictionary<int, int> m_oldMess = new Dictionary<int, int>();

    // 每开一个洞之后，洞位都会改变，因此要先确定所有洞Id，给打开洞的网络指令用
    private List<int> m_holeIDs = new List<int>();

    // 发命令之前，确定状态保证不发重复指令
    private bool m_canSend = false;

    // 监听发的命令返回后，才能发下新命令
    private ISubscriber m_subHoleInfo = null;
    #endregion

    #region GuiPageMobile
    protected override void Awake()
    {
        base.Awake();

        // Places the page's origin at the top-left of the standard screen, at the stone-hole GUI
        // depth.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_StoneHole);

        NetSender.Instance.SendGetHoleInfo();
        m_closeBtn = GetComp<UIButton>("closeBtn");
        Transform content = this.transform.Find("content");
        m_count = content.Find("count").GetComponent<SpriteText>();
        m_vip = content.Find("vip").GetComponent<UIButton>();
        m_enterBag = content.Find("enterBag").GetComponent<UIButton>();
        for (int i = 0; i < m_btns.Length; i++)
        {
            // Buttons are found as btn0..btn2; ClickBtn parses the digit after "btn" from the
            // object name, so the names must keep this pattern.
            m_btns[i] = content.Find("btn" + i.ToString()).GetComponent<UIButton>();
        }
        for (int i = 0; i < m_holes.Length; i++)
        {
            // ClickHole parses the hole index from these names the same way, so the name pattern
            // must be kept.
            m_holes[i] = content.Find("holes/btn" + i.ToString()).GetComponent<UIButton>();
        }

        RmbPrefab rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
        rmb.transform.parent = transform;
        rmb.transform.localPosition = new Vector3(29, -34, -0.1f);
        rmb.ShowText(true);

        MoneyPrefab money = Instantiate(m_moneyPrefab) as MoneyPrefab;
        money.transform.parent = transform;
        money.transform.localPosition = new Vector3(251, -34, -0.1f);
        money.ShowText(true);

        // Cached player property object; the event handler and click handlers read money, rmb,
        // stones and bag data from it.
        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        m_holeDatas = Globals.Instance.HoleTable.GetHoleDatas();
        m_radarRmb = Globals.Instance.PayTable.GetStoneRadarRmb();
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(m_ppm.m_vipRmb);

        m_canSend = true;
        m_subHoleInfo = EventManager.Subscribe("stone:holeinfo");
        // The order matters: SetChangeList must run before SetGrid and SetBtnState, which read the
        // m_oldList and m_oldMess it rebuilds. m_holeLv must be assigned before SetCanDigHole uses
        // it.
        m_subHoleInfo.Handler = delegate (object[] args)
        {
            m_canSend = true;
            Dictionary<int, int> stones = m_ppm.m_stonesInHole;
            SetNoSpace();
            // m_oldList still holds the previous order here; SetChangeList compares against it
            // before clearing and refilling it.
            SetChangeList(m_oldList, stones);
            m_freeCount = m_ppm.m_freeCount;
            m_holeLv = m_ppm.m_holeLevel;
            SetCanDigHole();
            SetGrid(stones);
            m_count.Text = GUIColors.C1 + "今日你还可以免费狩猎 " + m_freeCount + " 次";
            SetBtnState();
            m_stoneHoleInfo = true;
        };
    }
    /// <summary>
    /// Runs after Awake, so m_holeDatas and m_ppm are already loaded when labels and handlers are
    /// set up.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].SetValueChangedDelegate(ClickBtn);
        }
        for (int i = 0; i < m_holes.Length; i++)
        {
            m_holes[i].SetValueChangedDelegate(ClickHole);
            // Hole table keys start at 1, so button i shows entry i + 1; a missing key in 1..5
            // makes the indexer throw.
            m_holes[i].Text = GUIColors.C1 + m_holeDatas[i + 1].m_name;
            string disC = String.Empty;
            // The discount suffix is added only when a Stone discount exists and CheckIsDiscount
            // is true; otherwise the cost label has no suffix.
            if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Stone))
            {
                DiscountInfo discount = Globals.PPM.m_discounts[DiscountType.Stone];
                if (discount.CheckIsDiscount())
                {
                    disC = String.Format("({0}折)",discount.GetDiscountDes());
                }
            }
            m_holes[i].transform.Find("money").GetComponent<SpriteText>().Text = String.Format("{0}{1}银币{2}", GUIColors.C1, m_holeDatas[i + 1].m_needMoney, disC);
        }
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            ShowParent();
        });
        m_enterBag.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            ShowStoneBag();
        });   

        m_vip.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (m_clickRadarCallBack != null)
            {
                m_clickRadarCallBack();
            }
            int ppmRmb = m_ppm.m_rmb;

            DiscountInfo info = null;
            // When a discount is active, GetValueOfDiscount(m_radarRmb) replaces the price. The
            // same discounted value is used for the balance check and the tip text.
            int radarRmb = m_radarRmb;
            if(Globals.PPM.m_discounts.ContainsKey(DiscountType.Stone))
            {
                info = Globals.PPM.m_discounts[DiscountType.Stone];
                if (info.CheckIsDiscount())
                {
                    radarRmb = info.GetValueOfDiscount(m_radarRmb);
                }
            }
            // The VIP first-free flag bypasses the balance check, and the free text takes priority
            // in the tip below.
            if (ppmRmb >= radarRmb || Globals.PPM.m_vipStoneHoleFirstFree)
            {
                // 确定
                string tips = string.Empty;
                if(Globals.PPM.m_vipStoneHoleFirstFree)
                {
                    tips = GUIColors.C1 + "直接探出魔玉矿,本次免费";
                }
                else if (ppmRmb >= radarRmb)
                {
                    if (null != info && info.CheckIsDiscount())
                    {
                        tips += GUIColors.C1 + "现在为折扣时间，";
                    }
                    tips += string.Format("{0}本次探矿雷达将消耗{1}{2}金币{3}，直接探出魔玉矿", 
                        GUIColors.C1, GUIColors.C3, radarRmb, GUIColors.C1);
                }

                Globals.Instance.GUIManagerMobile.ShowPayBox(tips, 
                                                     SD.CONSUME_TIP_STONE, 
                                                     delegate() { 
                    // Runs only when the pay box is confirmed. m_clickRadarOkCallBack fires
                    // afterwards even when the lock blocked the request.
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseLadar))
                    {
                        ErrorHint.AddNetworkDelay();
                    }
                    else
                    {
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseLadar);
                        NetSender.Instance.SendUseLadar();
                    }
                    if (m_clickRadarOkCallBack != null)
                    {
                        m_clickRadarOkCallBack();
                    }
                });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(string.Format("[#f7e7c5]金币数少于{0},无法使用探矿雷达", radarRmb), MessageBoxMobile.ButtonType.OK);
            }
        });

        // Builds the sorted hole-id list ClickHole uses to map a button index to a hole id.
        SetHoleIDs();
        SetVipMess();
    }
    protected override void Update()
    {
        base.Update();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing stops the handler from touching this page's controls after it is
        // destroyed.
        if (m_subHoleInfo != null)
        {
            m_subHoleInfo.Unsubscribe();
        }
    }
    #endregion

    #region PrivateMethod
    private void SetVipMess()
    {
        VIPUpgradeTable vut = Globals.Instance.VIPUpgradeTable;
        // The radar button and auto-hunt button (btn0) are visible only when the VIP level grants
        // each feature.
        bool radar = vut.CheckHaveStoneHoleRadar(m_vipLv);
        if (radar)
        {
            m_vip.Hide(false);
        }
        else
        {
            m_vip.Hide(true);
        }
        bool autoDig = vut.CheckHaveStoneHoleAutoDig(m_vipLv);
        if (autoDig)
        {
            m_btns[0].Hide(false);
        }
        else
        {
            m_btns[0].Hide(true);
        }
    }

    // 设置按钮点击状态
    private void SetBtnState()
    {
        // Auto-hunt is disabled when the hole holds exactly 20 stones, which is also the limit
        // ClickBtn checks.
        if (m_oldMess.Count == 20)
        {
            m_btns[0].controlIsEnabled = false;
        }
        else
        {
            m_btns[0].controlIsEnabled = true;
        }

        bool exitNotNormal = false;
        bool exitNormal = false;
        foreach (KeyValuePair<int, int> kv in m_oldMess)
        {
            StoneTable st = Globals.Instance.StoneTable;
            // kv.Value is the stone id. Quality 1 sets exitNormal, which enables btn2; any other
            // quality enables btn1. An empty hole disables both.
            StoneData data = st.GetStoneDataById(kv.Value);
            if (data.m_quality == 1)
            {
                exitNormal = true;
            }
            else
            {
                exitNotNormal = true;
            }
        }
        m_btns[1].controlIsEnabled = exitNotNormal;
        m_btns[2].controlIsEnabled = exitNormal;
    }

    /// <summary>
    /// Bag slots are indexed 0..totalBagCount-1, and the first missing key means free space. For
    /// example, total 3 with keys {0,2} finds slot 1 free, while {0,1,2} sets m_noSpace. A total of
    /// 0 also counts as full.
    /// </summary>
    private void SetNoSpace()
    {
        Dictionary<int, int> stoneBags = m_ppm.m_stoneBags;
        int totalBagCount = m_ppm.m_totalBagCount;
        for (int i = 0, count = totalBagCount; i < count; i++)
        {
            if (!stoneBags.ContainsKey(i))
            {
                m_noSpace = false;
                return;
            }
        }
        m_noSpace = true;
    }

    private void ClickBtn(IUIObject ui)
    {
        // For example, "btn2".Substring(3) is "2", giving case 2.
        int index = int.Parse(ui.transform.name.Substring(3));
        switch (index)
        {
            case 0:
                if (m_oldMess.Count < 20)
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
                    NetSender.Instance.SendAutoDigStone();
                }
                else
                {
                    Debug.Log("矿洞中宝石已经满了");
                }
                break;
            case 1:
                // Recomputes bag space first, since m_noSpace is otherwise refreshed only by
                // hole-info events.
                SetNoSpace();
                if (m_noSpace)
                {
                    NoSpace();
                }
                else
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
                    // Passes -1 instead of a slot key, unlike GetStone.
                    NetSender.Instance.SendPickupStone(-1);
                }
                break;
            case 2:
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
                NetSender.Instance.SendSellStone(-1);
                break;
        }
    }

    /// <summary>
    /// Only button 0 and button m_holeLv - 1 can be enabled, and only if their table key i + 1
    /// exists. For m_holeLv 3, buttons 0 and 2 are enabled. A missing key leaves that button's
    /// previous state unchanged.
    /// </summary>
    private void SetCanDigHole()
    {
        for (int i = 0; i < m_holes.Length; i++)
        {
            if (i == 0 || i == m_holeLv - 1)
            {
                if (m_holeDatas.ContainsKey(i + 1))
                {
                    m_holes[i].controlIsEnabled = true;
                }
            }
            else
            {
                m_holes[i].controlIsEnabled = false;
            }
        }

        if (m_holeLv >= 4)
        {
            m_vip.controlIsEnabled = false;
        }
        else
        {
            m_vip.controlIsEnabled = true;
        }
    }

    // 确定已开洞的Id
    private void SetHoleIDs()
    {
        // Collects every hole table key and sorts it, so button index n maps to the n-th smallest
        // hole id.
        m_holeIDs.Clear();
        foreach (KeyValuePair<int, HoleData> kv in m_holeDatas)
        {
            m_holeIDs.Add(kv.Key);
        }
        // 排序
        Sort(m_holeIDs);
    }

    /// <summary>
    /// In-place ascending exchange sort: each position takes the smallest value left after it. For
    /// example, [3,1,2] becomes [1,3,2] and then [1,2,3].
    /// </summary>
    private void Sort(List<int> list)
    {
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = i + 1; j < list.Count; j++)
            {
                if (list[i] > list[j])
                {
                    int temp = list[i];
                    list[i] = list[j];
                    list[j] = temp;
                }
            }
        }
    }

    private void ClickHole(IUIObject ui)
    {
        // Button "btn1" gives index 1, meaning m_holeIDs[1]. When money is short and there are no
        // free tries, nothing is sent and no message is shown.
        int index = int.Parse(ui.transform.name.Substring(3));
        if (m_holeIDs.Count > index)
        {
            int id = m_holeIDs[index];
            HoleData data = m_holeDatas[id];
            if (m_ppm.m_money >= data.m_needMoney || m_freeCount != 0)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
                NetSender.Instance.SendDigStone(id);
            }
        }
    }

    // 转换成正确的矿洞列表
    private void SetChangeList(List<int> oldList, Dictionary<int, int> newList)
    {
        // The diff runs unless the previous order is empty while the previous dictionary is not.
        // Old slots [2,5] with new keys {5} record 0 → the stone id that was in slot 2.
        m_changeList.Clear();
        if (oldList.Count != 0 || m_oldMess.Count == 0)
        {
            for (int i = 0; i < oldList.Count; i++)
            {
                int oldSlot = oldList[i];
                if (!newList.ContainsKey(oldSlot) && m_oldMess.ContainsKey(oldSlot))
                {
                    m_changeList.Add(i, m_oldMess[oldSlot]);
                }
            }
        }
        // The new dictionary replaces the old one, and m_oldList is then rebuilt from its keys in
        // ascending order.
        m_oldMess = newList;

        m_oldList.Clear();
        foreach (KeyValuePair<int, int> kv in m_oldMess)
        {
            m_oldList.Add(kv.Key);
        }
        Sort(m_oldList);
    }

    private void SetGrid(Dictionary<int, int> holdStones)
    {
        StoneTable st = Globals.Instance.StoneTable;
        Transform grid = this.transform.Find("content/grid");
        // The grid has 16 cells in rows of 8. Cell 9 sits at x = 63 + 1*110 = 173, y = -123 -
        // 1*120 = -243.
        for (int i = 0; i < 16; i++)
        {
            Transform tf = grid.Find("stone" + i.ToString());

            if (i < m_oldList.Count)
            {
                // 可见的宝石
                int id = holdStones[m_oldList[i]];

                StoneData data = st.GetStoneDataById(id);
                if (tf == null)
                {
                    StonePrefab1 newSt = Instantiate(m_iconPrefab) as StonePrefab1;
                    // The clone is named like the looked-up cell, so Find reuses it on later
                    // refreshes instead of cloning again.
                    newSt.name = "stone" + i.ToString();
                    newSt.transform.parent = grid;
                    tf = newSt.transform;
                }
                tf.GetComponent<StonePrefab1>().SetData(data, m_oldList[i]);
                tf.transform.localPosition = new Vector3(63 + i % 8 * 110, -123 - i / 8 * 120, -0.1f);
            }
            else
            {
                // 不可见的宝石
                if (tf != null)
                {
                    // Unused cells are moved far back in z instead of destroyed, so they can be
                    // reused when stones return.
                    tf.transform.localPosition = new Vector3(0, 0, -10000);
                }
            }
        }
    }

    // 获得宝石
    private void GetStone(int index)
    {
        // index is a position in m_oldList. This uses the cached m_noSpace without recomputing it,
        // unlike ClickBtn's pick-all.
        if (!m_noSpace)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
            {
                ErrorHint.AddNetworkDelay();
                return;
            }
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
            NetSender.Instance.SendPickupStone(m_oldList[index]);
        }
        else
        {
            NoSpace();
        }
    }

    // 出售宝石
    private void SellStone(int index)
    {
        // No bag-space check is needed for selling; only the shared lock gates the request.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);
        NetSender.Instance.SendSellStone(m_oldList[index]);
    }

    private void NoSpace()
    {
        Debug.Log("背包满了");
        Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "背包空间不足", MessageBoxMobile.ButtonType.OK);
    }

    private string GetStoneSellDes(StoneData data)
    {
        // Quality 1 always shows silver on a new line. Other qualities append silver and fragments
        // only when each is positive, so both zero leaves just the prefix.
        if (data.m_quality == 1)
        {
            return GUIColors.C1 + "\n售出获得" + GUIColors.C2 + " 银币" + data.m_sellPrice;
        }
        else
        {
            string str = GUIColors.C1 + "售出获得";
            int clip = data.m_sellClip;
            int price = data.m_sellPrice;
            if (price > 0)
            {
                str += GUIColors.C2 + " 银币" + price;
            }
            if (clip > 0)
            {
                str += GUIColors.C7 + " 碎片" + clip;
            }
            return str;
        }
    }

    private void ShowStoneBag()
    {
        // The bag page is shown before the callback runs, so the callback sees the bag already
        // visible.
        MWGUITools.Hide(this.gameObject);
        MWGUITools.Show(m_stoneBag);
        //进入宝石背包
        if(null != m_openBagCallback)
        {
            m_openBagCallback();
        }
    }

    private void ShowParent()
    {
        MWGUITools.Hide(this.gameObject);
        MWGUITools.Show(m_parent);
    }
    #endregion
}
