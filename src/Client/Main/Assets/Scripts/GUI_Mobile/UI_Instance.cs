/*
 * Builds the town-instance page for the town in the static m_sceneId. Awake reads that town's
 * stages, trims the list against the player's m_nextStageID and the pending hyper stage, and fills
 * a one-page grid whose items call OnItemSelected to enter a stage or OnSaoDang to start an auto
 * battle. The buy-stamina button and a "net:daily_change" subscription follow the daily power
 * item. Update redraws the stamina label only when the power value changes. m_sceneId must be set
 * before the page is created, because Awake reads it at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Instance : MWGUIPageMobile
{
	/// <summary>
	/// Read only once, in Awake, so it has to be assigned before this page is instantiated.
	/// </summary>
	public static int m_sceneId;
	public AutoBattleMobile m_autoBattlePrefab;
	UIButton m_closeBtn;
	MWGridList m_list;
	UIButton m_btnBuyTili;
	MWSuperLabel m_textTili;
	SpriteText m_text;

	List<StageData> m_stages;

	bool m_clicked = false;

	ISubscriber m_subDaily;

	protected override void Awake()
	{
		base.Awake();
		this.transform.localPosition = new Vector3
		(
			-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
			MWGUIManagerMobile.m_guiz_Instance
		);
		m_closeBtn = this.GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
		{
			Close();
		});
		m_textTili = this.GetComp<MWSuperLabel>("contents/textTili");
		m_list = this.GetComp<MWGridList>("contents/list");
		m_btnBuyTili = this.GetComp<UIButton>("contents/btnBuyTili");
		m_text = this.GetComp<SpriteText>("contents/text");
		m_list.AddPage();
		List<StageData> s = Globals.Instance.StageTable.GetStagesByTown(m_sceneId);
		// The stages go into a new list because the code below calls RemoveRange on it, which
		// leaves the list returned by the table unchanged.
		m_stages = new List<StageData>();
		m_stages.AddRange(s);
		PlayerPropertyMain ppm = Globals.PPM;
		int stageClear = ppm.m_nextStageID;
		// passNode is the last index drawn as a playable item, and every item after it becomes a
		// placeholder. A value of -1 makes every item a placeholder.
		int passNode = -1;
		m_text.Text = string.Empty;
		int hyperIndex = -1;
		// On this branch only the first three stages are kept, and passNode stays -1, so all three
		// show as placeholders.
		if (stageClear == 20000
			|| !(Globals.Instance.StageTable.checkStageUnlocked(stageClear, m_stages[0].m_id)))
		{//清完一天了
			//显示3个副本
			m_stages.RemoveRange(3, m_stages.Count - 3);
			passNode = -1;
		}
		else
		{//没清完一天
			//显示到当前副本+3
			passNode = m_stages.Count - 1;
			// hyperIndex is the stage matching LocalLogic.m_hyperStage. That item gets the
			// highlight flag, and the quest text is shown when a quest is attached.
			hyperIndex = m_stages.FindIndex(delegate(StageData sd)
				{
					return sd.m_id == Globals.Instance.LocalLogic.m_hyperStage;
				});
			if (hyperIndex >= 0)
			{
				QuestInfo hyperQuestInfo = Globals.Instance.LocalLogic.m_hyperQuestInfo;
				if (hyperQuestInfo != null)
					m_text.Text = hyperQuestInfo.GetQuestContent();
			}
			if (stageClear != 29999)
			{//第一个副本也没清完
				int clearIndex = m_stages.FindIndex(
					(sd) => sd.m_id == stageClear
					);
				if (clearIndex >= 0)
				{
					// Example: with 10 stages and the next stage at index 2, showUntil is 6, so
					// indices 6..9 are removed. passNode then clamps to 2, which leaves indices
					// 3..5 as placeholders.
					int showUntil = clearIndex + 4;//+4才对
					if (showUntil < m_stages.Count)
						m_stages.RemoveRange(showUntil, m_stages.Count - showUntil);
				}
				else
				{
					// If the next stage is not in this town, passNode stays at the last index and
					// every stage stays playable.
					clearIndex = passNode;
				}
				passNode = Mathf.Clamp(clearIndex, 0, m_stages.Count - 1);
				// On this branch the highlight is capped at passNode so it cannot land on a
				// placeholder. A value of -1 (no hyper stage) stays -1.
				hyperIndex = Mathf.Min(passNode, hyperIndex);
			}
		}
		int index = 0;
		foreach (var stageData in m_stages)
		{
			bool holder = false;
			string backup = "noIcon";
			if (index > passNode)
			{
				holder = true;
				Debug.Log(stageData.m_name);
			}
			else
			{
				if (!string.IsNullOrEmpty(stageData.m_backTex))
					backup = stageData.m_backTex;
			}
			bool canAutoBattle = Globals.PPM.CheckCanAutoBattle(stageData.m_id);
			// Item data order is: stage, enter callback, auto-battle callback, placeholder flag,
			// background texture, auto-battle allowed, highlighted. The texture is "noIcon" for
			// placeholders and for stages without one.
			m_list.AddItem(0, new object[] { stageData, (Action<StageData>)OnItemSelected, (Action<StageData>)OnSaoDang, holder, backup, canAutoBattle, index == hyperIndex });

			index++;
		}


		int itemHeight = m_list.m_spacingTop + m_list.m_spacingBottom + m_list.m_itemHeight;//每项的高度
		int column = m_list.m_column;
		// The grid scrolls so that the highlighted row is the second visible row. With 3 columns
		// and hyperIndex 7, (7-3)/3 = 1, so the offset is one itemHeight.
		if (hyperIndex >= 2 * column)//超过了两行，才可以滚
		{
			m_list.SetScroll(0,
				((hyperIndex - column) / column) * itemHeight
				);
		}

		m_btnBuyTili.SetValueChangedDelegate((o) =>
			{
				// The price comes from ActivityTable, based on how many times the daily power item
				// has been used. The request is sent only after the pay box confirms, and the
				// UseDaily wait lock blocks a second request while one is pending.
				DailyItem di = Globals.PPM.m_dailyInfo.GetItem((int)DailyType.DAILY_POWER);
				int cost = Globals.Instance.ActivityTable.GetStaminaCost(di.m_useCnt);
				Globals.Instance.GUIManagerMobile.ShowPayBox(
					string.Format("{0}花费{1}{2}金币{3}购买{4}体力", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1, 40)
					, 30023
					, () =>
					{
						if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
							ErrorHint.AddNetworkDelay();
						else
						{
							Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
							NetSender.Instance.SendUseDaily((int)DailyType.DAILY_POWER);
						}
					});
			});

		// The buy button is shown only while the daily power item has uses left. Start runs the
		// same check for the first display.
		m_subDaily = EventManager.Subscribe("net:daily_change");
		m_subDaily.Handler = delegate(object[] args)
			{
				DailyItem di = Globals.PPM.m_dailyInfo.GetItem((int)DailyType.DAILY_POWER);
				if (di != null && di.m_cnt > 0)
					m_btnBuyTili.Hide(false);
				else
					m_btnBuyTili.Hide(true);
			};
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subDaily != null)
			m_subDaily.Unsubscribe();
	}
	protected override void Start()
	{
		base.Start();
		DailyItem di = Globals.PPM.m_dailyInfo.GetItem((int)DailyType.DAILY_POWER);
		if (di != null && di.m_cnt > 0)
			m_btnBuyTili.Hide(false);
		else
			m_btnBuyTili.Hide(true);
	}
    /// <summary>
    /// Starting at -1 makes the first Update write the label for any non-negative power.
    /// </summary>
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

	void OnItemSelected(StageData sd)
	{
		// The scene-change wait lock allows only one change request at a time. The hyper stage is
		// cleared only after a request is actually sent.
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ChangeScene))
			ErrorHint.AddNoDisplay();
		else
		{
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ChangeScene);
			NetSender.Instance.SendChangeScene(sd.m_id);
			Globals.Instance.LocalLogic.m_hyperStage = -1;
		}
	}

	void OnSaoDang(StageData sd)
	{
		if (m_clicked == false)
		{
			CreateAutoBattle(sd);


		}
	}

	void CreateAutoBattle(StageData sd)
	{
		List<StageData> l = new List<StageData>();
		l.Add(sd);

		// AutoBattleMobile reads its setup from statics, so they are set before Instantiate. Here
		// the setup is a single non-elite stage.
		AutoBattleMobile.m_stages = l;
		AutoBattleMobile.m_isElite = false;
		var ab = UnityEngine.Object.Instantiate(m_autoBattlePrefab) as AutoBattleMobile;
	}
}
