/*
 * Shows a 16-slot guild battle bracket as four rounds of 8, 4, 2 and 1 matches, each in its own
 * paged list with one match per page. Awake requests the match result and builds the lists. The
 * "army:armybattle" event supplies the army list, a flat slot list and a time string. From these
 * the code works out which rounds are playable and builds each reachable round's matches as
 * ArmyBattleResult entries. Top tabs pick a round, list paging picks a match, and the selected
 * match drives the second-level tabs and the replay button, which starts a web battle record by
 * replay id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One army in a match, copied from the server's result info.
/// </summary>
public class ArmyBattleArmy
{
    public int m_slot;
    public int m_armyID;
    public string m_armyName;
    public int m_logo;

    public ArmyBattleArmy(ArmyBattleResultInfo info)
    {
        m_slot = info.m_slot;
        m_armyID = info.m_armyID;
        m_armyName = info.m_armyName;
    }
}

// win: -1 left  1 right 0 none (left == 0) 没有左
public class ArmyBattleResult
{
    public ArmyBattleArmy m_left;
    public ArmyBattleArmy m_right;
    public int m_win;
    public int m_page;
    public string replayID;

    public ArmyBattleResult()
    {
        m_left = null;
        m_right = null;
        m_win = 0;
    }
}

public class UI_ArmyLookBattle : MWGUIPageMobile
{
    private const int ARMY_BATTLE_COUNT = 16;
    private const int ARMY_MATCH_NUM = 4;
    private const float PAGE_CONTENT_Z = -0.1f;

    private UIButton m_lookBtn;
    private UIButton m_closeBtn;

    private UIRadioBtn[] m_tabs = new UIRadioBtn[8];
	
	private MWGridList[] m_list = new MWGridList[4];

    private int[] m_listPageNum = new int[] { 8, 4, 2, 1 };    /// 相对应列表的页数

	private ISubscriber m_subArmyBattle;

    private UIRadioBtn[] m_tabPages = new UIRadioBtn[4];    // 头部tab按钮
    private GameObject[] m_pageContents = new GameObject[4];    // 控制页面的显隐

	private Dictionary<int, ArmyBattleArmy> m_armyDict = new Dictionary<int, ArmyBattleArmy>(); // 保存所有军团信息

	/// <summary>
	/// Cumulative end offsets into m_match. Slots 0-15 hold the 16 entrants, 16-23 the round 0
	/// winners, 24-27 the round 1 winners, 28-29 the round 2 winners and 30 the champion.
	/// </summary>
	private int[] m_matchCount = new int[] { 16, 24, 28, 30, 31}; // 保存服务器发来匹配军团个数

    private Dictionary<int,ArmyBattleResult> m_result = new Dictionary<int, ArmyBattleResult>(); // 保存所有page战报

    public string m_selectReplayID; // 记录 replayId,点击打开战报

	private string m_time;
	private int m_battleRound;
	private int m_startRound;

	private List<int> m_match;

    protected override void Awake()
    {
        base.Awake();

        // 位置设定，以右上为原点定位
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ArmyLookBattle);

		int armyId = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
		NetSender.Instance.SendGetArmyList((ixtador.GetArmyType)ixtador.GetArmyType.MATCH_RESULT, 1, armyId);
		
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_lookBtn = GetComp<UIButton>("contents/btn");

        // 初始化二级tab状态 (8进4 4进2 2进1 1胜)
        for (int i = 0; i < m_tabs.Length; i++)
        {
            m_tabs[i] = GetComp<UIRadioBtn>("contents/tabs2/tab" + i.ToString());
        }

        // 初始化滚动条
        m_list[0] = GetComp<MWGridList>("contents/list0/list");   // 8进4
        m_list[1] = GetComp<MWGridList>("contents/list1/list");   // 4进2
        m_list[2] = GetComp<MWGridList>("contents/list2/list");   // 2进1
        m_list[3] = GetComp<MWGridList>("contents/list3/list");   // 1胜

        // 给每个滚动条设定页数
        for(int j = 0; j<4; j++)
        {
			// Copied on each pass so each page callback keeps its own round rather than the shared
			// loop variable.
			int currRound = j;
			int num = m_listPageNum[currRound];
            for(int i = 0; i< num; i++)
            {
               m_list[j].AddPage();
            }

			// Paging a list selects that round's match on the new page.
			m_list[j].m_changePageCallback = (int fromPage, int toPage) => {SelectCallback(currRound, toPage);};

        }

        // 初始化顶部tab状态 4进2 2进1 1进1 1胜
        for (int i = 0; i < m_tabPages.Length; i++)
        {
            m_tabPages[i] = GetComp<UIRadioBtn>("contents/tabs/tab" + i.ToString());
        }

        // 初始化4个page
        for (int i = 0; i < m_pageContents.Length; i++)
        {
            m_pageContents[i] = GetComp<Transform>("contents/list" + i.ToString()).gameObject;
        }

		m_subArmyBattle = EventManager.Subscribe("army:armybattle");

		m_subArmyBattle.Handler = (args) => {SetAllArmyMess(args);}; 

    }

	private void SelectCallback(int round, int toPage)
	{
		int index = GetIndexFromRoundPage(round, toPage);
		// Only rounds already built by SetRoundBattle have entries, so paging before the event
		// arrives does nothing.
		if (m_result.ContainsKey(index))
		{
			SelectArmyBattle(m_result[index], round, toPage);
		}
	}

	private void SelectArmyBattle(ArmyBattleResult result, int round, int page)
	{
		ShowTab2Button(round, page);

		// Replay is allowed only for a decided match with both armies present. m_selectReplayID
		// keeps the last valid id.
		if (string.IsNullOrEmpty (result.replayID)) {
			m_lookBtn.controlIsEnabled = false;
		} else {
			m_lookBtn.controlIsEnabled = true;
			m_selectReplayID = result.replayID;
		}
	}

	// 参加战斗的所有公会
	private void SetAllArmyMess(object[] args)
	{
 		List<ArmyBattleResultInfo> listInfo = (List<ArmyBattleResultInfo>)args[0];
		m_match = (List<int>)args[1];
		m_time = (string)args[2];

		// Both values feed SetTabButton, which enables tabs from the start round to the last round
		// with known entrants.
		m_battleRound = GetBattleRound();
		m_startRound = GetBattleStartRound(listInfo.Count);
		

 		foreach(ArmyBattleResultInfo info in listInfo)
		{
			// Keyed by army id, so later duplicates overwrite earlier ones. Every non-zero id in
			// m_match must be present, because GetArmyBattleResult indexes the dictionary
			// directly.
			m_armyDict[info.m_armyID] = new ArmyBattleArmy(info);
		}

		SetTabButton(m_startRound, m_battleRound);
		m_tabPages[m_startRound].Value = true;
	}

	private void SetTabButton(int startRound, int totalRound)
	{
		for (int i = 0; i < m_tabPages.Length; i++)
		{
			// Tabs outside the range are disabled and their lists are not built.
			bool enabled = (i >= startRound) && (i <= totalRound);
			m_tabPages[i].controlIsEnabled = enabled;
			if (enabled)
			{
				SetRoundBattle(i);
			}
		}
	}

	private void SetRoundBattle(int round)
	{
		MWGridList grid = m_list[round];
		int count = m_listPageNum[round];
		for (int i = 0; i < count; i++)
		{
			// Each page holds exactly one match, so the page is cleared before the match is added
			// again.
			grid.ClearPage(i);
			int index = GetIndexFromRoundPage(round, i);
			ArmyBattleResult result = GetArmyBattleResult(round, i);
			m_result[index] = result;
			grid.AddItem(i, new object[] { result });
		}
	}

	private ArmyBattleResult GetArmyBattleResult(int round, int page)
	{
		ArmyBattleResult result = new ArmyBattleResult();
 		int prev = 0;
		if (round > 0)
		{
			prev = m_matchCount[round - 1];
		}

		// Entrants of match page p in round r are at prev+2p and prev+2p+1, and the winner is at
		// m_matchCount[r]+p. For example, round 1 page 2 reads slots 20 and 21, with the winner at
		// slot 26.
		prev += 2 * page;

		int matchIndex = m_matchCount[round] + page;
		int player1 = m_match[prev];
		int player2 = m_match[prev + 1];

		int win = 0;
		// A slot value of 0 means empty. The winner counts only if it equals a non-zero entrant;
		// otherwise m_win stays 0.
		if (matchIndex < m_match.Count)
		{
			if (m_match[matchIndex] == player1 && player1 != 0)
			{
				win = -1;
			}
			else if (m_match[matchIndex] == player2 && player2 != 0)
			{
				win = 1;
			}
		}

		if (player1 != 0)
		{
			result.m_left = m_armyDict[player1];
		}
		if (player2 != 0)
		{
			result.m_right = m_armyDict[player2];
		}
		result.m_win = win;
		result.m_page = page;
		if ((player1 != 0) && (player2 != 0) && (win != 0))
		{
			// The replay id combines the time string, the round and the page.
			result.replayID = string.Format("army-{0}-{1}-{2}", m_time, round, page);
		}
		return result;
	}

	private int GetIndexFromRoundPage(int round, int page)
	{
		// Gives a unique key for rounds 0-3 and pages 0-7. For example, round 2 page 1 gives 12.
		return page * 10 + round;
	}

	private ArmyBattleResultInfo GetInfo(List<ArmyBattleResultInfo> armys, int armyId)
	{
		foreach ( ArmyBattleResultInfo info in armys){

			if (info.m_armyID == armyId)
				return info;
		}
		return null;
	}

	// 获取从第几轮开始
	private int GetBattleStartRound(int armyCount)
	{
		// More than 8 armies starts at round 0, 5-8 at round 1, 3-4 at round 2, and fewer at round
		// 3.
		if (armyCount > 8)
		{
			return 0;
		}
		if (armyCount > 4)
		{
			return 1;
		}
		if (armyCount > 2)
		{
			return 2;
		}
		return 3;
	}

	// 已经进行到第几轮了
	private int GetBattleRound()
	{
		// Finds the stage whose cumulative count equals the slot list length. That stage counts as
		// reached only if some slot in its last block is non-zero. For example, 24 slots with any
		// of 16-23 set gives 1, and all zero gives 0. A length that matches no stage gives 0.
		for (int i = 0; i < m_matchCount.Length; i++)
		{
			if (m_match.Count == m_matchCount[i])
			{
				int round = i;
				if (round > 0)
				{
					int prev = m_matchCount[round - 1];
					int next = m_matchCount[round];
					bool finish = false;
					for (int j = prev; j < next; j++)
					{
						if (m_match[j] > 0)
						{
							finish = true;
							break;
						}
					}

					return finish ? round : round - 1;
				}
				return i;
			}
		}
		return 0;
	}

    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate((ui) =>
        {
            Close();
        });

        m_lookBtn.SetValueChangedDelegate(ClickLookBattle);

        for (int i = 0; i < m_tabPages.Length; i++)
        {
            int index = i;
            m_tabPages[i].SetValueChangedDelegate((ui) =>
                {
                   if(m_tabPages[index].Value)
                   {
                        ClickTopTabs(index);    
                   }
                   
                });
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
		
        if (null != m_subArmyBattle)
        {
            m_subArmyBattle.Unsubscribe();
        }
    }

    // 点击查看战报
    private void ClickLookBattle(IUIObject ui)
    {
		if (!string.IsNullOrEmpty(m_selectReplayID))
		{
			LocalLogic.StartBattleRecordFromWeb(m_selectReplayID, string.Empty, string.Empty);
		}
    }

    // 点击顶部按钮
    private void ClickTopTabs(int index)
    {
		ShowPage(index);
		// Resets to the first match, then refreshes the second-level tabs and the replay button
		// for it.
		m_list[index].SetPage(0);
		SelectCallback(index, 0);
    }

    // 显示对应页 index=页数
    private void ShowPage(int index)
    {
		for (int i = 0; i < m_tabPages.Length; i++)
        {
            if (i == index)
            {
                MWGUITools.ShowGameObject(m_pageContents[i], PAGE_CONTENT_Z);
            }
            else
            {
                MWGUITools.HideGameObject(m_pageContents[i]);
            }
        }
    }

    // 显示二级tab按钮 round = 几级（0 = 8进4 1= 4进2）  page = 页数第几页（4页page= 2 就是显示下标-4到7的人名）
    private void ShowTab2Button(int round, int page)
    {
        for (int i = 0; i < m_tabs.Length; i++)
        {
            UIRadioBtn tab = m_tabs[i];
			// Round 3 hides all secondary tabs. Rounds 2, 1 and 0 show the middle 2, the middle 4
			// or all 8, and select the tab at the page offset. For example, round 1 page 1 selects
			// tab 3.
			if (round == 3)
			{
				tab.Hide(true);
			}
			else if (round == 2)
			{
				tab.Hide((i < 3) || (i > 4));
				if (!tab.IsHidden())
				{
					m_tabs[i].Value = i == 3 + page;
				}
			}
			else if (round == 1)
			{
				tab.Hide((i < 2) || (i > 5));
				if (!tab.IsHidden())
				{
					m_tabs[i].Value = i == 2 + page;
				}
			}
			else if (round == 0)
			{
				tab.Hide(false);
				m_tabs[i].Value = i == page;
			}
   
        }

    }
}
