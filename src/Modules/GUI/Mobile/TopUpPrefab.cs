/*
 * Recharge page listing six top-up packages read from the main player's m_topUps and the TopUp
 * table. Awake finds the child widgets and subscribes to close-all. Start wires the close and buy
 * buttons, then SetMessage caches prices, draws each package label through SetText and shows
 * either the activity banner or the default description. Update redraws the labels when the
 * server-first-day flag or the first package's activity state differs from the cached value.
 * Buying starts a payment through AndroidJoy7Manager for the chosen package and closes the page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GameDefine;

public class TopUpPrefab : MWGUIPageMobile
{
    public RmbPrefab m_rmbPrefab;

    /// <summary>
    /// Six package slots; SetMessage and SetText index m_topUps with the same index, so that list
    /// needs at least six entries.
    /// </summary>
    Transform[] m_items = new Transform[6];
    /// <summary>
    /// Price per slot, copied from m_topUps in SetMessage and read when the slot's buy button is
    /// pressed.
    /// </summary>
    int[] m_rmb = new int[6];
    SpriteText m_text0, m_text1, m_text2, m_text3;
    UIButton m_closeBtn;
    UIRadioBtn m_tab;
    PackedSprite m_img;

    /// <summary>
    /// Cached flags that Update compares each frame to detect a change that needs the labels
    /// redrawn.
    /// </summary>
    bool m_serverIsFirstDay;
    bool m_isActivity;
    ISubscriber m_closeAll;

    protected override void Awake()
    {
        base.Awake();

        // Places the page at the top-left of the standard screen, on the top-up z layer.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_TopUp);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_text0 = GetComp<SpriteText>("contents/text0");
        m_text1 = GetComp<SpriteText>("contents/text1");
        m_text2 = GetComp<SpriteText>("contents/text2");
        m_text3 = GetComp<SpriteText>("contents/text3");
        m_text0.Text = string.Empty;
        m_text1.Text = string.Empty;
        m_text2.Text = string.Empty;
        m_text3.Text = string.Empty;
        m_tab = GetComp<UIRadioBtn>("contents/tab");
        m_img = GetComp<PackedSprite>("contents/img");

        for (int i = 0; i < m_items.Length; i++)
        {
            m_items[i] = GetComp<Transform>("contents/item" + i);
            // Child paths such as "contents/item0" and each item's "text1" must exist in the
            // prefab.
            m_items[i].Find("text1").GetComponent<SpriteText>().Text = string.Empty;
        }

        RmbPrefab rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
        rmb.transform.parent = transform;
        rmb.transform.localPosition = new Vector3(158, -33.5f, -1f);
        rmb.ShowText(false);

        m_closeAll = EventManager.Subscribe("gui:close_all_window");
        m_closeAll.Handler = args =>
        {
            Close();
        };
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate(ui =>
        {
            Close();
        });

        List<TopUpData> topUpDatas = Globals.Instance.TopUpTable.GetTopUpDatas();
        for (int i = 0; i < m_items.Length; i++)
        {
            // Copied per iteration because the for variable i is shared by all closures; without
            // the copy every button would see its final value, 6.
            int cursor = i;
            m_items[i].Find("btn").GetComponent<UIButton>().SetValueChangedDelegate(ui =>
            {
                /////////////////////////////////////////////////////////////////
                LocalLogic.TDGACustomEvent("003", "charge3");
                /////////////////////////////////////////////////////////////////

                int temp = cursor;
                int p = m_rmb[temp];
                Debug.Log(temp + "@@@@@@@@@@@" + p);
                // topUpDatas must also hold an entry for each of the six slots.
                Debug.Log(topUpDatas[temp].m_name + "$$$");
                // The price is sent in hundredths: a price of 6 becomes 600, or 1 when debug
                // charging is on.
                int amount = p * 100;
                if (GameConfig.Chargedebuggable)
                {
                    amount = 1;
                }

                AndroidJoy7Manager.Instance.doPay(string.Empty, "刀塔幻想", amount, topUpDatas[temp].m_name, string.Empty);
                Close();
            });
        }

        m_text1.Text = string.Empty;
        m_text2.Text = GUIColors.C3 + "金币";

        m_text3.Text = GUIColors.C5 + "充值购买金币，即可升级VIP，特权多多，好处多多！\n活动期间充值，获得基础金币+活动赠送金币，赠送的金币不累计VIP";
        m_tab.Value = true;

        SetMessage();
    }

    protected override void Update()
    {
        base.Update();

        // Either change triggers a redraw and skips the remaining checks for this frame.
        if(m_serverIsFirstDay != Globals.PPM.m_topUpServerFirstDay)
        {
            SetText();
            return;
        }

        List<TopUpInfo> topUpInfos = Globals.PPM.m_topUps;
        if(topUpInfos.Count > 0)
        {
            TopUpInfo info = topUpInfos[0];
            if(m_isActivity != info.CheckIsActivity())
            {
                SetText();
                return;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_closeAll != null)
        {
            // Unsubscribes so close-all events no longer reach a destroyed page.
            m_closeAll.Unsubscribe();
        }
    }

    void SetMessage()
    {
        bool isActivity = false;
        List<TopUpInfo> topUpInfos = Globals.PPM.m_topUps;
        for (int i = 0; i < m_items.Length; i++)
        {
            // Throws if m_topUps has fewer entries than m_items.
            m_rmb[i] = topUpInfos[i].m_rmb;

            if(i == 0)
            {
                // Only the first package's activity state drives the banner and the check in
                // Update.
                isActivity = topUpInfos[0].CheckIsActivity();
            }
        }

        SetText();

        m_serverIsFirstDay = Globals.PPM.m_topUpServerFirstDay;
        m_isActivity = isActivity;
        ShowSpecificTime(isActivity);

        if (isActivity)
        {
            DateTime st = GetTime(Globals.PPM.m_topUpActivityStartTime);
            DateTime et = GetTime(Globals.PPM.m_topUpActivityEndTime);
            // Shows the activity period from start to end as month, day, hour and minute.
            m_text0.Text = GUIColors.C5 + st.ToString(@"M月d日HH:mm") + "-" + et.ToString(@"M月d日HH:mm") + "，充值特惠活动，充值送大礼，详情请询官网！";
        }
    }

    void SetText()
    {
        List<TopUpInfo> topUpInfos = Globals.PPM.m_topUps;
        for (int i = 0; i < m_items.Length; i++)
        {
            /////////////////////////////////////////////////////
            /// 充值显示
            string rmb = string.Empty;
            // Format 0 shows the price as an integer; any other format shows two decimals, so 6
            // becomes "6.00".
            if (topUpInfos[i].m_format == 0)
            {
                rmb = topUpInfos[i].m_rmb.ToString();
            }
            else
            {
                rmb = topUpInfos[i].m_rmb.ToString("F2");
            }

            // 道具名称 + 充值金额
            string label = GUIColors.C15 + topUpInfos[i].m_data.m_name + " (￥" + rmb + "元)";

            // 金币基础
            label += "\n" + GUIColors.C1 + "金币：" + topUpInfos[i].m_goldBase + "(基础)";

            // 首日
            if (Globals.PPM.m_topUpServerFirstDay)
            {
                // The first-day bonus is 20 percent of base gold with integer division: a base of
                // 605 gives 121, and a base of 9 gives 1.
                int firstDay = topUpInfos[i].m_goldBase * 20 / 100;
                label += GUIColors.C4 + "\n        +" + firstDay + "(首日)";
            }

            // 首充
            if (Globals.PPM.m_topUpIsFirst)
            {
                label += GUIColors.C4 + "\n        +" + topUpInfos[i].m_goldFirst + "(首充)";
            }

            // 活动
            if(topUpInfos[i].CheckIsActivity())
            {
                label += GUIColors.C4 + "\n        +" + topUpInfos[i].m_goldActivity + "(特惠)";
            }

            m_items[i].Find("text1").GetComponent<SpriteText>().Text = label;
            /////////////////////////////////////////////////////
        }
    }

    DateTime GetTime(int seconds)
    {
        // Treats the seconds as a Unix timestamp shifted by eight hours, giving UTC+8 clock time;
        // 3600 seconds gives 09:00 on the epoch day.
        DateTime baseT = new DateTime(1970, 1, 1, 8, 0, 0, 0);
        TimeSpan ts = TimeSpan.FromSeconds(seconds);

        return (DateTime)(baseT + ts);
    }

    void ShowSpecificTime(bool isSpecific)
    {
        // True shows the activity banner and image and hides the default description; false does
        // the opposite.
        if (isSpecific)
        {
            m_text0.Hide(false);
            m_img.Hide(false);

            m_text3.Hide(true);
        }
        else
        {
            m_text0.Hide(true);
            m_img.Hide(true);

            m_text3.Hide(false);
        }
    }
}
