/*
 * Lists guild members and offers actions on the selected one: kick, promote to or demote from vice
 * leader, transfer leadership, and private chat. Start asks the owning tab for the member list;
 * NotifyArmyMember stores it, and SetListMess rebuilds the grid and selects the first row.
 * Clicking a row calls ClickArmyItem. That method sets each button's visibility and enabled state
 * from the viewer's and the member's titles, then rebinds every action button to that member.
 */
using ixtador;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyArmyMemberInfo : UI_MyArmyTabContent
{
    UIButton m_jieChuBtn;//解除副会长按钮
    UIButton m_tiChuBtn;//逐出本会按钮
    UIButton m_tiShengBtn;//任命副会长按钮

    UIButton m_zhuanRangBtn;//转让会长按钮
    UIButton m_chat;//聊天按钮

    SpriteText m_title0;
    SpriteText m_title1;
    SpriteText m_title2;
    SpriteText m_title3;
    SpriteText m_title4;
    SpriteText m_title5;

    private MWGridList m_list;
    private List<ArmyMember> m_listMember;
    private int m_page;

    protected override void Awake()
    {
        base.Awake();

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_MyArmy - 10);

        m_title0 = GetComp<SpriteText>("title0");
        m_title1 = GetComp<SpriteText>("title1");
        m_title2 = GetComp<SpriteText>("title2");
        m_title3 = GetComp<SpriteText>("title3");
        m_title4 = GetComp<SpriteText>("title4");
        m_title5 = GetComp<SpriteText>("title5");
        m_title0.Text = GUIColors.C5 + "成员列表";
        m_title1.Text = GUIColors.C5 + "等级";
        m_title2.Text = GUIColors.C5 + "职务";
        m_title3.Text = GUIColors.C5 + "竞技排名";
        m_title4.Text = GUIColors.C5 + "总贡献";
        m_title5.Text = GUIColors.C5 + "登录";
        m_jieChuBtn = GetComp<UIButton>("jieChuBtn");
        m_tiChuBtn = GetComp<UIButton>("tiChuBtn");
        m_tiShengBtn = GetComp<UIButton>("tiShengBtn");
        m_zhuanRangBtn = GetComp<UIButton>("zhuanRangBtn");
        m_chat = GetComp<UIButton>("chatBtn");
        m_list = GetComp<MWGridList>("contents/list");
        m_page = m_list.AddPage();
    }
    protected override void Start()
    {
        base.Start();

        m_tabMyArmy.SendGetArmyMember();
    }


    protected override void Update()
    {
        base.Update();
    }
    private void SetListMess(List<ArmyMember> list)
    {
        m_list.ClearPage(m_page);
        // Rows come from m_listMember, which NotifyArmyMember assigns just before this call, not
        // from the parameter.
        for (int i = 0; i < m_listMember.Count; i++)
        {
            m_list.AddItem(m_page, m_listMember[i], new Action<ArmyMember>(ClickArmyItem));
        }
        m_list.SelectItem(m_page, 0);
    }
    private void ClickArmyItem(ArmyMember member)
    {
        // Visibility is set before the handlers are rebound. Each handler captures this member, so
        // every row click replaces the previous member's bindings.
        ShowBtnVisible(member);
        //逐出本会成员
        m_tiChuBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // The four server actions share the ArmyMember wait lock, so only one of them can be
            // pending. A click while it is held only shows the network delay hint.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyMember))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyMember);
                NetSender.Instance.SendKickArmyPlayer(member.m_uID);
            }
        }
        );
        //任命为副会长
        m_tiShengBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyMember))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyMember);
                NetSender.Instance.SendSetViceArmy(true, member.m_uID);
            }
        }
        );
        //解除副会长
        m_jieChuBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyMember))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyMember);
                NetSender.Instance.SendSetViceArmy(false, member.m_uID);
            }
        }
        );
        //转让会长
        m_zhuanRangBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyMember))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyMember);
                NetSender.Instance.SendGiveLeader(member.m_uID);
            }
        }
        );
        //发送私聊
        m_chat.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // Closes this window before opening the social view for the member's uid.
            Close();
            Globals.Instance.GUIManagerMobile.Create_Social(member.m_uID);
        });
    }

    /// <summary>
    /// Sets the five action buttons by the viewer's title. A LEADER_1 viewer sees transfer and kick
    /// plus either promote or demote: on themself all are disabled, on a LEADER_2 only transfer and
    /// demote are enabled, and on anyone else only promote and kick. A LEADER_2 viewer sees only
    /// kick, enabled just for members who are not the leader, a vice leader or the viewer. Anyone
    /// else sees none of the four. Chat is disabled only when viewers select themselves.
    /// </summary>
    private void ShowBtnVisible(ArmyMember member)
    {
        //如果是会长
        if (Globals.PPM.m_armyTitle == ArmyTitle.LEADER_1)
        {

            m_zhuanRangBtn.Hide(false);
            m_tiChuBtn.Hide(false);

            //选中会长
            if (member.m_title == ArmyTitle.LEADER_1)
            {
                // When the leader selects themself, promote is shown but every action is disabled.
                ShowTiShengBtn(true);
                m_zhuanRangBtn.controlIsEnabled = false;
                m_tiShengBtn.controlIsEnabled = false;
                m_jieChuBtn.controlIsEnabled = false;
                m_tiChuBtn.controlIsEnabled = false;
            }
            //选中副会长
            else if (member.m_title == ArmyTitle.LEADER_2)
            {
                ShowJieChuBtn(true);
                m_zhuanRangBtn.controlIsEnabled = true;
                m_tiShengBtn.controlIsEnabled = false;
                m_jieChuBtn.controlIsEnabled = true;
                m_tiChuBtn.controlIsEnabled = false;
            }
            //选中其他人
            else
            {
                ShowTiShengBtn(true);
                m_zhuanRangBtn.controlIsEnabled = false;
                m_tiShengBtn.controlIsEnabled = true;
                m_jieChuBtn.controlIsEnabled = false;
                m_tiChuBtn.controlIsEnabled = true;
            }
        }
            //如果是副会长
        else if (Globals.PPM.m_armyTitle == ArmyTitle.LEADER_2)
        {
            // Promote and demote are hidden here, so only kick's enabled state affects what this
            // viewer can do.
            m_zhuanRangBtn.Hide(true);
            m_tiShengBtn.Hide(true);
            m_jieChuBtn.Hide(true);
            m_tiChuBtn.Hide(false);

            //对会长和自己的操作
            if (member.m_title == ArmyTitle.LEADER_1 || member.m_uID == Globals.PPM.m_parentPro.iId)
            {
                m_tiShengBtn.controlIsEnabled = false;
                m_jieChuBtn.controlIsEnabled = false;
                m_tiChuBtn.controlIsEnabled = false;
            }
            //对副会长的操作
            else if (member.m_title == ArmyTitle.LEADER_2)
            {
                m_tiShengBtn.controlIsEnabled = false;
                m_jieChuBtn.controlIsEnabled = false;
                m_tiChuBtn.controlIsEnabled = false;
            }
            //逐出其他人
            else
            {
                m_tiShengBtn.controlIsEnabled = true;
                m_jieChuBtn.controlIsEnabled = false;
                m_tiChuBtn.controlIsEnabled = true;
            }
        }
            //如果是普通公会成员
        else
        {

            m_zhuanRangBtn.Hide(true);
            m_tiShengBtn.Hide(true);
            m_jieChuBtn.Hide(true);
            m_tiChuBtn.Hide(true);
        }

        //如果选择自己
        if (member.m_uID == Globals.PPM.m_parentPro.iId)
        {
            m_chat.controlIsEnabled = false;
        }
        else
        {
            m_chat.controlIsEnabled = true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Showing promote hides demote, keeping at most one of the pair visible; hiding promote leaves
    /// demote untouched.
    /// </summary>
    public void ShowTiShengBtn(bool bShow)
    {
        if (bShow)
        {
            m_tiShengBtn.Hide(false);
            m_jieChuBtn.Hide(true);
        }
        else
        {
            m_tiShengBtn.Hide(true);
        }
    }
    /// <summary>
    /// Mirror of ShowTiShengBtn: showing demote hides promote, and hiding demote leaves promote
    /// untouched.
    /// </summary>
    public void ShowJieChuBtn(bool bShow)
    {
        if (bShow)
        {
            m_jieChuBtn.Hide(false);
            m_tiShengBtn.Hide(true);
        }
        else
        {
            m_jieChuBtn.Hide(true);
        }
    }

    /// <summary>
    /// Replaces the stored member list and rebuilds the grid from it.
    /// </summary>
    public override void NotifyArmyMember(List<ArmyMember> members)
    {
        m_listMember = members;
        SetListMess(m_listMember);
    }
}
