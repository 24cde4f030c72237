/*
 * Shows a popup of eight numbered rule paragraphs for the cross-server battle. Awake finds the
 * controls and blanks the labels, and Start fills the labels and wires both buttons. Every close,
 * including the broadcast close-all event, goes through the Close override, which requests battle
 * info from the server.
 */
using UnityEngine;
using System;
public class BattleIntroducePrefab : MWGUIPageMobile
{
    private UIButton m_btnClose;
    private UIButton m_btn;
    /// <summary>
    /// Set by the code that opens this page. Both button handlers call its SetPos right after
    /// closing, but the close-all event path does not.
    /// </summary>
    public UI_CrossServerBattle m_CroSerBatObject;
    private ISubscriber m_subClose;
    /// <summary>
    /// Holds eight entries, one per label in m_txt. Start indexes both arrays with the same i, so
    /// their lengths must stay equal.
    /// </summary>
    string[] strInfo = { "天神争霸赛是一个跨服务器进行的高端PVP竞技活动，比赛每个月进行一届。", 
                           "系统会将若干个服务器划分到一个赛区内，若满足条件，玩家将可以进行赛区内的跨服竞技。", 
                           "每月的10号到12号为服内报名阶段，只有等级达到60级的玩家，且所在服务器60级的玩家数量达到64人，才可以报名参加。", 
                           "每月的12号到17号进行服内争霸赛的比赛，先通过选拔赛选出每个服务器内晋级天神榜和地煞榜的各32名玩家，再通过两两对决的晋级赛，最终决出服务器内部的天神榜冠军和地煞榜冠军。",  
                           "接下来，系统会进行判断，若赛区内各服务器所有参与服务内争霸赛的玩家总数达到64人（各个服务器人数之和），则接下来会开启跨服争霸赛的比赛。", 
                           "每月的18号到23号进行跨服争霸赛的比赛，所有在服内争霸赛晋级了天神榜32强和地煞榜32强的玩家都有资格参加。与服内争霸赛流程类似，先通过选拔赛选出晋级跨服天神榜和地煞榜的各32名玩家，再通过两两对决的晋级赛，最终决出跨服争霸赛的天神榜冠军和地煞榜冠军。", 
                           "整个比赛将根据成绩获得银币、声望、荣誉、守护币、特殊称号等丰富奖励。", 
                           "对于不能作为选手参与到跨服战的普通玩家来说，仍可以作为观众参与活动，每天竞猜每轮比赛的胜者，可以赢取大量的银币奖励！" };

    private SpriteText[] m_txt = new SpriteText[8];

    protected override void Awake()
    {
        base.Awake();
        m_btnClose = GetComp<UIButton>("closeBtn");
        m_btn = GetComp<UIButton>("contents/btn");

        for (int i = 0; i < m_txt.Length; i++)
        {
            m_txt[i] = GetComp<SpriteText>("contents/text" + i);
            m_txt[i].Text = string.Empty;
        }

        m_subClose = EventManager.Subscribe("gui:close_all_window");
        m_subClose.Handler = (args) =>
        {
            Close();
        };

    }
    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < m_txt.Length; i++)
        {
            // Labels are numbered from 1. Index 0 shows the C1 colour code, then "1、", then
            // strInfo[0].
            m_txt[i].Text = GUIColors.C1 + (i + 1) + "、" + strInfo[i];
        }

        m_btnClose.SetValueChangedDelegate((ui) =>
        {
            Close();
            m_CroSerBatObject.SetPos();
        });

        m_btn.SetValueChangedDelegate((io) =>
        {
            Close();
            m_CroSerBatObject.SetPos();
        });

    }

    protected override void Update()
    {
        base.Update();

    }

    public override void Close()
    {
        base.Close();
        // Because it runs after base.Close, this request goes out on every close path: either
        // button or the close-all event.
        NetSender.Instance.SendGetGodBattleInfo(1);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subClose != null)
        {
            m_subClose.Unsubscribe();
        }
    }
}
