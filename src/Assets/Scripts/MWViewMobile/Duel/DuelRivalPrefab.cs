/*
 * One rival card on the duel page. SetData stores the rival's uid and writes the name, arena rank,
 * duel-scene rank and level, and Hide switches every child visual together. The card's button
 * prices the next duel by today's used count and sends a battle request for the stored uid.
 * BattleStart then waits for the next return to town before instantiating the UI_Duel prefab.
 */
using UnityEngine;

public class DuelRivalPrefab : MWGUIPageMobile
{
    const int DUEL_DAILY_ITEM_ID = 1031;
    const int PAY_FLAG_DUEL_ADD_COUNT = 30042;

    public UI_Duel m_JueDouChangPrefab;

    public PackedSprite m_icon;
    public SpriteText m_nameT;
    public SpriteText m_pvpRankT;
    public SpriteText m_duelRankT;
    public SpriteText m_lvT;

    public UIButton m_btn;
    public PackedSprite m_dieIcon;
    public PackedSprite m_bgIcon;

    int m_uid;
    float m_coolTime;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        m_btn.SetValueChangedDelegate((ui) =>
        {
            DailyItem item = Globals.PPM.m_dailyInfo.GetItem(DUEL_DAILY_ITEM_ID);
            // The price depends on m_useCnt of the daily duel item; a cost of 0 or less starts the
            // duel with no pay box.
            int cost = Globals.Instance.DualCountTable.GetCostRmb(item.m_useCnt);
            int rmb = Globals.PPM.m_rmb;
            if (cost <= 0)
            {
                NetSender.Instance.SendDualBattle(m_uid);
                BattleStart();
            }
            else if (cost <= rmb)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(
                    string.Format("{0}本次角斗需要花费{1}{2}金币{3}，是否角斗?", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1),
                   PAY_FLAG_DUEL_ADD_COUNT,
                   () =>
                   {
                       NetSender.Instance.SendDualBattle(m_uid);
                       BattleStart();
                   });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }
        });
    }

    void BattleStart()
    { 
        //角斗场的进入
        ISubscriber sub = EventManager.Subscribe("scene:back_town");
        // Fires on the first "scene:back_town" event after the battle request, creates the UI_Duel
        // prefab once, and unsubscribes so later returns to town create no more.
        sub.Handler = (args) =>
        {
            UI_Duel enterScene = Instantiate(m_JueDouChangPrefab) as UI_Duel;
            sub.Unsubscribe();
        };
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetData(int uid, string uName, string uJob, int lv, int pvpRank, int duelRank, bool isDie, int duelSceneId, float time)
    {
        m_uid = uid;
        m_coolTime = time;
        m_nameT.Text = GUIColors.C1 + uName;
        m_pvpRankT.Text = string.Format("{0}竞技场{1}名", GUIColors.C1, pvpRank);
        DualSceneData data = Globals.Instance.DualSceneTable.GetData(duelSceneId);
        // Rank 1 is shown as the overlord title and any other rank as its number, e.g. 3 gives
        // "3名".
        string rank = duelRank == 1 ? "霸主" : duelRank + "名";
        m_duelRankT.Text = string.Format("{0}{1}{2}", GUIColors.C1, data.m_name, rank);
        m_lvT.Text = string.Format("{0}等级：{1}", GUIColors.C1, lv);

        // The marker shows when isDie is true; DuelPrefab passes the rival's bWin flag here.
        m_dieIcon.Hide(!isDie);
        m_icon.PlayAnim(uJob);
    }

    public void Hide(bool hide)
    {
        m_icon.Hide(hide);
        m_nameT.Hide(hide);
        m_pvpRankT.Hide(hide);
        m_duelRankT.Hide(hide);
        m_lvT.Hide(hide);
        m_btn.Hide(hide);
        m_dieIcon.Hide(hide);
        m_bgIcon.Hide(hide);
    }
}
