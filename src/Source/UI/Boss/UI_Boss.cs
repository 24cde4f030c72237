/*
 * Drives the boss-battle HUD. It pins the info panel and button row to screen corners, then
 * listens for boss events whose first argument is a BossInfo. SetBossInfo redraws the name, HP
 * bar, bonus texts and button states from that BossInfo. Each button handler guards its network
 * request with a ServerWait lock, and paid actions first go through a pay box with a price from
 * PayTable. Two phase events switch between showing the revive buttons and the inspire buttons.
 * Start draws any BossInfo already held in LocalLogic, and OnDestroy drops every subscription.
 */
using UnityEngine;

public class UI_Boss : MonoBehaviour
{
    public BossBattleInfoPanel m_battleInfo;
    public PackedSprite m_bossInfo;
    public MWSuperLabel m_bossName;
    public MWSprite m_bossHp;
    public MWSuperLabel m_bossHpText;

    public Transform m_topbtns;
    public UIButton m_btnRongYuGuWu;
    public UIButton m_btnJinBiGuWu;
    public UIButton m_btnYuHuoChongSheng;
    public UIButton m_btnChongSheng;

    public MWSuperLabel m_txtRongYuGuWu;
    public MWSuperLabel m_txtJinBiGuWu;
    public MWSuperLabel m_txtYuHuoChongSheng;
    public MWSuperLabel m_txtChongSheng;

    public MWSuperLabel m_txtValue;

    private ISubscriber m_subBossInfo;
    private ISubscriber m_subRankInfo;
    private ISubscriber m_subBossInfoSelf;
    private ISubscriber m_subBossBattleWaitStart;
    private ISubscriber m_subBossBattleReady;

    /// <summary>
    /// Width of the HP sprite at full health, read once in Awake before any redraw. SetBossInfo
    /// scales it by the HP fraction, so it must never be re-read from the already shrunk sprite.
    /// </summary>
    private float m_bossHpFullWidth;

    /// <summary>
    /// Latest BossInfo shown. The button handlers read its scene id and revive count, so a press
    /// before SetBossInfo has run would find it unset.
    /// </summary>
    private BossInfo m_bi;

    private void Awake()
    {
        transform.localPosition = Vector3.zero;

        // Anchors the info panel top-right: its right edge sits at the screen's right half-extent,
        // 10 units below the top edge.
        m_bossInfo.transform.localPosition = 
            new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - m_bossInfo.width, MWGUIManagerMobile.ScreenHalfSize.y - 10f, 0f);

        // Places the button row 302 units in from the left edge, flush with the top.
        m_topbtns.transform.localPosition =
            new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 302f, MWGUIManagerMobile.ScreenHalfSize.y, 0f);

        m_bossHpFullWidth = m_bossHp.m_size.x;

        m_subBossInfo = EventManager.Subscribe("boss:info");
        m_subBossInfo.Handler = OnBossInfo;
        m_subRankInfo = EventManager.Subscribe("boss:rank");
        m_subRankInfo.Handler = OnBossRank;
        m_subBossInfoSelf = EventManager.Subscribe("boss:info_self");
        m_subBossInfoSelf.Handler = OnBossInfoSelf;

        // While waiting for the fight, only the two revive buttons show. The battle_ready handler
        // below swaps back to the two inspire buttons.
        m_subBossBattleWaitStart = EventManager.Subscribe("boss:battle_wait_start");
        m_subBossBattleWaitStart.Handler = (objs) => {
            m_btnChongSheng.gameObject.SetActiveRecursively(true);
            m_btnYuHuoChongSheng.gameObject.SetActiveRecursively(true);
            m_btnJinBiGuWu.gameObject.SetActiveRecursively(false);
            m_btnRongYuGuWu.gameObject.SetActiveRecursively(false);
        };
        m_subBossBattleReady = EventManager.Subscribe("boss:battle_ready");
        m_subBossBattleReady.Handler = (objs) => {
            m_btnChongSheng.gameObject.SetActiveRecursively(false);
            m_btnYuHuoChongSheng.gameObject.SetActiveRecursively(false);
            m_btnJinBiGuWu.gameObject.SetActiveRecursively(true);
            m_btnRongYuGuWu.gameObject.SetActiveRecursively(true);
        };

        m_btnRongYuGuWu.SetValueChangedDelegate((obj) => 
        {
            // A press while the inspire lock is held sends nothing and only calls
            // ErrorHint.AddNoDisplay.
            if (!Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BossInspire))
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BossInspire);
                // Sends false here; the pay-box path of m_btnJinBiGuWu sends true for the same
                // request.
                NetSender.Instance.SendBossInspire(m_bi.m_sceneId, false);
            }
            else
            {
                ErrorHint.AddNoDisplay();
            }    
        });
        m_btnJinBiGuWu.SetValueChangedDelegate((obj) =>
        {
            // The price is shown in a pay box. The request is sent only from the box's confirm
            // callback, after the same lock check as the handler above.
            int price = Globals.Instance.PayTable.GetBossInspire();
            string text = string.Format("{0}花费{1}{2}金币{3}鼓舞", GUIColors.C1, GUIColors.C2, price, GUIColors.C1);
            Globals.Instance.GUIManagerMobile.ShowPayBox(text, 30009, () =>
            {
                if (!Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BossInspire))
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BossInspire);
                    NetSender.Instance.SendBossInspire(m_bi.m_sceneId, true);
                }
                else
                {
                    ErrorHint.AddNoDisplay();
                }
            });
            
        });
        m_btnChongSheng.SetValueChangedDelegate((obj) => 
        {
            // m_btnChongSheng and m_btnYuHuoChongSheng share the revive lock, so a pending request
            // from either blocks both. They differ only in the last SendBossRevive argument.
            int price = Globals.Instance.PayTable.GetBossRevive();
            string text = string.Format("{0}花费{1}{2}金币{3}重生", GUIColors.C1, GUIColors.C2, price, GUIColors.C1);
            Globals.Instance.GUIManagerMobile.ShowPayBox(text, 30008, () =>
            {
                if (!Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BossRevive))
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BossRevive);
                    NetSender.Instance.SendBossRevive(m_bi.m_sceneId, false);
                }
                else
                {
                    ErrorHint.AddNoDisplay();
                }
            });
            
        });
        m_btnYuHuoChongSheng.SetValueChangedDelegate((obj) =>
        {
            // This price depends on how many revives m_bi already records, so it changes as the
            // count grows.
            int price = Globals.Instance.PayTable.GetBossYuHuoChongSheng(m_bi.m_reviveCnt);
            string text = string.Format("{0}花费{1}{2}金币{3}浴火重生", GUIColors.C1, GUIColors.C2, price, GUIColors.C1);
            Globals.Instance.GUIManagerMobile.ShowPayBox(text, 30008, () =>
            {
                if (!Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BossRevive))
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BossRevive);
                    NetSender.Instance.SendBossRevive(m_bi.m_sceneId, true);
                }
                else
                {
                    ErrorHint.AddNoDisplay();
                }
            });
           
        });
    }

    // Use this for initialization
    void Start()
    {
        // Draws boss state that arrived before this HUD existed. Without this call, the HUD stays
        // unfilled until the next boss event.
        if (LocalLogic.m_bossBattle != null && LocalLogic.m_bossBattle.m_bossInfo != null)
        {
            SetBossInfo(LocalLogic.m_bossBattle.m_bossInfo);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Removes all five handlers so later events do not reach this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (m_subBossInfo != null)
        {
            m_subBossInfo.Unsubscribe();
        }
        if (m_subRankInfo != null)
        {
            m_subRankInfo.Unsubscribe();
        }
        if (m_subBossInfoSelf != null)
        {
            m_subBossInfoSelf.Unsubscribe();
        }
        if (m_subBossBattleWaitStart != null)
        {
            m_subBossBattleWaitStart.Unsubscribe();
        }
        if (m_subBossBattleReady != null)
        {
            m_subBossBattleReady.Unsubscribe();
        }
    }

    /// <summary>
    /// Maps counts 1 to 5 to +20% through +100%. A count of 0, or any value above 5, gives an empty
    /// string, so the label shows nothing.
    /// </summary>
    private string GetInspireText(int i)
    {
        switch (i)
        {
            case 1: return GUIColors.C2 + "+20%";
            case 2: return GUIColors.C2 + "+40%";
            case 3: return GUIColors.C2 + "+60%";
            case 4: return GUIColors.C2 + "+80%";
            case 5: return GUIColors.C2 + "+100%";
        }
        return string.Empty;
    }
    /// <summary>
    /// Unbounded form of the same 20% step, e.g. 7 gives +140%.
    /// </summary>
    private string GetTextValue(int i)
    {
        return GUIColors.C4 + "+" + (i * 20).ToString() + "%";
    }

    private void SetBossInfo(BossInfo bi)
    {
        m_bi = bi;

        BossData boss = Globals.Instance.BossTable.GetBossBySceneID(bi.m_sceneId);
        MonsterData monster = Globals.Instance.MonsterTable.GetMonster(boss.m_bossId);
        m_bossName.Text = GUIColors.C9 + monster.m_name;

        // Fraction of HP left, e.g. 3000 of 12000 gives 0.25. That is shown as 25% and shrinks the
        // bar to a quarter of its full width.
        float hpF = (float)bi.m_hp / (float)bi.m_maxHp;
        m_bossHpText.Text = GUIColors.C1 + string.Format("{0:0.##}%", hpF * 100f);
        m_bossHp.m_size.x = m_bossHpFullWidth * hpF;

        // Both inspire buttons disable once five inspires are recorded, matching the last case in
        // GetInspireText.
        bool bInspire = bi.m_inspireCnt < 5;
        m_txtRongYuGuWu.Text = GetInspireText(bi.m_inspireCnt);
        m_txtJinBiGuWu.Text = GetInspireText(bi.m_inspireCnt);
        m_btnRongYuGuWu.SetControlState(bInspire ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
        m_btnJinBiGuWu.SetControlState(bInspire ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

        // Only m_btnYuHuoChongSheng is gated by the revive count. m_btnChongSheng keeps whatever
        // control state it has, and its label is cleared.
        bool bRevive = bi.m_reviveCnt < 5;
        m_txtChongSheng.Text = string.Empty;
        m_txtYuHuoChongSheng.Text = GetInspireText(bi.m_reviveCnt);
        m_btnYuHuoChongSheng.SetControlState(bRevive ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

        // The damage bonus is 20% per inspire plus 20% per revive, e.g. 3 inspires and 2 revives
        // give +100%.
        int count = bi.m_inspireCnt + bi.m_reviveCnt;
        m_txtValue.Text = GUIColors.C4 + "伤害值提升：" + GetTextValue(count);

        // Runs after the updates above and can override the button visibility that the phase event
        // handlers last set.
        SetBtnState(bi.m_startCoolTime);
        m_battleInfo.SetBossInfo(bi);
    }
    private void SetBtnState(float coolTime)
    {
        // VIP level is looked up from Globals.PPM.m_vipRmb, and both VIP checks below use it.
        int lv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        // A cooldown at or below zero hides both revive buttons. Otherwise the plain revive shows,
        // and the other revive button shows only if the VIP level allows it.
        if (coolTime <= 0)            // 战斗开始
        {
            m_btnChongSheng.gameObject.SetActiveRecursively(false);
            m_btnYuHuoChongSheng.gameObject.SetActiveRecursively(false);
        }
        else
        {
            bool res = Globals.Instance.VIPUpgradeTable.CheckBossSpecialRevive(lv);
            m_btnYuHuoChongSheng.gameObject.SetActiveRecursively(res);
            m_btnChongSheng.gameObject.SetActiveRecursively(true);
        }
        // Hides, rather than disables, the JinBi inspire button and its label when the VIP level
        // does not allow it.
        bool res1 = Globals.Instance.VIPUpgradeTable.CheckBossSpecialInspire(lv);
        m_btnJinBiGuWu.Hide(!res1);
        m_txtJinBiGuWu.Hide(!res1);
    }

    /// <summary>
    /// All three boss events carry a BossInfo as args[0] and redraw the whole HUD the same way.
    /// </summary>
    private void OnBossInfo(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        SetBossInfo(bi);
    }
    private void OnBossRank(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        SetBossInfo(bi);
    }
    private void OnBossInfoSelf(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        SetBossInfo(bi);
    }
}
