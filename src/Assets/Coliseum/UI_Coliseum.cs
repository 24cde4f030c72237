/*
 * Drives a PvP ranking page with three panels switched by tabs. Awake requests the player's PvP
 * info, builds the opponent heads, report buttons and ranking rows, and subscribes to three
 * events: "coliseum:info" feeds SetSelfMessage, which fills rank, cooldown, challenge counts,
 * opponent heads and recent battles; "coliseum:top" fills one page of ranking rows;
 * "coliseum:cool" clears the cooldown. Picking a report button stores its battle in
 * m_selectBattle, which the look and show buttons then read. Update runs the cooldown countdown
 * and hides or restores the page around battle record playback, and OnDestroy releases the three
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class UI_Coliseum : MWGUIPageMobile {

    public UIRadioBtn m_reportPrefab;
    public GameObject m_rivalPrefab;
	public RmbPrefab m_rmbPrefab;
	public MoneyPrefab m_moneyPrefab;
	
	private SpriteText m_UICoolText;
	private UIButton m_UICoolBtn;

	private SpriteText m_text0;			
	private SpriteText m_text1;	//剩余次数相关

	private UIButton m_btnLook;
	private UIButton m_btnShow;
	
	private SpriteText m_rewardT;
	private SpriteText m_nameT;
	private SpriteText m_fameT;
	private SpriteText m_rankT;
	private SpriteText m_winT;

	private UIRadioBtn m_tabTiaoZhan;
	private UIRadioBtn m_tabZhengFu;
	private UIRadioBtn m_tabPaiHang;
	
	private UIButton m_phBtnLook;
	private UIButton m_leftBtn;
	private UIButton m_rightBtn;
	/// <summary>
	/// Zero-based ranking page last requested; the arrow buttons change it before calling
	/// ClickPageBtn, and ShowPaiHang resets it to 0.
	/// </summary>
	private int m_rankPage = 0;
	/// <summary>
	/// Set by SetRankTotalPage from each top-info reply and used by SetPageBtnState to decide when
	/// the arrows hide.
	/// </summary>
	private int m_totalPage = 0;

	private GameObject m_tiaoZhanContent;
	private GameObject m_zhengFuContent;
	private GameObject m_paiHangContent;
	/// <summary>
	/// Five opponent heads, matching the literal 5 in the hiding loop of SetSelfMessage.
	/// </summary>
	private GameObject[] m_headIcons = new GameObject[5];

    private UIRadioBtn[] m_reports = new UIRadioBtn[5];
	/// <summary>
	/// One row transform per ranking entry on a page; PVP_RANK_PAGE is a const, so it can size this
	/// array although it is declared below.
	/// </summary>
	private Transform[] m_phRanks = new Transform[PVP_RANK_PAGE];
	private UIRadioBtn[] m_phReports = new UIRadioBtn[2];
    private UIButton m_closeBtn;
	/// <summary>
	/// Rows per ranking page; also the divisor in SetRankTotalPage and the upper bound in
	/// ClearRankMessage.
	/// </summary>
	private const int PVP_RANK_PAGE = 20;
	/// <summary>
	/// A daily use count up to and including this value still counts as a free challenge in
	/// SetSelfMessage.
	/// </summary>
	public const int PVP_FREE_COUNT = 15;

	private ISubscriber m_coolSub = null;
	private ISubscriber m_infoSub = null;
	private ISubscriber m_topInfoSub = null;

	/// <summary>
	/// Seconds of challenge cooldown left; Update subtracts frame time from it, and -1 is written
	/// when the server confirms the cooldown is cleared.
	/// </summary>
	private float m_coolTime;
	private int m_userRank;
	private int m_userName;
	/// <summary>
	/// Price of the next challenge; 0 means a tapped head sends the challenge at once, anything
	/// else opens a pay box first.
	/// </summary>
	private int m_pvpMoney;

	/// <summary>
	/// Battle chosen from a report button; null until one is picked and reset to null on each info
	/// refresh.
	/// </summary>
	private RecentBattle m_selectBattle = null;

	protected override void Awake() {
		base.Awake();

		// Parents the page under the Globals object before positioning it, so the local position
		// below is relative to that object.
		this.transform.parent = Globals.Instance.transform;
		m_selectBattle = null;
		// The reply is handled by the "coliseum:info" subscription made further down in this
		// method.
		NetSender.Instance.SendGetPvpInfo();

        	this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, 
			                                      MWGUIManagerMobile.StandardHalfScreenSize.y, 
			                                      MWGUIManagerMobile.m_guiz_Coliseum);
        	
        	m_closeBtn = GetComp<UIButton>("closeBtn");

		m_tabTiaoZhan = GetComp<UIRadioBtn>("contents/tab0");
		m_tabZhengFu = GetComp<UIRadioBtn>("contents/tab1");
		m_tabPaiHang = GetComp<UIRadioBtn>("contents/tab2");
		
		m_tiaoZhanContent = transform.Find("contents/TiaoZhan").gameObject;
		m_zhengFuContent = transform.Find("contents/ZhengFu").gameObject;
		m_paiHangContent = transform.Find("contents/PaiHang").gameObject;

		m_UICoolText = GetComp<SpriteText>("contents/TiaoZhan/rival/coolText");
		// Texts start empty and stay so until the first info reply fills them.
		m_UICoolText.Text = string.Empty;
		m_UICoolBtn = GetComp<UIButton>("contents/TiaoZhan/rival/coolBtn");
		
		m_text0 = GetComp<SpriteText>("contents/TiaoZhan/rival/text0");	
		m_text0.Text = string.Empty;
		m_text1 = GetComp<SpriteText>("contents/TiaoZhan/rival/text1");
		m_text1.Text = string.Empty;
		
		m_btnLook = GetComp<UIButton>("contents/TiaoZhan/report/btnLook");
		m_btnShow = GetComp<UIButton>("contents/TiaoZhan/report/btnShow");
		
		m_rewardT = GetComp<SpriteText>("contents/TiaoZhan/news/news2");
		m_rewardT.Text = string.Empty;
		
		m_nameT = GetComp<SpriteText>("contents/TiaoZhan/mess/name");
		m_nameT.Text = string.Empty;
		
		m_fameT = GetComp<SpriteText>("contents/TiaoZhan/mess/fame/text");
		m_fameT.Text = string.Empty;
		
		m_rankT = GetComp<SpriteText>("contents/TiaoZhan/mess/rank/text");
		m_rankT.Text = string.Empty;
		
		m_winT = GetComp<SpriteText>("contents/TiaoZhan/mess/winningStreak/text");
		m_winT.Text = string.Empty;
		
		// 红钻图标
		RmbPrefab rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
		rmb.transform.parent = GetComp<Transform>("contents/TiaoZhan");
		// Fixed local positions place the two currency displays side by side in the first panel.
		rmb.transform.localPosition = new Vector3(386, -96, -0.1f);
		rmb.ShowText(true);
		
		// 银币图标
		MoneyPrefab money = Instantiate(m_moneyPrefab) as MoneyPrefab;
		money.transform.parent = GetComp<Transform>("contents/TiaoZhan");
		money.transform.localPosition = new Vector3(610, -96, -0.1f);
		money.ShowText(true);
		
		// 对手头像
		for (int i = 0; i < m_headIcons.Length; i++) {
			m_headIcons[i] = Instantiate(m_rivalPrefab) as GameObject;
			m_headIcons[i].transform.parent = GetComp<Transform>("contents/TiaoZhan/rival");
			// Heads are spaced 150 units apart: index 0 sits at x -228 and index 4 at x 372.
			m_headIcons[i].transform.localPosition = new Vector3(-228 + 150 * i, 147, -0.1f);
		}
		
		// 公告栏
		for (int i = 0; i < m_reports.Length; i++) {
			m_reports[i] = Instantiate(m_reportPrefab) as UIRadioBtn;
			m_reports[i].transform.parent = GetComp<Transform>("contents/TiaoZhan/report");
			// Reports stack downward 47 units apart: y is -10, -57, -104, -151 and -198.
			m_reports[i].transform.localPosition = new Vector3(265, -10 - 47 * i, -0.1f);
		}
		
		// 排行榜
		m_leftBtn = GetComp<UIButton>("contents/PaiHang/btnLeft");
		m_rightBtn = GetComp<UIButton>("contents/PaiHang/btnRight");
		
		for (int i = 0; i < m_phRanks.Length; i++) {
			// Rows are found by name, rank0 through rank19, so the scene must contain all twenty.
			m_phRanks[i] = GetComp<Transform>("contents/PaiHang/rank" + i);
		}
		
		m_phBtnLook = GetComp<UIButton>("contents/PaiHang/report/btnLook");
		for (int i = 0; i < m_phReports.Length; i++) {
			m_phReports[i] = Instantiate(m_reportPrefab) as UIRadioBtn;
			m_phReports[i].transform.parent = GetComp<Transform>("contents/PaiHang/report");
			// The two first-place reports sit at y 30 and -30.
			m_phReports[i].transform.localPosition = new Vector3(297, 30 - 60 * i, -0.1f);
		}
		
		// Calling with only the index blanks each row through the empty defaults.
		for (int i = 0; i < m_phRanks.Length; i++) {
			SetPHText(i);
		}
		
		m_infoSub = EventManager.Subscribe("coliseum:info");
		m_infoSub.Handler = delegate(object[] args) {
			Debug.Log("ColiseumUI : enter coliseum:info subscribe");
			S2C_PvpInfo l = (S2C_PvpInfo)args[0];
			SetSelfMessage(l);
		};
		
		m_coolSub = EventManager.Subscribe("coliseum:cool");
		m_coolSub.Handler = delegate(object[] args) {
			// Only a true result clears; setting -1 keeps Update from showing the countdown again.
			bool result = (bool)args[0];
			if(result) {
				m_coolTime = -1f;
				m_UICoolText.Hide(true);
				m_UICoolBtn.Hide(true);
			}
		};
		
		m_topInfoSub = EventManager.Subscribe("coliseum:top");
		m_topInfoSub.Handler = delegate(object[] args) {
			S2C_PvpTopInfo topInfo = (S2C_PvpTopInfo)args[0];			
			List<RankSimpleInfo> topList = topInfo.topInfo.tops;
			
			Debug.Log("ColiseumUI : enter coliseum:top  topList.count: " + topList.Count + "   num: " + topInfo.topInfo.num);
			
			// The total page count must be set before SetPageBtnState, which compares against it.
			SetRankTotalPage(topInfo.topInfo.num);
			SetPageBtnState(m_rankPage);
			
			for(int i = 0; i < topList.Count; i++) {
				RankSimpleInfo simpleInfo0 = topList[i];
				
				// Ranks arrive zero-based and are shown one higher, so rank 0 displays as 1;
				// GetCall gets the same one-based value.
				string rank = GUIColors.C1 + ((topList[i].rank + 1).ToString());
				string name = GUIColors.C1 + (simpleInfo0.name);
				string lv = GUIColors.C1 + (topList[i].level.ToString());
				string call = GUIColors.C1 + (MWGUIStringUtility.GetCall(topList[i].rank + 1));
				
				// Row index follows list position, so the reply's list order is the on-screen
				// order.
				SetPHText(i, rank, name, lv, call, simpleInfo0.uid);
			}
			
			// Blanks rows left over from a longer earlier page; with 7 entries, rows 7 to 19 are
			// cleared.
			ClearRankMessage(topList.Count);
		};
		
		m_UICoolBtn.SetValueChangedDelegate((ui)=>{
			// The price is read from the pay table each tap; the clear request is sent only from
			// the confirm callback of the pay box.
			int needMoney = Globals.Instance.PayTable.GetPVPClearCoolDownRmb();
			Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1+"花费"+GUIColors.C3+needMoney+"金币"+GUIColors.C1+"消除冷却",PayItemType.ClearPvpCoolDown,()=>{		
				// While a clear request is already waiting on the server, a further confirm only
				// calls ErrorHint.AddNoDisplay and sends nothing.
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PvpCoolDown)) {
					ErrorHint.AddNoDisplay();
					return;
				}
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PvpCoolDown);
				NetSender.Instance.SendClearPvpCoolDown();
				Debug.Log("ColiseumUI : NetSender.Instance.SendClearPvpCoolDown()");
			});
		});
	}

	protected override void Start() {
		base.Start();

		// Button handlers are attached in Start, after Awake has found every control.
		m_closeBtn.SetValueChangedDelegate((ui)=>{Close();});
		m_btnLook.SetValueChangedDelegate(ClickLookBtn);
		m_btnShow.SetValueChangedDelegate(ClickShowBtn);
		
		m_tabTiaoZhan.SetValueChangedDelegate(ShowTiaoZhan);
		m_tabZhengFu.SetValueChangedDelegate(ShowZhengFu);
		m_tabPaiHang.SetValueChangedDelegate(ShowPaiHang);
		
		m_phBtnLook.SetValueChangedDelegate(ClickLookBtn);
		// The compound assignment changes m_rankPage first, so the field already holds the page
		// that is requested.
		m_leftBtn.SetValueChangedDelegate((ui)=>{ClickPageBtn(m_rankPage-=1);});
		m_rightBtn.SetValueChangedDelegate((ui)=>{ClickPageBtn(m_rankPage+=1);});
		
		// Selects the first tab when the page opens.
		m_tabTiaoZhan.Value = true;

	}
	
	protected override void Update() {
		base.Update();
		
		m_coolTime -= Time.deltaTime;
		int tmpcoolTime = (int)m_coolTime;
		// The countdown is truncated to whole seconds, so 0.7 seconds left counts as 0 and hides
		// the text and button.
		if((int)m_coolTime > 0) {
			m_UICoolBtn.Hide(false);
			m_UICoolText.Hide(false);
			m_UICoolText.Text = MWGUIStringUtility.GetTimeDes(tmpcoolTime);
		}else{
			m_UICoolText.Hide(true);
			m_UICoolBtn.Hide(true);
		}


		// While a battle record plays the page is hidden, and once playback ends it is shown
		// again; the z position serves as the shown or hidden test so each call is not repeated
		// every frame.
		if(BattleRecord.m_isPlaying){
			if(transform.localPosition.z >= 0){
				MWGUITools.HideGameObject(this.gameObject);	
			}			
		}
		
		if(!BattleRecord.m_isPlaying){
			if(transform.localPosition.z < -1000){
				MWGUITools.ShowGameObject(this.gameObject, 600f);	
			}	
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		// Each subscriber is released only if it was created.
		if(m_infoSub != null){
			m_infoSub.Unsubscribe();
		}
		if(m_coolSub != null){
			m_coolSub.Unsubscribe();
		}
		if(m_topInfoSub != null){
			m_topInfoSub.Unsubscribe();
		}
	}
	
	private void SetSelfMessage(S2C_PvpInfo info) {
		RankFirstInfo firstInfo = info.firstInfo;
		List<RankSimpleInfo> simpleInfos = info.oppInfos;
		RankDteailInfo dteailInfo = info.selfInfo;
		
		// The server rank is zero-based; m_userRank is the one-based value shown and passed to the
		// title and reward lookups.
		m_userRank = dteailInfo.rank + 1;
		m_coolTime = SD.TFloat(dteailInfo.challengeCoolDown);
		
		// A negative cooldown hides the countdown; otherwise it is shown at once instead of
		// waiting for the next Update.
		if(m_coolTime < 0){
			m_UICoolBtn.Hide(true);
			m_UICoolText.Hide(true);
		}else{
			m_UICoolText.Hide(false);
			m_UICoolBtn.Hide(false);
			m_UICoolText.Text = MWGUIStringUtility.GetTimeDes((int)m_coolTime);
		}
		
		m_nameT.Text = GUIColors.C1 + Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_name;
		m_fameT.Text = GUIColors.C1 + "声望：" + (Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_fame.ToString());
		m_rankT.Text = GUIColors.C1 + "排名：" + (m_userRank.ToString());
		m_winT.Text = GUIColors.C1 + "连胜：" + (dteailInfo.winCnt.ToString());
		
		// An empty title for this rank leaves the title text blank instead of showing the label
		// alone.
		string s1 = MWGUIStringUtility.GetCall(m_userRank);
		if(string.IsNullOrEmpty(s1)){
			transform.Find("contents/TiaoZhan/mess/call/text").GetComponent<SpriteText>().Text = string.Empty;
		}else{	
			transform.Find("contents/TiaoZhan/mess/call/text").GetComponent<SpriteText>().Text = GUIColors.C1 + "称号 : " + s1;
		}
			
		// Both reward amounts are looked up from the reward table by the one-based rank.
		transform.Find("contents/TiaoZhan/news/news2").GetComponent<SpriteText>().Text = GUIColors.C1 + "排名" + m_userRank + "的奖励:\n\n" + 
			Globals.Instance.RankRewardTable.GetRankReward(m_userRank).m_money + "银币\n\n" + 
			Globals.Instance.RankRewardTable.GetRankReward(m_userRank).m_fame + "声望\n\n" + "领取时间明天";
		
		// j counts the filled heads so the loop after this one hides the rest; with 3 opponents,
		// heads 3 and 4 are hidden.
		int j = 0;
		for (int i = 0; i < simpleInfos.Count; i++) {
			j++;
			RankSimpleInfo simpleInfo = simpleInfos[i];
			Transform headTran = m_headIcons[i].transform;
			// Heads are shown again each refresh because an earlier reply with fewer opponents may
			// have hidden them.
			MWGUITools.ShowGameObject(headTran.gameObject, -0.1f);
			
			headTran.Find("headImg/img").GetComponent<PackedSprite>().PlayAnim(GetRivalHeadImgText(simpleInfo.jobID));
			headTran.Find("headImg/img").GetComponent<PackedSprite>().SetSize(91, 91);
			headTran.Find("rank").GetComponent<SpriteText>().Text = GUIColors.C1 + "名次 " + (simpleInfo.rank + 1).ToString();

			MWSuperLabel label = headTran.Find("name").GetComponent<MWSuperLabel>();
			label.Text = string.Format("{0}{1}", GUIColors.C1, simpleInfo.name);
			
			headTran.Find("lv").GetComponent<SpriteText>().Text = GUIColors.C1 + "等级 " + simpleInfo.level.ToString();
			// simpleInfo is declared inside the loop, so each head's delegate keeps its own
			// opponent; the delegate is replaced on every refresh and acts only on a tap with
			// mouse button 0.
			headTran.Find("headImg/btn").GetComponent<UIButton>().SetInputDelegate((ref POINTER_INFO ptr)=>{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && ptr.m_mouseButton == 0){
					// m_pvpMoney is read at tap time, so it reflects the price set further down in
					// this method on the latest refresh.
					if(m_pvpMoney == 0) {
						if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PvpBattle)) {
							ErrorHint.AddNoDisplay();
							return;
						}
						Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PvpBattle);
						
						NetSender.Instance.SendPvpBattle(simpleInfo.rank);
						// The target rank is stored alongside the request, and BattleStart
						// arranges for this page to be rebuilt when the player returns to town.
						BattleRecord.m_targetRank = simpleInfo.rank;
						BattleStart();
					}else{
						Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1+"花费"+GUIColors.C3+m_pvpMoney+"金币"+GUIColors.C1+"挑战",PayItemType.Generic,()=>{	
							if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PvpBattle)) {
								ErrorHint.AddNoDisplay();
								return;
							}
							Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PvpBattle);
							
							NetSender.Instance.SendPvpBattle(simpleInfo.rank);
							BattleRecord.m_targetRank = simpleInfo.rank;
							BattleStart();
						});	
					}
					Debug.Log("ColiseumUI : NetSender.Instance.SendPvpBattle(" + simpleInfo.rank + ")");	
				}
			} );

		}

		for (; j < 5; j++) {
			MWGUITools.HideGameObject(m_headIcons[j]);
		}
		
		PlayerPropertyMain pro = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		DailyItem item = pro.m_dailyInfo.GetItem((int)eDailyID.DAILY_ID_PVP);
		// Free while the use count is at most 15: a count of 0 shows 16 left, a count of 15 shows
		// 1.
		if(item.m_useCnt <= PVP_FREE_COUNT){
			m_text0.Text = string.Empty;
			int temp = PVP_FREE_COUNT - item.m_useCnt + 1;

		    m_text1.Text = string.Format("{0}今日还可免费挑战{1} {2} {3}次", GUIColors.C1, GUIColors.C4, temp, GUIColors.C1);	
	
			m_pvpMoney = 0;
		}else{
			// Past the free count, the remaining tries are the daily total minus the uses.
			int num3 = item.m_cnt - item.m_useCnt;
			
			// With no tries left, m_pvpMoney is not changed in this branch.
			if(num3 <= 0) {
				m_text0.Text = string.Empty;
				m_text1.Text = GUIColors.C9+"今日挑战次数已用完";
			}else{
				m_text0.Text = string.Format("{0}今日还可额外挑战{1} {2} {3}次", GUIColors.C1, GUIColors.C4, num3, GUIColors.C1);

				// The price depends on the current use count; with no table entry the price text
				// is emptied and m_pvpMoney keeps its previous value.
				PayPvpData data = Globals.Instance.PayPvpTable.GetPayPvpDataByCount(item.m_useCnt);
				if(data != null) 
				{
					m_pvpMoney = data.m_rmb;
					m_text1.Text = string.Format("{0}本次挑战花费{1} {2} {3}金币", GUIColors.C1, GUIColors.C2, data.m_rmb, GUIColors.C1);
				}
				else
				{
					m_text1.Text = string.Empty;
				}
			}
		}
		
		List<RecentBattle> recentBattles = dteailInfo.battles;
		// At most five recent battles are shown; unused buttons are hidden and disabled so they
		// cannot be picked.
		for(int i = 0; i < m_reports.Length; i++) {
			UIRadioBtn report = m_reports[i];
			if(i < recentBattles.Count) {
				SetBattleData(report, recentBattles[i]);
			} else {
				report.Hide(true);
				report.controlIsEnabled = false;
			}
		}
		
		List<RecentBattle> phRecentBattleList = firstInfo.battles;
		// First-place battles pass bFirst, so picking one enables only the ranking panel's look
		// button.
		for(int i = 0; i < m_phReports.Length; i++) {
			UIRadioBtn report2 = m_phReports[i];
			if(i < phRecentBattleList.Count) {
				SetBattleData(report2, phRecentBattleList[i], true);
			} else {
				report2.Hide(true);
				report2.controlIsEnabled = false;
			}
		}
		
		// After every refresh nothing is selected, so the look and show buttons stay disabled
		// until a report is picked again.
		m_selectBattle = null;
		m_btnLook.controlIsEnabled = false;
		m_btnShow.controlIsEnabled = false;
		m_phBtnLook.controlIsEnabled = false;
	}

	/// <summary>
	/// One-shot subscription: on the next return to town it recreates the page and then
	/// unsubscribes itself.
	/// </summary>
	private void BattleStart() {
		ISubscriber sub = EventManager.Subscribe("scene:back_town");
		sub.Handler = (args)=>{
			Globals.Instance.GUIManagerMobile.Create_Coliseum();
			sub.Unsubscribe();	
		};
	}
	
	/// <summary>
	/// Enables and fills a report button; bFirst decides whether a click enables the ranking
	/// panel's look button or the first panel's look and show buttons.
	/// </summary>
	private void SetBattleData(UIRadioBtn btn, RecentBattle battle, bool bFirst = false) {
		btn.controlIsEnabled = true;
		btn.Hide(false);
		btn.Text = GetBattleText(battle, bFirst);
		btn.SetValueChangedDelegate((ui)=>{
			m_selectBattle = battle;					
			if(bFirst){
				m_phBtnLook.controlIsEnabled = true;
			} else {
				m_btnLook.controlIsEnabled = true;
				m_btnShow.controlIsEnabled = true;	
			}
		});
	}
	
	private string GetBattleText(RecentBattle battle, bool bFirst) {
		// Combines elapsed time, a suffix and the sentence from GetDic.
		return GUIColors.C1 + GetTimeString(SD.TFloat(battle.time)) + "前 " + GetDic(bFirst, battle.attackName, battle.defendName, battle.attackWin, battle, battle.replayID);
	}
	
	/// <summary>
	/// Buckets seconds by size: 45 gives seconds, 3700 gives 1 hour, 90000 gives 1 day; eight or
	/// more days shows 7 days.
	/// </summary>
	private string GetTimeString(float n) {
		int num = (int)n;
		string result;
		if (num < 60) {
			result = num + "秒";
		}
		else if (num < 3600) {
			result = num / 60 + "分钟";
		}
		else if (num < 86400) {
			result = num / 3600 + "小时";
		}
		else {
			int num2 = num / 86400;
			if (num2 <= 7) {
				result = num2.ToString() + "天";
			}
			else {
				result = "7天";
			}
		}
		return result;
	}

	/// <summary>
	/// For first-place battles the names are compared with the main player's name to put "you" on
	/// the right side. Otherwise an empty attacker name means the player attacked and an empty
	/// defender name means the player defended; win is the attacker's result, so a true value in
	/// the defending case reports the player's loss.
	/// </summary>
	private string GetDic(bool isFirst, string battleName, string defendName, bool win, RecentBattle battle, string replay) {
		string s = string.Empty;
		if (isFirst) {
			string str = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_name;
			if (str.Equals(battleName)) {
				s = "你 挑战了 " + defendName + "，排名第一  ";
			}
			else if (str.Equals(defendName)) {
				s = battleName + " 挑战了 你，排名第一  ";
			}
			else {
				s = battleName + " 挑战了 " + defendName + "，排名第一  ";
			}
		}
		else if (string.IsNullOrEmpty(battleName)) {
			if (win) {
				s = "你 挑战了 " + defendName + ",你 获胜了 排名升至第 " + (battle.attackRank + 1);
			}
			else {
				s = "你 挑战了 " + defendName + "，你 战败了 排名不变 ";
			}
		}
		else if (string.IsNullOrEmpty(defendName)) {
			if (win) {
				s = battleName + " 挑战了 你，你 战败了 排名降至第 " + (battle.defendRank + 1);
			}
			else {
				s = battleName + " 挑战了 你，你 获胜了 排名不变 ";
			}
		}
		return s;
	}
	
	/// <summary>
	/// Job ids 1 to 4 pick an animation name; any other id logs an error and falls back to the
	/// first one.
	/// </summary>
	private string GetRivalHeadImgText(int rivalJobId) {
		if (rivalJobId == 1) {
			return "titan";
		}
		if (rivalJobId == 2) {
			return "fashi";
		}
		if (rivalJobId == 3) {
			return "kuangzhan";
		}
		if (rivalJobId == 4) {
			return "mogong";
		}
		Debug.LogError("ColiseumUI : rivalJobID is not find -- rivalJobId: " + rivalJobId);
		return "titan";
	}
	
	/// <summary>
	/// Returns the local player's own name when the uid matches, otherwise the name passed in.
	/// </summary>
	private string GetName(int uid, string name) {
		if (Globals.ME.m_Property.iId == uid) {
			return Globals.ME.m_Property.m_name;
		}
		return name;
	}
	
	/// <summary>
	/// Starts the selected battle's replay; does nothing when no report is picked.
	/// </summary>
	private void ClickLookBtn(IUIObject ui) {
		if (m_selectBattle != null) {
			LocalLogic.StartBattleRecordFromWeb(m_selectBattle.replayID, string.Empty,string.Empty);
		}
	}
	
	private void ClickShowBtn(IUIObject ui) {
		if (m_selectBattle != null) {
			// Builds a battle link carrying the replay id and both names, colored with C4, and
			// sends it on channel 1.
			string str = GUIColors.C4 + string.Format("<#(battle:{0})[{1} vs {2}]>", new object[]{m_selectBattle.replayID, GetName(m_selectBattle.attackID, m_selectBattle.attackName), GetName(m_selectBattle.defendID, m_selectBattle.defendName)});
			NetSender.Instance.SendChannelMsg(1, str);
		}
	}
	
	/// <summary>
	/// Each tab shows its own panel and hides the other two.
	/// </summary>
	private void ShowTiaoZhan(IUIObject ui) {
		this.HideTiaoZhanContent(false);
		this.HideZhengFuContent(true);
		this.HidePaiHangContent(true);
	}
	
	private void ShowZhengFu(IUIObject ui) {
		this.HideTiaoZhanContent(true);
		this.HideZhengFuContent(false);
		this.HidePaiHangContent(true);
	}
	
	/// <summary>
	/// Every time this tab is opened it goes back to page 0 and requests that page.
	/// </summary>
	private void ShowPaiHang(IUIObject ui) {
		m_rankPage = 0;
		NetSender.Instance.SendGetPvpTopInfo(m_rankPage);
		
		this.HideTiaoZhanContent(true);
		this.HideZhengFuContent(true);
		this.HidePaiHangContent(false);
	}
	
	private void HideTiaoZhanContent(bool hide) {
		if (hide) {
			MWGUITools.HideGameObject(m_tiaoZhanContent);
		} else {
			MWGUITools.ShowGameObject(m_tiaoZhanContent, -0.1f);
		}
	}
	
	private void HideZhengFuContent(bool hide) {
		if (hide) {
			MWGUITools.HideGameObject(m_zhengFuContent);
		} else {
			MWGUITools.ShowGameObject(m_zhengFuContent, -0.1f);
		}
	}
	
	private void HidePaiHangContent(bool hide) {
		if (hide) {
			MWGUITools.HideGameObject(m_paiHangContent);
		} else {
			MWGUITools.ShowGameObject(m_paiHangContent, -0.1f);
		}
	}
	
	/// <summary>
	/// Hides each child part of a head separately.
	/// </summary>
	private void HideHead(GameObject head) {
		head.transform.Find("headImg").GetComponent<PackedSprite>().Hide(true);
		head.transform.Find("headImg/btn").GetComponent<UIButton>().Hide(true);
		head.transform.Find("headImg/img").GetComponent<PackedSprite>().Hide(true);
		head.transform.Find("lv").GetComponent<SpriteText>().Hide(true);
		head.transform.Find("name").GetComponent<MWSuperLabel>().Hide(true);
		head.transform.Find("rank").GetComponent<SpriteText>().Hide(true);
	}
	
	/// <summary>
	/// Counterpart of HideHead; shows the same six parts.
	/// </summary>
	private void ShowHead(GameObject head) {
		head.transform.Find("headImg").GetComponent<PackedSprite>().Hide(false);
		head.transform.Find("headImg/btn").GetComponent<UIButton>().Hide(false);
		head.transform.Find("headImg/img").GetComponent<PackedSprite>().Hide(false);
		head.transform.Find("lv").GetComponent<SpriteText>().Hide(false);
		head.transform.Find("name").GetComponent<MWSuperLabel>().Hide(false);
		head.transform.Find("rank").GetComponent<SpriteText>().Hide(false);
	}
	
	/// <summary>
	/// Hides a first-panel report button together with its text child.
	/// </summary>
	private void HideReport(int reportIndex) {
		m_reports[reportIndex].Hide(true);
		m_reports[reportIndex].transform.Find("text").GetComponent<SpriteText>().Hide(true);
	}
	
	private void ShowReport(int reportIndex) {
		m_reports[reportIndex].Hide(false);
		m_reports[reportIndex].transform.Find("text").GetComponent<SpriteText>().Hide(false);
	}
	
	/// <summary>
	/// With only an index, every field is blanked. A row is colored C5 when its uid equals the
	/// player's id, and any other uid gets no color prefix.
	/// </summary>
	private void SetPHText(int index, string rank = "", string name = "", string lv = "", string call = "", int uId = 0) {
		string textColor = string.Empty;
		if(uId == Globals.PPM.m_parentPro.iId){
			textColor = GUIColors.C5;
		}
		m_phRanks[index].Find("rank").GetComponent<SpriteText>().Text = textColor +rank;
		m_phRanks[index].Find("name").GetComponent<SpriteText>().Text = textColor +name;
		m_phRanks[index].Find("lv").GetComponent<SpriteText>().Text = textColor +lv;
		m_phRanks[index].Find("call").GetComponent<SpriteText>().Text = textColor +call;
	}
	
	/// <summary>
	/// Requests the page and updates the arrows at once; the reply later sets the arrows again
	/// using the new total.
	/// </summary>
	private void ClickPageBtn(int page) {
		NetSender.Instance.SendGetPvpTopInfo(page);
		SetPageBtnState(page);
	}
	
	/// <summary>
	/// The left arrow hides at page 0 and the right one at the last page; with 3 pages, page 2
	/// hides the right arrow. Each is set to state 0 before it is hidden.
	/// </summary>
	private void SetPageBtnState(int page) {
		if(page <= 0){
			m_leftBtn.SetState(0);
		}
		
		if(page >= m_totalPage - 1){
			m_rightBtn.SetState(0);
		}
		
		m_leftBtn.Hide(page <= 0);
		m_rightBtn.Hide(page >= m_totalPage - 1);
	}
	
	/// <summary>
	/// At most 200 entries are paged, rounding up: 45 gives 3 pages and 200 gives 10. A count of 0
	/// gives (0 - 1) / 20 + 1, which in integer division is 0 + 1 = 1.
	/// </summary>
	private void SetRankTotalPage(int num) {
		num = Math.Min(200, num);
		m_totalPage = (num - 1) / PVP_RANK_PAGE + 1;
	}

	/// <summary>
	/// Blanks rows from startIndex up to the last row of a page.
	/// </summary>
	private void ClearRankMessage(int startIndex) {
        for (int i = startIndex; i < PVP_RANK_PAGE; i++) {
			SetPHText(i);
        }
	}
}
