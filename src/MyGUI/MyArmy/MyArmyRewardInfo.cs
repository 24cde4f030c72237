/*
 * Runs the guild reward tab, where the leader picks one reward and one member and sends a
 * give-reward request, and also defines a battle record rebuilt from the local player's side.
 * Start requests the member list and the reward list. Members come back through NotifyArmyMember
 * and rewards through the "army:rewardlist" event, and each rebuilds its own grid page. Every
 * selection change goes through ClickCallBack, which enables the distribute button only while both
 * a member and a reward are chosen.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class MyArmyRewardInfo : UI_MyArmyTabContent
{
    UIButton m_distributeBtn;//派发奖励按钮

    SpriteText m_text1;
    SpriteText m_text2;

    PlayerPropertyMain m_ppm;

    //成员列表
    MWGridList m_listMemberT;
    int m_pageMember;
    List<ArmyMember> m_members = new List<ArmyMember>();
    /// <summary>
    /// Holds the selected member's m_uID, or -1 when none is selected; ClickCallBack treats only
    /// values above zero as a selection.
    /// </summary>
    int m_uSelID;

    ISubscriber m_subArmyReward;

    //奖励列表
    MWGridList m_listRewardT;
    int m_pageReward;
    List<ArmyReward> m_rewards = new List<ArmyReward>();
    /// <summary>
    /// Holds an index into m_rewards, or -1 when no reward is selected.
    /// </summary>
    int m_nowRewardIndex;
    /// <summary>
    /// Holds the selected reward's item id, so SetRewardList can find and reselect that reward
    /// after the list is reloaded.
    /// </summary>
    int m_selectRewardID;

    protected override void Awake()
    {
        base.Awake();
        m_distributeBtn = GetComp<UIButton>("distributeBtn");
        m_listMemberT = GetComp<MWGridList>("contents1/list1");
        m_listRewardT = GetComp<MWGridList>("contents2/list2");
        m_text1 = GetComp<SpriteText>("text1");
        m_text1.Text = GUIColors.C5 + "成员";
        m_text2 = GetComp<SpriteText>("text2");
        m_text2.Text = GUIColors.C1 + "会长选择奖品，每次派发给一名成员";
        m_pageMember = m_listMemberT.AddPage();
        m_pageReward = m_listRewardT.AddPage();

        m_uSelID = -1;
        m_nowRewardIndex = -1;
        m_selectRewardID = -1;
    }
    protected override void Start()
    {
        base.Start();
        m_distributeBtn.Hide(true);

        m_tabMyArmy.SendGetArmyMember();

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        NetSender.Instance.SendGetArmyList(GetArmyType.REWARD, 1, m_ppm.m_armyID);

        // This subscription is released in OnDestroy.
        m_subArmyReward  = EventManager.Subscribe("army:rewardlist");
        m_subArmyReward.Handler = (args)=>
            {
                // Copies the entries into the existing m_rewards list instead of keeping the list
                // passed with the event.
                List<ArmyReward> rewards = (List<ArmyReward>)args[0];
                m_rewards.Clear();
                foreach( ArmyReward reward in rewards)
                {
                    m_rewards.Add(reward);
                }
                SetRewardList();
            };

        // Only LEADER_1 sees the button, and it starts disabled until both selections exist.
        if (m_ppm.m_armyTitle == ArmyTitle.LEADER_1)
        {
            m_distributeBtn.Hide(false);
            m_distributeBtn.controlIsEnabled = false;

            SetLeaderShow();
        }
        else
        {
            m_distributeBtn.Hide(true);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    private void SetLeaderShow()
    {
        m_distributeBtn.SetValueChangedDelegate(delegate(IUIObject ui)//设置派发按钮的响应
        { if (m_nowRewardIndex >= 0 && m_uSelID > 0) //如果我选中了玩家并且选中了物品
            {
                // While a give-reward request is still waiting on the server, a second click only
                // shows the network-delay hint and sends nothing.
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyReward))
                {
                    ErrorHint.AddNetworkDelay();
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyReward);
                    ArmyReward reward = m_rewards[m_nowRewardIndex];
                    ItemData item = Globals.Instance.ItemTable.GetItem(reward.m_itemId);
                    NetSender.Instance.SendArmyGiveReward(item.m_id, m_uSelID);
                    // After sending, only the member selection is cleared, so the same reward can
                    // go to another member; ClickCallBack then disables the button.
                    m_listMemberT.ClearPageSelection(m_pageMember);
                    m_uSelID = -1;
                    ClickCallBack();
                }
            }
        }
        );
    }

    public override void NotifyArmyMember(List<ArmyMember> members)
    {
        // Keeps a reference to the caller's list and does not copy it.
        m_members = members;
        SetMembersList();
    }

    private void SetMembersList()
    {
        m_listMemberT.ClearPage(m_pageMember);
        for (int i = 0; i < m_members.Count; i++)
        {
            m_listMemberT.AddItem(m_pageMember, m_members[i], new System.Action<ArmyMember>(ClickArmyMemberItem));
        }
    }

    private void ClickArmyMemberItem(ArmyMember member)
    {
        m_uSelID = member.m_uID;
        ClickCallBack();
    }


    private void SetRewardList()
    {
        // Clears the selection before rebuilding, then restores it by item id. For example, a
        // reward with id 5 that moves from index 2 to index 0 gets index 0. If id 5 is no longer
        // in the list, the index stays -1.
        m_listRewardT.ClearPageSelection(m_pageReward);
        m_listRewardT.ClearPage(m_pageReward);

        for (int i = 0; i < m_rewards.Count; i++)
        {
            m_listRewardT.AddItem(m_pageReward, m_rewards[i], new System.Action<ArmyReward, int>(ClickArmyRewardItem), i);
        }

        m_nowRewardIndex = -1;
        if (m_selectRewardID > 0)
        {
            for (int i = 0; i < m_rewards.Count; ++i)
            {
                if (m_rewards[i].m_itemId == m_selectRewardID)
                {
                    m_listRewardT.SelectItem(m_pageReward, i);
                    m_nowRewardIndex = i;
                    break;
                }
            }
        }
        ClickCallBack();
    }
    private void ClickArmyRewardItem(ArmyReward reward, int index)
    {
        m_nowRewardIndex = index;
        m_selectRewardID = m_rewards[index].m_itemId;
        ClickCallBack();
    }

    private void ClickCallBack()
    {
        // For non-leaders the button stays hidden, so its enabled state is left unchanged.
        if (m_distributeBtn.IsHidden())
            return;

        if (m_nowRewardIndex >= 0 && m_uSelID > 0)
            m_distributeBtn.controlIsEnabled = true;
        else
            m_distributeBtn.controlIsEnabled = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subArmyReward != null)
        {
            m_subArmyReward.Unsubscribe();
        }
    }
}
/// <summary>
/// Stores a battle record with m_ownID, m_listResult and m_oppID all seen from the local player's
/// side.
/// </summary>
public class MyBattleResultInfo
{
    public int m_subRound;
    public string m_oppName;
    public bool m_bFirst;
    public int m_oppID;
    public int m_ownID;
    public int m_state;
    public List<int> m_listResult = new List<int>();

    public MyBattleResultInfo(GodOwnInfo ownInfo)
    {
        // As owner, the results are copied as they are. As opponent, each 1 becomes 0 and any
        // other value becomes 1, so [1,0,2] gives [0,1,1], and the two ids are swapped. If the
        // player is neither, the list stays empty and both ids stay 0.
        if (ownInfo.ownUid == Globals.PPM.m_parentPro.iId)
        {
            m_listResult.AddRange(ownInfo.result);
            m_oppID = ownInfo.oppUid;
            m_ownID = ownInfo.ownUid;
        }
        else if (ownInfo.oppUid == Globals.PPM.m_parentPro.iId)
        {
            for (int i = 0; i < ownInfo.result.Count; ++i)
            {
                if (ownInfo.result[i] == 1)
                {
                    m_listResult.Add(0);
                }
                else
                {
                    m_listResult.Add(1);
                }
            }

            m_ownID = ownInfo.oppUid;
            m_oppID = ownInfo.ownUid;
        }
        // These fields are copied whichever side the local player is on.
        m_subRound = ownInfo.subRound;
        m_oppName = ownInfo.oppName;
        m_bFirst = ownInfo.bFirst;
        m_state = ownInfo.state;
    }
}
