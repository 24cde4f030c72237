/*
 * Shows the elite-instance page, with one grid page per elite town from TownID.eliteTown up to the
 * table's max elite town. Awake hides the contents, builds every page with placeholder items,
 * requests elite info and subscribes to "elite:info". The contents appear only once OnEliteInfo
 * runs. OnEliteInfo chooses the town to open from the static hyper and previous-town values and
 * the player's elite progress. It then rebuilds each page through UpdateList and calls SetTownPage
 * to sync the pager, arrows, sweep button and drop hint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_InstanceJ : MWGUIPageMobile
{
    /// <summary>
    /// These are set by other code to jump to a stage when the page opens. OnEliteInfo consumes
    /// them and resets them to -1.
    /// </summary>
    public static int m_hyperTownID = -1;
    public static int m_hyperStageID = -1;
    /// <summary>
    /// The stage whose item UpdateList highlights; -1 highlights none.
    /// </summary>
    public static int m_nowStageID = -1;
	public AutoBattleMobile m_autoBattlePrefab;
	public MWSuperLabel m_townName;
	public PageMonitor m_pager;
	public UIButton m_btnReset;
	public UIButton m_btnSaoDang;
	UIButton m_closeBtn;
	MWGridList m_list;
	UIButton m_btnBuyTili;
	MWSuperLabel m_textTili;

	List<TownData> m_towns;
	/// <summary>
	/// One entry per page, with the same index as m_towns: whether the sweep button is enabled.
	/// UpdateList fills it.
	/// </summary>
	List<bool> m_canSaoDang;
	/// <summary>
	/// One list per page holding the stages left after trimming. The sweep button takes its stages
	/// from here.
	/// </summary>
	List<List<StageData>> m_stages;

	bool m_clicked = false;

	ISubscriber m_subEliteInfo;

	/// <summary>
	/// Copies of the static hyper values taken in OnEliteInfo. OnClick reuses them to reopen the
	/// page after a scene change.
	/// </summary>
	int m_hyperTown;
	int m_hyperStage;

	UIButton m_btnTownLeft;
	UIButton m_btnTownRight;
	MWSuperLabel m_TownNameLeft;
	MWSuperLabel m_TownNameRight;
	MWSuperLabel m_fallPrompt;

	/// <summary>
	/// The index into m_towns of the visible page. The arrow buttons move it, and SetTownPage
	/// stores it.
	/// </summary>
	int m_currPage;

	protected override void Awake()
	{
		base.Awake();
		this.transform.localPosition = new Vector3
		(
			-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
			MWGUIManagerMobile.m_guiz_Instance
		);
		//隐藏内容
		MWGUITools.Hide(this.GetComp<Transform>("contents").gameObject);
		//关闭按钮
		m_closeBtn = this.GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
		{
			Close();
		});
		m_textTili = this.GetComp<MWSuperLabel>("contents/textTili");
		//更新list
		m_list = this.GetComp<MWGridList>("contents/list");
		//买体力按钮
		m_btnBuyTili = this.GetComp<UIButton>("contents/btnBuyTili");
		m_btnTownLeft = this.GetComp<UIButton>("contents/btnLeft");
		m_btnTownRight = this.GetComp<UIButton>("contents/btnRight");
		m_TownNameLeft = this.GetComp<MWSuperLabel>("contents/townNameLeft");
		m_TownNameLeft.Text = string.Empty;
		m_TownNameRight = this.GetComp<MWSuperLabel>("contents/townNameRight");
		m_TownNameRight.Text = string.Empty;
		m_fallPrompt = this.GetComp<MWSuperLabel>("contents/bgPic/textFallPrompt");
		m_fallPrompt.Text = string.Empty;
		//回调--买体力
		m_btnBuyTili.SetValueChangedDelegate((o) =>
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
				ErrorHint.AddNetworkDelay();
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
				NetSender.Instance.SendUseDaily((int)DailyType.DAILY_POWER);
			}
		});

		NetSender.Instance.SendGetEliteInfo();

		m_subEliteInfo = EventManager.Subscribe("elite:info");
		m_subEliteInfo.Handler = OnEliteInfo;

		m_towns = new List<TownData>();
		m_canSaoDang = new List<bool>();
		m_stages = new List<List<StageData>>();
		// Every page is filled at once, with the second item field true so each item is a
		// placeholder. UpdateList later overwrites these items in place.
		for (int townID = (int)TownID.eliteTown; townID <= Globals.Instance.TownTable.GetMaxEliteTown(); ++townID)
		{
			TownData town = Globals.Instance.TownTable.GetTown(townID);
			m_towns.Add(town);
			m_canSaoDang.Add(false);
			m_stages.Add(new List<StageData>());
			var stages = Globals.Instance.StageTable.GetEliteStagesByTown(townID);
			int page = m_list.AddPage();
			foreach (var stageData in stages)
			{
				m_list.AddItem(page, new object[] { stageData, true, (Action<StageData>)OnClick, false });
			}
		}
		m_pager.SetPageCount(m_list.PageCount);
		m_pager.SetPage(0);
		
		// Swiping the grid to page "to" runs SetTownPage, so the pager, labels and buttons follow
		// the list.
		m_list.m_changePageCallback = (from, to) =>
		{
			SetTownPage(m_towns[to].m_id);
		};
		
		PlayerPropertyMain ppm = Globals.PPM;
		DailyInfo info = ppm.m_dailyInfo;
		// The reset button is wired only while the daily reset item has uses left. The cost comes
		// from PayTable by use count. If m_rmb is below the cost, a failure tip replaces the pay
		// box. A cost of 0 sends the reset without asking.
		DailyItem itm = info.GetItem((int)ixtador.Enums.Daily.DAILY_RESETELITE);
		if (itm != null && itm.m_cnt > 0)
		{
			m_btnReset.controlIsEnabled = true;
			m_btnReset.SetValueChangedDelegate((o) =>
			{
				int cost = Globals.Instance.PayTable.GetResetEliteMoney(itm.m_useCnt);
				if (cost > 0)
				{
					int rmb = ppm.m_rmb;
					if (rmb < cost)
					{
						FailTipPublisher.Instance().NotifyFailTipFrom(-1002, SE.DES.ERR_44);
					}
					else
						Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1 +
							string.Format("本次重置将花费{0}{1}金币{2}。", GUIColors.C2, cost, GUIColors.C1),
						30022, () => NetSender.Instance.SendResetEliteInfo());
				}
				else
					NetSender.Instance.SendResetEliteInfo();
			});
		}
		else
			m_btnReset.controlIsEnabled = false;
		// This page closes whenever a close-all-windows event is raised. OnDestroy removes the
		// subscription.
		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = delegate(object[] args)
			{
				Close();
			};
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subEliteInfo != null)
			m_subEliteInfo.Unsubscribe();
		if (m_subClose != null)
			m_subClose.Unsubscribe();
	}
	private ISubscriber m_subClose;

	protected override void Start()
	{
		base.Start();
		m_btnSaoDang.Hide(false);

		// The reset button is visible only for VIP levels that are allowed to reset. The level is
		// derived from m_vipRmb.
		int lv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
		m_btnReset.Hide(!Globals.Instance.VIPUpgradeTable.CheckCanEliteReset(lv));
		m_btnTownLeft.Hide(true);
		m_btnTownRight.Hide(true);
		m_TownNameLeft.Hide(true);
		m_TownNameRight.Hide(true);
		// The arrows keep m_currPage within 0..m_towns.Count-1. SetTownPage re-runs on each click,
		// even at the ends.
		m_btnTownLeft.SetValueChangedDelegate((IUIObject iObj) =>
			{
				if (m_currPage > 0)
					m_currPage--;
				SetTownPage(m_towns[m_currPage].m_id);
			});
		m_btnTownRight.SetValueChangedDelegate((IUIObject iObj) =>
			{
				if (m_currPage < m_towns.Count - 1)
					m_currPage++;
				SetTownPage(m_towns[m_currPage].m_id);
			});

	}
	private int m_currentTili = -1;
	protected override void Update()
	{
		base.Update();
		PlayerPropertyMain ppm = Globals.PPM;
		if (ppm.m_power != m_currentTili)
		{
			m_textTili.Text = MultiLang.Format("`instance/tili`", ppm.m_power);
			m_currentTili = ppm.m_power;
		}
	}
	/// <summary>
	/// Shared across page instances. While it is true, a hyper stage keeps its highlight even if
	/// that stage is already cleared.
	/// </summary>
	public static bool m_fisrtIn = true;
	/// <summary>
	/// The link town of the last stage entered through OnClick, used to reopen on that town. It is
	/// reset after each OnEliteInfo.
	/// </summary>
	public static int m_prevTownId = -1;
	void OnEliteInfo(object[] args)
	{
		m_hyperStage = m_hyperStageID;
		m_hyperTown = m_hyperTownID;
		
		PlayerPropertyMain ppm = Globals.PPM;
		int town = -1;

		// If the hyper stage is at or below m_eliteNextStage, its town opens and it is
		// highlighted, with two exceptions. One is when it equals the next stage and also
		// m_eliteStage. The other is when it is cleared and this is not the first entry. If it is
		// beyond progress, the next stage and its town are used instead.
		if (m_hyperStageID > 0)
		{
			if (Globals.Instance.StageTable.CheckEliteStageEqualLess(m_hyperStageID, ppm.m_eliteNextStage))//精英副本已解锁
			{
				town = m_hyperTownID;
				m_nowStageID = m_hyperStageID;
				if (Globals.Instance.StageTable.CheckEliteStageEqualLess(ppm.m_eliteNextStage, m_hyperStageID))
				{
					if (ppm.m_eliteStage == m_hyperStageID)
					{
						m_nowStageID = -1;
					}
					else
					{
						m_nowStageID = m_hyperStageID;
					}
				}
				else
				{
					if (!m_fisrtIn && ppm.m_clearStages.Contains(m_hyperStageID))
					{
						m_nowStageID = -1;
					}
				}
			}
			else//尚未解锁 都是在逐渐解锁的过程中
			{
				m_nowStageID = ppm.m_eliteNextStage;
				town = Globals.Instance.StageTable.GetTownIdByEliteID(ppm.m_eliteNextStage);
			}
		}
		else
		{
			//非上面情况却 还当前到达的位置还没有解锁 则跳转到最后一个解锁的副本
			m_nowStageID = -1;
			if (m_prevTownId != -1)
				town = m_prevTownId;
			else if (ppm.m_eliteNextStage == -1)
				town = (int)TownID.eliteTown;
			else if (ppm.m_eliteNextStage == 29999)
			{
				if (ppm.m_eliteStage == 20000)//通关前一天的
				{
					town = (int)TownID.eliteTown;
				}
				else//通关次日的
				{
					town = Globals.Instance.StageTable.GetTownIdByEliteID(ppm.m_eliteStage);
				}
			}
			else
				town = Globals.Instance.StageTable.GetTownIdByEliteID(ppm.m_eliteNextStage);
		}
		
		// maxTown is the town holding m_eliteNextStage. Only pages from that town onward get
		// trimmed in UpdateList.
		int maxTown = Globals.Instance.StageTable.GetTownIdByEliteID(ppm.m_eliteNextStage);
		UpdateList(maxTown);

		SetTownPage(town);
		// The statics are reset after use, so a later open without new values falls back to player
		// progress.
		m_prevTownId = -1;
		m_hyperStageID = -1;
		m_hyperTownID = -1;

		SetResetBtnStage();

		//显示内容
		MWGUITools.Show(this.GetComp<Transform>("contents").gameObject);
	}

	void SetTownPage(int town)
	{
		var townData = Globals.Instance.TownTable.GetTown(town);
		// page is the town's index in m_towns. It drives the pager, the grid, the sweep state and
		// the arrow labels.
		int page = m_towns.FindIndex(delegate(TownData td){ return td.m_id == town; });
		m_pager.SetPage(page);
		m_list.SetPage(page);

		m_townName.Text = GUIColors.C5 + townData.m_name;

		m_btnSaoDang.controlIsEnabled = m_canSaoDang[page];
		// The handler captures this page. On click it sends every stage of the page that is not in
		// m_clearStages to auto battle. Each call replaces the previous handler.
		m_btnSaoDang.SetValueChangedDelegate((o) =>
			{
				List<StageData> sd = new List<StageData>();
				foreach (var stage in m_stages[page])
				{
					if (!Globals.PPM.m_clearStages.Contains(stage.m_id))
						sd.Add(stage);
				}
				CreateAutoBattle(sd);
			});

		// On the first page only the right arrow shows, and only when there is more than one town.
		// The last page shows only the left arrow, and middle pages show both. Each label names
		// the neighbouring town.
		if (page == 0)
		{
			m_btnTownLeft.Hide(true);
			m_TownNameLeft.Hide(true);
			if (m_towns.Count > 1)
			{
				m_btnTownRight.Hide(false);
				m_TownNameRight.Hide(false);
				TownData nextTownData = Globals.Instance.TownTable.GetTown(m_towns[page + 1].m_id);
				m_TownNameRight.Text = GUIColors.C1 + nextTownData.m_name;
			}
			else
			{
				m_btnTownRight.Hide(true);
				m_TownNameRight.Hide(true);
			}
		}
		else if (page == m_towns.Count - 1)
		{
			m_btnTownLeft.Hide(false);
			m_btnTownRight.Hide(true);
			m_TownNameLeft.Hide(false);
			m_TownNameRight.Hide(true);
			TownData prevTownData = Globals.Instance.TownTable.GetTown(m_towns[page - 1].m_id);
			m_TownNameLeft.Text = GUIColors.C1 + prevTownData.m_name;
		}
		else
		{
			m_btnTownLeft.Hide(false);
			m_btnTownRight.Hide(false);
			m_TownNameLeft.Hide(false);
			m_TownNameRight.Hide(false);
			TownData prevTownData = Globals.Instance.TownTable.GetTown(m_towns[page - 1].m_id);
			m_TownNameLeft.Text = GUIColors.C1 + prevTownData.m_name;
			TownData nextTownData = Globals.Instance.TownTable.GetTown(m_towns[page + 1].m_id);
			m_TownNameRight.Text =  GUIColors.C1 + nextTownData.m_name;
		}
		// The drop hint uses the first entry of the town's reward list. It shows the first 11
		// characters of that item's name, coloured by the item's quality.
		TownData townD = Globals.Instance.TownTable.GetTown(m_towns[page].m_id);
		List<int> rewards = townD.GetRewardList();
		ItemData item = Globals.Instance.ItemTable.GetItem(rewards[0]);
		m_fallPrompt.Text = GUIColors.C13 + "掉落提示:通关副本后，将获得" + MWGUIStringUtility.GetColorByItemQuality(item.m_quality) + "[" + item.m_name.Substring(0, 11) + MWGUIStringUtility.GetColorByItemQuality(item.m_quality) + "套装制作卷轴]";

		m_currPage = page;
	}

	/// <summary>
	/// Rebuilds every page in place. Pages before maxTown keep all stages playable. For maxTown and
	/// later, m_eliteNextStage 20000 keeps only the first stage, and 29999 keeps all stages. Any
	/// other value that is found cuts the stages after it. Example: with 8 stages and the next
	/// stage at index 3, indices 4..7 go and passNode becomes 3.
	/// </summary>
	void UpdateList(int maxTown)
	{
		PlayerPropertyMain ppm = Globals.PPM;
		for (int page = 0; page < m_list.PageCount; ++page)
		{
			int townID = m_towns[page].m_id;
			TownData town = Globals.Instance.TownTable.GetTown(townID);
			List<StageData> stages = new List<StageData>(Globals.Instance.StageTable.GetEliteStagesByTown(townID));
			m_stages[page] = stages;
			int passNode = stages.Count - 1;
			if (townID >= maxTown)
			{
				if (ppm.m_eliteNextStage == 20000)
				{
					stages.RemoveRange(1, stages.Count - 1);
					passNode = 0;
				}
				else if (ppm.m_eliteNextStage != 29999)
				{
					passNode = stages.Count - 1;
					int largerIndex = stages.FindIndex(
						(sd) => sd.m_id == ppm.m_eliteNextStage
					);
					if (largerIndex >= 0)
					{
						stages.RemoveRange(largerIndex + 1, stages.Count - largerIndex - 1);
						passNode = largerIndex;
					}
					passNode = Mathf.Clamp(passNode, 0, stages.Count - 1);
				}
				else
				{
					passNode = stages.Count - 1;
				}
			}


			int pageID = m_towns.FindIndex(delegate(TownData td){ return td.m_id == townID; });


			int i = 0;
			bool canSaoDang = false;

			foreach (var stageData in stages)
			{
				bool holder = i > passNode;
				// The sweep button turns on for a page once any playable stage is found that is
				// both uncleared and at or below m_eliteStage.
				if (canSaoDang == false && holder == false && !ppm.m_clearStages.Contains(stageData.m_id) && Globals.Instance.StageTable.CheckEliteStageEqualLess(stageData.m_id, ppm.m_eliteStage))
				{
					canSaoDang = true;
				}
				m_list.UpdateItem(pageID, i, new object[] { stageData, holder, (Action<StageData>)OnClick, stageData.m_id == m_nowStageID});
				i++;

			}
			// Items left over from a longer earlier build are deleted from the end. c is read only
			// once, so k simply counts how many items to remove.
			for (int k = i, c = m_list.GetPageItemCount(pageID); k < c; ++k)
				m_list.DeleteItem(pageID, m_list.GetPageItemCount(pageID) - 1);
			m_canSaoDang[page] = canSaoDang;
		}
	}

	void OnClick(StageData sd)
	{
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ChangeScene))
		{
			ErrorHint.AddNoDisplay();
			return;
		}
		else
		{
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ChangeScene);
			NetSender.Instance.SendChangeScene(sd.m_id);

			// The link town is remembered for the next open. When "scene:changed" fires and the
			// scene id matches the one current at click time, the handler reopens the elite page
			// with the saved hyper values and unsubscribes.
			m_prevTownId = sd.m_linkTown;
			ISubscriber sub = EventManager.Subscribe("scene:changed");
			int currentScene = Globals.Instance.SceneManager.SceneID;
			sub.Handler = delegate(object[] args)
				{
					if (Globals.Instance.SceneManager.SceneID == currentScene)
					{
						Globals.Instance.GUIManagerMobile.Create_JingYingFuBen(m_hyperTown, m_hyperStage, false);
						sub.Unsubscribe();
					}
				};

		}
	}

	/// <summary>
	/// Sets the statics for an elite sweep of the given stages in the grid's current town. This
	/// page closes once the auto battle starts.
	/// </summary>
	void CreateAutoBattle(List<StageData> sd)
	{
        AutoBattleMobile.m_stages = sd;
        AutoBattleMobile.m_isElite = true;
		AutoBattleMobile.m_townId = m_towns[m_list.CurrentPage].m_id;
        var ab = UnityEngine.Object.Instantiate(m_autoBattlePrefab) as AutoBattleMobile;
		ab.m_startCallback = delegate()
		{
			Close();
		};
	}

	/// <summary>
	/// Refreshes only the reset button's enabled state from the daily reset item. The click handler
	/// is not touched here.
	/// </summary>
	void SetResetBtnStage()
	{
		DailyInfo info = Globals.PPM.m_dailyInfo;
		DailyItem rItm = info.GetItem((int)ixtador.Enums.Daily.DAILY_RESETELITE);
		if (rItm != null && rItm.m_cnt > 0)
		{
			m_btnReset.controlIsEnabled = true;
		}
		else
			m_btnReset.controlIsEnabled = false;
	}
}
