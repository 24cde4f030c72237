/*
 * Builds a daily checklist page. Each SetX method checks whether a feature is unlocked for the
 * main player and reads that feature's daily counters. It then adds one UIHelpData row, either to
 * m_dataList when something can still be done or to m_finishDataList when it cannot. SetMess
 * clears both lists, runs the builders in a fixed order and hands the result to SetListData. That
 * fills a single grid page with open rows first, then finished ones, and writes the open count to
 * the header text. SetMess runs in Start and again on each of four subscribed events, so the list
 * is always rebuilt whole.
 */
using System;
using UnityEngine;
using ixtador;
using System.Collections.Generic;

/// <summary>
/// One checklist row: the text to display, the button style and the action that button runs.
/// Finished rows usually carry BT_None and a null action, but the army food and duel builders keep
/// a button on their finished rows.
/// </summary>
public class UIHelpData
{
    public enum ButtonType
    {
        BT_None = 0,
        BT_GouMai,          //购买
        BT_JiaLiao,         //加料
        BT_JinJi,           //进入
        BT_JuanZen,         //捐赠
        BT_LinQu,           //领取
        BT_SaoDang,         //扫荡
        BT_ShiYong,         //使用
        BT_SongHua,         //送花
        BT_WaKuang,         //挖矿
        BT_ZhaoHui,         //找回
        BT_FUBEN,           //副本
        BT_ChaKan,          //查看
        BT_AdventureMap,      //进入
        BT_AthleticsDraw,
    }

    public string m_text;
    public ButtonType m_button;
    public Action m_btnAct;

    public UIHelpData(string text,ButtonType button,Action act)
    {
        m_text = text;
        m_button = button;
        m_btnAct = act;
    }
}

public class UI_Help : MWGUIPageMobile
{
    /// <summary>
    /// Minimum army level at which SetArmyFoodMess adds any row; below it that feature is left out
    /// of both lists.
    /// </summary>
    public const int ARMY_FOOD_NEED_LV = 3;
    public const int ARMY_DONATION_COUNT = 5;
    /// <summary>
    /// Shown as the remaining count in the open army food row, in place of a value read from the
    /// daily info.
    /// </summary>
    public const int ARMY_FOOD_COUNT = 1;
    public GameObject m_zhaoCaiShenFuPrefab;                    //摇钱树使用
    public GameObject m_guardPrefab;                            //商队护送使用
    /// <summary>
    /// Prefabs instantiated by row actions right after this page closes, rather than opened through
    /// GUIManagerMobile.
    /// </summary>
    public UI_AthleticsDraw m_athleticsDraw;
    public GameObject m_duelPrefab;

    SpriteText m_text;
    MWGridList m_list;
    UIButton m_closeBtn;
    /// <summary>
    /// Static, so the army food count and level written by SetArmyFoodMess outlive this page and
    /// are shared by all instances.
    /// </summary>
    public static int m_level;
    public static int m_count;
    /// <summary>
    /// Fetched once in Awake; each rebuild reads its current fields, such as m_dailyInfo, m_armyID
    /// and m_armyActivityInfo.
    /// </summary>
    PlayerPropertyMain m_ppm;

    /// <summary>
    /// All four handlers rebuild the whole list through SetMess; OnDestroy unsubscribes each of
    /// them.
    /// </summary>
    ISubscriber m_subDailyRefresh;
    ISubscriber m_subArmyActivityInfo;
    ISubscriber m_subMeiRiJiangLi;
    ISubscriber m_subMeiRiZhaoHui;

    /// <summary>
    /// 文本颜色
    /// </summary>
    string m_textColor1 = GUIColors.C10;
    /// <summary>
    /// m_textColor1 prefixes rows that can still be acted on; m_textColor2 prefixes used-up rows.
    /// </summary>
    string m_textColor2 = GUIColors.C4;


    /// <summary>
    /// UI提示数据列表
    /// </summary>
    List<UIHelpData> m_dataList;
    /// <summary>
    /// 已经完成的数据列表
    /// </summary>
    List<UIHelpData> m_finishDataList;

    /// <summary>
    /// Index of the only grid page, reused by every rebuild through ClearPage.
    /// </summary>
    int m_page;

    protected override void Awake()
    {
        base.Awake();
        m_dataList = new List<UIHelpData>();
        m_finishDataList = new List<UIHelpData>();
        transform.localPosition = new Vector3(
            -MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y,
            MWGUIManagerMobile.m_guiz_Help);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_list = GetComp<MWGridList>("contents/list");
        // A single page is added here once and cleared on each rebuild instead of being re-added.
        m_page = m_list.AddPage();
        m_text = GetComp<SpriteText>("contents/text");
        // Stays empty until SetListData writes the open count.
        m_text.Text = string.Empty;

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        m_subDailyRefresh = EventManager.Subscribe("net:daily_refresh");
        m_subDailyRefresh.Handler = delegate(object[] args)
        {
            SetMess();
        };
        m_subArmyActivityInfo = EventManager.Subscribe("net:army_activity_info");
        m_subArmyActivityInfo.Handler = delegate(object[] args)
        {
            SetMess();
        };
        m_subMeiRiJiangLi = EventManager.Subscribe("net:daily_reward_return");
        m_subMeiRiJiangLi.Handler = delegate(object[] args)
        {
            SetMess();
        };
        m_subMeiRiZhaoHui = EventManager.Subscribe("net:daily_change");
        m_subMeiRiZhaoHui.Handler = delegate(object[] args)
        {
            SetMess();
        };
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            Close();
        });

        // First build of the list; later builds come from the event handlers.
        SetMess();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Releasing each subscription keeps the events from rebuilding the list of a destroyed page.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subArmyActivityInfo != null)
        {
            m_subArmyActivityInfo.Unsubscribe();
        }
        if (m_subDailyRefresh != null)
        {
            m_subDailyRefresh.Unsubscribe();
        }
        if (m_subMeiRiJiangLi != null)
        {
            m_subMeiRiJiangLi.Unsubscribe();
        }
        if (m_subMeiRiZhaoHui != null)
        {
            m_subMeiRiZhaoHui.Unsubscribe();
        }
    }
    /// <summary>
    /// 获取UI提示
    /// </summary>
    void SetMess()
    {
        // Both lists are emptied first so a rebuild never duplicates rows; the call order below
        // fixes the row order inside each group.
        ClearList();
        SetTiLi();
        SetZhaoCaiShenFu();
        SetJiangLi();
        SetDigStone();
        // The two army rows are built only when m_armyID is positive; otherwise they are absent
        // from both lists.
        if (m_ppm.m_armyID > 0)
        {
            SetArmyDonationMess();
            SetArmyFoodMess();
        }
        SetJingJi();
        SetAthleticsDraw();
        SetAdventureMapMess();
        SetFlower();
        SetGuard();
        SetStar();
        SetDuel();
        // Must run last, after every builder has filled the lists.
        SetListData();
    }

    void ClearList()
    {
        m_dataList.Clear();
        m_finishDataList.Clear();
    }
    void SetListData()
    {
        // Clearing the page first keeps rows from the previous build from staying on screen.
        m_list.ClearPage(m_page);
        for (int i = 0; i < m_dataList.Count;i++ )
        {
            AddDataItem(m_dataList[i]);
        }
        // The header counts only m_dataList, which includes paid get-back rows: three open tasks
        // plus one get-back row show 4. Finished rows are appended after the counted ones.
        m_text.Text = string.Format("{0}可完成项目 {1} ",GUIColors.C5,m_dataList.Count);
        for (int i = 0; i < m_finishDataList.Count; i++)
        {
            AddDataItem(m_finishDataList[i]);
        }
    }

    void AddDataItem(UIHelpData data)
    {
        // The grid item receives the row wrapped in an object array.
        m_list.AddItem(m_page, new object[] { data });
    }
   
    /// <summary>
    /// 设置送花提示
    /// </summary>
    void SetFlower()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_SOCIAL))
        {
            string text = string.Empty;
            Action act = null;
            string back = string.Empty;
            // GetItem may return null; every builder treats null the same as a count of zero.
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1014);
            // A positive m_cnt means uses remain today; the row goes to the open list with an
            // action that closes this page and opens the social window.
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可送花{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    Globals.Instance.GUIManagerMobile.Create_Social();
                };
                m_dataList.Add(new UIHelpData(text,UIHelpData.ButtonType.BT_SongHua,act));
            }
            else
            {
                text = string.Format("{0}今日送花次数已用完", m_textColor2);
                // A positive m_back offers a paid get-back. That row goes into m_dataList, so it
                // counts as open even though today's uses are gone.
                if (item != null && item.m_back > 0)
                {
                    act = delegate()
                    {
                        NetSender.Instance.SendGetBackDaily(1014);
                    };
                    // The cost is read from PayTable when the list is built and baked into the row
                    // text; the action only sends the get-back request.
                    int cost = Globals.Instance.PayTable.GetBackFlowerRmb();
                    back = string.Format("花费{0}金币，找回昨日的送花次数", cost);
                    text += back;
                    m_dataList.Add(new UIHelpData(text,UIHelpData.ButtonType.BT_ZhaoHui,act));
                }
                else
                {
                    m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
                }
            }
        }
    }

    void SetAdventureMapMess()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_ADVENTURE_MAP))
        {
            string text = string.Empty;
            Action act = null;
            // Unlike the flower and stone rows, no get-back is offered here; an empty count always
            // lands in the finished list.
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1023);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可购买狩猎点{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    Globals.Instance.GUIManagerMobile.Create_AdventureMap(AdventureType.HUNT);
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_AdventureMap, act));
            }
            else
            {
                text = string.Format("{0}今日狩猎点购买次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }
    /// <summary>
    /// 为食神加料提示
    /// </summary>
    void SetArmyFoodMess()
    {
        // Gated by army level instead of an unlock check, and the row is chosen from foodLevel
        // instead of a daily counter.
        S2C_ArmyActivityInfo info = m_ppm.m_armyActivityInfo;
        int level = info.armyLevel;
        if (level >= UI_Help.ARMY_FOOD_NEED_LV)
        {
            string text = string.Empty;
            Action act = null;
            // Refreshed on each rebuild that passes the level gate.
            m_count = info.foodCount;
            m_level = info.foodLevel;
            // The same open-window action is attached to both outcomes, so even the finished row
            // keeps a BT_ChaKan button.
            act = delegate()
            {
                Close();
                Globals.Instance.GUIManagerMobile.Create_ArmyFood();
            };
            // Any nonzero foodLevel counts as done for today; zero shows the row as open with
            // ARMY_FOOD_COUNT remaining.
            if (info.foodLevel != 0)
            {
                text = string.Format("{0}今日为食神加料次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_ChaKan, act));
            }
            else
            {
                text = string.Format("{0}今日还可为食神加料{1}次", m_textColor1, UI_Help.ARMY_FOOD_COUNT);
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_JiaLiao, act));
            }
        }
    }
    /// <summary>
    /// Derives the daily donation limit from the VIP level matching m_vipRmb; when
    /// CheckCanDonationTwice is true the table value is doubled, e.g. m_armyDonation 3 gives 6.
    /// </summary>
    int GetArmyDonationCount()
    {
        int lv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        VIPUpgradeData data = Globals.Instance.VIPUpgradeTable.GetData(lv);
        if (Globals.Instance.VIPUpgradeTable.CheckCanDonationTwice(lv))
        {
            return data.m_armyDonation * 2;
        }
        else
        {
            return data.m_armyDonation;
        }
    }
    /// <summary>
    /// 设置军团捐赠提示
    /// </summary>
    void SetArmyDonationMess()
    {
        string text = string.Empty;
        Action act = null;
        S2C_ArmyActivityInfo info = m_ppm.m_armyActivityInfo;
        int ARMY_DONATION_COUNT = GetArmyDonationCount();
        // Remaining is the limit minus the five donation counters; a limit of 6 with counters 2,
        // 1, 0, 0, 0 leaves 3.
        int count = ARMY_DONATION_COUNT - (info.donation1 + info.donation2 + info.donation3 + info.donation4 + info.donation5);
        // Zero or a negative result puts the row in the finished list without a button.
        if (count > 0)
        {
            text = string.Format("{0}今日还可领取宝箱{1}次", m_textColor1, count);
            act = delegate()
            {
                Close();
                Globals.Instance.GUIManagerMobile.CreateArmyDonationWindow();
            };
            m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_JuanZen, act));
        }
        else
        {
            text = string.Format("{0}今日领取次数已用完", m_textColor2, count);
            m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
        }
    }

    void SetJingJi()
    {
        // Same pattern as the other daily rows: an unlock check, then a positive m_cnt means open,
        // else finished with no button.
        if (m_ppm.checkUnlocked(UILockType.UI_COLISEUM))
        {
            string text = string.Empty;
            Action act = null;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1001);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可在竞技场中挑战{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    Globals.Instance.GUIManagerMobile.Create_Coliseum();
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_JinJi, act));
            }
            else
            {
                text = string.Format("{0}今日挑战次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }

    void SetAthleticsDraw()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_ATHLETICS))
        {
            string text = string.Empty;
            Action act = null;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1025);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可以进行抽奖{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    // This page is closed before the draw window is instantiated from
                    // m_athleticsDraw.
                    UI_AthleticsDraw drawInstance = Instantiate(m_athleticsDraw) as UI_AthleticsDraw;
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_AthleticsDraw, act));
            }
            else
            {
                text = string.Format("{0}今日不能进行竞技抽奖", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }

    void SetDigStone()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_STONE_HOLE))
        {
            string text = string.Empty;
            Action act = null;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1011);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可免费挖矿{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    Globals.Instance.GUIManagerMobile.Create_StoneHole();
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_WaKuang, act));
            }
            else
            {
                text = string.Format("{0}今日免费挖矿次数已用完", m_textColor2);
                // As with the flower row, a positive m_back turns the used-up state into a paid
                // get-back row in the open list.
                if (item != null && item.m_back > 0)
                {
                    act = delegate()
                    {
                        NetSender.Instance.SendGetBackDaily(1011);
                    };
                    int cost = Globals.Instance.PayTable.GetBackStoneFreeRmb();
                    text += string.Format("(花费{0}金币，找回昨日的免费挖矿)", cost);
                    m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_ZhaoHui, act));
                }
                else
                {
                    m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
                }
            }
        }
    }
    /// <summary>
    /// 设置领取奖励提示
    /// </summary>
    void SetJiangLi()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_DAILY_REWARD))
        {
            string text = string.Empty;
            Action act = null;
            string back = string.Empty;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1008);
            if (item != null && item.m_cnt > 0)
            {
                // Base reward money comes from PayTable by the main player's level, then VIP data
                // adds to it.
                int level = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_level;
                int money = Globals.Instance.PayTable.GetDailyRewardMoneyByLv(level);
                string strPower = string.Empty;
                VIPUpgradeData vipData = Globals.Instance.VIPUpgradeTable.GetDataByRmb(Globals.PPM.m_vipRmb);
                if (vipData != null)
                {
                    // m_dailyRewardLevel 1 adds 50000 to the money; level 2 or above also appends
                    // the power text, e.g. base 20000 at level 2 shows 70000 plus that text.
                    if (vipData.m_dailyRewardLevel >= 1)
                    {
                        money += 50000;      //加上vip 额外奖励
                    }
                    if (vipData.m_dailyRewardLevel >= 2)
                    {
                        strPower = "，体力" + 100;
                    }
                }
                text = string.Format("{0}今日还可领取奖励银币{1}{2}", m_textColor1, money, strPower);
                act = delegate()
                {
                    // If a WAITTYPE_UseDaily request is already locked, only a network-delay hint
                    // is shown. Otherwise the lock is taken before sending, so repeated clicks
                    // while it is held send nothing.
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
                    {
                        ErrorHint.AddNetworkDelay();
                    }
                    else
                    {
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                        NetSender.Instance.SendUseDaily(1008);
                    }
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_LinQu, act));
            }
            else
            {
                text = string.Format("{0}今日奖励已领取", m_textColor2);
                if (item != null && item.m_back > 0)
                {
                    act = delegate()
                    {
                        NetSender.Instance.SendGetBackDaily(1008);
                    };
                    // Same get-back handling as the flower row, with its own PayTable cost.
                    int cost = Globals.Instance.PayTable.GetBackDailyRewardRmb();
                    back = string.Format("(花费{0}金币，找回昨日的在线奖励)", cost);
                    text += back;
                    m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_ZhaoHui, act));
                }
                else
                {
                    m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
                }
            }
        }
    }
    /// <summary>
    /// 设置招财神符提示
    /// </summary>
    void SetZhaoCaiShenFu()
    {
        // Open rows close this page and instantiate m_zhaoCaiShenFuPrefab; no get-back is offered
        // when uses run out.
        if (m_ppm.checkUnlocked(UILockType.UI_MONEY_TREE))
        {
            string text = string.Empty;
            Action act = null;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1007);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可使用摇钱树{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    GameObject drawInstance = Instantiate(m_zhaoCaiShenFuPrefab) as GameObject;
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_ShiYong, act));
            }
            else
            {
                text = string.Format("{0}今日摇钱树使用次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }
    /// <summary>
    /// 设置体力提示
    /// </summary>
    void SetTiLi()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_POWER_BUY))
        {
            string text = string.Empty;
            Action act = null;
            string back = string.Empty;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1006);
            if (item != null && item.m_cnt > 0)
            {
                // When m_power equals m_maxPower the row offers no purchase; its action opens the
                // instance window for the current scene.
                if (m_ppm.m_power == m_ppm.m_maxPower)
                {
                    text = string.Format("{0}今日还可购买体力{1}次（体力已满）", m_textColor1, item.m_cnt);
                    UIHelpData.ButtonType btnType;
                    // Only the button style depends on this check; both styles run the same
                    // action.
                    bool instanceunlock = Globals.PPM.checkUnlocked(UILockType.UI_INSTANCE_RANK);
                    //体力满的时候需要根据副本是否开启扫荡显示不同类型按钮
                    if (instanceunlock)
                    {
                        btnType = UIHelpData.ButtonType.BT_SaoDang;
                    }
                    else
                    {
                        btnType = UIHelpData.ButtonType.BT_FUBEN;
                    }
                    act = delegate()
                    {
                        Globals.Instance.GUIManagerMobile.Create_Instance(Globals.Instance.SceneManager.SceneID);
                        Close();    //这个界面的关闭要在下个界面创建之后，否则下个界面依赖的top会在创建的时候被删除
                    };
                    m_dataList.Add(new UIHelpData(text, btnType, act));
                }
                else
                {
                    text = string.Format("{0}今日还可购买体力{1}次", m_textColor1, item.m_cnt);
                    // The price depends on the uses already spent today (m_useCnt) and is captured
                    // by the closure, so the pay box shows the price from the last rebuild.
                    int rmb = Globals.Instance.ActivityTable.GetStaminaCost(item.m_useCnt);
                    act = delegate()
                    {
                        // Clicking only opens a pay confirmation; the purchase request is sent
                        // from its confirm callback, behind the same wait lock as the daily reward
                        // row.
                        Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}花费{1}{2}金币{3}购买{4}体力", GUIColors.C1, GUIColors.C3, rmb, GUIColors.C1, 40), 30023, delegate()
                        {
                            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
                            {
                                ErrorHint.AddNetworkDelay();
                            }
                            else
                            {
                                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                                NetSender.Instance.SendUseDaily(1006);
                            }
                        });

                    };
                    // The amount 40 also appears in the pay box message, so both places must
                    // change together.
                    back = string.Format("(花费{0}金币购买{1}体力)", rmb, 40);
                    text += back;
                    m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_GouMai, act));
                }
            }
            else
            {
                text = string.Format("{0}今日购买体力次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }

    /// <summary>
    /// 守护商队
    /// </summary>
    void SetGuard()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_GUARD))
        {
            string text = string.Empty;
            Action act = null;
            // Open rows instantiate m_guardPrefab after this page closes; used-up rows get no
            // button.
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1029);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可商队护送{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    GameObject go = Instantiate(m_guardPrefab) as GameObject;
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_AdventureMap, act));
            }
            else
            {
                text = string.Format("{0}今日商队护送次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }
    /// <summary>
    /// 守护补给
    /// </summary>
    void SetStar()
    {
        if (m_ppm.checkUnlocked(UILockType.UI_STAR))
        {
            string text = string.Empty;
            Action act = null;
            // Open rows close this page and open the star window through GUIManagerMobile; no
            // get-back is offered.
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1030);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可以进行升级守护{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    Globals.Instance.GUIManagerMobile.Create_Star();
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_AdventureMap, act));
            }
            else
            {
                text = string.Format("{0}今日守护升级次数已用完", m_textColor2);
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_None, null));
            }
        }
    }
    /// <summary>
    /// 角斗运势
    /// </summary>
    void SetDuel()
    {
        // Both outcomes open m_duelPrefab. Only the open row counts toward the header; the used-up
        // row becomes a BT_ChaKan entry in the finished list.
        if (m_ppm.checkUnlocked(UILockType.UI_DUEL))
        {
            string text = string.Empty;
            Action act = null;
            DailyItem item = m_ppm.m_dailyInfo.GetItem(1031);
            if (item != null && item.m_cnt > 0)
            {
                text = string.Format("{0}今日还可以进行角斗{1}次", m_textColor1, item.m_cnt);
                act = delegate()
                {
                    Close();
                    GameObject go = Instantiate(m_duelPrefab) as GameObject;
                };
                m_dataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_AdventureMap, act));
            }
            else
            {
                text = string.Format("{0}今日角斗次数已用完", m_textColor2);
                act = delegate()
                {
                    Close();
                    GameObject go = Instantiate(m_duelPrefab) as GameObject;
                };
                m_finishDataList.Add(new UIHelpData(text, UIHelpData.ButtonType.BT_ChaKan, act));
            }
        }
    }
}
