/*
 * Lists the player's quests in a two-page grid. Page 0 holds finished then accepted quests, and
 * page 1 holds quests that can be accepted. Four toggles narrow the list to trunk, branch or elite
 * quests, or show all of them. Every tab or toggle change rebuilds the current page through
 * OnTabChanged and SetTab. Each row gets three callbacks, for accepting, dropping and pathing to
 * its quest, and each of them closes the window after acting.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Quest : MWGUIPageMobile
{
    private MWGridList m_list;
    private UIRadioBtn m_tabYiJie;
    private UIRadioBtn m_tabWeiJie;
    private UIButton m_closeBtn;

    private UIRadioBtn m_togAll;
    private UIRadioBtn m_togZhuXian;
    private UIRadioBtn m_togZhiXian;
    private UIRadioBtn m_togJingYin;

    /// <summary>
    /// The enum values double as page indexes into m_list, so their order must match the two
    /// AddPage calls in Awake.
    /// </summary>
    private enum TabType { YiJie, WeiJie, }

    protected override void Awake()
    {
        base.Awake();
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Quest);
        m_tabYiJie = GetComp<UIRadioBtn>("tabs/tabYiJie");
        m_tabWeiJie = GetComp<UIRadioBtn>("tabs/tabWeiJie");
        m_list = GetComp<MWGridList>("contents/list");
        m_closeBtn = GetComp<UIButton>("closeBtn");

        m_togAll = GetComp<UIRadioBtn>("contents/togAll");
        m_togZhuXian = GetComp<UIRadioBtn>("contents/togZhuXian");
        m_togZhiXian = GetComp<UIRadioBtn>("contents/togZhiXian");
        m_togJingYin = GetComp<UIRadioBtn>("contents/togJingYin");

        m_closeBtn.SetValueChangedDelegate(
            delegate(IUIObject obj)
            {
                Close();
            }
        );

        m_tabYiJie.SetValueChangedDelegate(OnTabChanged);
        m_tabWeiJie.SetValueChangedDelegate(OnTabChanged);

        m_list.AddPage();
        m_list.AddPage();

        // m_togAll starts selected so the first list shows every branch type. The toggles'
        // delegates are attached only after the starting tab and toggle values are set.
        m_togAll.Value = true;

        PlayerPropertyMain p = Globals.PPM;
        // The window opens on the finished/accepted page if the player has any such quest, and on
        // the can-accept page otherwise.
        if (p.m_acceptedQuests.Count > 0 || p.m_finishedQuests.Count > 0)
            m_tabYiJie.Value = true;
        else
            m_tabWeiJie.Value = true;

        m_togAll.SetValueChangedDelegate(OnTabChanged);
        m_togZhuXian.SetValueChangedDelegate(OnTabChanged);
        m_togZhiXian.SetValueChangedDelegate(OnTabChanged);
        m_togJingYin.SetValueChangedDelegate(OnTabChanged);
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Destroys the whole window object, without calling the base Close.
    /// </summary>
    public override void Close()
    {
        Destroy(this.gameObject);
    }

    private void OnTabChanged(IUIObject obj)
    {
        if (m_tabYiJie.Value)
            SetTab(TabType.YiJie);
        else if (m_tabWeiJie.Value)
            SetTab(TabType.WeiJie);
    }

    private void SetTab(TabType tab)
    {
        List<QuestInfo> ql = new List<QuestInfo>();
        int page = (int)TabType.YiJie;
        switch (tab)
        {
            case TabType.YiJie:
                ql.AddRange(Globals.PPM.m_finishedQuests);
                ql.AddRange(Globals.PPM.m_acceptedQuests);
                page = (int)TabType.YiJie;
                break;

            case TabType.WeiJie:
                ql.AddRange(Globals.PPM.m_canAcceptQuests);
                page = (int)TabType.WeiJie;
                break;
        }

        m_list.ClearPage(page);
        m_list.SetPage(page);

        // With All off, a quest is removed when the toggle for its branch type is off. Branch
        // types other than trunk, branch and elite are always kept.
        if (!m_togAll.Value)
        {
            ql.RemoveAll((QuestInfo qi) =>
            {
                switch (qi.questData.BranchType)
                {
                    case QuestData.EBranchType.Trunk:
                        return m_togZhuXian.Value == false;
                    case QuestData.EBranchType.Branch:
                        return m_togZhiXian.Value == false;
                    case QuestData.EBranchType.Elite:
                        return m_togJingYin.Value == false;
                    default:
                        return false;
                }
            });
        }

        foreach (QuestInfo qi in ql)
        {
            // Each row receives the quest followed by its accept, drop and path callbacks in that
            // order.
            m_list.AddItem(page, new object[] { qi, new System.Action<QuestInfo>(OnAcceptQuest), new System.Action<QuestInfo>(OnCancelQuest), new System.Action<QuestInfo>(OnFindPath) });
        }
    }

    private void OnFindPath(QuestInfo qi)
    {
        // A quest that can be accepted and passes IsJinYing opens the elite-instance window for
        // its scene's stage. Other acceptable quests follow hyperlink 0. Quests in any other state
        // follow hyperlink 2.
        if (qi.GetState() == SD.QuestState.QUEST_CAN_ACCEPT)
        {
            if (qi.IsJinYing())
            {
                StageData stageData = Globals.Instance.StageTable.GetStage(qi.questData.m_sceneID);
                Globals.Instance.GUIManagerMobile.Create_JingYingFuBen(stageData.m_linkTown, stageData.m_id, true);
            }
            else
            {
                qi.ClickHyperLink(0);
            }
        }
        else
        {
            qi.ClickHyperLink(2);
        }

        Close();
    }

    private void OnAcceptQuest(QuestInfo qi)
    {
        qi.ClickHyperLink(1);
        Close();
    }

    private void OnCancelQuest(QuestInfo qi)
    {
        // Dropping only sends the request and closes. The quest lists are not changed here.
        NetSender.Instance.SendDropQuest(qi.questData.m_id);
        Close();
    }
}
