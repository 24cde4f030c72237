/*
 * Drives the dance-match tab: the HP bar and text, the match time window, current and best win
 * streaks, next-win rewards, a class portrait, and the start and HP-recovery buttons. SetMessage
 * is the central refresh. It reads player state from Globals.PPM and the data tables, then sets
 * labels, button states and the matching flag. It runs from Start when CheckCostumeDanceOK passes,
 * on costume:player_info, and on net:daily_change for id 1027. While matching is flagged, Update
 * cycles a waiting text with one to three dots.
 */
using UnityEngine;
using ixtador;

public class MatchPrefab : UI_TabContent
{
    private SpriteText m_text;
    private SpriteText m_bloodNum;
    private SpriteText m_matchTime;
    private SpriteText m_topWin;
    private SpriteText m_currWin;
    private SpriteText m_nextWinReward;

    private UIButton m_recoverBtn;
    private UIButton m_startBtn;

    private UIProgressBar m_bar;
    private PlayerPropertyMain m_ppm;
    /// <summary>
    /// SetRolePic indexes these portraits by job id minus one, for job ids 1 to 4.
    /// </summary>
    public UnityEngine.GameObject[] m_picPrefabs = new UnityEngine.GameObject[4];

    SpriteText m_PiPei;
    /// <summary>
    /// Seconds since the waiting text last reset. It advances only while m_bPiPei is set.
    /// </summary>
    private float m_time = 0;
    private ISubscriber m_InfoSub;
    /// <summary>
    /// Prefab instantiated when the player returns to town after a battle started here.
    /// </summary>
    public UI_CostumeBall m_costumeBall;
    /// <summary>
    /// Set by SetMessage while the player waits for a match. It drives the dot animation in Update.
    /// </summary>
    private bool m_bPiPei = false;
    private ISubscriber m_dailyChange;

    protected override void Awake()
    {
        base.Awake();
        m_text = GetComp<SpriteText>("text");
        m_text.Text = GUIColors.C1 + "当前血量";

        m_bloodNum = GetComp<SpriteText>("bloodNum");
        m_bloodNum.Text = string.Empty;

        m_currWin = GetComp<SpriteText>("currWin");
        m_currWin.Text = string.Empty;

        m_matchTime = GetComp<SpriteText>("matchTime");
        m_matchTime.Text = string.Empty;

        m_nextWinReward = GetComp<SpriteText>("nextWinReward");
        m_nextWinReward.Text = string.Empty;

        m_topWin = GetComp<SpriteText>("topWin");
        m_topWin.Text = string.Empty;

        m_recoverBtn = GetComp<UIButton>("recoverBtn");
        m_startBtn = GetComp<UIButton>("startBtn");

        m_bar = GetComp<UIProgressBar>("bgProgressBar/bar");


        m_PiPei = GetComp<SpriteText>("txtPiPei");
        m_PiPei.Text = string.Empty;

        m_InfoSub = EventManager.Subscribe("costume:player_info");
        // Any costume:player_info message triggers a full refresh.
        m_InfoSub.Handler = new System.Action<object[]>((object[] args) =>
        {
                SetMessage();
        });

        m_dailyChange = EventManager.Subscribe("net:daily_change");
        m_dailyChange.Handler = (object[] args) =>
        {
            int changeIntentID = (int)args[0];
            // Only change id 1027, the same daily item SetMessage checks, triggers a refresh.
            if (changeIntentID == 1027)
            {
                SetMessage();
            }
        };
    }

    void SetVisData(int currWin, int topWin)
    {
        float startTime = Globals.Instance.DanceTable.GetDanceData().m_startTime;
        string startStr = MWGUIStringUtility.GetOneDayTimeByFloat(startTime);
        // The last character of the formatted start time is replaced with 5. The end time is the
        // start plus the duration, formatted unchanged.
        startStr = startStr.Substring(0, startStr.Length - 1) + "5";
        float endTime = Globals.Instance.DanceTable.GetDanceData().m_startTime + Globals.Instance.DanceTable.GetDanceData().m_duration;
        m_matchTime.Text = GUIColors.C1 + "比赛时间："+ (startStr) + " - " +MWGUIStringUtility.GetOneDayTimeByFloat(endTime);
        m_topWin.Text = GUIColors.C1 + "最高连胜场次： " + topWin.ToString() +"场";
        m_currWin.Text = GUIColors.C1 + "当前连胜场次： " + currWin.ToString() +"场";

        int lev = m_ppm.m_parentPro.m_level;
        // Rewards are looked up for the player's level and current streak, with the second
        // argument true.
        int shengwang = Globals.Instance.DanceTable.GetHonor(lev, true, currWin); 
        int yinbi = Globals.Instance.DanceTable.GetMoney(lev, true, currWin); 
        float jingyan = Globals.Instance.DanceTable.GetExp(lev, true, currWin); 
        int shengwei = Globals.Instance.DanceTable.GetFame(lev, true, currWin); 
        // Experience comes back as a float and is truncated to int for display.
        m_nextWinReward.Text = GUIColors.C1 + "下场战斗获得奖励：\n" + "银币： " + yinbi + "\n" + "荣誉： " + shengwang + "\n" + "经验： " + (int)jingyan + "\n" + "声望： " + shengwei;

        SetRolePic(m_ppm.m_parentPro.m_jobID);
    }

	// Use this for initialization
	protected override void Start()
    {
        base.Start();

        m_startBtn.SetValueChangedDelegate((IUIObject o) =>
        {
            // Sends the request, disables the button so a second tap does nothing, and arms the
            // return-to-town handler.
            NetSender.Instance.SendStartDanceBattle();
            m_startBtn.controlIsEnabled = false;
            BattleStart();
        });

        m_recoverBtn.SetValueChangedDelegate((IUIObject o) =>
        {
            // The price depends on how many recoveries have already been bought,
            // m_danceRecoverHPCnt.
            int num = Globals.Instance.DanceFullTable.GetDanceFullRMBByCount(m_ppm.m_danceRecoverHPCnt);

            Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1 + string.Format("{0}花费{1}{2}金币{3}补满当前血量，是否确定？", GUIColors.C1, GUIColors.C2, num, GUIColors.C1), 30027,
                   () =>
                   {
                       // While a recovery request is locked as pending, a further confirm only
                       // shows a network-delay hint, so one request is in flight at a time.
                       if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_CostumeAddHp))
                       {
                           ErrorHint.AddNetworkDelay();
                           return;
                       }
                       // The lock is taken before sending, so a quick second confirm sees it.
                       Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_CostumeAddHp);
                       NetSender.Instance.SendDanceRecoverHp();
                   });

        });

        // Both buttons start hidden or disabled; SetMessage decides their real state.
        m_recoverBtn.Hide(true);
        m_startBtn.controlIsEnabled = false;

        m_ppm = Globals.PPM;
        // SetMessage reads m_ppm, so it runs only after the assignment above.
        if (m_ppm.CheckCostumeDanceOK())
        {
            SetMessage();
        }
    }

    void SetVisHP(int currHP, int totalHP)
    {
        // The bar takes a fraction. For example, 300 of 400 gives 0.75 and the label reads
        // 300(75%), because the 0% format multiplies by 100 and rounds.
        m_bar.Value = (float)currHP / (float)totalHP;

        m_bloodNum.Text = GUIColors.C1 + currHP.ToString() + "(" + string.Format("{0:0%}", ((currHP) / (float)totalHP)) + ")";
    }

    void SetRolePic(int jobID)
    {
        // Job ids 1 to 4 pick m_picPrefabs[0] to [3]. Each instance is parented to this tab at a
        // fixed local position, anchored bottom-left and sized 230 by 300. Any other id adds
        // nothing.
        switch (jobID)
        {  
            case 1:
                UnityEngine.GameObject wuliPic = Instantiate(m_picPrefabs[0]) as UnityEngine.GameObject;
                wuliPic.transform.parent = transform;
                wuliPic.transform.localPosition = new Vector3(31, -411, -2);
                wuliPic.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                wuliPic.transform.GetComponent<Sprite>().width = 230;
                wuliPic.transform.GetComponent<Sprite>().height = 300;
                break;
            case 2:
                UnityEngine.GameObject zhanshiPic = Instantiate(m_picPrefabs[1]) as UnityEngine.GameObject;
                zhanshiPic.transform.parent = transform;
                zhanshiPic.transform.localPosition = new Vector3(31, -411, -2);
                zhanshiPic.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                zhanshiPic.transform.GetComponent<Sprite>().width = 230;
                zhanshiPic.transform.GetComponent<Sprite>().height = 300;
                break;
            case 3:
                UnityEngine.GameObject moshiPic = Instantiate(m_picPrefabs[2]) as UnityEngine.GameObject;
                moshiPic.transform.parent = transform;
                moshiPic.transform.localPosition = new Vector3(31, -411, -2);
                moshiPic.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                moshiPic.transform.GetComponent<Sprite>().width = 230;
                moshiPic.transform.GetComponent<Sprite>().height = 300;
                break;
            case 4:
                UnityEngine.GameObject mushiPic = Instantiate(m_picPrefabs[3]) as UnityEngine.GameObject;
                mushiPic.transform.parent = transform;
                mushiPic.transform.localPosition = new Vector3(31, -411, -2);
                mushiPic.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                mushiPic.transform.GetComponent<Sprite>().width = 230;
                mushiPic.transform.GetComponent<Sprite>().height = 300;
                break;
        }
    }

    void BattleStart()
    {
        // Static flag shared with UI_CostumeBall. The handler below acts only while the flag is
        // still set.
        UI_CostumeBall.BattleBack = true;

        ISubscriber sub = EventManager.Subscribe("scene:back_town");
        sub.Handler = (object[] args) =>
        {
            if (UI_CostumeBall.BattleBack)
            {
                // Reopens the costume UI on tab 2 and clears the flag so this happens once.
                UI_CostumeBall ball = Instantiate(m_costumeBall) as UI_CostumeBall;
                ball.m_visTab = 2;
                UI_CostumeBall.BattleBack = false;
            }

            // Unsubscribes on the first back_town event, whether or not the flag was set.
            sub.Unsubscribe();
        };
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        if (m_bPiPei)
        {
            m_time += Time.deltaTime;
            // The text gains a dot after 1 and 2 seconds, shows three dots after 3 seconds and
            // then resets the timer, so the cycle repeats about every 3 seconds.
            if (m_time > 3f)
            {
                m_PiPei.Text = GUIColors.C1 + "正在匹配对手,请稍候...";
                m_time = 0f;
            }
            else if (m_time > 2f)
            {
                m_PiPei.Text = GUIColors.C1 + "正在匹配对手,请稍候..";
            }
            else if (m_time > 1f)
            {
                m_PiPei.Text = GUIColors.C1 + "正在匹配对手,请稍候.";
            }
        }
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Both subscriptions are dropped so SetMessage cannot run on destroyed widgets.
        if (m_InfoSub != null)
        {
            m_InfoSub.Unsubscribe();
        }

        if (m_dailyChange != null)
        {
            m_dailyChange.Unsubscribe();
        }
    }

    void SetMessage()
    {
        CostumeData data = Globals.Instance.CostumeTable.GetData(Globals.PPM.m_danceCostumeID);
        // ret[0] and ret[1] are used as current and maximum HP, as passed to SetVisHP below.
        int[] ret = data.GetCostumeHp(m_ppm.m_danceCurrHP, m_ppm.m_danceOldMaxHp);

        SetVisData(m_ppm.m_danceCurrWin, m_ppm.m_danceHightWin);


        int lv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        // The recovery button appears only when the VIP level derived from m_vipRmb allows it, and
        // it is disabled at full HP.
        if (Globals.Instance.VIPUpgradeTable.CheckCanCostumeRefreshHP(lv))
        {
            m_recoverBtn.Hide(false);
            if (ret[0] == ret[1])
            {
                m_recoverBtn.controlIsEnabled = false;
            }
            else
            {
                m_recoverBtn.controlIsEnabled = true;
            }
        }
        else
        {
            m_recoverBtn.Hide(true);
        }
        


        DailyItem item = m_ppm.m_dailyInfo.GetItem(1027);
        // The start button is usable only when daily item 1027 has m_cnt 1 and the player is not
        // already waiting. While waiting, the button is disabled and the dot animation runs.
        if (item != null && item.m_cnt == 1)
        {
            if (m_ppm.m_danceMatchReady)
            {
                m_startBtn.controlIsEnabled = false;
                m_bPiPei = true;
            }
            else
            {
                m_bPiPei = false;
                m_startBtn.controlIsEnabled = true;
                m_PiPei.Text = string.Empty;
            }
        }
        else
        {
            m_startBtn.controlIsEnabled = false;
            m_PiPei.Text = string.Empty;
        }

        // The HP display is refreshed last, using the same values checked above.
        SetVisHP(ret[0],ret[1]);
    }

}
