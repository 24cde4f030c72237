/*
 * Drives the main duel page. Awake writes the fixed tips, builds five rival slots and listens for
 * daily-count changes. UpdateData takes a DuelInfo and fills in the player's scene, rewards,
 * rivals, the scene's overlord and the remaining duel count. It also loads the cooldown in
 * seconds, which Update counts down every frame to swap between the clear-cooldown button and the
 * refresh button. Both buttons compare a gold cost with Globals.PPM.m_rmb and confirm through a
 * pay box, then take a ServerWait lock before sending, so a repeat tap while locked only shows a
 * network-delay hint.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class DuelPrefab : MWGUIPageMobile 
{
    const int RIVAL_COUNT = 5;
    /// <summary>
    /// Daily item whose count SetCount shows; the daily-change handler reacts only to this id.
    /// </summary>
    const int DUEL_DAILY_ITEM_ID = 1031;
    const int PAY_FLAG_DUEL_CLEAR_COOL = 30039;
    const int PAY_FLAG_DUEL_REFRESH = 30040;

    public DuelRivalPrefab m_rivalPrefab;

    public SpriteText m_nameT;
    public SpriteText m_rankT;

    public SpriteText m_reward1T0;
    public SpriteText m_reward1T1;
    public SpriteText m_reward1T2;
    public SpriteText m_reward1Time;
    public SpriteText m_reward1Text;

    public SpriteText m_reward2T0;
    public SpriteText m_reward2T1;
    public SpriteText m_reward2T2;
    public SpriteText m_reward2T3;
    public SpriteText m_reward2Time;
    public SpriteText m_reward2Text;

    public SpriteText m_sceneNameT;
    public SpriteText m_nextSceneNameT;
    public SpriteText m_coolTimeT;
    public SpriteText m_countT;
    public UIButton m_coolTimeBtn;
    public UIButton m_refreshBtn;

    public SpriteText m_bossNameT;
    public SpriteText m_bossRankT;
    public SpriteText m_bossLvT;
    public SpriteText m_bossRewardT0;
    public SpriteText m_bossRewardT1;
    public SpriteText m_bossRewardT2;
    public SpriteText m_bossRewardT3;
    public PackedSprite m_bossIcon;
    public PackedSprite m_bossIsSelfIcon;
    public SpriteText m_bossText0;
    public SpriteText m_bossText1;

    public SpriteText m_text0;
    public SpriteText m_text1;
    public SpriteText m_text2;
    public SpriteText m_text3;
    
    /// <summary>
    /// Five rival slots made in Awake; SetRivals shows one slot per rival in the latest DuelInfo.
    /// </summary>
    DuelRivalPrefab[] m_rivals;
    /// <summary>
    /// Remaining cooldown in seconds, set by UpdateData and reduced by Update; after expiry it goes
    /// negative, which SetCoolTime treats the same as zero.
    /// </summary>
    float m_coolTime;
    /// <summary>
    /// Last DuelInfo passed to UpdateData; the refresh button reads its m_goldCount, so UpdateData
    /// must run before that button is tapped.
    /// </summary>
    DuelInfo m_info;
    ISubscriber m_dailyChange;
    /// <summary>
    /// Starts true and SetBossReward clears it once a boss is shown, so Start does not hide a self
    /// marker that SetBossReward already set when UpdateData ran before Start.
    /// </summary>
    bool m_setBossIcon = true;
    
    protected override void Awake()
    {
        base.Awake();

        m_reward1Text.Text = GUIColors.C1 + "可获日奖励：";
        m_reward2Text.Text = GUIColors.C1 + "可获季奖励：";

        m_text0.Text = GUIColors.C1 + "小提示";
        m_text1.Text = GUIColors.C1 + "1.每周一0点赛季结束，排名重置，同时开启新一轮的赛季";
        m_text2.Text = GUIColors.C1 + "2.在条件满足时可进阶，也会因实力不足而降阶";
        m_text3.Text = GUIColors.C1 + "3.霸主可获得比普通玩家更好的赛季奖励，但霸主需接受更多的挑战";

        m_rivals = new DuelRivalPrefab[RIVAL_COUNT];
        for (int i = 0; i < RIVAL_COUNT; i++)
        {
            m_rivals[i] = Instantiate(m_rivalPrefab) as DuelRivalPrefab;
            m_rivals[i].transform.parent = transform;
            // Slots sit in one row 150 units apart, at x = 270, 420, 570, 720 and 870 with y -172,
            // and stay hidden until SetRivals fills them.
            m_rivals[i].transform.localPosition = new Vector3(270 + i * 150, -172, -1);
            m_rivals[i].Hide(true);
        }

        m_dailyChange = EventManager.Subscribe("net:daily_change");
        m_dailyChange.Handler = (args) =>
        {
            // The first event argument is the id of the changed daily item; changes to other items
            // are ignored.
            int itemId = (int)args[0];
            if (itemId == DUEL_DAILY_ITEM_ID)
            {
                SetCount();
            }
        };
    }

    protected override void Start()
    {
        base.Start();

        m_coolTimeBtn.SetValueChangedDelegate((ui) =>
        {
            // Cost is one gold per whole minute left, truncated: 150 s gives 2, and under 60 s
            // gives 0, which still passes the check below and opens the pay box.
            int clearCost = (int)(m_coolTime / 60f);
            int rmb = Globals.PPM.m_rmb;
            if (clearCost <= rmb)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(
                    string.Format("{0}是否需要花费{1}{2}金币{3}消除冷却?", GUIColors.C1, GUIColors.C3, clearCost, GUIColors.C1),
                    PAY_FLAG_DUEL_CLEAR_COOL,
                    () =>
                    {
                        // While a clear-cooldown request holds its wait lock, a second one is
                        // refused with a hint; the lock is taken before sending.
                        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_DuelCoolDown))
                        {
                            ErrorHint.AddNetworkDelay();
                            return;
                        }
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_DuelCoolDown);
                        NetSender.Instance.SendDualClearCoolDown();
                    });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }
        });

        m_refreshBtn.SetValueChangedDelegate((ui) =>
        {
            // The refresh price comes from the refresh table, keyed by the gold-refresh count in
            // m_info; a price of 0 or less refreshes at once with no pay box.
            int cost = Globals.Instance.DualRefreshTable.GetCost(m_info.m_goldCount);
            int rmb = Globals.PPM.m_rmb;
            if (cost <= 0)
            {
                SendRefresh();
            }
            else if(cost <= rmb)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(
                    string.Format("{0}是否需要花费{1}{2}金币{3}刷新对手?", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1),
                   PAY_FLAG_DUEL_REFRESH,
                   () => { SendRefresh(); });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }
        });
        
        // The self marker is hidden here only if SetBossReward has not already set it.
        if(m_setBossIcon)
            m_bossIsSelfIcon.Hide(true);

   }

    protected override void Update()
    {
        base.Update();
        // Counting down by frame time keeps the value in seconds, and because SetCoolTime runs
        // every frame the buttons switch on the frame the time runs out.
        m_coolTime -= Time.deltaTime;
        SetCoolTime();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_dailyChange != null)
            m_dailyChange.Unsubscribe();
    }

    public void UpdateData(DuelInfo info)
    {
        m_info = info;
        m_nameT.Text = GUIColors.C1 + Globals.PPM.m_parentPro.m_name;
        DualSceneData data = Globals.Instance.DualSceneTable.GetData(info.m_grade);
        DualSceneData nextData = Globals.Instance.DualSceneTable.GetData(info.m_grade + 1);
        m_sceneNameT.Text = MWGUIStringUtility.GetColorByDuelId(data.m_id) + data.m_name;
        // Points still missing to advance: with m_upPoint 1200 and m_elo 1250 this is -50, so the
        // next scene's name is shown if that grade exists in the table.
        int needPoint = data.m_upPoint - m_info.m_elo;
        if (nextData != null && needPoint <= 0)
        {
            m_nextSceneNameT.Text = string.Format("{0}可进阶至{1}{2}", GUIColors.C1, MWGUIStringUtility.GetColorByDuelId(nextData.m_id), nextData.m_name);
        }
        m_coolTime = info.m_coolDown;
        SetSelfReward(info.m_rank, info.m_grade);
        // Every rival slot receives the same cooldown value.
        SetRivals(info.m_players, info.m_coolDown);
        SetBossReward(info.m_grade, info.m_currentGradePlayer);
        SetCount();
    }
    void SetCoolTime()
    {
        // While cooling down, only the clear button shows; otherwise only the refresh button shows
        // and the timer text is cleared.
        if (m_coolTime > 0f)
        {
            m_coolTimeBtn.Hide(false);
            m_refreshBtn.Hide(true);
            m_coolTimeT.Text = GUIColors.C4 + "冷却时间：" + MWGUIStringUtility.GetTimeDes((int)m_coolTime);
        }
        else
        {
            m_coolTimeBtn.Hide(true);
            m_refreshBtn.Hide(false);
            m_coolTimeT.Text = string.Empty;
        }
    }
    void SetRivals(List<DualPlayerInfo> players, float time)
    {
        // Loops over slots, not players: with 3 players, slots 0–2 are filled and 3–4 hidden, and
        // players beyond the fifth are not shown.
        for (int i = 0; i < m_rivals.Length; i++)
        {
            if (i < players.Count)
            {
                m_rivals[i].Hide(false);
            }
            else
            {
                m_rivals[i].Hide(true);
                continue;
            }
            DualPlayerInfo info = players[i];
            m_rivals[i].SetData(info.uid, info.name, MWGUIStringUtility.GetJobNameByJobId(info.jobID), info.level, info.pvpRank, info.dualRank, info.bWin, info.dualGrade, time);
        }
    }
    void SetSelfReward(int rank, int grade)
    {
        DualRewardInfo info = new DualRewardInfo(rank, grade);
        DualSceneData sceneData = Globals.Instance.DualSceneTable.GetData(grade);
        if (sceneData != null)
        { 
            m_rankT.Text = string.Format("{0}排名：{1}{2}名", GUIColors.C1, sceneData.m_name, rank);
            // When the money, honor and star rewards are all zero or less, both the daily and
            // season lines read "none" and no other reward line is written.
            if (info.GetMoney() <= 0 && info.GetHonor() <= 0 && info.GetStar() <= 0)
            {
                m_reward1T0.Text = GUIColors.C1 + "无";
                m_reward2T0.Text = GUIColors.C1 + "无";
            }
            else
            {
                // Each line is written only when its table field is positive; the daily line shows
                // the base amount and the season line passes it through GetValue.
                if (info.m_data.m_money > 0)
                {
                    m_reward1T0.Text = string.Format("{0}银币：{1}", GUIColors.C1, info.GetMoney());
                    m_reward2T0.Text = string.Format("{0}银币：{1}", GUIColors.C1, info.GetValue(info.GetMoney()));
                }
                if (info.m_data.m_honor > 0)
                {
                    m_reward1T1.Text = string.Format("{0}荣誉：{1}", GUIColors.C1, info.GetHonor());
                    m_reward2T1.Text = string.Format("{0}荣誉：{1}", GUIColors.C1, info.GetValue(info.GetHonor()));
                }
                if (info.m_data.m_star > 0)
                {
                    m_reward1T2.Text = string.Format("{0}守护币：{1}", GUIColors.C1, info.GetStar());
                    m_reward2T2.Text = string.Format("{0}守护币：{1}", GUIColors.C1, info.GetValue(info.GetStar()));
                }
                // Only the first-ranked player also gets one of the scene's item in the season
                // list.
                if (rank == 1)
                {
                    ItemData item = Globals.Instance.ItemTable.GetItem(sceneData.m_itemId);
                    if (item != null)
                    {
                        m_reward2T3.Text = item.m_name + GUIColors.C1 + "：1个";
                    }
                }

                m_reward1Time.Text = GUIColors.C1 + "每日0点结算";
                m_reward2Time.Text = GUIColors.C1 + "每周一0点结算";
            }
        }
    }
    void SetBossReward(int grade, DualPlayerInfo boss)
    {
        // With no boss in the scene, nothing on the page changes here.
        if (boss != null)
        {
            DualSceneData sceneData = Globals.Instance.DualSceneTable.GetData(grade);
            m_bossText0.Text = string.Format("{0}{1}霸主", GUIColors.C1, sceneData.m_name);
            m_bossText1.Text = string.Format("{0}{1}霸主可获季奖励", GUIColors.C1, sceneData.m_name);

            m_bossNameT.Text = GUIColors.C1 + boss.name;
            m_bossRankT.Text = string.Format("{0}竞技场{1}名", GUIColors.C1, boss.pvpRank);
            m_bossLvT.Text = GUIColors.C1 + "等级：" + boss.level;
            // Boss rewards are the rank-1 rewards of this grade, shown as season values through
            // GetValue.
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
            if(item != null)
            {
                m_bossRewardT3.Text = item.m_name + GUIColors.C1 + "：1个";
            }

            m_bossIcon.PlayAnim(MWGUIStringUtility.GetJobNameByJobId(boss.jobID));
            // The self marker is visible only when the boss uid equals the player's own id.
            m_bossIsSelfIcon.Hide(!(boss.uid == Globals.PPM.m_parentPro.iId));

            m_setBossIcon = false;
        }
    }
    void SetCount()
    {
        DailyItem item = Globals.PPM.m_dailyInfo.GetItem(DUEL_DAILY_ITEM_ID);
        // A missing daily item is treated as having no duels left.
        if (item != null && item.m_cnt > 0)
        {
            m_countT.Text = string.Format("{0}当前剩余可角斗次数：{1}{2}", GUIColors.C1, GUIColors.C4, item.m_cnt);
        }
        else
        {
            m_countT.Text = GUIColors.C1 + "今日角斗次数已用完";
        }
    }
    void SendRefresh()
    {
        // Same lock pattern as clearing the cooldown, but under its own wait type.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_DuelRefresh))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_DuelRefresh);
        NetSender.Instance.SendDualGoldRefresh();
    }
}
