/*
 * Sends flowers to a chosen social target through three fixed offers. SetTarget stores the target,
 * asks the server for its flower info and fills the header; the "net:social_diamond_info" handler
 * then lists the entries and the total for that target only. Each send button checks the player's
 * funds, sends its offer number (1 to 3) and then disables all three buttons. SetBtnSendState
 * enables them again when the daily data allows, both from SetTarget and on each
 * "net:daily_change" event.
 */
using System;
using UnityEngine;
public class SendFlowerUI : UI_TabContent, IFlowerTabContent
{
    public PackedSprite m_targetIcon;
    public MWSuperLabel m_targetName;
    public MWSuperLabel m_targetArmy;
    public MWSuperLabel m_flowerNum;
    public PackedSprite[] m_flowerIcon;
    public MWSuperLabel[] m_flower1Desc;
    public MWSuperLabel[] m_flower2Desc;
    public MWSuperLabel[] m_flower3Desc;
    public UIButton[] m_btnSend;
    public MWGridList m_list;


    /// <summary>
    /// Cost per offer by button index; only index 0 is charged against PPM.m_money and the others
    /// against PPM.m_rmb, as CheckNeedMoney decides.
    /// </summary>
    private int[] PAY;

    private MWIconSprite m_headIcon;
    private ixtador.Socialist m_target;
    private ISubscriber m_subSocialDiamondInfo;
    private ISubscriber m_subDaily;
    protected override void Awake()
    {
        base.Awake();
        PAY = new int[] { 1000, 9, 99 };
        m_headIcon = GetComp<MWIconSprite>("target/img");
        m_headIcon.SetIcon("null");
        m_flower1Desc[0].Text = GUIColors.C1 + "1朵鲜花";
        m_flower1Desc[1].Text = GUIColors.C1 + "获得10声望";
        m_flower1Desc[2].Text = GUIColors.C1 + "200荣誉";
        m_flower1Desc[3].Text = GUIColors.C1 + "10000银币";
        m_flower1Desc[4].Text = GUIColors.C1 + "免费赠送";

        m_flower2Desc[0].Text = GUIColors.C6 + "9朵鲜花";
        m_flower2Desc[1].Text = GUIColors.C1 + "获得100声望";
        m_flower2Desc[2].Text = GUIColors.C1 + "500荣誉";
        m_flower2Desc[3].Text = GUIColors.C1 + "50000银币";
        m_flower2Desc[4].Text = GUIColors.C1 + "花费" + GUIColors.C3 + "9金币";

        m_flower3Desc[0].Text = GUIColors.C15 + "99朵鲜花";
        m_flower3Desc[1].Text = GUIColors.C1 + "获得500声望";
        m_flower3Desc[2].Text = GUIColors.C1 + "1500荣誉";
        m_flower3Desc[3].Text = GUIColors.C1 + "150000银币";
        m_flower3Desc[4].Text = GUIColors.C1 + "花费" + GUIColors.C3 + "99金币";

        for (int i = 0; i < 3; i++)
        {
            // Offer numbers sent to the server are one-based, while index stays zero-based for PAY
            // and CheckNeedMoney; both are copied per iteration so each closure keeps its own
            // values.
            int id = i + 1;
            m_btnSend[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            int index = i;
            m_btnSend[i].SetValueChangedDelegate(delegate(IUIObject o)
            {
                int need = PAY[index];
                // e.g. button index 2 needs 99, checked against PPM.m_rmb; with 50 the shortage
                // message is shown and nothing is sent.
                int haveCnt = CheckNeedMoney(index) ? Globals.PPM.m_money : Globals.PPM.m_rmb;
                if (haveCnt < need)
                {
                    string mess = CheckNeedMoney(index) ? GUIColors.C1 + "银币不足" : GUIColors.C1 + "金币不足";
                    Globals.Instance.GUIManagerMobile.ShowMessageBox(mess, MessageBoxMobile.ButtonType.OK);
                    return;
                }

                // m_target must have been set by SetTarget before a send, since its uid is read
                // here.
                NetSender.Instance.SendSocialGiveDiamond(m_target.uid, id);

                // All three buttons are disabled after sending, so another send waits for
                // SetBtnSendState.
                m_btnSend[0].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                m_btnSend[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                m_btnSend[2].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            });
        }
        m_list.AddPage();

        m_subDaily = EventManager.Subscribe("net:daily_change");
        m_subDaily.Handler = delegate(object[] args)
        {
            SetBtnSendState();
        };
    }
    protected override void Start()
    {
        base.Start();
       
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This subscription is created only by SetTarget, so it may still be null here.
        if (m_subSocialDiamondInfo != null)
        {
            m_subSocialDiamondInfo.Unsubscribe();
        }
        if (m_subDaily != null)
        {
            m_subDaily.Unsubscribe();
        }
    }
    /// <summary>
    /// 是否需求金币
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool CheckNeedMoney(int index)
    {
        if (index == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置目标
    /// </summary>
    /// <param name="s"></param>
    public void SetTarget(ixtador.Socialist s)
    {
        m_target = s;

        NetSender.Instance.SendSocialGetDiamondInfo(m_target.uid);
        m_subSocialDiamondInfo = EventManager.Subscribe("net:social_diamond_info");
        // The handler compares targetUid with the current target, so replies about any other
        // target are ignored.
        m_subSocialDiamondInfo.Handler = delegate(object[] args)
        {
            ixtador.S2C_DiamondInfo netinfo = (ixtador.S2C_DiamondInfo)args[0];
            if (netinfo.targetUid == m_target.uid)
            {
                SetFlowerInfo(netinfo);
            }
        };

        m_targetName.Text = GUIColors.C1 + m_target.name;
        m_targetArmy.Text = GUIColors.C1 + m_target.armyName;
        m_flowerNum.Text = string.Empty;
        CharacterData character = Globals.Instance.CharacterTable.GetCharacter(m_target.job);
        m_headIcon.SetIcon(character.m_icon);

        SetBtnSendState();
    }
    /// <summary>
    /// 设置按钮发送状态
    /// </summary>
    private void SetBtnSendState()
    {
        // Buttons are enabled only when daily entry 1014 exists with a count above zero; when it
        // is missing or at zero, the current button states are left unchanged.
        DailyItem data = Globals.PPM.m_dailyInfo.GetItem(1014);
        if (data != null)
        {
            if (data.m_cnt > 0)
            {
                int rmb = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_vipRmb;
                // The VIP level comes from the player's m_vipRmb through GetLvByRmb and decides
                // only whether the third button is enabled.
                int lv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(rmb);
                bool ok = Globals.Instance.VIPUpgradeTable.CheckCanGiveFlower99(lv);
                m_btnSend[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btnSend[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btnSend[2].SetControlState(ok ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
            }
        }
    }

    private void SetFlowerInfo(ixtador.S2C_DiamondInfo inf)
    {
        m_flowerNum.Text = string.Format("{0}鲜花总数   {1}", GUIColors.C4, inf.targetTotalDiamond);
        // Page 0 is rebuilt from scratch with one cell per entry in inf.infos.
        m_list.ClearPage(0);

        foreach (var info in inf.infos)
        {
            m_list.AddItem(0, info);
        }
    }
}
