/*
 * Builds the dance-match info tab: the player's match history, a paged leaderboard of top win
 * streaks, the player's own ranking row, and a reward readout for a chosen rank. Awake finds the
 * widgets, subscribes to costume:rank_info and requests page 0. Each reply refills m_lstWinRank,
 * redraws the page and updates the page buttons. Start hides the page buttons and runs DoRun,
 * which fills the history and own row from Globals.PPM and wires the buttons. Clicking a
 * leaderboard row or the own row calls ClickWinMatchListItem to show that rank's rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ixtador;


public class DanceRecord
{
    public int m_time;
    public string m_name;
    public int m_count;
    public bool m_isWin;
    public DanceRecord(int time, string name, int count, bool isWin)
    {
        m_time = time;
        m_name = name;
        m_count = count;
        m_isWin = isWin;
    }

    /// <summary>
    /// Returns the span from the Unix timestamp in the argument to the server's current time in
    /// UTC, formatted by GetTimeSpan. It uses the argument, not m_time.
    /// </summary>
    public string GetTime(int time)
    {
        return MWGUIStringUtility.GetTimeSpan(PreStart.Instance.GetServerNow().ToUniversalTime() - LocalLogic.ConvertFromUnixTimestamp(time));
    }
}

public class DanceTopWinList
{
    public int m_rank;
    public string m_name;
    public int m_level;
    public int m_winCount;
    public DanceTopWinList(int rank, string name, int level, int winCount)
    {
        m_rank = rank;
        m_name = name;
        m_level = level;
        m_winCount = winCount;
    }
}

public class MatchInfoPrefab : UI_TabContent
{
    private MWGridList m_myMatchList;
    private MWGridList m_winMatchList;
    private SpriteText[] m_text = new SpriteText[4];
    private string[] str = { "排名", "玩家", "等级", "最高连胜"};
    private UIButton m_myRankingItemBtn;
    private SpriteText[] m_RankingInfo = new SpriteText[4];
    private UIButton m_pageDownBtn;
    private UIButton m_pageUpBtn;
    private SpriteText m_rankingReward;
    private PackedSprite m_myMatchItemBg;
    private PlayerPropertyMain m_ppm;
    /// <summary>
    /// Latest leaderboard rows from the server, replaced whole on each costume:rank_info message.
    /// </summary>
    private List<DanceTopWinList> m_lstWinRank = new List<DanceTopWinList>();
    private ISubscriber m_RankInfoSub;
    /// <summary>
    /// Zero-based page index. SetWinMatchListMess overwrites it from the first returned rank, so
    /// the server reply decides which page is shown.
    /// </summary>
    private int m_currPage = 0;
    /// <summary>
    /// Rows per page. With totalPage at 10, the buttons reach pages 0 to 9, which cover ranks 1 to
    /// 50.
    /// </summary>
    private int NUMPERPAGE = 5;
    private int totalPage = 10;
    /// <summary>
    /// Holds the rank of the last row built in SetWinMatchListMess.
    /// </summary>
    private int rank;


    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < m_text.Length; ++i)
        {
            m_text[i] = GetComp<SpriteText>("bgTex/title" + i);
            m_text[i].Text = GUIColors.C5 + str[i];
        }

        m_myMatchList = GetComp<MWGridList>("myMatchInfoList");
        m_winMatchList = GetComp<MWGridList>("winMatchInfoList");

        m_myRankingItemBtn = GetComp<UIButton>("myRankingInfoItem");

        for (int i = 0; i < m_RankingInfo.Length; ++i)
        {
            m_RankingInfo[i] = GetComp<SpriteText>("myRankingInfoItem/text" + i);
            m_RankingInfo[i].Text = string.Empty;
        }

        m_pageDownBtn = GetComp<UIButton>("pageDownBtn");
        m_pageUpBtn = GetComp<UIButton>("pageUpBtn");
        m_rankingReward = GetComp<SpriteText>("rankingReward");
        m_rankingReward.Text = string.Empty;

        m_myMatchItemBg = GetComp<PackedSprite>("myRankingInfoItem/select");


        m_myMatchList.AddPage();
        m_winMatchList.AddPage();

        m_RankInfoSub = EventManager.Subscribe("costume:rank_info");
        // Each reply rebuilds the list in server order, then redraws and updates the page buttons.
        m_RankInfoSub.Handler = (object[] args) =>
        {
            ixtador.S2C_DanceRankInfo msgInfo = (ixtador.S2C_DanceRankInfo)args[0];
            m_lstWinRank.Clear();
            for (int i = 0; i < msgInfo.ranks.Count; ++i)
            {
                DanceTopWinList info = new DanceTopWinList(msgInfo.ranks[i].rank, msgInfo.ranks[i].name.ToString(), msgInfo.ranks[i].level, msgInfo.ranks[i].winCnt);
                m_lstWinRank.Add(info);
            }

            SetWinMatchListMess(m_lstWinRank, m_currPage);
            SetPageState();
        };


        // The request is sent during Awake; its reply arrives through the handler above.
        SendRankLisSub();
    }

    void SendRankLisSub()
    {
        NetSender.Instance.SendGetDanceRankInfo(m_currPage);
    }

    protected override void Start()
    {
        base.Start();
        // The own-row highlight stays hidden until the own row is clicked.
        m_myMatchItemBg.Hide(true);
        m_ppm = Globals.PPM;
        // Both page buttons stay hidden until SetPageState runs after a reply.
        m_pageUpBtn.Hide(true);
        m_pageDownBtn.Hide(true);

        StartCoroutine(DoRun());
    }

    void SetPageState()
    {
        if (m_currPage == 0)
        {
            m_pageUpBtn.Hide(true);
        }
        else
        {
            m_pageUpBtn.Hide(false);
        }
        // The last page is totalPage - 1, so on page 9 the down button hides.
        if (m_currPage == totalPage - 1)
        {
            m_pageDownBtn.Hide(true);
        }
        else
        {
            m_pageDownBtn.Hide(false);
        }
    }

    IEnumerator DoRun()
    {
        // Sorting a new list leaves the order of m_danceRecords untouched.
        List<DanceRecord> lstDanceRecord = new List<DanceRecord>(m_ppm.m_danceRecords);
        lstDanceRecord.Sort(CmpListInfo);
        SetMyMatchList(lstDanceRecord);


        DanceTopWinList DanceWinInfo = new DanceTopWinList(m_ppm.m_danceRank, m_ppm.m_parentPro.m_name, m_ppm.m_parentPro.m_level, m_ppm.m_danceHightWin);

        // A rank of 0 shows a placeholder instead of a number. ClickWinMatchListItem treats rank 0
        // as having no reward.
        m_RankingInfo[0].Text = GUIColors.C1 + ((DanceWinInfo.m_rank == 0) ? "无" : DanceWinInfo.m_rank.ToString());    
        m_RankingInfo[1].Text = GUIColors.C1 + DanceWinInfo.m_name;
        m_RankingInfo[2].Text = GUIColors.C1 + DanceWinInfo.m_level;
        m_RankingInfo[3].Text = GUIColors.C1 + DanceWinInfo.m_winCount;

        // DanceWinInfo is captured here, so the own row always uses the rank read when DoRun ran.
        m_myRankingItemBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            ClickWinMatchListItem(DanceWinInfo.m_rank, true);
        });

        m_pageDownBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            // Clamps the page, but still sends a request when already at the edge.
            if (m_currPage < totalPage - 1)
            {
                m_currPage++;
            }
            SendRankLisSub();
        });

        m_pageUpBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            if (m_currPage > 0)
            {
                m_currPage--;
            }
            SendRankLisSub();
        });

        m_winMatchList.SelectItem(0, 0);
        yield return null;
    }

    /// <summary>
    /// Sorts newest first: with d1 at time 100 and d2 at time 200 the result is 100, so d2 is
    /// placed before d1.
    /// </summary>
    public int CmpListInfo(DanceRecord d1, DanceRecord d2)
    {
        int ret = (d2.m_time - d1.m_time);
        return ret;
    }

    /// <summary>
    /// Sorts by m_winCount, highest first.
    /// </summary>
    public int CmpTopWinListInfo(DanceTopWinList d1, DanceTopWinList d2)
    {
        int ret = (d2.m_winCount - d1.m_winCount);
        return ret;
    }

    void SetMyMatchList(List<DanceRecord> lst)
    {
        m_myMatchList.ClearPage(0);

        for (int i = 0; i < lst.Count; ++i)
        {
            m_myMatchList.AddItem(0, new object[] { lst[i] });
        }
    }

    void SetWinMatchListMess(List<DanceTopWinList> lst, int currPage)
    {
        m_winMatchList.ClearPage(0);

        if (lst.Count > 0)
        {
            // Derives the page from the first row's rank. For example, rank 11 gives (11 - 1) / 5
            // = 2, so the rows show ranks 11 to 15.
            currPage = (lst[0].m_rank - 1) / NUMPERPAGE;
            m_currPage = currPage;
        }
      
        // Always adds NUMPERPAGE rows. Row i shows lst[i] but takes its rank from the page, and
        // rows past the end of the list get dashes.
        for (int i = 0; i < NUMPERPAGE; ++i)
        {
            rank = currPage * NUMPERPAGE + i + 1;
            if (i < lst.Count)
            {
                // The row data is: rank, name, level, win count, a false flag, and the click
                // callback handed to the row.
                m_winMatchList.AddItem(0, new object[] { rank, lst[i].m_name, lst[i].m_level, lst[i].m_winCount, false, new System.Action<int, bool>(ClickWinMatchListItem) });
            }
            else
            {
                m_winMatchList.AddItem(0, new object[] { rank, "----", "--", "--", false, new System.Action<int, bool>(ClickWinMatchListItem) });
            }
        }

        m_currPage = currPage;
    }

    void ClickWinMatchListItem(int rank, bool bSelf)
    {
        if (rank != 0)
        {
            // Money, honor and fame come from DanceRewardTable for that rank.
            int money = Globals.Instance.DanceRewardTable.GetRankReward(rank).m_money;
            int honor = Globals.Instance.DanceRewardTable.GetRankReward(rank).m_honor;
            int fame = Globals.Instance.DanceRewardTable.GetRankReward(rank).m_fame;
            m_rankingReward.Text = GUIColors.C1 + "第 " + rank + " 名的排名奖励:\n\n银币：" + money + "\n荣誉：" + honor + "\n声望：" + fame;
        }
        else
        {
            m_rankingReward.Text = GUIColors.C1 + "无奖励";
        }

        // A click on the own row shows its highlight and clears the leaderboard selection. A click
        // on a leaderboard row hides the highlight.
        if (bSelf)
        {
            m_myMatchItemBg.Hide(false);
            m_winMatchList.ClearAllSelection();
        }
        else
        {
            m_myMatchItemBg.Hide(true);
        }
        
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_RankInfoSub != null)
        {
            // Unsubscribing stops reply handling once the widgets are gone.
            m_RankInfoSub.Unsubscribe();
        }

    }
}
