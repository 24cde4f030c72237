/*
 * Lists pending join applications so guild leaders can accept one, ignore one, or ignore all.
 * Start requests the first page and subscribes to the application-list and application-result
 * events only when the player's title is LEADER_1 or LEADER_2. Both handlers update m_listApply
 * and call SetAuditList to rebuild the grid. SetAuditList keeps m_listIndex in step with the grid
 * and adds a trailing load-more row while pages remain. It then re-selects a row, which rebinds
 * the three action buttons to that applicant through ClickArmyApplyItem.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;
using System;

public class MyArmyAuditInfo : UI_MyArmyTabContent
{
    UIButton m_ignoreAllBtn;
    UIButton m_ignoreBtn;
    UIButton m_agreeBtn;

    SpriteText m_title1;
    SpriteText m_title2;
    SpriteText m_title3;
    SpriteText m_title4;

    MWGridList m_listT;
    int m_page;

    ISubscriber m_subApply;
    ISubscriber m_subArmyApplyResult;

    //公会列表
    List<ArmyApply> m_listApply = new List<ArmyApply>();
    /// <summary>
    /// Maps a row position to the item handle returned by AddItem. Keys stay contiguous from 0
    /// because SetAuditList only deletes from the tail, which lets Count serve as the next free
    /// position.
    /// </summary>
    Dictionary<int, int> m_listIndex = new Dictionary<int, int>();

    //当前公会ID
    int m_armyID;

    //选中索引
    int m_selectIndex;

    //以加载到第几页了
    int m_loadPage;
    int m_totalPage;
    /// <summary>
    /// Set while a next-page request is outstanding, so repeated clicks on the load-more row send
    /// only one request; the application-list handler clears it.
    /// </summary>
    bool m_bLoadingMore;

    protected override void Awake()
    {
        base.Awake();

        m_bLoadingMore = false;

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_MyArmy - 10);

        m_title1 = GetComp<SpriteText>("title1");
        m_title2 = GetComp<SpriteText>("title2");
        m_title3 = GetComp<SpriteText>("title3");
        m_title4 = GetComp<SpriteText>("title4");
        m_title1.Text = GUIColors.C5 + "成员列表";
        m_title2.Text = GUIColors.C5 + "等级";
        m_title3.Text = GUIColors.C5 + "竞技排名";
        m_title4.Text = GUIColors.C5 + "申请时间";
        m_ignoreAllBtn = GetComp<UIButton>("ignoreAllBtn");
        m_ignoreBtn = GetComp<UIButton>("ignoreBtn");
        m_agreeBtn = GetComp<UIButton>("agreeBtn");
        m_listT = GetComp<MWGridList>("contents/list");
        m_page = m_listT.AddPage();

        // -1 means nothing chosen yet; SetAuditList turns it into 0 on the first fill.
        m_selectIndex = -1;
    }
    protected override void Start()
    {
        base.Start();

        m_ignoreAllBtn.Hide(true);
        m_ignoreBtn.Hide(true);
        m_agreeBtn.Hide(true);

        m_armyID = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
        if (Globals.PPM.m_armyTitle == ArmyTitle.LEADER_1 || Globals.PPM.m_armyTitle == ArmyTitle.LEADER_2)
        {
            NetSender.Instance.SendGetArmyList(GetArmyType.APPLY, 1, m_armyID);

            m_subApply = EventManager.Subscribe("army:applys");
            m_subApply.Handler = (args) =>
            {
                List<ArmyApply> armyApplyList = (List<ArmyApply>)args[1];
                // New pages are appended to the applications already held.
                m_listApply.AddRange(armyApplyList);

                if (m_listApply.Count > 0)
                {
                    m_agreeBtn.Hide(false);
                    m_ignoreAllBtn.Hide(false);
                    m_ignoreBtn.Hide(false);
                }

                Dictionary<int, int> listAlly = new Dictionary<int,int>();
                List<int> listRemove = new List<int>();
                // Walking backwards keeps the highest index of each uid and marks earlier copies.
                // listRemove therefore comes out in descending order, so RemoveAt never shifts an
                // index still to be removed; e.g. uids 5, 7, 5 become 7, 5.
                for (int i = m_listApply.Count-1; i >= 0; i--)
                {
                    int nUid = m_listApply[i].m_uID;
                    if (listAlly.ContainsKey(nUid))
                    {
                        listRemove.Add(i);
                    }
                    else
                    {
                        listAlly[nUid] = i;
                    }
                }
                for (int j = 0; j < listRemove.Count; j++)
                {
                    m_listApply.RemoveAt(listRemove[j]);
                   
                }

                // args[2] is the page just loaded and args[3] the page count; together they decide
                // whether a load-more row appears.
                m_loadPage = (int)args[2];
                m_totalPage = (int)args[3];
                SetAuditList();

                m_bLoadingMore = false;
            };

            m_subArmyApplyResult = EventManager.Subscribe("army:applyresult");
            m_subArmyApplyResult.Handler = (args) =>
                {
                    int nArmyId = (int)args[0];
                    bool bIsAgree = (bool)args[1];
                    int nUid = (int)args[2];

                    //每个符合条件的都删除。（避免被拒接了一个玩家，但是由于协议的速度较慢，
                    //导致下次请求列表时没有即使删除，还包含在里面）
                    for (int i = 0; i < m_listApply.Count; i++)
                    {
                        // On acceptance, the tab's member count is incremented before its text is
                        // refreshed.
                        if (m_listApply[i].m_uID == nUid)
                        {
                            m_listApply.RemoveAt(i);
                            if (bIsAgree)
                            {
                                m_tabMyArmy.UpdateArmyNumText(++m_tabMyArmy.SetArmyCurNum, m_tabMyArmy.SetArmyTotalNum);
                            }

                            break;
                        }
                    }

                    SetAuditList();
                };
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    private void SetAuditList()
    {

        int count = m_listApply.Count;
        List<int> removeIndexList = new List<int>();
        for (int i = 0; i < count; ++i)
        {
            //物品列表
            if (i >= m_listIndex.Count)
            {
                // Grid rows are reused by position: new positions get AddItem and existing ones
                // get UpdateItem, so the grid is not rebuilt from scratch.
                m_listIndex[i] = m_listT.AddItem(m_page, m_listApply[i], new Action<ArmyApply, int>(ClickArmyApplyItem), i);
            }
            else 
            {
                m_listT.UpdateItem(m_page, m_listIndex[i], m_listApply[i], new Action<ArmyApply, int>(ClickArmyApplyItem), i);
            }
        }

        //只有当申请列表还没有加载完的时候才显示“加载更多”
        if (m_totalPage > m_loadPage)
        {
            // The load-more row sits at position count with null data. For example, 3 applications
            // on page 1 of 2 give rows 0 to 2 plus row 3, and any older rows from 4 up are
            // deleted.
            if (count >= m_listIndex.Count)
            {
                m_listIndex[count] = m_listT.AddItem(m_page, null, new Action<ArmyApply, int>(ClickArmyApplyItem), count);
            }
            else
            {
                m_listT.UpdateItem(m_page, m_listIndex[count], null, new Action<ArmyApply, int>(ClickArmyApplyItem), count);
            }

            for (int i = count + 1; i < m_listIndex.Count; ++i)
            {
                removeIndexList.Add(i);
            }
        }
        else
        {
            for (int i = count; i < m_listIndex.Count; ++i)
            {
                removeIndexList.Add(i);
            }
        }
        foreach (int i in removeIndexList)
        {
            m_listT.DeleteItem(m_page, m_listIndex[i]);
            m_listIndex.Remove(i);
        }
        // The selection is clamped after a removal shrinks the list. It is then applied and
        // replayed through ClickArmyApplyItem so the buttons act on the row shown as selected.
        if (m_listApply.Count > 0)
        {
            m_ignoreAllBtn.Hide(false);
            m_ignoreBtn.Hide(false);
            m_agreeBtn.Hide(false);

            //如果是初始值
            if (m_selectIndex == -1)
            {
                m_selectIndex = 0;
            }
            //如果选择索引大于数组列表
            else if (m_selectIndex > m_listApply.Count - 1)
            {
                m_selectIndex = m_listApply.Count - 1;
            }

            m_listT.SelectItem(m_page, m_selectIndex);
            ClickArmyApplyItem(m_listApply[m_selectIndex], m_selectIndex);
        }
        else
        {
            m_ignoreAllBtn.Hide(true);
            m_ignoreBtn.Hide(true);
            m_agreeBtn.Hide(true);
        }
    }

    private void ClickArmyApplyItem(ArmyApply armyApply, int index)
    {
        // An index equal to the list length comes from the load-more row, so it requests the page
        // after m_loadPage instead of binding buttons.
        if (index == m_listApply.Count)
        {
            if (!m_bLoadingMore)
            {
                NetSender.Instance.SendGetArmyList(GetArmyType.APPLY, m_loadPage + 1, m_armyID);
                m_bLoadingMore = true;
            }
        }
        else
        {
            m_ignoreAllBtn.SetValueChangedDelegate(delegate(IUIObject ui)
            {
                // A uid of -1 asks to ignore every applicant.
                NetSender.Instance.SendIgnoreJoinArmy(-1, m_armyID);
            }
            );
            m_ignoreBtn.SetValueChangedDelegate(delegate(IUIObject ui)
            {
                NetSender.Instance.SendIgnoreJoinArmy(armyApply.m_uID, m_armyID);
            }
            );
            m_agreeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
            {
                // The ArmyJoin wait lock allows one accept request in flight; a click while it is
                // held only shows the network delay hint.
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyJoin))
                {
                    ErrorHint.AddNetworkDelay();
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyJoin);
                    NetSender.Instance.SendAcceptJoinArmy(armyApply.m_uID);
                }
            }
            );
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Non-leaders never subscribe, so both subscribers may be null.
        if (m_subApply != null)
        {
            m_subApply.Unsubscribe();
        }
        if (m_subArmyApplyResult != null)
        {
            m_subArmyApplyResult.Unsubscribe();
        }
    }
}
