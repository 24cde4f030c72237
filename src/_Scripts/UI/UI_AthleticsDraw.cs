/*
 * Builds the daily lottery page linked to yesterday's arena ranking. Awake finds and blanks the
 * labels and the winners list. Start, in play mode only, selects the first tab and runs DoRun,
 * which fills the prize table from LotteryTable, asks the server for lottery info and subscribes
 * to the reply. Each "lottery:info" reply refreshes the remaining-count labels and rebuilds the
 * winners list. Daily item 1025 decides whether the draw button opens a pay confirmation that
 * sends the draw and closes the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One winner entry from the server: a Unix timestamp that SetListMess turns into an elapsed time,
/// a name, and a prize id used as a LotteryTable key.
/// </summary>
public class lottListInfo
{
    public int m_time;
    public string m_name;
    public int m_reward;

    public lottListInfo(int time, string name, int reward)
    {
        m_time = time;
        m_name = name;
        m_reward = reward;
    }
}

public class UI_AthleticsDraw : MWGUIPageMobile {

    private UIButton m_closeBtn;
    private UIButton m_drawBtn;
    private UIRadioBtn m_tabRadioBtn;

    private SpriteText m_drawInfo;
    private SpriteText m_ranking;
    private SpriteText m_rankingDes;
    private SpriteText m_surplusInfo;

    /// <summary>
    /// The four prize-setting labels show LotteryTable ids 0 to 3; the five remaining-count labels
    /// are paired by index with nameSurplus.
    /// </summary>
    private SpriteText[] m_rewardSet = new SpriteText[4];
    private SpriteText[] m_rewardSurplus = new SpriteText[5];
    private string[] nameSurplus = new string[5] { 
                                                     "特等奖剩余量：", "一等奖剩余量：", "二等奖剩余量：", "三等奖剩余量：", "普通奖剩余量：",
                                                 };
    private MWGridList m_list;

    private ISubscriber m_subLottery;

    private PlayerPropertyMain m_ppm;


    protected override void Awake()
    {
        base.Awake();

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_AthleticsDraw);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((obj) =>
            {
                Close();
            }
        );

        m_drawBtn = GetComp<UIButton>("contents/drawBtn");
        m_drawInfo = GetComp<SpriteText>("contents/drawInfo");
        m_drawInfo.Text = GUIColors.C5 + "今日中奖情况";
        m_ranking = GetComp<SpriteText>("contents/ranking");
        m_ranking.Text = string.Empty;
        m_rankingDes = GetComp<SpriteText>("contents/rankingDes");
        m_rankingDes.Text = string.Empty;
        for (int i = 0; i < m_rewardSet.Length; i++)
        {
            m_rewardSet[i] = GetComp<SpriteText>("contents/rewardSet/text" + i);
            m_rewardSet[i].Text = string.Empty;
        }
        for (int i = 0; i < m_rewardSurplus.Length; i++)
        {
            // The count labels are text1 to text5, because text0 is the heading assigned to
            // m_surplusInfo below.
            m_rewardSurplus[i] = GetComp<SpriteText>("contents/rewardSurplus/text" + (i + 1));
            m_rewardSurplus[i].Text = string.Empty;
        }
        m_surplusInfo = GetComp<SpriteText>("contents/rewardSurplus/text0");
        m_surplusInfo.Text = GUIColors.C5 + "今日剩余奖项";
        m_tabRadioBtn = GetComp<UIRadioBtn>("tabs/tab1");

        m_list = GetComp<MWGridList>("contents/list");
        // A page has to exist because SetListMess clears and fills page 0.
        m_list.AddPage();
    }

    protected override void Start() 
    {
        base.Start();
        // Outside play mode, the tab selection, data lookups and network request are skipped.
        if (!Application.isPlaying)
        {
            return;
        }
        m_tabRadioBtn.Value = true;
        m_ppm = Globals.PPM;
        StartCoroutine(DoRun());
    }

    IEnumerator DoRun()
    {
        string[] colorName = { GUIColors.C5, GUIColors.C7, GUIColors.C6, GUIColors.C4 };
        for (int i = 0; i < m_rewardSet.Length; i++)
        {
            // m_money is multiplied by 10000 for display, so 5 is shown as 50000.
            m_rewardSet[i].Text = colorName[i] 
                + Globals.Instance.LotteryTable.GetLotteryDataById(i).m_name 
                + ": " + (Globals.Instance.LotteryTable.GetLotteryDataById(i).m_money * 10000).ToString() + "银币";
        }

        NetSender.Instance.SendGetLotteryInfo();

        m_subLottery = EventManager.Subscribe("lottery:info");
        m_subLottery.Handler = (args) =>
        {
            ixtador.S2C_LotteryInfo byteItem = (ixtador.S2C_LotteryInfo)args[0];
            List<int> m_remainCountsLst = new List<int>(byteItem.remainCounts.Count);
            
            for (int i = 0; i < byteItem.remainCounts.Count; i++)
            {
                m_remainCountsLst.Add(byteItem.remainCounts[i]);
            }
            // SetSurplusMess indexes the first four counts, so the reply needs at least four
            // entries.
            SetSurplusMess(m_remainCountsLst);

            lottListInfo[] lottInfo = new lottListInfo[byteItem.rewards.Count];
            for (int i = 0; i < byteItem.rewards.Count; i++)
            {
                lottInfo[i] = new lottListInfo(byteItem.rewards[i].time, byteItem.rewards[i].name,
                    byteItem.rewards[i].reward);
            }

            List<lottListInfo> lstInfo = new List<lottListInfo>(lottInfo);
            // CmpListInfo puts lower prize ids first, and within one prize the newest entries
            // first.
            lstInfo.Sort(CmpListInfo);

            SetListMess(lstInfo);
            
        };

        // The draw is enabled only when item 1025 exists with m_cnt of at least 1; m_useCnt plus
        // one is shown as the rank, so 0 shows as 1.
        DailyItem di = m_ppm.m_dailyInfo.GetItem(1025);
        
        if (di != null && di.m_cnt >= 1)
        {
            m_ranking.Text = GUIColors.C1 + "昨日竞技场结算排名: " + (di.m_useCnt + 1);
            m_rankingDes.Text = GUIColors.C1 + "请在" + GUIColors.C9 + "23:59" + GUIColors.C1 + "之前进行今天的抽奖";
            m_drawBtn.SetValueChangedDelegate((io) =>
                {
                    int rmb = Globals.Instance.PayTable.GetLotteryRmb();
                    Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1 + string.Format("{0}花费{1}{2}金币{3}进行今日抽奖，是否确定？", 
                        GUIColors.C1, GUIColors.C2, rmb, GUIColors.C1),
                    30029, () =>
                        {
                            NetSender.Instance.SendUseDaily(1025);
                            Close();
                        }
                    );
                }
            );
        }
        else
        {
            m_drawBtn.controlIsEnabled = false;
            // A missing item or a negative m_useCnt shows no ranking instead of a number.
            if (di == null || di.m_useCnt < 0)
            {
                m_ranking.Text = GUIColors.C1 + "无排名";
            }
            else
            {
                m_ranking.Text = GUIColors.C1 + "昨日竞技场结算排名: " + (di.m_useCnt + 1);
            }
            m_rankingDes.Text = GUIColors.C1 + "请在" + GUIColors.C9 + "00:00" + GUIColors.C1 + "之后进行明天的抽奖";
        }
        // The coroutine does all its work before its single yield, then ends on the next frame.
        yield return null;

    }

    /// <summary>
    /// For example, entries (reward 0, time 100), (reward 0, time 200) and (reward 1, time 300)
    /// sort as 200, then 100, then 300.
    /// </summary>
    int CmpListInfo(lottListInfo s1, lottListInfo s2)
    {
        if (s1.m_reward != s2.m_reward)
        {
            return s1.m_reward - s2.m_reward;
        }
        else
            return s2.m_time - s1.m_time;
    }


    void SetSurplusMess(List<int> lst)
    {
        for (int i = 0; i < m_rewardSurplus.Length; i++)
        {
            // The last slot has no table count, so it shows fixed text instead of reading lst.
            if (i < m_rewardSurplus.Length - 1)
            {
                m_rewardSurplus[i].Text = GUIColors.C1 + nameSurplus[i] + lst[i] 
                + "名(总" + Globals.Instance.LotteryTable.GetLotteryDataById(i).m_count.ToString() + "名)";
            }
            else
            {
                m_rewardSurplus[i].Text = GUIColors.C1 + nameSurplus[i] + "不限名额";
            }
        }
    }

    void SetListMess(List<lottListInfo> lstInfo)
    {
        // Clearing first means each new reply replaces the list instead of appending to it.
        m_list.ClearPage(0);
     
        for (int i = 0; i < lstInfo.Count; i++)
        {
            // The elapsed time is server now in UTC minus the entry's converted timestamp,
            // formatted by GetTimeSpan.
            string t = MWGUIStringUtility.GetTimeSpan(PreStart.Instance.GetServerNow().ToUniversalTime() - LocalLogic.ConvertFromUnixTimestamp(lstInfo[i].m_time));
            string n = lstInfo[i].m_name;
            string rn = Globals.Instance.LotteryTable.GetLotteryDataById(lstInfo[i].m_reward).m_name;
            m_list.AddItem(0 ,t, n, rn );
        }
    }

    protected override void Update()
    {
        base.Update();
    }
    

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subLottery != null)
        {
            m_subLottery.Unsubscribe();
        }
    }

}
