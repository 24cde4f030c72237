/*
 * Lets the player roll new bonus values for three attributes and then keep or discard them. DoRun,
 * started from Start in play mode, binds the controls, limits the selectable levels by VIP data,
 * shows the current bonuses and the per-level costs, and subscribes to two events. ClickFoster
 * checks the cost of m_nowFosterLv, locks a server wait and sends a roll request.
 * "playerfoster:refresh" brings the rolled values into m_newMess and swaps the foster button for
 * save and cancel. SaveMess sends those values back, CancleSave drops them locally, and
 * "playerfoster:info" redraws the current bonuses and restores the foster button. Display slot i
 * shows attribute type m_types[i].
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 培养属性面板
/// </summary>
public class UI_Tab_Foster : UI_TabContent
{
    /// <summary>
    /// 玩家信息预制
    /// </summary>
    public GameObject m_playerInfoPrefab;
    /// <summary>
    /// 金币
    /// </summary>
    public GameObject m_rmbPrefab;
    /// <summary>
    /// 银币
    /// </summary>
    public GameObject m_moneyPrefab;
    /// <summary>
    /// 保存按钮
    /// </summary>
    private UIButton m_saveBtn;
    /// <summary>
    /// 取消按钮
    /// </summary>
    private UIButton m_cancleBtn;
    /// <summary>
    /// 培养按钮
    /// </summary>
    private UIButton m_fosterBtn;
    /// <summary>
    /// 点击培养后通知外部
    /// </summary>
    public Action m_peiYangClicked;
    /// <summary>
    /// 点击保存后通知外部
    /// </summary>
    public Action m_saveClicked;
    /// <summary>
    /// 旧属性资质列表
    /// </summary>
    private SpriteText[] m_oldList = new SpriteText[3];
    /// <summary>
    /// 新属性资质列表
    /// </summary>
    private SpriteText[] m_newList = new SpriteText[3];
    /// <summary>
    /// 培养选择列表
    /// </summary>
    private UIRadioBtn[] m_radioBtn = new UIRadioBtn[6];
    /// <summary>
    /// 培养描述文本列表
    /// </summary>
    private SpriteText[] m_radioTextList = new SpriteText[6];
    /// <summary>
    /// 属性属性图标列表
    /// </summary>
    private PackedSprite[] m_tipIcon = new PackedSprite[3];

    /// <summary>
    /// 属性枚举数组
    /// </summary>
    private int[] m_types = new int[] { 0, 2, 1 };
    /// <summary>
    /// 属性总数量数组
    /// </summary>
    private int[] m_totals = new int[3];
    /// <summary>
    /// 玩家属性类引用
    /// </summary>
    private PlayerPropertyMain m_ppm;
    /// <summary>
    /// 属性接口引用
    /// </summary>
    private PropertyManager m_pm;
    /// <summary>
    /// 临时资质属性列表
    /// </summary>
    private Dictionary<int, int> m_newMess;
    /// <summary>
    /// 当前资质属性列表
    /// </summary>
    private Dictionary<int, int> m_oldMess;
    /// <summary>
    /// 是否点击了培养
    /// </summary>
    private bool m_isClickFosterBtn;
    /// <summary>
    /// 培养数据列表
    /// </summary>
    private Dictionary<int, FosterData> m_fosterDatas;
    /// <summary>
    /// 玩家等级
    /// </summary>
    private int m_playerLv;
    /// <summary>
    /// 当前培养等级
    /// </summary>
    private int m_nowFosterLv;
    /// <summary>
    /// 玩家vip等级
    /// </summary>
    private int m_vipLv;
    /// <summary>
    /// 培养接受回调
    /// </summary>
    private ISubscriber m_subRefresh;
    /// <summary>
    /// 属性改变回调
    /// </summary>
    private ISubscriber m_subInfo;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Skips all setup and event subscription while not playing.
        if (!Application.isPlaying) return;
        StartCoroutine(DoRun());
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Both subscriptions exist only if DoRun ran, so each is null-checked before unsubscribing.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        //取消事件
        if (m_subInfo != null)
            m_subInfo.Unsubscribe();
        if (m_subRefresh != null)
            m_subRefresh.Unsubscribe();
    }

    /// <summary>
    /// 逻辑协程
    /// </summary>
    /// <returns>临时变量</returns>
    private IEnumerator DoRun()
    {
        // t is reused below as the root for each control group it looks up.
        Transform t = transform.Find("content");

        m_pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property;
        m_ppm = m_pm.m_mainPro;
        m_playerLv = m_pm.m_level;

        //获取vip等级
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(m_ppm.m_vipRmb);

        //获取培养数据列表
        m_fosterDatas = Globals.Instance.FosterTable.GetDatas();

        //按键赋值
        //保存按钮点击事件
        m_saveBtn = t.Find("saveBtn").GetComponent<UIButton>();
        // Button handlers are attached here, so no handler runs before DoRun has loaded m_pm,
        // m_ppm and m_fosterDatas.
        m_saveBtn.SetValueChangedDelegate(SaveMess);
        //取消按钮点击事件
        m_cancleBtn = t.Find("cancleBtn").GetComponent<UIButton>();
        m_cancleBtn.SetValueChangedDelegate(CancleSave);
        //培养按钮点击事件
        m_fosterBtn = t.Find("fosterBtn").GetComponent<UIButton>();
        m_fosterBtn.SetValueChangedDelegate(ClickFoster);

        //原属性描述列表
        t = transform.Find("content/oldList");
        t.Find("title/text").GetComponent<SpriteText>().Text = GUIColors.C1 + "原属性";
        for (int i = 0; i < m_oldList.Length; i++)
        {
            m_oldList[i] = t.Find("mess" + i + "/text").GetComponent<SpriteText>();
        }

        //新属性描述列表
        t = transform.Find("content/newList");
        t.Find("title/text").GetComponent<SpriteText>().Text = GUIColors.C5 + "新属性";
        for (int i = 0; i < m_newList.Length; i++)
        {
            m_newList[i] = t.Find("mess" + i + "/text").GetComponent<SpriteText>();
            m_tipIcon[i] = t.Find("tipIcon" + i).GetComponent<PackedSprite>();
        }

        //培养选择属性
        t = transform.Find("content/choiceList");
        t.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + "选择培养级别";
        // All six radio buttons share ChoiceFosterWay. Each button's object name ("btn" + i) is
        // what tells the handler which level was picked.
        for (int i = 0; i < m_radioBtn.Length; i++)
        {
            m_radioTextList[i] = t.Find("mess" + i).GetComponent<SpriteText>();
            m_radioBtn[i] = t.Find("btn" + i).GetComponent<UIRadioBtn>();
            m_radioBtn[i].SetValueChangedDelegate(ChoiceFosterWay);
        }

        //货币
        t = transform.Find("content");
        GameObject rmbO = Instantiate(m_rmbPrefab) as GameObject;
        rmbO.transform.parent = transform;
        // The gold and silver displays are spawned at fixed offsets under this tab, with their
        // amounts shown.
        rmbO.transform.localPosition = new Vector3(401, -97, -0.1f);
        RmbPrefab rmb = rmbO.GetComponent<RmbPrefab>();
        rmb.ShowText(true);
        GameObject moneyO = Instantiate(m_moneyPrefab) as GameObject;
        moneyO.transform.parent = transform;
        moneyO.transform.localPosition = new Vector3(662, -97, -0.1f);
        MoneyPrefab money = moneyO.GetComponent<MoneyPrefab>();
        money.ShowText(true);
        //角色信息预制
        GameObject go = Instantiate(m_playerInfoPrefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0, -0.1f);

        //检查处理可培养等级
        SetCanFosterLv();
        //设置当前选择培养
        m_radioBtn[0].Value = true;

        //获取当前属性资质
        m_oldMess = m_ppm.m_playerFosterMess;
        // m_oldMess is the same dictionary object as m_ppm.m_playerFosterMess. It must be assigned
        // before SetOldMess, which reads it by attribute type.
        SetOldMess();
        //设置选择列表
        SetChoiceList();
        //拥有资质培养按钮
        SetHaveFosterBtn();


        //培养接收回调
        m_subRefresh = EventManager.Subscribe("playerfoster:refresh");
        // args[0] is the rolled bonus map keyed by attribute type, and args[1] is the 1-based
        // level that was rolled. That level later selects the FosterData used for the max check.
        m_subRefresh.Handler = (args) =>
            {
                m_newMess = (Dictionary<int, int>)args[0];
                int type = (int)args[1];
                //设置临时属性
                SetNewListMess(m_newMess, type);
                //设置培养按钮情况
                SetNoHaveFosterBtn();
            };

        m_subInfo = EventManager.Subscribe("playerfoster:info");
        // Runs after the server changes the stored bonuses. It re-reads the map, clears the
        // pending result and returns the panel to its idle button layout.
        m_subInfo.Handler = (args) =>
            {
                //重新设置属性
                m_oldMess = m_ppm.m_playerFosterMess;
                SetOldMess();
                //隐藏新属性
                SetNewMessToNull();

                SetHaveFosterBtn();
                //重新设置选择培养
                SetChoiceList();
            };

        yield return null;
    }

    /// <summary>
    /// 选择资质
    /// </summary>
    /// <param name="ui"></param>
    private void ChoiceFosterWay(IUIObject ui)
    {
        // Takes everything after the three-letter name prefix, so "btn3" gives level index 3. Only
        // buttons left visible by SetCanFosterLv can be picked.
        m_nowFosterLv = int.Parse(ui.name.Substring(3));
    }

    /// <summary>
    /// 保存资质
    /// </summary>
    /// <param name="ui"></param>
    private void SaveMess(IUIObject ui)
    {
        // If an accept request is already pending, this only shows a delay hint, so saves are not
        // sent twice.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AcceptFoster))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AcceptFoster);

        SetTipIconNull();
        // The argument order is types 0, 1, 2, because m_types[2] is 1 and m_types[1] is 2.
        // m_newMess is only set by the refresh event, and the save button is shown only after that
        // event.
        NetSender.Instance.SendAcceptFoster(m_newMess[m_types[0]], m_newMess[m_types[2]], m_newMess[m_types[1]]);
        if (m_saveClicked != null)
            m_saveClicked();
    }

    /// <summary>
    /// 取消保存资质
    /// </summary>
    /// <param name="ui"></param>
    private void CancleSave(IUIObject ui)
    {
        // Sends nothing to the server. The rolled values stay in m_newMess but are hidden until
        // the next roll replaces them.
        SetHaveFosterBtn();
        SetNewMessToNull();
        SetTipIconNull();
    }

    /// <summary>
    /// 设置属性图标为null
    /// </summary>
    private void SetTipIconNull()
    {
        for (int i = 0; i < m_tipIcon.Length; i++)
        {
            // The "null" animation clears each up or down marker.
            m_tipIcon[i].PlayAnim("null");
        }
    }

    /// <summary>
    /// 设置为拥有按钮
    /// </summary>
    private void SetHaveFosterBtn()
    {
        // This is the idle layout: save and cancel are hidden, the foster button is shown, and the
        // new-value texts are cleared.
        m_cancleBtn.Hide(true);
        m_saveBtn.Hide(true);
        m_fosterBtn.Hide(false);
        SetNewMessToNull();
    }

    /// <summary>
    /// 设置为没有可培养按钮
    /// </summary>
    private void SetNoHaveFosterBtn()
    {
        // This is the pending-result layout, where the foster button stays hidden until the result
        // is saved or cancelled.
        m_cancleBtn.Hide(false);
        m_saveBtn.Hide(false);
        m_fosterBtn.Hide(true);
    }

    /// <summary>
    /// 培养
    /// </summary>
    /// <param name="ui"></param>
    private void ClickFoster(IUIObject ui)
    {
        // The foster table is keyed from 1, so radio index 0 reads entry 1 and index 5 reads entry
        // 6.
        FosterData data = m_fosterDatas[m_nowFosterLv + 1];

        if (m_nowFosterLv == 0)//银币
        {
            // The silver cost scales with player level. For example, 200 per level at level 30
            // requires 6000 silver.
            if (m_ppm.m_money >= data.m_needMoneyByLevel * m_playerLv)
            {
                // The lock is checked only after the funds check passes, so a player short of
                // funds sees the funds tip rather than the delay hint.
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Foster))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Foster);

                NetSender.Instance.SendGetRandomFoster(m_nowFosterLv + 1);
                // Hides the foster button so it cannot be clicked again while the roll is pending.
                // The refresh event then shows save and cancel instead.
                m_fosterBtn.Hide(true);
                if (m_peiYangClicked != null)
                    m_peiYangClicked();
            }
            else
            {
                FailTipPublisher failInstance = FailTipPublisher.Instance();
                failInstance.NotifyFailTipFrom(FailTipPublisher.FailTipEnum.FTE_No_Silver, SE.DES.ERR_36, -1);
            }
        }
        else//金币
        {
            int rmb = 0;
            int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

            // The top level, index 5, is free only when the server flag and the VIP check both
            // hold. This is the same test GetMoneyDes uses for its "免费" label.
            if (m_nowFosterLv == 5 && Globals.PPM.m_serverPlayerFosterFinalFree == true && Globals.Instance.VIPUpgradeTable.CheckPlayerFosterFinalFree(vipLv) == true)
            {
                //如果VIP免费 显示免费
                rmb = 0;
            }
            else
            {
                //否则正常显示
                rmb = data.m_needRmb;
            }
            if (m_ppm.m_rmb >= rmb)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Foster))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Foster);

                NetSender.Instance.SendGetRandomFoster(m_nowFosterLv + 1);
                m_fosterBtn.Hide(true);
                if (m_peiYangClicked != null)
                    m_peiYangClicked();
            }
            else
            {
                FailTipPublisher failInstance = FailTipPublisher.Instance();
                failInstance.NotifyFailTipFrom(FailTipPublisher.FailTipEnum.FTE_No_Gold, SE.DES.ERR_37, -1);
            }
        }
    }

    /// <summary>
    /// 设置可培养等级
    /// </summary>
    private void SetCanFosterLv()
    {
        // Shows only the first m_fosterLevel choices for the player's VIP level. For example, a
        // value of 3 leaves btn0 to btn2 visible and hides btn3 to btn5, along with their texts.
        VIPUpgradeData vipData = Globals.Instance.VIPUpgradeTable.GetData(m_vipLv);
        for (int i = 0; i < m_radioBtn.Length; i++)
        {
            if (i < vipData.m_fosterLevel)
            {
                m_radioBtn[i].Hide(false);
                m_radioTextList[i].Hide(false);
            }
            else
            {
                m_radioBtn[i].Hide(true);
                m_radioTextList[i].Hide(true);
            }
        }
    }

    /// <summary>
    /// 设置新属性为null
    /// </summary>
    private void SetNewMessToNull()
    {
        for (int i = 0; i < m_newList.Length; i++)
        {
            m_newList[i].Text = string.Empty;
        }
    }

    /// <summary>
    /// 设置选择列表
    /// </summary>
    private void SetChoiceList()
    {
        // When a foster discount is active, every choice gets the same "(X折)" suffix. The cost
        // numbers themselves come unchanged from the table.
        string sdis = string.Empty;
        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Foster) == true)
        {
            DiscountInfo dataa = Globals.PPM.m_discounts[DiscountType.Foster];
            if (dataa.CheckIsDiscount() == true)
            {
                sdis = string.Format("({0}折)", dataa.GetDiscountDes());
            }
        }
        for (int i = 0; i < m_radioTextList.Length; i++)
        {
            // Reads entries 1 to 6 of the foster table for the six radio texts.
            FosterData data = m_fosterDatas[i + 1];
            if (i == 0)
            {
                m_radioTextList[i].Text = GUIColors.C1 + data.m_name + GetMoneyDes(data.m_needRmb, data.m_needMoneyByLevel, i) + GUIColors.C1  + sdis;
            }
            else
            {
                m_radioTextList[i].Text = GUIColors.C1 + data.m_name + GetMoneyDes(data.m_needRmb, data.m_needMoneyByLevel, i) + GUIColors.C1 + sdis;
            }
        }
    }

    /// <summary>
    /// 改变培养时显示的金钱样式
    /// </summary>
    /// <param name="rmb"></param>
    /// <param name="money"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private string GetMoneyDes(int rmb, int money, int index)
    {
        // The VIP level is recomputed from the current spend on each call rather than taken from
        // m_vipLv.
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

        if (index == 0)//银币
        {
            // Index 0 is priced in silver as player level times the per-level amount. For example,
            // level 30 with 200 shows "6000银币".
            return GUIColors.C1 +  m_playerLv * money + "银币";
        }
        else if(index == 5 && Globals.PPM.m_serverPlayerFosterFinalFree == true && Globals.Instance.VIPUpgradeTable.CheckPlayerFosterFinalFree(vipLv) == true)//免费
        {
            return GUIColors.C1 + "免费";
        }
        else//金币
        {
            return GUIColors.C3 + rmb + "金币";
        }
    }

    /// <summary>
    /// 设置临时属性
    /// </summary>
    /// <param name="list"></param>
    /// <param name="refreshLv"></param>
    private void SetNewListMess(Dictionary<int, int> list, int refreshLv)
    {
        // Slot order is strength, intelligence, agility. This pairs with m_types {0, 2, 1}, so
        // slot 1 shows type 2 and slot 2 shows type 1.
        int[] totals = new int[3]
        {
            m_pm.LiLiang,
            m_pm.ZhiLi,
            m_pm.MinJie
        };

        for (int i = 0; i < m_newList.Length; i++)
        {
            // The base figure is the total minus the current bonus. For example, a total of 120
            // with an old bonus of 20 shows 100, followed by the rolled bonus from GetNewAddDes.
            m_newList[i].Text = GUIColors.C5 + MWGUIStringUtility.DES_OF_TYPE[m_types[i]] + "    " + GUIColors.C1
                + (totals[i] - m_oldMess[m_types[i]]).ToString() + GetNewAddDes(totals[i], list[m_types[i]], m_oldMess[m_types[i]], refreshLv, i);
        }
    }

    /// <summary>
    /// 设置原始属性
    /// </summary>
    private void SetOldMess()
    {
        int[] totals = new int[3]
        {
            m_pm.LiLiang,
            m_pm.ZhiLi,
            m_pm.MinJie
        };

        for (int i = 0; i < m_oldList.Length; i++)
        {
            int type = m_types[i];
            // Shows the same base figure as the new list, followed by the current bonus, or
            // nothing when that bonus is 0.
            m_oldList[i].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[type] + "    " + (totals[i] - m_oldMess[type]).ToString() + GUIColors.C4 + GetOldAddDes(totals[i], m_oldMess[type]);
        }
    }

    /// <summary>
    /// 获取新属性加成描述
    /// </summary>
    /// <param name="total"></param>
    /// <param name="oldCount"></param>
    /// <param name="newCount"></param>
    /// <param name="lv"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private string GetNewAddDes(int total, int newCount, int oldCount, int lv, int index)
    {
        // The new value is compared with the old one per slot. A higher value plays "up", an equal
        // one "null" and a lower one "down", each with its own text colour. For example, old 20
        // and new 25 gives "+25" with the up marker.
        string color = string.Empty;
        if (newCount > oldCount)
        {
            color = GUIColors.C4;
            m_tipIcon[index].PlayAnim("up");
        }
        else if (newCount == oldCount)
        {
            color = GUIColors.C1;
            m_tipIcon[index].PlayAnim("null");
        }
        else
        {
            color = GUIColors.C9;
            m_tipIcon[index].PlayAnim("down");
        }

        string sIsMax = string.Empty;
        // lv is the level reported by the refresh event, so the cap comes from the level that was
        // rolled, scaled by player level.
        FosterData data = m_fosterDatas[lv];
        // Appends "满" when the rolled value reaches or passes that level's cap.
        if (newCount >= data.GetMaxValueByLevel(m_playerLv))
            sIsMax = GUIColors.C5 + "   满";

        return  color + "+" + newCount + sIsMax;
    }

    /// <summary>
    /// 获取旧属性加成描述
    /// </summary>
    /// <param name="total"></param>
    /// <param name="oldCount"></param>
    /// <returns></returns>
    private string GetOldAddDes(int total, int oldCount)
    {
        // A zero bonus shows no suffix, so an untrained attribute shows only its base figure.
        if (oldCount == 0)
            return string.Empty;
        else
            return "+" + oldCount;
    }
}
