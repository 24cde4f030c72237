/*
 * Shows the guild cooking page: five food options read from the food table, the shared cake's
 * level and points, and a log of past contributions. Awake builds the option rows, requests the
 * cook list from the server, and subscribes to activity info and cake log events. Start wires the
 * close and tab buttons and applies cached activity info. Whenever the food level or point count
 * changes, RefreshStates sets up the option buttons and recomputes the cake panel from the cake
 * table. The two tabs switch between the cake panel and the log list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

public class UI_ArmyFood : MWGUIPageMobile
{
    /// <summary>
    /// Marker in a list item's first slot that makes the row a level-up tip instead of a
    /// contribution entry.
    /// </summary>
    public const int CAKE_UPDATE_LEVEL_TIP = -1;

    private UIButton[] m_btns  = new UIButton[5];
    private PackedSprite[] m_icons  =new PackedSprite[5];
    private MWSuperLabel[] m_text1  =new MWSuperLabel[5];
    private MWSuperLabel[] m_text2  =new MWSuperLabel[5];
    private MWSuperLabel[] m_text3  =new MWSuperLabel[5];

    public RmbPrefab m_rmbPrefab;
    public MoneyPrefab m_moneyPrefab;

    private SpriteText m_exp0T;
    private SpriteText m_exp1T;
    private SpriteText m_nameT;
    private SpriteText m_desT;
    private PackedSprite m_cakeIcon;

    private UIButton m_closeBtn;

    private MWGridList m_list;

    private UIRadioBtn m_tab0;
    private UIRadioBtn m_tab1;

    /// <summary>
    /// Food level from the activity info. Any non-zero value disables the food buttons.
    /// </summary>
    private int m_level;
    /// <summary>
    /// Cake points collected so far. They are used both for the cake level and for the points still
    /// needed.
    /// </summary>
    private int m_count;

    private ISubscriber m_subArmyActivityInfo;
    private ISubscriber m_subArmyCakeLogInfo;

    protected override void Awake()
    {
        base.Awake();

        // 位置设定，以右上为原点定位
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ArmyFood);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_cakeIcon = GetComp<PackedSprite>("contents/innerFrame/f/cake");
        m_exp0T = GetComp<SpriteText>("contents/innerFrame/f/exp0");
        m_exp1T = GetComp<SpriteText>("contents/innerFrame/f/exp1");
        m_nameT = GetComp<SpriteText>("contents/innerFrame/f/name");
        m_desT = GetComp<SpriteText>("contents/innerFrame/f/des");
        m_tab0 = GetComp<UIRadioBtn>("contents/tab0");
        m_tab1 = GetComp<UIRadioBtn>("contents/tab1");

        m_list = GetComp<MWGridList>("contents/innerFrame/list");

        for (int i = 0; i < 5; i++)
        {
            string si = (i + 1).ToString();
            m_btns[i] = GetComp<UIButton>("contents/innerFrame/d" + si + "/btn");
            m_icons[i] = GetComp<PackedSprite>("contents/innerFrame/d" + si + "/icon");
            m_text1[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text1");
            m_text2[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text2");
            m_text3[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text3");

            ArmyFoodData data = Globals.Instance.ArmyFoodTable.GetArmyFoodById(i + 1);

            // The name colour follows the food id.
            string color = MWGUIStringUtility.GetColorByFoodLv(data.m_id);

            m_text1[i].Text = color + data.m_name;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("[#f7e7c5]获得{0}烹饪点{1}点[#ffffff]", GUIColors.C1, data.m_point);

            if (data.m_fame > 0)
            {
                sb.AppendFormat("，{0}{1}点声望[#ffffff]", GUIColors.C1, data.m_fame);
            }

            if (data.m_honor > 0)
            {
                sb.AppendFormat("，{0}{1}点荣誉[#ffffff]", GUIColors.C1, data.m_honor);
            }

            if (data.m_money > 0)
            {
                sb.AppendFormat("，{0}{1}银币[#ffffff]", GUIColors.C1, MWGUIStringUtility.GetMoney((UInt64)data.m_money));
            }

            m_text2[i].Text = sb.ToString();

            sb = new StringBuilder();

            if (data.m_needMoney > 0)
            {
                sb.AppendFormat("{0}{1}银币", GUIColors.C1, MWGUIStringUtility.GetMoney((ulong)data.m_needMoney));
            }

            if (data.m_needRmb > 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append("，");
                }

                sb.AppendFormat("{0}{1}金币", GUIColors.C3, data.m_needRmb);
            }

            m_text3[i].Text = GUIColors.C1 + "花费：" + sb.ToString();
        }

        // The gold and silver displays are created as children of the page, so they move and are
        // destroyed with it.
        RmbPrefab rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
        rmb.transform.parent = transform;
        rmb.transform.localPosition = new Vector3(29f, -34f, -0.1f);
        rmb.ShowText(true);

        MoneyPrefab mone = Instantiate(m_moneyPrefab) as MoneyPrefab;
        mone.transform.parent = transform;
        mone.transform.localPosition = new Vector3(251f, -34f, -0.1f);
        mone.ShowText(true);

        int armyId = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
        // Requests the cook list for the player's guild, page 1.
        NetSender.Instance.SendGetArmyList((ixtador.GetArmyType)ixtador.GetArmyType.COOK_LIST, 1, armyId);

        // The log list keeps all entries on page 0, where ShowLogs adds them.
        m_list.AddPage();

        m_subArmyActivityInfo = EventManager.Subscribe("net:army_activity_info");
        m_subArmyActivityInfo.Handler = OnArmyActivityInfo;

        m_subArmyCakeLogInfo = EventManager.Subscribe("army:cakelogs");
        m_subArmyCakeLogInfo.Handler = ShowLogs;
    }

    private void SetBtnState(bool canClick)
    {
        // Uses controlIsEnabled, while RefreshStates uses SetControlState. Only this method turns
        // buttons on, and only Start calls it.
        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].controlIsEnabled = canClick;
        }        
    }

    private void ShowLogs(object[] args)
    {
        // Walks the logs from the last entry to the first. Each contribution is added with the
        // points gathered before it, then its own points are added to see whether the cake level
        // rose. Items are only added here, never cleared.
        List<CakeLog> listLog = (List<CakeLog>)args[0];

        int prePoint = 0;
        int point = 0;
        ArmyFoodTable foodTable = Globals.Instance.ArmyFoodTable;
        ArmyCakeTable cakeTable = Globals.Instance.ArmyCakeTable;

        for (int i = listLog.Count - 1; i >= 0; i--)
        {
            CakeLog log = listLog[i];
            // The item holds the food id, user name, user id and the cumulative points before this
            // entry.
            m_list.AddItem(0, new object[] { log.m_cakeLevel, log.m_uName, log.m_uId, point });

            ArmyFoodData foodData = foodTable.GetArmyFoodById(log.m_cakeLevel);
            point += foodData.m_point;
            int level = cakeTable.GetLevelByPoint(point);
            // prePoint holds the previous cake level, and a tip row is added only when the level
            // rises from a non-zero level. Example: with levels 1 and 2 reached at 10 and 30
            // points, entries worth 10 then 20 give levels 1 then 2. A tip (-1, 1, 2) follows the
            // second entry, while reaching level 1 adds no tip.
            if (prePoint != 0 && level > prePoint)
            {
                m_list.AddItem(0, new object[] { CAKE_UPDATE_LEVEL_TIP, prePoint, level });
            }

            prePoint = level;
        }
    }

    private void OnArmyActivityInfo(object[] args)
    {
        ixtador.S2C_ArmyActivityInfo info = (ixtador.S2C_ArmyActivityInfo)args[0];
        m_level = info.foodLevel;
        m_count = info.foodCount;
        RefreshStates();
    }

    private void RefreshStates()
    {
        for (int i = 0; i < 5; i++)
        {            
            // Any non-zero food level disables all five buttons. Otherwise each button gets a
            // handler that sends its own food id.
            if (0 != m_level)
            {                
                m_btns[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            else
            {
                int id = i + 1;

                m_btns[i].SetValueChangedDelegate((o) =>
                {
                    // Uses the same donation wait type as the donation page, so a pending request
                    // from either page blocks a send from the other.
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyDonation))
                    {
                        ErrorHint.AddNetworkDelay();
                    }
                    else
                    {
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyDonation);
                        NetSender.Instance.SendEnterArmyActivity((int)ixtador.ArmyActivityType.ARMY_FOOD, id);
                    }
                    
                });
            }
        }

        int needPoint = 0;
        int cakeLevel = Globals.Instance.ArmyCakeTable.GetLevelByPoint(m_count);

        // Cake level 0 means no cake yet. The icon is hidden and the target is cake level 1's
        // threshold.
        if (0 == cakeLevel)
        {
            m_cakeIcon.Hide(true);
            needPoint = Globals.Instance.ArmyCakeTable.GetArmyDataById(1).m_needPoint;
        }
        else
        {
            m_cakeIcon.Hide(false);
            m_cakeIcon.PlayAnim("cake" + cakeLevel.ToString());

            // The target is the next level's threshold, clamped to the max level. At max level the
            // target is the current level's own threshold, so the remaining points show 0.
            int tempLv = Mathf.Min(cakeLevel + 1, Globals.Instance.ArmyCakeTable.MaxLevel);
            needPoint = Globals.Instance.ArmyCakeTable.GetArmyDataById(tempLv).m_needPoint;
        }

        m_exp0T.Text = string.Format("{0}目前烹饪点    {1}", GUIColors.C1, m_count);

        // Remaining points never go negative. For example, 120 points against a 150 target shows
        // 30, while 160 shows 0.
        int needX = Mathf.Max(needPoint - m_count, 0);

        m_exp1T.Text = string.Format("{0}升级还需点    {1}", GUIColors.C1, needX);

        if (0 == cakeLevel)
        {
            m_nameT.Text = string.Empty;
            m_desT.Text = string.Empty;
        }
        else
        {
            ArmyCakeData cakeData = Globals.Instance.ArmyCakeTable.GetArmyDataById(cakeLevel);
            m_nameT.Text = MWGUIStringUtility.GetColorByCakeLv(cakeLevel) + cakeData.m_name;
            m_desT.Text = GetDesByData(cakeData);
        }
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate((ui) =>
        {
            Close();
        });

        // Each tab acts only when it becomes selected, so deselection changes do nothing.
        m_tab0.SetValueChangedDelegate((ui) =>
        {
            if (m_tab0.Value)
            {
                ShowLog(false);
            }
        });

        m_tab1.SetValueChangedDelegate((ui) =>
        {
            if (m_tab1.Value)
            {
                ShowLog(true);                
            }
        });
        
        // The page starts on the cake panel tab.
        m_tab0.Value = true;

        // Cached activity info may be null. The level and points then stay 0, and the buttons are
        // enabled until the event arrives.
        ixtador.S2C_ArmyActivityInfo info = Globals.PPM.m_armyActivityInfo;

        if (null != info)
        {
            m_level = info.foodLevel;
            m_count = info.foodCount;            
        }

        // Buttons are enabled only when the food level is 0.
        SetBtnState(0 == m_level);
        RefreshStates();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (null != m_subArmyActivityInfo)
        {
            m_subArmyActivityInfo.Unsubscribe();
        }

        if (null != m_subArmyCakeLogInfo)
        {
            m_subArmyCakeLogInfo.Unsubscribe();
        }
    }

    /// <summary>
    /// Shows either the log list or the cake panel at z -0.1 and hides the other.
    /// </summary>
    private void ShowLog(bool show)
    {
        GameObject list = GetComp<Transform>("contents/innerFrame/list").gameObject;
        GameObject cake = GetComp<Transform>("contents/innerFrame/f").gameObject;

        if (show)
        {
            MWGUITools.ShowGameObject(list, -0.1f);
            MWGUITools.HideGameObject(cake);
        }                
        else
        {
            MWGUITools.ShowGameObject(cake, -0.1f);
            MWGUITools.HideGameObject(list);            
        }        
    }

    /// <summary>
    /// Builds the reward line for a cake level. Each positive reward adds a segment, and the
    /// stamina and dungeon experience flags add fixed texts.
    /// </summary>
    private string GetDesByData(ArmyCakeData data)
    {
        string result = GUIColors.C1 + "奖励：";

        if (data.m_exp > 0)
        {
            result += GUIColors.C1 + data.m_exp + GUIColors.C1 + "公会经验";
        }

        if (data.m_contribution > 0)
        {
            result += GUIColors.C1 + "，" + GUIColors.C1 + data.m_contribution + GUIColors.C1 + "个贡献点";
        }

        if (data.m_money > 0)
        {
            result += GUIColors.C1 + "，" + GUIColors.C1 + data.m_money + GUIColors.C1 + "银币";
        }

        if (data.m_isStamina > 0)
        {
            result += GUIColors.C1 + "，" + "第二天额外增加100点体力";
        }

        if (data.m_isExp > 0)
        {
            result += GUIColors.C1 + "，" + "第二天副本经验额外增加100%";
        }

        return result;
    }
}
