/*
 * Shows the player's own dungeon team: a leader slot plus two member slots, leader-only controls
 * (auto-start box, start, kick), a leave button for members, and a recruit button that posts a
 * channel message. PVEPrefab calls SetTeamMessage on each refresh; it stores the team and its
 * lobby position, which leave sends back. Start and leave go through ServerWait locks, so a tap
 * while a request is pending only adds a hint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVETeamMessage : MonoBehaviour
{
    public PackedSprite m_iconPrefab;

    UIStateToggleBtn m_box;
    UIButton m_startBtn;
    UIButton m_leaveBtn;
    UIButton m_houRenBtn;

    SpriteText[] m_nameTs = new SpriteText[3];//0:队长自己，1:队员1，2:队员2
    /// <summary>
    /// m_removeTs[k] kicks m_members[k] and sits in slot k+1.
    /// </summary>
    UIButton[] m_removeTs = new UIButton[2];
    PackedSprite[] m_icons = new PackedSprite[3];
    TeamPveInfo m_selfTeam;
    int m_selfGameId;
    string m_text;
    /// <summary>
    /// Time of the last recruit post; Update enables the button again 10 s after it.
    /// </summary>
    float m_lastCommitTime;

    ISubscriber m_subInfo;

    void Awake()
    {
        m_box = transform.Find("box").GetComponent<UIStateToggleBtn>();
        m_startBtn = transform.Find("btnStart").GetComponent<UIButton>();
        m_leaveBtn = transform.Find("btnLeave").GetComponent<UIButton>();
        m_houRenBtn = transform.Find("btnHouRen").GetComponent<UIButton>();

        for (int i = 0; i < m_nameTs.Length;i++ )
        {
            m_nameTs[i] = transform.Find("item" + i + "/text").GetComponent<SpriteText>();
            m_nameTs[i].Text = string.Empty;
        }
        m_removeTs[0] = transform.Find("item1/btn").GetComponent<UIButton>();
        m_removeTs[1] = transform.Find("item2/btn").GetComponent<UIButton>();

        for (int i = 0; i < m_icons.Length; i++)
        {
            m_icons[i] = (PackedSprite)Instantiate(m_iconPrefab);
            m_icons[i].transform.parent = transform.Find("item" + i);
            // One job icon per slot, at a fixed offset inside it.
            m_icons[i].transform.localPosition = new Vector3(32, -26, -0.1f);
        }
    }

    void Start()
    {            
        m_box.Text = GUIColors.C1+"满员自动开战";
        m_startBtn.SetValueChangedDelegate(delegate(IUIObject ui) 
        {
            // If a start request is still waiting on the server, the tap only adds a hint;
            // otherwise it locks first, then sends.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PveBattle))
            {
                ErrorHint.AddNoDisplay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PveBattle);
                NetSender.Instance.SendTeamPveStartBattle();
            }
        });

        m_leaveBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PveRoom))
            {
                ErrorHint.AddNoDisplay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PveRoom);
                // Leaving sends join(false) with the team's lobby position stored by
                // SetTeamMessage.
                NetSender.Instance.SendTeamPveJoin(false,m_selfGameId);
            }          
        });

        m_removeTs[0].SetValueChangedDelegate(delegate(IUIObject ui)
        {
            KickPlayer(0);
        });
        m_removeTs[1].SetValueChangedDelegate(delegate(IUIObject ui)
        {
            KickPlayer(1);
        });
        m_houRenBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // Posts the recruit text, passed through SensitiveWordTable.GetWord, to channel 1,
            // then disables the button.
            NetSender.Instance.SendChannelMsg(1, Globals.Instance.SensitiveWordTable.GetWord(m_text));
            m_lastCommitTime = Time.realtimeSinceStartup;
            m_houRenBtn.controlIsEnabled = false;
        });
    }

    void Update()
    {
        // Checked every frame: once 10 s of real time have passed since m_lastCommitTime, the
        // button is enabled.
        if (Time.realtimeSinceStartup - m_lastCommitTime >= 10.0f)
        {
            m_houRenBtn.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// offset indexes m_members directly; with no team, or with offset out of range, nothing is
    /// sent.
    /// </summary>
    void KickPlayer(int offset)
    {
        if (m_selfTeam == null)
        {
            return;
        }
        if (offset < m_selfTeam.m_members.Count)
        {
            int kickId = m_selfTeam.m_members[offset].m_uid;
            NetSender.Instance.SendTeamPveKick(kickId);
        }
    }

    public void SetTeamMessage(TeamPveInfo team,int selfGameId)
    {
        m_selfTeam = team;
        m_selfGameId = selfGameId;
        m_text = string.Format("【{0}】开启了多人副本【{1}】,速速来人战斗啊！", m_selfTeam.m_leader.m_userName, m_selfTeam.GetStageData().m_name);

        int myself = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.iId;
        // This must run before the slot loop, because it shows both kick buttons and the loop then
        // hides those of empty slots.
        SetIsLeaderState(myself == m_selfTeam.m_leader.m_uid);

        bool canHouRen = false;

        List<TeamPvePlayer> members = m_selfTeam.m_members;
        // Slot 0 always shows the leader, and slot i shows members[i-1] when it exists. Example:
        // with one member, slot 2 is empty.
        for (int i = 0; i < 3;i++ )
        {
            TeamPvePlayer player = null;
            if (i == 0)
            {
                player = m_selfTeam.m_leader;
            }
            else
            {
                int memberID = i-1;
                if (memberID < members.Count)
                {
                    player = members[memberID];
                }
            }

            if (player != null)
            {
                m_icons[i].Hide(false);
                m_icons[i].PlayAnim(player.m_jobID.ToString());
                if (i == 0)
                {
                    m_nameTs[i].Text = GUIColors.C1 + m_selfTeam.m_leader.m_userName + " " + m_selfTeam.m_leader.m_level+"级[队长]";
                }
                else
                {
                    m_nameTs[i].Text = GUIColors.C1 + player.m_userName + " " + player.m_level+"级";
                }
            }
            else
            {
                m_icons[i].Hide(true);
                m_nameTs[i].Text = GUIColors.C1 + "等待加入...";
                // An empty slot i hides m_removeTs[i-1]; any empty slot enables recruiting.
                m_removeTs[i-1].Hide(true);
                canHouRen = true;
            }
        }
        m_houRenBtn.controlIsEnabled = canHouRen;
        // With the auto-start box checked (state 1) and two members, the start request is sent
        // here directly, without a ServerWait lock.
        if (m_box.StateNum == 1 && m_selfTeam.m_members.Count == 2)
        {
            NetSender.Instance.SendTeamPveStartBattle();
        }
    }

    /// <summary>
    /// The leader sees the box, the start button and both kick buttons; members see only the leave
    /// button.
    /// </summary>
    void SetIsLeaderState(bool isLeader)
    {
        m_box.Hide(!isLeader);
        if (isLeader)
        {
            m_startBtn.Hide(false);
            m_removeTs[0].Hide(false);
            m_removeTs[1].Hide(false);

            m_leaveBtn.Hide(true);
        }
        else
        {
            m_leaveBtn.Hide(false);
            m_startBtn.Hide(true);
            m_removeTs[0].Hide(true);
            m_removeTs[1].Hide(true);
        }
    }
}
