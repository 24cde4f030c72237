/*
 * Shows the player's own guild: basic info labels, five content tabs and leave, dissolve and
 * settings buttons. Awake binds the widgets and wires each tab radio button to SetTab, which swaps
 * in a fresh content prefab. Start requests the guild's data and subscribes to army:base and
 * army:members to fill the labels and pass data to the current tab content. It then selects the
 * Member tab and shows dissolve for the boss title or leave for any other title. The settings
 * panel is created once and moved on or off screen, and leaving or dissolving destroys the whole
 * window after confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabMyArmy : UI_TabContent
{
    UIButton m_dissolutionBtn;
    UIButton m_armySetBtn;
    UIButton m_tuiChuBtn;

    SpriteText m_armyLevel;
    SpriteText m_armyRank;
    SpriteText m_armyNum;
    SpriteText m_armyQQ;
    SpriteText m_armyExp;
    SpriteText m_armyWeekExp;
    SpriteText m_armyDes;

    SpriteText m_armyNameValue;
    SpriteText m_armyLevelValue;
    SpriteText m_armyRankValue;
    SpriteText m_armyNumValue;
    SpriteText m_armyQQValue;
    SpriteText m_armyExpValue;
    SpriteText m_armyWeekExpValue;
    SpriteText m_armyDesValue;

    public armyMessageSet m_ArmyMessSetPrefab;
    armyMessageSet m_armySet;

    private ISubscriber m_subArmyBase;
    private ISubscriber m_subArmyMember;

    public ArmyBase m_base;
    List<ArmyMember> m_listMember = new List<ArmyMember>();

    public UI_MyArmyTabContent[] m_tabPrefabs;

    /// <summary>
    /// Sized from the last enum value, giving one radio button per ArmyTab, bound to tabs/tab1
    /// through tabs/tab5.
    /// </summary>
    UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[(int)ArmyTab.Reward + 1];
    UI_MyArmyTabContent m_currentContent;
    Transform m_contentContainer;

    int m_armyID;

    int m_armyCurNum;
    int m_armyTotalNum;

    protected override void Awake()
    {
        m_armySetBtn = this.GetComp<UIButton>("armySetBtn");
        m_dissolutionBtn = this.GetComp<UIButton>("dissolutionBtn");
        m_tuiChuBtn = this.GetComp<UIButton>("tuiChuBtn");

        //文字
        m_armyLevel = this.GetComp<SpriteText>("basicInfo/text1");
        m_armyRank = this.GetComp<SpriteText>("basicInfo/text2");
        m_armyNum = this.GetComp<SpriteText>("basicInfo/text3");
        m_armyQQ = this.GetComp<SpriteText>("basicInfo/text4");
        m_armyExp = this.GetComp<SpriteText>("basicInfo/text5");
        m_armyWeekExp = this.GetComp<SpriteText>("basicInfo/text6");
        m_armyDes = this.GetComp<SpriteText>("basicInfo/text7");

        m_armyLevel.Text = GUIColors.C1 + "公会等级";
        m_armyRank.Text = GUIColors.C1 + "公会排名";
        m_armyNum.Text = GUIColors.C1 + "公会人数";
        m_armyQQ.Text = GUIColors.C1 + "公会群号";
        m_armyExp.Text = GUIColors.C1 + "公会经验";
        m_armyDes.Text = GUIColors.C5 + "公会公告";

        //值
        m_armyNameValue = this.GetComp<SpriteText>("basicInfo/value0");
        m_armyNameValue.Text = string.Empty;
        m_armyLevelValue = this.GetComp<SpriteText>("basicInfo/value1");
        m_armyLevelValue.Text = string.Empty;
        m_armyRankValue = this.GetComp<SpriteText>("basicInfo/value2");
        m_armyRankValue.Text = string.Empty;
        m_armyNumValue = this.GetComp<SpriteText>("basicInfo/value3");
        m_armyNumValue.Text = string.Empty;
        m_armyQQValue = this.GetComp<SpriteText>("basicInfo/value4");
        m_armyQQValue.Text = string.Empty;
        m_armyExpValue = this.GetComp<SpriteText>("basicInfo/value5");
        m_armyExpValue.Text = string.Empty;
        m_armyWeekExpValue = this.GetComp<SpriteText>("basicInfo/value6");
        m_armyWeekExpValue.Text = string.Empty;
        m_armyDesValue = this.GetComp<SpriteText>("basicInfo/value7");
        m_armyDesValue.Text = string.Empty;

        for (int i = 0; i < m_tabRadioBtns.Length; ++i)
        {
            m_tabRadioBtns[i] = this.GetComp<UIRadioBtn>("tabs/tab" + (i + 1).ToString());
            // A copy made on each pass, so each closure captures its own tab index and not the
            // shared loop variable.
            int temI = i;
            m_tabRadioBtns[i].SetValueChangedDelegate((IUIObject iObj) =>
            {
                // Acts only when the button's value is true, so a change to unselected does
                // nothing.
                if ((iObj as UIRadioBtn).Value)
                {
                    SetTab((ArmyTab)temI);
                }
            });
        }
        m_contentContainer = this.GetComp<Transform>("contents");

        m_tuiChuBtn.SetValueChangedDelegate(LeaveArmy);
        m_dissolutionBtn.SetValueChangedDelegate(Dissolution);
        m_armySetBtn.SetValueChangedDelegate(ArmySet);
    }

    public enum ArmyTab
    {
        Member,
        Log,
        Activity,
        Audit,
        Reward,
    }
    /// <summary>
    /// The ArmyTab value doubles as the index into m_tabPrefabs, so the prefab array must follow
    /// the enum order. The old content is destroyed before the new one is created under contents at
    /// its local origin. The new content gets its tab index and a back reference to this tab.
    /// </summary>
    public void SetTab(ArmyTab t)
    {
        int index = (int)t;

        if (m_currentContent != null)
        {
            GameObject.Destroy(m_currentContent.gameObject);
        }

        m_currentContent = GameObject.Instantiate(m_tabPrefabs[index]) as UI_MyArmyTabContent;
        m_currentContent.transform.parent = m_contentContainer;
        m_currentContent.transform.localPosition = Vector3.zero;
        m_currentContent.TabType = index;
        m_currentContent.m_tabMyArmy = this;
    }

    /// <summary>
    /// Plain accessors for the member counts that UpdateArmyNumText shows as cur/total.
    /// </summary>
    public int SetArmyCurNum
    {
        get
        {
            return m_armyCurNum;
        }
        set
        {
            m_armyCurNum = value;
        }
    }

    public int SetArmyTotalNum
    {
        get
        {
            return m_armyTotalNum;
        }
        set
        {
            m_armyTotalNum = value;
        }
    }

    public void UpdateArmyNumText(int cur, int total)
    {
        m_armyNumValue.Text = GUIColors.C1 + cur + "/" + total;
    }

    void Start()
    {
        // Clips the announcement text to a 360 by 215 area whose corner is at (-480, -240).
        Rect clippingRect1 = new Rect();
        clippingRect1.x = -480;
        clippingRect1.y = -240;       
        clippingRect1.width = 360;
        clippingRect1.height = 215;
        Rect3D clippingRect2 = new Rect3D(clippingRect1);
        m_armyDesValue.ClippingRect = clippingRect2;

        m_armyID = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
        // Requests data for the player's own guild ID, read from the main player's properties.
        NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.GETARMYTYPE_FINDbd_REQUEST, 1, m_armyID);

        m_subArmyBase = EventManager.Subscribe("army:base");
        m_subArmyBase.Handler = (object[] args) =>
            {
                m_base = (ArmyBase)args[0];
                // A group number of zero or less is shown blank.
                string strQQ = m_base.m_qq > 0 ? m_base.m_qq.ToString() : string.Empty;

                m_armyNameValue.Text = GUIColors.C5 + m_base.m_name;
                m_armyLevelValue.Text = GUIColors.C1 + m_base.m_level;
                m_armyRankValue.Text = GUIColors.C1 + m_base.m_rank;
                SetArmyTotalNum = m_base.m_playerMax;
                SetArmyCurNum = m_base.m_playerNum;
                UpdateArmyNumText(m_armyCurNum, m_armyTotalNum);
                m_armyQQValue.Text = GUIColors.C1 + strQQ;
                // Experience is shown against the requirement for the current level, for example
                // 120/500 when GetArmyLvExp returns 500.
                m_armyExpValue.Text = GUIColors.C1 + m_base.m_exp.ToString() + "/" + GetArmyLvExp(m_base.m_level);
                m_armyDesValue.Text = GUIColors.C1 + m_base.m_board;

                // Both handlers pass their data to m_currentContent, which exists only after
                // SetTab has run.
                m_currentContent.NotifyArmyBase(m_base);
            };

        m_subArmyMember = EventManager.Subscribe("army:members");
        m_subArmyMember.Handler = (object[] args) =>
            {
                int total = (int)args[0];
                m_listMember = (List<ArmyMember>)args[1];
                // The current count is replaced by the member list length, overriding the
                // m_playerNum set from army:base. The maximum still comes from army:base.
                SetArmyCurNum = m_listMember.Count;
                UpdateArmyNumText(m_armyCurNum, m_armyTotalNum);

                int armyWeekPoint = 0;
                // Weekly contribution is the sum of every member's m_weekPoint; for example, 30
                // and 50 give 80.
                foreach (var item in m_listMember)
                {
                    armyWeekPoint += item.m_weekPoint;
                }
                m_armyWeekExpValue.Text = GUIColors.C4 + "本周累计贡献" + armyWeekPoint + "经验";
                m_currentContent.NotifyArmyMember(m_listMember);
            };

        m_tabRadioBtns[(int)ArmyTab.Member].Value = true;

        // Only the boss title gets dissolve and settings, and every other title gets leave with
        // settings hidden.
        if (Globals.PPM.m_armyTitle == ixtador.ArmyTitle.ARMYTITLE_BOSS)
        {
            ShowDissolutionBtn(true);
            m_armySetBtn.Hide(false);
        }
        else
        {
            ShowTuiChuBtn(true);
            m_armySetBtn.Hide(true);
        }

    }

    /// <summary>
    /// Levels below 10 index ARMY_EXP directly, and levels 10 and above use its last entry.
    /// Example: level 3 reads ARMY_EXP[3], and level 12 reads the final element.
    /// </summary>
    int GetArmyLvExp(int lv)
    {
        int exp = 0;
        if (lv < 10)
        {
            exp = SD.ARMY_EXP[lv];          
        }
        else
        {
            exp = SD.ARMY_EXP[SD.ARMY_EXP.Length - 1];
        }
        return exp;
    }
    void Update()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_subArmyBase != null)
        {
            m_subArmyBase.Unsubscribe();
        }

        if (m_subArmyMember != null)
        {
            m_subArmyMember.Unsubscribe();
        }
    }

    public void SendGetArmyMember()
    {
        // Uses the m_armyID read in Start, so it must be called after Start.
        NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.GETARMYTYPE_INFO_REQUEST, 1, m_armyID);
    }

    void LeaveArmy(IUIObject obj)
    {
        MessageBoxMobile mbm = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "你确定要退出公会吗？",
               MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None);
        // The request is sent only on OK, and nothing else happens for any other action.
        mbm.m_callback = (action, option) =>
        {
            if (action == MessageBoxMobile.ActionType.OK)
            {
                NetSender.Instance.SendLeaveArmy();
                // The window is destroyed right after sending, without waiting for the server
                // reply.
                CloseAllWindow();
            }
        };
    }

    void Dissolution(IUIObject obj)
    {
        MessageBoxMobile mbm = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "你确定要解散公会吗？",
               MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None);
        mbm.m_callback = (action, option) =>
        {
            if (action == MessageBoxMobile.ActionType.OK)
            {
                NetSender.Instance.SendDestroyArmy();
                CloseAllWindow();
            }
        };
    }

    public void ArmySet(IUIObject obj)
    {
        // The settings panel is created once, parented to this tab and reused on later clicks. Its
        // army ID is refreshed on each open.
        if (m_armySet == null)
        {
            m_armySet = GameObject.Instantiate(m_ArmyMessSetPrefab) as armyMessageSet;
            m_armySet.m_tabMyArmy = this;
            m_armySet.transform.parent = transform;
        }

        ShowArmySet(true);

        m_armySet.m_armyID = m_armyID;
    }

    public void CloseArmySet()
    {
        ShowArmySet(false);
    }

    /// <summary>
    /// Showing the panel hides contents, innerFrame1 and tabs and moves it to the local origin.
    /// Hiding reverses this and parks the panel out of view at x 10000. m_armySet must already
    /// exist, so ArmySet has to have run before CloseArmySet.
    /// </summary>
    private void ShowArmySet(bool bShow)
    {
        if (bShow)
        {
            MWGUITools.HideGameObject(this.transform.Find("contents").gameObject);
            MWGUITools.HideGameObject(this.transform.Find("innerFrame1").gameObject);
            MWGUITools.HideGameObject(this.transform.Find("tabs").gameObject);
            m_armySet.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            MWGUITools.ShowGameObject(this.transform.Find("contents").gameObject);
            MWGUITools.ShowGameObject(this.transform.Find("innerFrame1").gameObject);
            MWGUITools.ShowGameObject(this.transform.Find("tabs").gameObject);
            m_armySet.transform.localPosition = new Vector3(10000, 0, 0);
        }
    }

    /// <summary>
    /// true shows leave and hides dissolve, while false hides leave only and leaves dissolve
    /// untouched.
    /// </summary>
    public void ShowTuiChuBtn(bool bShow)
    {
        if (bShow)
        {
            m_tuiChuBtn.Hide(false);
            m_dissolutionBtn.Hide(true);
        }
        else
        {
            m_tuiChuBtn.Hide(true);
        }
    }

    /// <summary>
    /// Mirror of ShowTuiChuBtn: true shows dissolve and hides leave, while false hides dissolve
    /// only.
    /// </summary>
    public void ShowDissolutionBtn(bool bShow)
    {
        if (bShow)
        {
            m_dissolutionBtn.Hide(false);
            m_tuiChuBtn.Hide(true);
        }
        else
        {
            m_dissolutionBtn.Hide(true);
        }
    }

    public void CloseAllWindow()
    {
        // The window root is two levels above this tab, so destroying it removes every tab with
        // it. OnDestroy then drops the subscriptions.
        GameObject gameObj = base.gameObject.transform.parent.parent.gameObject;
        Destroy(gameObj);
    }
}
