/*
 * Drives the tower climbing page. It builds a column of 25 stage ladders and shows the current
 * layer, stage, monsters and rewards. It sends start, auto and reset requests under one shared
 * server-wait lock. Server state arrives through the "tower:info" event and is read from the main
 * player's NowTowerMessage, while "scene:back_town" finishes work held back while a battle started
 * by the Do button ran. Each update either returns the column to its home position or plays a
 * climb animation on the cleared ladder, whose end callback refreshes the texts and may scroll the
 * column 400 units, one unit per frame in Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Tower : MWGUIPageMobile
{
	/// <summary>
	/// Same count as m_towerLadders, whose size is written as the literal 25.
	/// </summary>
	public const int MAX_STAGE = 25;

	public TowerLadderPrefab m_rightPrefab;

	public TowerLadderPrefab m_leftPrefab;

	public RmbPrefab m_rmbPrefab;

	public MoneyPrefab m_moneyPrefab;

	private UIButton m_do;

	private UIButton m_reset;

	private UIButton m_autoDo;

	private PackedSprite m_num;

	private SpriteText m_text1;

	private SpriteText m_text2;

	private SpriteText m_text3;

	private PackedSprite m_okImg;

	private Transform m_towerL;

	private PackedSprite m_imgArrows;

	private Transform m_ladderT;

	private UIButton m_closeBtn;

	private SpriteText m_resetCountText;

	private Transform m_dongHua;

	/// <summary>
	/// One ladder per stage, at index Stage - 1; the array is filled once in Awake.
	/// </summary>
	private TowerLadderPrefab[] m_towerLadders = new TowerLadderPrefab[25];

	/// <summary>
	/// Five label slots; GetRewardMessage yields at most four lines, so at least one slot is always
	/// blanked.
	/// </summary>
	private SpriteText[] m_rewards = new SpriteText[5];

	/// <summary>
	/// Tower progress, re-read from m_ppm on each "tower:info" event; Layer above 5 is handled as
	/// the tower being finished, and Stage 0 is handled like Stage 1.
	/// </summary>
	private NowTowerMessage m_nowTowerMessage;

	private PlayerPropertyMain m_ppm;

	private bool m_isVIP = true;

	private int m_totalTime = 10;

	private int m_speed = 40;

	/// <summary>
	/// Frames left in the current scroll; Update moves m_ladderT down one unit per frame, so a full
	/// scroll is 400 units, four ladder heights of 100.
	/// </summary>
	private int m_climbNum = 400;

	private TowerData m_towerData;

	private List<TowerData> m_towerList;

	private int m_resetCount;

	private float m_time;

	/// <summary>
	/// Y positions of the tower side image for layers 1 to 5; SetTowerLPos reads index Layer - 1,
	/// with layers above 5 clamped to the last entry.
	/// </summary>
	private float[] m_towerLPos = new float[]
	{
		-468f,
		-403f,
		-340f,
		-254f,
		-196f
	};

	/// <summary>
	/// Phase of the one-second arrow bob, wrapped back to 0 in Update.
	/// </summary>
	private float m_arrowsPosTime;

	private bool m_arrowsUp;

	private bool m_arrowsDown;

	/// <summary>
	/// While this or m_isAutoBattle is set, the next "tower:info" does a full refresh plus
	/// InitState instead of animating a climb.
	/// </summary>
	private bool m_isFirstIn;

	private bool m_isAutoBattle;

	private bool m_startClimbLadder;

	private float m_climbTime;

	/// <summary>
	/// Set when Do sends a battle; while set, "tower:info" leaves the ladder alone and
	/// "scene:back_town" does the refresh or climb after the battle.
	/// </summary>
	private bool m_clickDoBtn;

	private bool m_battleEnd;

	/// <summary>
	/// Home position of the ladder column, restored by ClearLadder; InitState offsets from wherever
	/// the column currently is.
	/// </summary>
	private Vector3 m_ladderPos = new Vector3(373f, -510f, -0.2f);

	private ISubscriber m_subInfo;

	private ISubscriber m_subBattle;

	/// <summary>
	/// Resting Y of the bobbing arrow, 28 units above the current stage's ladder, set in
	/// UpdateArrowsPos.
	/// </summary>
	private float m_arrowsBaseY;

	protected override void Awake()
	{
		base.Awake();
		base.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Tower);
		// The content stays hidden until the "tower:info" handler shows it.
		MWGUITools.Hide(base.transform.Find("content").gameObject);
		base.transform.parent = Globals.Instance.transform;
		Transform transform = base.transform.Find("content");
		this.m_do = transform.Find("btn1").GetComponent<UIButton>();
		this.m_reset = transform.Find("btn2").GetComponent<UIButton>();
		this.m_resetCountText = transform.Find("countText").GetComponent<SpriteText>();
		this.m_resetCountText.Text = string.Empty;
		this.m_autoDo = transform.Find("btn3").GetComponent<UIButton>();
		// Starts with Do and Reset shown and the auto button hidden.
		this.SetAutoDoBtnState(false);
		this.m_num = transform.Find("num").GetComponent<PackedSprite>();
		this.m_text1 = transform.Find("text1").GetComponent<SpriteText>();
		this.m_text2 = transform.Find("text2").GetComponent<SpriteText>();
		this.m_text3 = transform.Find("text3").GetComponent<SpriteText>();
		this.m_text1.Text = string.Empty;
		this.m_text2.Text = string.Empty;
		this.m_text3.Text = string.Empty;
		this.m_okImg = transform.Find("okImg").GetComponent<PackedSprite>();
		this.m_towerL = transform.Find("towerL");
		this.m_ladderT = transform.Find("ladder");
		this.m_imgArrows = this.m_ladderT.Find("imgArrows").GetComponent<PackedSprite>();
		this.m_dongHua = this.m_ladderT.Find("ZST_Selected");
		this.m_closeBtn = base.GetComp<UIButton>("closeBtn");
		for (int i = 0; i < this.m_rewards.Length; i++)
		{
			this.m_rewards[i] = this.m_text3.transform.Find("reward" + i).GetComponent<SpriteText>();
			this.m_rewards[i].Text = string.Empty;
		}
		// Even indices use the right prefab at x 0 and odd ones the left prefab at x 195, each 100
		// units above the previous, giving a zigzag; index 3 (stage 4) is the left prefab at (195,
		// 300).
		for (int i = 0; i < this.m_towerLadders.Length; i++)
		{
			int num = 0;
			if (i % 2 == 0)
			{
				this.m_towerLadders[i] = (UnityEngine.Object.Instantiate(this.m_rightPrefab) as TowerLadderPrefab);
			}
			else
			{
				this.m_towerLadders[i] = (UnityEngine.Object.Instantiate(this.m_leftPrefab) as TowerLadderPrefab);
				num = 195;
			}
			this.m_towerLadders[i].transform.parent = this.m_ladderT;
			this.m_towerLadders[i].transform.localPosition = new Vector3((float)num, (float)(0 + i * 100), -0.1f);
			this.m_towerLadders[i].name = i.ToString();
			// Stages 5, 10, 15, 20 and 25 are flagged as boss levels.
			bool isBossLevel = (i + 1) % 5 == 0;
			this.m_towerLadders[i].SetData((i + 1).ToString(), isBossLevel);
			// When this ladder's climb animation ends, CallBackUpdateUI refreshes the page and may
			// scroll the column.
			this.m_towerLadders[i].m_climbLadderEndCallback = new Action(this.CallBackUpdateUI);
			if (i == this.m_towerLadders.Length - 1)
			{
				this.m_towerLadders[i].HideAllPoint();
			}
		}
		RmbPrefab rmbPrefab = UnityEngine.Object.Instantiate(this.m_rmbPrefab) as RmbPrefab;
		rmbPrefab.transform.parent = base.transform;
		rmbPrefab.transform.localPosition = new Vector3(29f, -34f, -0.1f);
		rmbPrefab.ShowText(true);
		MoneyPrefab moneyPrefab = UnityEngine.Object.Instantiate(this.m_moneyPrefab) as MoneyPrefab;
		moneyPrefab.transform.parent = base.transform;
		moneyPrefab.transform.localPosition = new Vector3(251f, -34f, -0.1f);
		moneyPrefab.ShowText(true);
		// When the reply reaches the handler below, m_isFirstIn is still true, so it does a full
		// refresh.
		NetSender.Instance.SendGetTowerInfo();
		this.m_isFirstIn = true;
		this.m_isAutoBattle = false;
		this.m_arrowsPosTime = 0f;
		this.m_subInfo = EventManager.Subscribe("tower:info");
		// Handles each tower state update from the server.
		this.m_subInfo.Handler = delegate(object[] args)
		{
			MWGUITools.Show(base.transform.Find("content").gameObject);
			this.SetTowerLPos();
			this.m_nowTowerMessage = this.m_ppm.m_nowTowerMessage;
			// A finished tower shows the done image and disables the buttons instead of showing
			// stage details.
			if (this.m_nowTowerMessage.Layer > 5)
			{
				this.SetTowerOver(true);
			}
			else
			{
				this.SetTowerOver(false);
				// First entry and finished auto battles jump straight to the new stage without
				// animation.
				if (this.m_isFirstIn || this.m_isAutoBattle)
				{
					this.UpdateUI();
					this.InitState();
					this.m_isFirstIn = false;
					this.m_isAutoBattle = false;
				}
				else if (!this.m_clickDoBtn)
				{
					// Reached only for updates not caused by Do; stage 0 or 1 returns the column
					// to its home position, any later stage plays the climb on the ladder just
					// cleared.
					if (this.CheckNeedClear())
					{
						this.ClearLadder();
						this.UpdateUI();
					}
					else
					{
						this.StartClimbLadder();
					}
				}
			}
			// Reset state and clipping are refreshed on every update, the finished tower included.
			this.SetResetBtnState();
			this.SetClippingRect();
		};
		this.m_subBattle = EventManager.Subscribe("scene:back_town");
		// On return from a battle started by Do, this does the refresh the info handler skipped,
		// then clears the flag so later updates animate directly.
		this.m_subBattle.Handler = delegate(object[] args)
		{
			if (this.m_nowTowerMessage.Layer > 5)
			{
				this.m_do.controlIsEnabled = false;
			}
			else
			{
				this.m_do.controlIsEnabled = true;
			}
			if (this.m_clickDoBtn)
			{
				if (this.CheckNeedClear())
				{
					this.ClearLadder();
					this.UpdateUI();
					this.InitState();
				}
				else
				{
					this.StartClimbLadder();
				}
				this.m_clickDoBtn = false;
			}
		};
	}

	protected override void Start()
	{
		base.Start();
		this.m_okImg.Hide(true);
		this.m_closeBtn.SetValueChangedDelegate(new EZValueChangedDelegate(delegate(IUIObject ui)
		{
			base.Close();
		}));
		// Do, Reset and Auto share the WAITTYPE_TowerBattle lock, so only one tower request can be
		// pending; a click while locked just adds a hint with no display.
		this.m_do.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_TowerBattle))
			{
				ErrorHint.AddNoDisplay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_TowerBattle);
				NetSender.Instance.SendStartTowerBattle(false);
				// Stays disabled until "scene:back_town" enables it again.
				this.m_do.controlIsEnabled = false;
				this.m_clickDoBtn = true;
			}
		});
		this.m_reset.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			// The price shown comes from the pay table for the used count of daily item 1012; the
			// reset is sent only if the player confirms the pay box.
			DailyItem item = this.m_ppm.m_dailyInfo.GetItem(1012);
			int towerResetPayByCount = Globals.Instance.TowerResetPayTable.GetTowerResetPayByCount(item.m_useCnt);
			Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1 + string.Format("本次重置将耗费{0}{1}金币", GUIColors.C2, towerResetPayByCount), 30021, delegate
			{
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_TowerBattle))
				{
					ErrorHint.AddNoDisplay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_TowerBattle);
					NetSender.Instance.SendResetTower();
				}
			});
		});
		this.m_autoDo.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_TowerBattle))
			{
				ErrorHint.AddNoDisplay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_TowerBattle);
				// Marks the coming "tower:info" for a full refresh rather than a climb.
				this.m_isAutoBattle = true;
				NetSender.Instance.SendStartTowerBattle(true);
			}
		});
		this.m_text1.Text = GUIColors.C5 + "当前位置";
		this.m_text2.Text = GUIColors.C5 + "当前怪物";
		this.m_text3.Text = GUIColors.C5 + "挑战奖励";
		// The info handler and SetResetBtnState read m_ppm, which is assigned here.
		this.m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		this.m_nowTowerMessage = this.m_ppm.m_nowTowerMessage;
		this.SetResetBtnState();
	}

	protected override void Update()
	{
		base.Update();
		// The page is hidden while a battle record plays and shown again afterwards.
		if (BattleRecord.m_isPlaying)
		{
			MWGUITools.HideGameObject(base.gameObject);
		}
		if (!BattleRecord.m_isPlaying)
		{
			MWGUITools.ShowGameObject(base.gameObject, 100f);
		}
		if (this.m_time > 0f)
		{
			this.m_time -= Time.deltaTime;
		}
		this.m_arrowsPosTime += Time.deltaTime;
		if (this.m_arrowsPosTime >= 1f)
		{
			this.m_arrowsPosTime = 0f;
		}
		Vector3 localPosition = this.m_imgArrows.transform.localPosition;
		this.m_imgArrows.transform.localPosition = new Vector3(localPosition.x, this.GetArrowPosY(this.m_arrowsPosTime), localPosition.z);
		// Scroll started by CheckAndClimbTower: one unit down per frame until 400 frames pass,
		// then the counter is set back for the next scroll.
		if (this.m_startClimbLadder)
		{
			this.m_climbNum--;
			Vector3 localPosition2 = this.m_ladderT.transform.localPosition;
			this.m_ladderT.transform.localPosition = new Vector3(localPosition2.x, localPosition2.y - 1f, localPosition2.z);
			if (this.m_climbNum == 0)
			{
				this.m_startClimbLadder = false;
				this.m_climbNum = 400;
			}
			this.SetClippingRect();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.m_subInfo != null)
		{
			this.m_subInfo.Unsubscribe();
		}
		if (this.m_subBattle != null)
		{
			this.m_subBattle.Unsubscribe();
		}
	}

	/// <summary>
	/// Stage 0 or 1 means the run is at its start, so the column is cleared rather than animated;
	/// this also keeps StartClimbLadder from indexing Stage - 2 below zero.
	/// </summary>
	private bool CheckNeedClear()
	{
		return this.m_nowTowerMessage.Stage == 1 || this.m_nowTowerMessage.Stage == 0;
	}

	/// <summary>
	/// Reset is disabled when daily item 1012 is missing or its m_cnt is 0. Otherwise the text
	/// shows the free resets left, looked up with m_useCnt - 1, or, with none free, the cost for
	/// m_useCnt together with m_cnt.
	/// </summary>
	private void SetResetBtnState()
	{
		DailyItem item = this.m_ppm.m_dailyInfo.GetItem(1012);
		if (item == null || item.m_cnt == 0)
		{
			this.m_reset.controlIsEnabled = false;
			this.m_resetCountText.Text = GUIColors.C1 + "今日重置次数已用完";
		}
		else
		{
			this.m_reset.controlIsEnabled = true;
			int freeCount = Globals.Instance.TowerResetPayTable.GetFreeCount(item.m_useCnt - 1);
			if (freeCount > 0)
			{
				this.m_resetCountText.Text = GUIColors.C1 + string.Format("今日还可免费重置{0}次", freeCount);
			}
			else
			{
				int towerResetPayByCount = Globals.Instance.TowerResetPayTable.GetTowerResetPayByCount(item.m_useCnt);
				this.m_resetCountText.Text = GUIColors.C1 + string.Format("花费{0}金币重置战神塔，回到第1层，今日还可重置{1}次", towerResetPayByCount, item.m_cnt);
			}
		}
	}

	/// <summary>
	/// Switches between the finished view (done image, Do disabled, stage texts hidden) and the
	/// normal view; SetAutoDoBtnState(false) also shows Do and Reset again.
	/// </summary>
	private void SetTowerOver(bool isOk)
	{
		if (isOk)
		{
			this.m_okImg.Hide(false);
			this.SetAutoDoBtnState(false);
			this.m_do.controlIsEnabled = false;
			this.m_text1.Hide(true);
			this.m_text2.Hide(true);
			this.m_text3.Hide(true);
		}
		else
		{
			this.m_okImg.Hide(true);
			this.m_do.controlIsEnabled = true;
			this.m_text1.Hide(false);
			this.m_text2.Hide(false);
			this.m_text3.Hide(false);
		}
	}

	/// <summary>
	/// Reads m_towerData, so UpdateUI or CallBackUpdateUI must load it first.
	/// </summary>
	private void SetStageBaseMessage()
	{
		this.m_num.PlayAnim(this.m_nowTowerMessage.Layer.ToString());
		this.m_text1.transform.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + "第" + this.m_nowTowerMessage.Stage + "关";
		Dictionary<MonsterData, int> monstersAndShowCountByStage = Globals.Instance.TowerTable.GetMonstersAndShowCountByStage(this.m_nowTowerMessage.Layer, this.m_nowTowerMessage.Stage);
		int num = 0;
		using (Dictionary<MonsterData, int>.Enumerator enumerator = monstersAndShowCountByStage.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<MonsterData, int> current = enumerator.Current;
				MonsterData key = current.Key;
				this.m_text2.transform.Find("text" + num).GetComponent<SpriteText>().Text = GUIColors.C1 + key.m_name + " x" + current.Value;
				num++;
			}
		}
		// Blanks monster rows past the stage's monster count; two monsters leave text2 empty.
		while (num < 3)
		{
			this.m_text2.transform.Find("text" + num).GetComponent<SpriteText>().Text = string.Empty;
			num++;
		}
		List<string> rewardMessage = this.GetRewardMessage(this.m_towerData);
		int i;
		for (i = 0; i < rewardMessage.Count; i++)
		{
			this.m_rewards[i].Text = rewardMessage[i];
		}
		while (i < this.m_rewards.Length)
		{
			this.m_rewards[i].Text = string.Empty;
			i++;
		}
	}

	/// <summary>
	/// Plays the ladder of the stage just cleared: Stage 6 plays index 4, stage 5's ladder. Buttons
	/// stay hidden until the animation's callback runs SetAutoDoBtnState.
	/// </summary>
	private void StartClimbLadder()
	{
		this.CloseAllButton(true);
		this.m_towerLadders[this.m_nowTowerMessage.Stage - 2].StartClimbLadder();
	}

	/// <summary>
	/// Calls InitState(false) on every ladder below the current stage, then lowers the column 100
	/// units per stage below the view's bottom stage; Stage 7 has bottom stage 5, so the column
	/// moves 400 down.
	/// </summary>
	private void InitState()
	{
		for (int i = 0; i < this.m_nowTowerMessage.Stage - 1; i++)
		{
			this.m_towerLadders[i].InitState(false);
		}
		int ladderBottomStage = this.GetLadderBottomStage();
		Vector3 localPosition = this.m_ladderT.transform.localPosition;
		this.m_ladderT.transform.localPosition = new Vector3(localPosition.x, localPosition.y - (float)((ladderBottomStage - 1) * 100), localPosition.z);
		this.SetClippingRect();
	}

	/// <summary>
	/// Picks the stage shown at the bottom of the view, where views start at 1, 5, 9, 13, 17 and
	/// 21. Stage 7 stops at i = 2 (7 &lt; 9) and returns 5; stages 0 to 4 return 1; 9 returns
	/// itself; 25 returns 21.
	/// </summary>
	private int GetLadderBottomStage()
	{
		int[] array = new int[]
		{
			1,
			5,
			9,
			13,
			17,
			21,
			25
		};
		int stage = this.m_nowTowerMessage.Stage;
		for (int i = 0; i < array.Length; i++)
		{
			if (stage == 25)
			{
				return 21;
			}
			if (stage == array[i])
			{
				return stage;
			}
			if (stage < array[i])
			{
				if (i <= 1)
				{
					return 1;
				}
				if (i < 21)
				{
					return array[i - 1];
				}
				return array[i - 2];
			}
		}
		return 1;
	}

	/// <summary>
	/// Full refresh used on first entry, after an auto battle and after a clear: reloads layer and
	/// stage data, then texts, reset state, button set and arrow.
	/// </summary>
	private void UpdateUI()
	{
		TowerTable towerTable = Globals.Instance.TowerTable;
		this.m_towerList = towerTable.GetTowerListByLayer(this.m_nowTowerMessage.Layer);
		this.m_towerData = towerTable.GetTowerDataByLayerAndStage(this.m_nowTowerMessage.Layer, this.m_nowTowerMessage.Stage);
		this.SetStageBaseMessage();
		this.SetResetBtnState();
		this.SetAutoDoBtnState(this.m_nowTowerMessage.CanAutoBattle);
		this.UpdateArrowsPos();
	}

	/// <summary>
	/// Same refresh, run when a climb animation ends, then a possible column scroll.
	/// </summary>
	private void CallBackUpdateUI()
	{
		TowerTable towerTable = Globals.Instance.TowerTable;
		this.m_towerList = towerTable.GetTowerListByLayer(this.m_nowTowerMessage.Layer);
		this.m_towerData = towerTable.GetTowerDataByLayerAndStage(this.m_nowTowerMessage.Layer, this.m_nowTowerMessage.Stage);
		this.SetStageBaseMessage();
		this.SetResetBtnState();
		this.SetAutoDoBtnState(this.m_nowTowerMessage.CanAutoBattle);
		this.UpdateArrowsPos();
		this.CheckAndClimbTower();
	}

	/// <summary>
	/// Layer 1 gives -468; layers 5 and above give -196.
	/// </summary>
	private void SetTowerLPos()
	{
		Vector3 localPosition = this.m_towerL.localPosition;
		this.m_towerL.localPosition = new Vector3(localPosition.x, this.m_towerLPos[Mathf.Min(this.m_nowTowerMessage.Layer, this.m_towerLPos.Length) - 1], localPosition.z);
	}

	/// <summary>
	/// Puts the highlight and arrow on the current stage's ladder, using index 1 for stage 0, and
	/// restarts the bob from its base.
	/// </summary>
	private void UpdateArrowsPos()
	{
		int index = (this.m_nowTowerMessage.Stage != 0) ? (this.m_nowTowerMessage.Stage - 1) : 1;
		Vector3 localPosition = this.m_towerLadders[index].transform.localPosition;
		this.m_dongHua.localPosition = new Vector3(localPosition.x, localPosition.y, -5f);
		this.m_arrowsBaseY = localPosition.y + 28f;
		this.m_imgArrows.transform.localPosition = new Vector3(localPosition.x, this.m_arrowsBaseY, -0.5f);
		this.m_arrowsPosTime = 0f;
	}

	/// <summary>
	/// Triangle wave: rises 18 units per second for half a second and falls back over the next,
	/// peaking 9 above m_arrowsBaseY at 0.5 and reaching it again at 1.
	/// </summary>
	private float GetArrowPosY(float time)
	{
		if (time <= 0.5f)
		{
			return this.m_arrowsBaseY + 18f * time;
		}
		return this.m_arrowsBaseY - 18f * (time - 1f);
	}

	/// <summary>
	/// Labels for the five stages in the group holding nowLevel; nowLevel 7 gives group 1 and
	/// stages 6 to 10.
	/// </summary>
	public string[] GetPassDes(int nowLevel)
	{
		int num = (nowLevel - 1) / 5;
		string[] array = new string[5];
		for (int i = 1; i <= 5; i++)
		{
			array[i - 1] = "第" + (i + num * 5) + "关";
		}
		return array;
	}

	/// <summary>
	/// Auto mode shows only the auto button; otherwise Do and Reset show and auto is hidden.
	/// </summary>
	private void SetAutoDoBtnState(bool canAuto)
	{
		if (canAuto)
		{
			this.m_autoDo.Hide(false);
			this.m_reset.Hide(true);
			this.m_do.Hide(true);
		}
		else
		{
			this.m_autoDo.Hide(true);
			this.m_reset.Hide(false);
			this.m_do.Hide(false);
		}
	}

	/// <summary>
	/// Adds only positive rewards, in the fixed order experience, silver, honor, crystal.
	/// </summary>
	private List<string> GetRewardMessage(TowerData data)
	{
		List<string> list = new List<string>();
		if (data.m_exp > 0)
		{
			list.Add(GUIColors.C4 + data.m_exp + " 经验");
		}
		if (data.m_money > 0)
		{
			list.Add(GUIColors.C4 + data.m_money + " 银币");
		}
		if (data.m_honor > 0)
		{
			list.Add(GUIColors.C4 + data.m_honor + " 荣誉");
		}
		if (data.m_crystal > 0)
		{
			list.Add(GUIColors.C6 + data.m_crystal + " 水晶币");
		}
		return list;
	}

	/// <summary>
	/// Returns the column to its home position, clears each ladder and places the side image for
	/// the current layer.
	/// </summary>
	private void ClearLadder()
	{
		this.m_ladderT.localPosition = this.m_ladderPos;
		for (int i = 0; i < this.m_towerLadders.Length; i++)
		{
			this.m_towerLadders[i].Clear();
		}
		SetTowerLPos();
	}

	/// <summary>
	/// Scrolls the column after a climb when the new stage starts a view band. (Stage - 5) % 4 == 0
	/// holds for 5, 9, 13, 17, 21 and also 1, since -4 % 4 is 0 in C#. For stage 9 the Y threshold
	/// is -505 - 800 + 100 = -1205; a column already at or below it is not scrolled. Stage 25 never
	/// scrolls.
	/// </summary>
	private void CheckAndClimbTower()
	{
		if (this.m_nowTowerMessage.Stage == 25)
		{
			return;
		}
		if ((this.m_nowTowerMessage.Stage - 5) % 4 == 0 && this.m_ladderT.transform.localPosition.y > (float)(-505 - (this.m_nowTowerMessage.Stage - 1) * 100 + 100))
		{
			this.m_startClimbLadder = true;
		}
	}

	private void CloseAllButton(bool close)
	{
		this.m_autoDo.Hide(close);
		this.m_reset.Hide(close);
		this.m_do.Hide(close);
	}

	/// <summary>
	/// Updates clipping only for indices Stage - 10 up to Stage + 9, kept within 0 to 24; stage 3
	/// covers 0 to 12 and stage 20 covers 10 to 24.
	/// </summary>
	private void SetClippingRect()
	{
		int num = (this.m_nowTowerMessage.Stage - 10 <= 0) ? 0 : (this.m_nowTowerMessage.Stage - 10);
		int num2 = (this.m_nowTowerMessage.Stage + 10 >= this.m_towerLadders.Length) ? this.m_towerLadders.Length : (this.m_nowTowerMessage.Stage + 10);
		for (int i = num; i < num2; i++)
		{
			this.m_towerLadders[i].ClippingRect();
		}
	}

	/// <summary>
	/// Close requests are ignored while a battle record plays.
	/// </summary>
	public override void RequestClose()
	{
		if (!BattleRecord.m_isPlaying)
		{
			base.Close();
		}
	}
}
