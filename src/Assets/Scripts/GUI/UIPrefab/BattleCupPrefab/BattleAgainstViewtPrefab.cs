/*
 * Shows a five-round cup bracket, with one grid list, one round tab and one content object per
 * round. The two top tabs request bracket data from the server, using codes that depend on
 * m_InnerOrOuter. The reply arrives through the GodBattleCup:Info event and is turned into a
 * player dictionary and per-round match lists. SetAllArmyMess then fills every round list and
 * enables only the rounds that have data. Picking a round shows its content and resets it to page
 * 0, while paging inside a round updates the row of sub-page buttons. SetPage can preload a tab
 * and page that the next reply restores.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class BattleAgainstViewtPrefab: MWGUIPageMobile
{
    const float PAGE_CONTENT_Z = -1.0f;

    UIButton m_btnClose;
    public int m_InnerOrOuter;
    public bool m_IsGod = true;
    /// <summary>
    /// The two top tabs choose which bracket is requested; the state of tab 0 is also passed to
    /// every list item.
    /// </summary>
    UIRadioBtn[] m_tab0 = new UIRadioBtn[2];

    /// <summary>
    /// One round tab, grid list and content object per round, all indexed 0–4.
    /// </summary>
    UIRadioBtn[] m_tabPages = new UIRadioBtn[5];
    /// <summary>
    /// Sub-page buttons for the current round's pages; all 16 are used for round one.
    /// </summary>
    UIRadioBtn[] m_tabs = new UIRadioBtn[16];
    MWGridList[] m_list = new MWGridList[5];
    /// <summary>
    /// Page count of each round's list, which is also the most matches shown for that round: 16, 8,
    /// 4, 2 and 1.
    /// </summary>
    int[] m_listPageNum = new int[] { 16, 8, 4, 2, 1 };
    GameObject[] m_pageContents = new GameObject[5];

    private ISubscriber m_subClose;
    ISubscriber m_subCupInfo;
    SpriteText m_text;

    /// <summary>
    /// Current round tab and page. SetPage preloads them, and m_isOld asks the next data reply to
    /// restore them.
    /// </summary>
    int m_nowTab;
    int m_nowPage;

    bool m_isOld;

    /// <summary>
    /// Players keyed by uid, and rounds keyed by the converted round index.
    /// </summary>
    Dictionary<int, CrossServerBattleInfo> m_CroSerBattleDic = new Dictionary<int, CrossServerBattleInfo>();
    Dictionary<int, BattleRoundInfo> m_roundDic = new Dictionary<int, BattleRoundInfo>();

    protected override void Awake()
    {
        base.Awake();
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_BattleAgainstViewtPrefab);
        m_btnClose = GetComp<UIButton>("closeBtn");

        m_btnClose.SetValueChangedDelegate((ui) =>
        {
            this.Close();
        });

        for (int i = 0; i < m_tab0.Length; i++)
        {
            m_tab0[i] = GetComp<UIRadioBtn>("tabs/tab" + (i + 1));
        }

        for (int i = 0; i < m_tabPages.Length; ++i)
        {
            m_tabPages[i] = GetComp<UIRadioBtn>("contents/tabs1/tab" + i);
        }
        for (int i = 0; i < m_tabs.Length; ++i)
        {
            m_tabs[i] = GetComp<UIRadioBtn>("contents/tabs2/tab" + i);
        }
        for (int i = 0; i < m_list.Length; ++i)
        {
            m_list[i] = GetComp<MWGridList>("contents/list" + i + "/list");
        }
        m_text = GetComp<SpriteText>("contents/text");
        m_text.Text = "";
        for (int i = 0; i < m_list.Length; ++i)
        {
            // Copied on each iteration so every page-change closure keeps its own round.
            int round = i;
            int pageNum = m_listPageNum[round];
            for (int pageN = 0; pageN < pageNum; ++pageN)
            {
                m_list[i].AddPage();
            }
            m_list[i].m_changePageCallback = (fromPage, toPage) =>
            {
                SelectCallback(round, toPage);
                m_nowPage = toPage;
            };

        }
        for (int i = 0; i < m_pageContents.Length; ++i)
        {
            m_pageContents[i] = GetComp<Transform>("contents/list" + i).gameObject;
        }


        m_subCupInfo = EventManager.Subscribe("GodBattleCup:Info");
        m_subCupInfo.Handler = (object[] args) =>
        {
            // Each reply rebuilds both dictionaries completely instead of merging them into the
            // old data.
            S2C_GodCupInfo ret = (S2C_GodCupInfo)(args[0]);
            m_CroSerBattleDic.Clear();
            for (int i = 0; i < ret.players.Count; i++)
            {
                CrossServerBattleInfo crossInfo = new CrossServerBattleInfo(ret.players[i].uid, ret.players[i].name, ret.players[i].server, ret.players[i].level, ret.players[i].point, ret.players[i].price,ret.players[i].jobid);
                // Add throws on a duplicate uid, so each player must appear only once in a reply.
                m_CroSerBattleDic.Add(ret.players[i].uid, crossInfo);
            }
            List<BattleRoundInfo> battleRoundList = new List<BattleRoundInfo>();
            foreach (var itemRound in ret.cups)
            {
                List<TemBattleAgainstViewInfo> roundLst = new List<TemBattleAgainstViewInfo>();
                foreach (var item in itemRound.datas)
                {
                    // A match with -1 on either side is dropped, and a round left with no matches
                    // is left out entirely.
                    if (item.leftUid != -1 && item.rightUid != -1)
                    {
                        TemBattleAgainstViewInfo ba = new TemBattleAgainstViewInfo(item);
                        roundLst.Add(ba);
                    }
                }
                if (roundLst.Count != 0)
                {
                    BattleRoundInfo roundInfo = new BattleRoundInfo(itemRound.state, roundLst);
                    battleRoundList.Add(roundInfo);
                }
            }
            m_roundDic.Clear();
            for (int i = 0; i < battleRoundList.Count; i++)
            {
                // Each kept round must convert to a distinct key, because Add throws on a repeat.
                // The keys must match the list indices 0–4 that SetAllArmyMess looks up.
                int round = GetStateConvert(battleRoundList[i].m_state);
                m_roundDic.Add(round, battleRoundList[i]);
            }

            SetAllArmyMess(m_roundDic);
        };

        m_subClose = EventManager.Subscribe("gui:close_all_window");
        m_subClose.Handler = (object[] args) =>
        {
            this.Close();
        };


    }
    int GetStateConvert(int state)
    {
        //第1轮的比赛状态有6,19state
        //第2轮的比赛状态有8,21state
        //第3轮的比赛状态有10,23state
        //第4轮的比赛状态有12,25state
        //第5轮的比赛状态有14,27state
        int round = 0;
        // Two server states map to each round, so state 21, for example, gives ROUND_TWO. Any
        // state not listed falls through to 0.
        if (state == 6 || state == 19)
        {
            round = (int)ROUND.ROUND_ONE;
        }
        else if (state == 8 || state == 21)
        {
            round = (int)ROUND.ROUND_TWO;
        }
        else if (state == 10 || state == 23)
        {
            round = (int)ROUND.ROUND_THREE;
        }
        else if (state == 12 || state == 25)
        {
            round = (int)ROUND.ROUND_FOUR;
        }
        else if (state == 14 || state == 27)
        {
            round = (int)ROUND.ROUND_FIVE;
        }
        return round;

    }

    void SetInnerOrOut(int i)
    {
        if (i == 1)
        {
            NetSender.Instance.SendGetGodBattleInfo(4);
        }
        else if (i == 2)
        {
            NetSender.Instance.SendGetGodBattleInfo(6);
        }
    }



    //当tab切换时执行该方法
    void SelectCallback(int round, int toPage)
    {
        ShowTab2Button(round, toPage);
    }
    //设置用户的排名信息
    void SetAllArmyMess(Dictionary<int, BattleRoundInfo> dicRound)
    {
        int firstRound = 0;
        bool flag = false;
        // A round with data gets its list filled and its tab enabled. A missing round gets an
        // empty list, which clears it, and a disabled tab. firstRound ends as the highest index
        // that has data, or 0 if none has.
        for (int i = 0; i < m_tabPages.Length; ++i)
        {
            if (dicRound.ContainsKey(i))
            {
                m_tabPages[i].controlIsEnabled = true;

                SetRoundBattle(i, dicRound[i].m_againstList, dicRound[i].m_state);
                firstRound = i;
                flag = true;
            }
            else
            {
                List<TemBattleAgainstViewInfo> lst = new List<TemBattleAgainstViewInfo>();

                SetRoundBattle(i, lst, 0);
                m_tabPages[i].controlIsEnabled = false;
            }

        }
        if (flag)
        {
            m_text.Text = "";
        }
        else
        {
            // The skipped-round message is shown only when no round has data.
            m_text.Text = GUIColors.C5 + "因人数不足，跳过本轮比赛";
        }
        // Without a preloaded position, the round tab at firstRound is selected; otherwise
        // SetPageState restores the stored tab and page.
        if (!m_isOld)
        {
            m_tabPages[firstRound].Value = true;
            m_isOld = false;
        }
        else
        {
            SetPageState();
            m_isOld = false;
        }


    }
    //设置每种的战斗视图信息
    void SetRoundBattle(int roundIndex, List<TemBattleAgainstViewInfo> lst, int state)
    {
        MWGridList temList = m_list[roundIndex];

        int maxPage = m_listPageNum[roundIndex];
        int sizeNum;
        // The count is capped at the round's page count: 20 matches for round one add 16, and 3
        // matches for round three add all 3.
        if (lst.Count > maxPage)
        {
            sizeNum = maxPage;
        }
        else
        {
            sizeNum = lst.Count;
        }
        // The list is cleared first so a refresh leaves no stale matches behind.
        temList.ClearAll();

        for (int i = 0; i < sizeNum; i++)
        {

            int index = i;

            // Item i goes on page i, so each page holds one match.
            temList.AddItem(i, lst[i], m_CroSerBattleDic, roundIndex, state, m_InnerOrOuter, m_tab0[0].Value, roundIndex, index);
        }
    }
    int GetIndexFromRoundPage(int round, int page)
    {
        int index = page * 10 + round;
        return index;
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Inner (m_InnerOrOuter 1) requests code 4 for this tab and 5 for the other; outer (2)
        // requests 6 and 7. Any other value sends nothing, and a tab only sends when it becomes
        // selected.
        m_tab0[0].SetValueChangedDelegate((iObj) =>
            {
                if (m_tab0[0].Value == true)
                {
                    if (m_InnerOrOuter == 1)
                    {
                        NetSender.Instance.SendGetGodBattleInfo(4);
                    }
                    if (m_InnerOrOuter == 2)
                    {
                        NetSender.Instance.SendGetGodBattleInfo(6);
                    }
                }
            });
        m_tab0[1].SetValueChangedDelegate((iObj) =>
            {
                if (m_tab0[1].Value == true)
                {
                    if (m_InnerOrOuter == 1)
                    {
                        NetSender.Instance.SendGetGodBattleInfo(5);
                    }
                    if (m_InnerOrOuter == 2)
                    {
                        NetSender.Instance.SendGetGodBattleInfo(7);
                    }
                }
            });
        for (int i = 0; i < m_tabPages.Length; ++i)
        {
            int index = i;
            m_tabPages[i].SetValueChangedDelegate((ui) =>
            {
                // Reacts only when the tab becomes selected.
                if (m_tabPages[index].Value)
                {
                    ClickTopTabs(index);
                }
            });
        }
        // m_IsGod chooses which top tab starts out selected; that tab's delegate above is what
        // sends the data request.
        if (m_IsGod)
        {
            m_tab0[0].Value = true;
        }
        else
        {
            m_tab0[1].Value = true;
        }


    }

    int GetBattleStartRound(int BattleCount)
    {
        if (BattleCount > m_listPageNum[(int)ROUND.ROUND_ONE])
        {
            return (int)ROUND.ROUND_ONE;
        }
        else if (BattleCount > m_listPageNum[(int)ROUND.ROUND_TWO])
        {
            return (int)ROUND.ROUND_TWO;
        }
        else if (BattleCount > m_listPageNum[(int)ROUND.ROUND_THREE])
        {
            return (int)ROUND.ROUND_THREE;
        }
        else if (BattleCount > m_listPageNum[(int)ROUND.ROUND_FOUR])
        {
            return (int)ROUND.ROUND_FOUR;
        }
        else
        {
            return (int)ROUND.ROUND_FIVE;
        }

    }
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    void ClickTopTabs(int index)
    {
        // Switching rounds always returns to the first page of that round.
        ShowPage(index);
        m_list[index].SetPage(0);
        SelectCallback(index, 0);
        m_nowTab = index;
    }
    void ShowPage(int index)
    {
        for (int i = 0; i < m_tabPages.Length; ++i)
        {
            if (i == index)
            {
                // Only the chosen round's content stays visible, and it is placed at
                // PAGE_CONTENT_Z.
                MWGUITools.ShowGameObject(m_pageContents[i], PAGE_CONTENT_Z);
            }
            else
            {
                MWGUITools.HideGameObject(m_pageContents[i]);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subClose != null)
        {
            m_subClose.Unsubscribe();
        }
        if (m_subCupInfo != null)
        {
            m_subCupInfo.Unsubscribe();
        }
    }

    void ShowTab2Button(int round, int page)
    {
        // Each round shows a run of buttons that matches its page count and checks the one at the
        // run's start plus page. For example, round three at page 2 shows tabs 6–9 and checks tab
        // 8. Round one shows all 16, and round five shows none.
        for (int i = 0; i < m_tabs.Length; ++i)
        {
            UIRadioBtn btn = m_tabs[i];
            if (round == (int)ROUND.ROUND_FIVE)
            {
                btn.Hide(true);
            }
            else if (round == (int)ROUND.ROUND_FOUR)
            {
                btn.Hide(i < 7 || i > 8);
                if (btn.IsHidden() == false)
                {
                    m_tabs[i].Value = i == (7 + page);
                }
            }
            else if (round == (int)ROUND.ROUND_THREE)
            {
                btn.Hide(i < 6 || i > 9);
                if (btn.IsHidden() == false)
                {
                    m_tabs[i].Value = i == (6 + page);
                }
            }
            else if (round == (int)ROUND.ROUND_TWO)
            {
                btn.Hide(i < 4 || i > 11);
                if (btn.IsHidden() == false)
                {
                    m_tabs[i].Value = i == (4 + page);
                }
            }
            else if (round == (int)ROUND.ROUND_ONE)
            {
                btn.Hide(false);
                m_tabs[i].Value = i == page;
            }
        }
    }

    public void SetPage(int tab, int itemPage)
    {
        // Stores a position to restore; it only takes effect when the next data reply runs
        // SetAllArmyMess.
        m_nowTab = tab;
        m_nowPage = itemPage;
        m_isOld = true;
    }

    /** 内部函数，恢复历史值 */
    void SetPageState()
    {
        // An out-of-range tab is skipped, and the page is applied only if that round's list has
        // that many pages.
        if(m_nowTab >= 0 && m_nowTab < m_tabPages.Length)
        {
            m_tabPages[m_nowTab].Value = true;
        }
        if(m_nowTab >= 0 && m_nowTab < m_list.Length)
        {
            if(m_list[m_nowTab].PageCount > m_nowPage)
            {
                m_list[m_nowTab].SetPage(m_nowPage);
            }
        }
        ShowTab2Button(m_nowTab, m_nowPage);
    }
}
