/*
 * Shows the daily sign-in window: five consecutive-day reward boxes plus one VIP box, each with
 * its reward list and a claim button. Start reads the player's daily items 1020 and 1021 into
 * m_day, m_getCount and m_vipGet. It also reads the VIP level from the recharge total, then builds
 * the reward lists and box states. Clicking a claim button sends a use-daily request under the
 * WAITTYPE_UseDaily server lock. The "net:daily_change" event then re-reads the same items and
 * calls SetSignStage again to redraw the boxes. The window closes on its close button, on
 * "gui:close_all_window", or after the pay button opens the top-up prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_QianDao : MWGUIPageMobile
{
    private const int BOX_NEED_VIP_LV = 3;
    private const int SIGN_IN_DAYS = 5;
    public AutoTextListPrefab m_textListPrefab;
    public TopUpPrefab m_topUpPrefab;
    private AutoTextListPrefab m_textList;
    private UIButton m_closeBtn;

    /// <summary>
    /// Parallel arrays indexed by day 0 to 4, filled from the "day" + index children. box0 is the
    /// closed box, box1 the opened one, and box2 the box shown for days not yet reachable.
    /// </summary>
    private UIButton[] m_btns = new UIButton[SIGN_IN_DAYS];
    private Transform[] m_boxs = new Transform[SIGN_IN_DAYS]; 
    private Transform[] m_openBoxs = new Transform[SIGN_IN_DAYS];
    private Transform[] m_boxs3 = new Transform[SIGN_IN_DAYS];

    private Transform m_vipBox;
    private Transform m_vipOpenBox;
    private Transform m_vipBox3;
    private UIButton m_vipBtn ;
    private UIButton m_vipPayBtn;

    private SpriteText[] m_texts = new SpriteText[3];
    private SpriteText m_vipText0;

    /// <summary>
    /// Set from the recharge total only in Start. The daily-change handler does not refresh it.
    /// </summary>
    private int m_vipLv = BOX_NEED_VIP_LV; //玩家VIP等级
    /// <summary>
    /// Index of the first day not yet claimed, computed as SIGN_IN_DAYS minus the 1020 item's
    /// m_cnt. An m_cnt of 5 gives day 0, and an m_cnt of 2 gives day 3.
    /// </summary>
    private int m_day;
    /// <summary>
    /// Starts at 1 so that, if the 1020 item is missing, day 0 still shows as claimable.
    /// </summary>
    private int m_getCount =1;
    private int m_vipGet =1;

    private ISubscriber m_subDaily;
    private ISubscriber m_subClose;

    protected override void Awake()
    {

        base.Awake();
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_QianDao);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                Close();
            }
        );

        Transform contents = transform.Find("contents");
        for (int index = 0 ; index < m_boxs.Length ; index++)
        {
            Transform t = contents.Find("day" + index);
            m_btns[index] = t.Find("btnSmall").GetComponent<UIButton>();

            m_boxs[index] = t.Find("box0");

            m_openBoxs[index] = t.Find("box1");

            m_boxs3[index] = t.Find("box2");
        }

        for (int index = 0; index < m_texts.Length; index++)
        {
            m_texts[index] = contents.Find("text" + index).GetComponent<SpriteText>();
        }

        //VIP签到
        m_vipBox = contents.Find("vip/box0");
        m_vipOpenBox = contents.Find("vip/box1");
        m_vipBox3 = contents.Find("vip/box2");
        m_vipBtn = contents.Find("vip/btnSmall").GetComponent<UIButton>();
        m_vipPayBtn = contents.Find("vip/btnPay").GetComponent<UIButton>();
        m_vipText0 = contents.Find("vip/text").GetComponent<SpriteText>();

        m_subDaily = EventManager.Subscribe("net:daily_change");
        m_subDaily.Handler = delegate(object[] args)
        {
            // The same m_dailyInfo reference is read again below, so backup and m_dailyInfo refer
            // to one object.
            DailyInfo backup = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_dailyInfo;
            int dayType = (int)args[0];
            // Only the two sign-in daily types redraw the window. Other daily changes are ignored.
            if (dayType == 1020 || dayType == 1021)
            {
                DailyInfo m_dailyInfo = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_dailyInfo;
                DailyItem dayitem = backup.GetItem(1020);
                if (dayitem != null)
                {
                    m_day = SIGN_IN_DAYS - dayitem.m_cnt;
                    m_getCount = dayitem.m_useCnt;
                }

                DailyItem vipitem = m_dailyInfo.GetItem(1021);
                if (vipitem != null)
                {
                    m_vipGet = vipitem.m_cnt;
                }
                else
                {
                    // A missing VIP item counts as nothing left to claim. SetSignStage then shows
                    // the pay button in its place.
                    m_vipGet = 0;
                }
                SetSignStage();
            }
        };

        m_subClose = EventManager.Subscribe("gui:close_all_window");
        m_subClose.Handler = delegate(object[] args)
        {
            Close();
        };

    }


    protected override void Start()
    {
        base.Start();
        m_vipPayBtn.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                // Opens the top-up window and closes this one, so the sign-in state is not
                // refreshed from here.
                TopUpPrefab data = Instantiate(m_topUpPrefab) as TopUpPrefab;
                Close();
            }
        );

        m_vipBtn.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                // While a use-daily request is still waiting on the server, a second click only
                // shows the network-delay hint instead of sending again.
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
                {
                    ErrorHint.AddNetworkDelay();
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                    NetSender.Instance.SendUseDaily(1021);
                }
            }
        );


        for (int index = 0; index < m_btns.Length; index++)
        {
            // All five day buttons share ClickSignIn. SetSignStage enables only the current day's
            // button, so the clicked index itself is not needed.
            m_btns[index].SetValueChangedDelegate(ClickSignIn);
        }

        //tips
        m_texts[0].Text = string.Format("{0}1.连续签到可获得对应天数的签到宝箱，如果签到中断，则会重置签到次数", GUIColors.C1);
        m_texts[1].Text = string.Format("{0}2.当连续签到五次后，只要继续不间断每日签到，则每天都可以领取第五天的签到奖励", GUIColors.C1);
        m_texts[2].Text = string.Format("{0}3.充值成为VIP用户，每日可额外领取VIP签到宝箱", GUIColors.C1);
        m_vipText0.Text = string.Format("{0}升级到VIP3级，每天可领取VIP3级签到宝箱", GUIColors.C1);

        DailyInfo m_dailyInfo = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_dailyInfo;
        DailyItem dayitem = m_dailyInfo.GetItem(1020);
        if (dayitem != null)
        {
            m_day = SIGN_IN_DAYS - dayitem.m_cnt;
            m_getCount = dayitem.m_useCnt;
        }
        DailyItem vipitem = m_dailyInfo.GetItem(1021);
        if (vipitem != null)
        {
            m_vipGet = vipitem.m_cnt;
        }
        else
        {
            m_vipGet = 0;
        }

        // The VIP level comes from the total recharge amount via the VIP table. Level 3 or above
        // unlocks the VIP box.
        int vipRmb = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_vipRmb;
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(vipRmb);

        // Reward lists are built once. SetSignStage is the only part redrawn on later daily
        // changes.
        SetAllReward();
        SetVipMess();
        SetSignStage();

    }


    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subDaily != null)
        {
            m_subDaily.Unsubscribe();
        }
        if (m_subClose != null)
        {
            m_subClose.Unsubscribe();
        }
    }

    private IEnumerator DoRun()
    {
        yield return null;
    }

    private void ClickSignIn(IUIObject ui)
    {
        UIButton btn = ui as UIButton;
        // The clicked button is disabled first so repeated taps cannot queue requests. It becomes
        // usable again only on Cancel, or when a later SetSignStage re-enables the current day.
        btn.controlIsEnabled = false;
        bool result = CheckFreeCount();
        if (result)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                NetSender.Instance.SendUseDaily(1020);
            }
        }
        else
        {
            // Not enough bag slots for this day's items. The player is asked to confirm, and OK
            // sends the same locked request as the normal path.
            MessageBoxMobile messageBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"背包剩余空间较少，是否继续？", MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.Icon1);
            messageBox.m_callback =
                delegate(MessageBoxMobile.ActionType action, bool o)
                {
                    if (action == MessageBoxMobile.ActionType.OK)
                    {
                        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
                        {
                            ErrorHint.AddNetworkDelay();
                        }
                        else
                        {
                            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                            NetSender.Instance.SendUseDaily(1020);
                        }

                    }
                    else if (action == MessageBoxMobile.ActionType.Cancel)
                    {
                        btn.controlIsEnabled = true;
                    }

                };
        }
    }

    private void SetAllReward()
    {

        RegisterRewardTable registerTable = Globals.Instance.RegisterRewardTable;

        for (int i = 0; i < SIGN_IN_DAYS; i++)
        {
            // Reward table rows are 1-based, so day index i reads row i + 1.
            SignInData data = registerTable.GetData(i + 1);
            SetReward(data, i);
        }

        //vip
        SignInData vipdata = registerTable.GetVipData();
        // A day of -1 tells SetReward to attach the list under the VIP slot.
        SetReward(vipdata, -1);

    }

    private void SetReward(SignInData data, int day)
    {
        ItemTable itemTable =  Globals.Instance.ItemTable;
        List<string> list = new List<string>();

        // Lines are added in a fixed order: currency and stats with a positive amount, then up to
        // three items. An item id with no ItemTable entry gives an empty string and is left out.
        if (data.m_rmb > 0)
        {
            list.Add(string.Format("{0}金币：{1}", GUIColors.C3, data.m_rmb));
        }

        if (data.m_money > 0)
        {
            list.Add(string.Format("{0}银币：{1}", GUIColors.C1, data.m_money));
        }

        if (data.m_stamina > 0)
        {
            list.Add(string.Format("{0}体力：{1}", GUIColors.C4, data.m_stamina));
        }

        if (data.m_fame > 0)
        {
            list.Add(string.Format("{0}声望：{1}", GUIColors.C4, data.m_fame));
        }

        if (data.m_honor > 0)
        {
            list.Add(string.Format("{0}荣誉：{1}", GUIColors.C4, data.m_honor));
        }


        string item1 = string.Empty;
        string item2 = string.Empty;
        string item3 = string.Empty;

        if (data.m_item1Id > 0)
        {
            ItemData itemData1 = itemTable.GetItem(data.m_item1Id);
            if (itemData1 != null)
            {
                item1 = string.Format("{0} x{1}", itemData1.m_name, data.m_item1Count);
            }
        }

        if (data.m_item2Id > 0)
        {
            ItemData itemData2 = itemTable.GetItem(data.m_item2Id);
            if (itemData2 != null)
            {
                item2 = string.Format("{0} x{1}", itemData2.m_name, data.m_item2Count);
            }

        }

        if (data.m_item3Id > 0)
        {
            ItemData itemData3 = itemTable.GetItem(data.m_item3Id);
            if (itemData3 != null)
            {
                item3 = string.Format("{0} x{1}", itemData3.m_name, data.m_item3Count);
            }
        }

        if (!string.IsNullOrEmpty(item1))
        {
            list.Add(item1);
        }

        if (!string.IsNullOrEmpty(item2))
        {
            list.Add(item2);
        }

        if (!string.IsNullOrEmpty(item3))
        {
            list.Add(item3);
        }

        AutoTextListPrefab textList = Instantiate(m_textListPrefab) as AutoTextListPrefab;
        textList.transform.name = "texts";
        // The list is offset by half its returned height so that it stays anchored as it grows.
        // For example, a height of 20 places a day list at y = -43 + 10 = -33.
        float height = textList.UpdateTextList(list, 0, string.Empty) ;
        if (day == -1)
        {
            textList.transform.parent = GetComp<Transform>("contents/vip");
            textList.transform.localPosition = new Vector3(78, 40 + height / 2, -0.1f);
        }
        else
        {
            textList.transform.parent = GetComp<Transform>("contents/day" + day);
            textList.transform.localPosition = new Vector3(-50, -43 + height / 2, -0.1f);
        }
    }

    private void SetSignStage()
    {

        for (int i = 0; i < m_btns.Length; i++)
        {
            // Days before m_day show the opened box with no button. Day m_day is claimable only
            // while m_getCount > 0. Every other day, including m_day once its count is 0, shows
            // box2 with a disabled button.
            if (i < m_day)
            {
                MWGUITools.ShowGameObject(m_openBoxs[i].gameObject, -0.1f);
                m_btns[i].Hide(true);

                MWGUITools.HideGameObject(m_boxs[i].gameObject);
                MWGUITools.HideGameObject(m_boxs3[i].gameObject);

            }
            else if (i == m_day && m_getCount > 0)
            {
                m_btns[i].Hide(false);
                m_btns[i].controlIsEnabled = true;
                
                MWGUITools.ShowGameObject(m_boxs[i].gameObject, -0.1f);

                MWGUITools.HideGameObject(m_openBoxs[i].gameObject);
                MWGUITools.HideGameObject(m_boxs3[i].gameObject);
            }
            else
            {
                m_btns[i].Hide(false);
                m_btns[i].controlIsEnabled = false;

                MWGUITools.ShowGameObject(m_boxs3[i].gameObject, -0.1f);

                MWGUITools.HideGameObject(m_openBoxs[i].gameObject);
                MWGUITools.HideGameObject(m_boxs[i].gameObject);
            }
        }

        //vip
        if (m_vipLv >= BOX_NEED_VIP_LV)
        {
            if (m_vipGet > 0)
            {
                m_vipBtn.Hide(false);
                MWGUITools.ShowGameObject(m_vipBox.gameObject, -0.1f);

                m_vipPayBtn.Hide(true);
                MWGUITools.HideGameObject(m_vipOpenBox.gameObject);
                MWGUITools.HideGameObject(m_vipBox3.gameObject);
            }
            else
            {
                m_vipPayBtn.Hide(false);
                MWGUITools.ShowGameObject(m_vipOpenBox.gameObject, -0.1f);

                m_vipBtn.Hide(true);
                MWGUITools.HideGameObject(m_vipBox.gameObject);
                MWGUITools.HideGameObject(m_vipBox3.gameObject);
            }
        }
        else
        {
            m_vipPayBtn.Hide(false);
            MWGUITools.ShowGameObject(m_vipBox3.gameObject, -0.1f);

            m_vipBtn.Hide(true);
            MWGUITools.HideGameObject(m_vipOpenBox.gameObject);
            MWGUITools.HideGameObject(m_vipBox.gameObject);
        }
    }

    private bool CheckFreeCount()
    {
        int freeCount = Globals.PPM.GetBagFreeSpace();
        // Counts one bag slot per reward item of the day about to be claimed, skipping ids missing
        // from ItemTable. For example, 2 free slots against 3 items returns false.
        SignInData data = Globals.Instance.RegisterRewardTable.GetData(m_day+1);
        ItemTable itemTable = Globals.Instance.ItemTable;
        int cost = 0;
        if (data.m_item1Id > 0 && itemTable.GetItem(data.m_item1Id) != null) { cost++; }
        if (data.m_item2Id > 0 && itemTable.GetItem(data.m_item2Id) != null) { cost++; }
        if (data.m_item3Id > 0 && itemTable.GetItem(data.m_item3Id) != null) { cost++; }

        return freeCount >= cost;

    }

    //vip相关信息显示
    private void SetVipMess()
    {
        // Sets the same two buttons that SetSignStage sets again right after it in Start.
        if (m_vipLv < BOX_NEED_VIP_LV)
        {
            m_vipPayBtn.Hide(false);
            m_vipBtn.Hide(true);
        }
        else
        {
            m_vipBtn.Hide(false);
            m_vipPayBtn.Hide(true);
        }
    }

}
