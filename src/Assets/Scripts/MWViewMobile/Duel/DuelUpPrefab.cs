/*
 * Drives the grade-change page. UpdateData looks up the grades above and below the player's in the
 * scene table. Without a higher grade, the own-promotion block is hidden behind a top-grade note;
 * otherwise the current and next grade rewards are shown and SetUpState decides whether promotion
 * is allowed. Without a lower grade, the boss block is hidden; otherwise the lower grade's
 * overlord and rewards are shown. The promote button asks OK/Cancel and then sends an upgrade
 * under a lock. The boss button charges the lower grade's challenge price, sends the challenge and
 * waits for the return to town.
 */
using UnityEngine;
using ixtador;

public class DuelUpPrefab : MWGUIPageMobile
{
    const int PAY_FLAG_DUEL_DOWN_CHALLANGE = 30041;

    public UI_Duel m_JueDouChangPrefab;
    public DuelUpReward m_reward1;
    public DuelUpReward m_reward2;

    public SpriteText m_countT;
    public UIButton m_upBtn;
    public SpriteText m_bossNameT;
    public SpriteText m_bossRankT;
    public SpriteText m_bossLvT;
    public SpriteText m_bossRewardT0;
    public SpriteText m_bossRewardT1;
    public SpriteText m_bossRewardT2;
    public SpriteText m_bossRewardT3;
    public PackedSprite m_bossIcon;
    public SpriteText m_bossT1;
    public SpriteText m_bossT2;
    public SpriteText m_text;
    public UIButton m_bossBtn;
    public SpriteText m_maxText;
    public SpriteText m_minText;
    public GameObject m_bossMess;
    public GameObject m_selfMess;

    /// <summary>
    /// Last DuelInfo from UpdateData; both button handlers read its grade, so UpdateData must run
    /// first.
    /// </summary>
    DuelInfo m_info;

    protected override void Awake()
    {
        base.Awake();
        m_text.Text = GUIColors.C1 + "对低一阶的霸主发起挑战！\n获胜后，将取代对方成为新的霸主！";
    }

    protected override void Start()
    {
        base.Start();

        m_upBtn.SetValueChangedDelegate((ui)=>
        {
            // The confirmation names the grade above the current one.
            DualSceneData nextData = Globals.Instance.DualSceneTable.GetData(m_info.m_grade + 1);
            MessageBoxMobile mb = Globals.Instance.GUIManagerMobile.ShowMessageBox(
                string.Format("{0}您是否确认进阶至{1}进行角斗，以获得更多奖励？", GUIColors.C1, nextData.m_name),
                MessageBoxMobile.ButtonType.OKCancel);
            mb.m_callback = (type, boo) =>
                {
                    // Only OK sends the request; Cancel just closes the box.
                    if (type == MessageBoxMobile.ActionType.OK)
                    {
                        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_DuelUp))
                        {
                            ErrorHint.AddNetworkDelay();
                            return;
                        }
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_DuelUp);
                        NetSender.Instance.SendDualUpgrade();
                    }
                };
        });

        m_bossBtn.SetValueChangedDelegate((ui) =>
        {
            // The challenge targets the grade below, and that grade's m_challangeRmb is the gold
            // price; a price of zero still goes through the pay box.
            DualSceneData nextData = Globals.Instance.DualSceneTable.GetData(m_info.m_grade - 1);
            int cost = nextData.m_challangeRmb;
            int rmb = Globals.PPM.m_rmb;
            if (cost <= rmb)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(
                    string.Format("{0}是否确认花费{1}{2}金币{3}进行降阶挑战?", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1),
                   PAY_FLAG_DUEL_DOWN_CHALLANGE,
                   () =>
                   {
                       if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_DuelDown))
                       {
                           ErrorHint.AddNetworkDelay();
                           return;
                       }
                       Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_DuelDown);
                       // The request carries the player's current grade, not the lower one.
                       NetSender.Instance.SendDualChallangeDown(m_info.m_grade);
                       BattleStart();
                   });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }
        });
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void UpdateData(DuelInfo info)
    {
        m_info = info;

        DualSceneData nextData = Globals.Instance.DualSceneTable.GetData(info.m_grade + 1);
        if (nextData == null)
        {
            SetMaxGrade(true);
        }
        else
        {
            SetMaxGrade(false);
            // m_reward1 shows the current grade and m_reward2 the next one, both for the player's
            // present rank.
            m_reward1.SetData(info.m_rank, info.m_grade, true);
            m_reward2.SetData(info.m_rank, info.m_grade + 1, false);
            SetUpState();
        }

        DualSceneData boossData = Globals.Instance.DualSceneTable.GetData(info.m_grade - 1);
        if (boossData == null)
        {
            SetMinGrade(true);
        }
        else
        {
            SetMinGrade(false);
            // The lower grade's overlord comes from m_lowGradePlayer; if it is null, SetBossReward
            // leaves the block's texts as they were.
            SetBossReward(info.m_grade - 1, info.m_lowGradePlayer);
        }
    }
    void SetBossReward(int grade, DualPlayerInfo boss)
    {
        if (boss != null)
        {
            DualSceneData sceneData = Globals.Instance.DualSceneTable.GetData(grade);
            m_bossT1.Text = string.Format("{0}{1}霸主", GUIColors.C1, sceneData.m_name);

            m_bossNameT.Text = GUIColors.C1 + boss.name;
            m_bossRankT.Text = string.Format("{0}竞技场{1}名", GUIColors.C1, boss.pvpRank);
            m_bossLvT.Text = GUIColors.C1 + "等级：" + boss.level;
            // Uses the rank-1 rewards of the lower grade, which is what its overlord receives,
            // shown as season amounts through GetValue.
            DualRewardInfo info = new DualRewardInfo(1, grade);
            if (info.m_data.m_money > 0)
            {
                m_bossRewardT0.Text = string.Format("{0}银币：{1}", GUIColors.C1, info.GetValue(info.GetMoney()));
            }
            if (info.m_data.m_honor > 0)
            {
                m_bossRewardT1.Text = string.Format("{0}荣誉：{1}", GUIColors.C1, info.GetValue(info.GetHonor()));
            }
            if (info.m_data.m_star > 0)
            {
                m_bossRewardT2.Text = string.Format("{0}守护币：{1}", GUIColors.C1, info.GetValue(info.GetStar()));
            }
            ItemData item = Globals.Instance.ItemTable.GetItem(sceneData.m_itemId);
            if (item != null)
            {
                m_bossRewardT3.Text = item.m_name + GUIColors.C1 + "：1个";
            }

            m_bossIcon.PlayAnim(MWGUIStringUtility.GetJobNameByJobId(boss.jobID));
        }
    }
    void SetMaxGrade(bool isMax)
    {
        if (isMax)
        {
            m_maxText.Text = GUIColors.C1 + "您处于顶阶角斗场，无法进阶";
            MWGUITools.Hide(m_selfMess);
        }
        else
        {
            m_maxText.Text = string.Empty;
            MWGUITools.Show(m_selfMess);
        }
    }
    void SetMinGrade(bool isMin)
    {
        if (isMin)
        {
            m_minText.Text = GUIColors.C1 + "您处于初阶角斗场，无法挑战低阶霸主";
            MWGUITools.Hide(m_bossMess);
        }
        else
        {
            m_minText.Text = string.Empty;
            MWGUITools.Show(m_bossMess);
        }
    }
    void SetUpState()
    {
        DualSceneData sceneData = Globals.Instance.DualSceneTable.GetData(m_info.m_grade);
        // Points left to the grade's up point: with m_upPoint 1000 and m_elo 730 this is 270,
        // shown as 270/100 = 2 wins. Above 500 no hint is written, and the button enables only at
        // 0 or below.
        int needPoint = sceneData.m_upPoint - m_info.m_elo;
        if (needPoint <= 500 && needPoint > 0)
        {
            m_countT.Text = string.Format("{0}进阶还需获得{1}{2}{3}场胜利", GUIColors.C1, GUIColors.C4, needPoint / 100, GUIColors.C1);
        }
        m_upBtn.controlIsEnabled = needPoint <= 0;
    }
    //角斗场的进入
    void BattleStart()
    {
        // Waits for the next return to town, then creates the UI_Duel prefab once and drops the
        // subscription.
        ISubscriber sub = EventManager.Subscribe("scene:back_town");
        sub.Handler = (args) =>
        {
            UI_Duel enterScene = Instantiate(m_JueDouChangPrefab) as UI_Duel;
            sub.Unsubscribe();
        };
    }
}
