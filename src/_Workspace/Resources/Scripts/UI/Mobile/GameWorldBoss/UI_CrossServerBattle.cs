/*
 * Shows the status page for a tournament with in-server and cross-server stages. Awake caches
 * buttons and text fields, sends SendGetGodBattleInfo(1) and subscribes to "GodBattle:info". Each
 * reply fills four text lines through SetGodBattleInfo, sets three button groups' visibility and
 * stores the state in m_state. The phase arrives as an integer state code that picks entries from
 * strActivityInner and strActivityOuter. subRound below 1000 or at 1000 and above chooses between
 * the two boards of a selection round. Start sets the fixed texts, hides the conditional buttons
 * until the first reply, and wires the sub-page buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CrossServerBattle : MWGUIPageMobile {
	
	private UIButton m_btnClose;
	private UIButton m_btnApply;		//报名
	private UIButton m_btnLook;		//赛程表
	private UIButton m_btnAgainstView;		//服内对垒图
	private UIButton m_btnCroSerAgnstView;		//跨服对垒图
	private UIButton m_btnIntroduce;			//活动介绍
	private UIButton m_btnMyBattleResult;	//我的比赛成绩
	private SpriteText m_txtDate;
	private SpriteText m_txtNowActivite;
	private SpriteText m_txtNextActivite;
	private SpriteText m_txtMyMatchInfo;
	private SpriteText m_txtServerOpen;
	private SpriteText m_txtCroSerOpen;
	
	
	public BattleIntroducePrefab BattleIntroducePrefab;		//活动介绍
	public BattleSchedulePrefab BattleSchedulePrefab;		//赛程表
	public MyBattleResultPrefab MyBattleResultPrefab;		//我的比赛成绩
	public BattleAgainstViewtPrefab BattleAgainstViewtPrefab;		//对垒图
	
	private ISubscriber m_subClose;
	private ISubscriber m_subGodBattleInfo;
	
	/// <summary>
	/// Holds the last state code from the server; it is 0 until the first reply arrives.
	/// </summary>
	private int m_state;
	
	/// <summary>
	/// Entries are picked by fixed index in the switches below, so reordering changes what each
	/// state shows. Index 0 is a prefix followed by a count, 1 and 2 are the two selection boards,
	/// 3 to 7 are knockout rounds, and 8 to 11 are status texts.
	/// </summary>
	private string[] strActivityInner = new string[]{"报名，当前已报名人数：","服内争霸赛-选拔赛-天神榜32强",
													"服内争霸赛-选拔赛-地煞榜32强","服内争霸赛-晋级赛-32进16",
													"服内争霸赛-晋级赛-16进8","服内争霸赛-晋级赛-8进4",
													"服内争霸赛-晋级赛-半决赛","服内争霸赛-晋级赛-决赛",
													"本届天神争霸赛尚未开始","服内争霸赛已经结束",
													"18:00将决定跨服争霸赛是否开启","跨服争霸赛条件不满足，无法开启"};
	
	/// <summary>
	/// Entries 0 to 6 mirror inner entries 1 to 7 for the cross-server stage. Entry 7 is the ended
	/// text, and entry 8 is the fallback for any unlisted state in GetNowActivityText.
	/// </summary>
	private string[] strActivityOuter = new string[]{"跨服争霸赛-选拔赛-天神榜32强",
													"跨服争霸赛-选拔赛-地煞榜32强","跨服争霸赛-晋级赛-32进16",
													"跨服争霸赛-晋级赛-16进8","跨服争霸赛-晋级赛-8进4",
													"跨服争霸赛-晋级赛-半决赛","跨服争霸赛-晋级赛-决赛",
													"本届天神争霸赛已经结束","活动中间休息"};
	
	/// <summary>
	/// The {0} placeholder is filled by string.Format in GetMyCurrActivityText; element 0 is the
	/// in-server template and element 1 the cross-server one.
	/// </summary>
	private string[] strMyCurrActivityTian = new string[]{"服内争霸赛-天神榜{0}","跨服争霸赛-天神榜{0}"};
	private string[] strMyCurrActivityDi = new string[]{"服内争霸赛-地煞榜{0}","跨服争霸赛-地煞榜{0}"};
	
	protected override void Awake()
	{
		base.Awake();
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
		m_btnClose = GetComp<UIButton>("closeBtn");
		m_btnClose.SetValueChangedDelegate((ui)=>{
			Close();
		});
		
		m_btnApply = GetComp<UIButton>("contents/btn1");		//报名
		m_btnLook = GetComp<UIButton>("contents/btn4");		//赛程表
		m_btnAgainstView = GetComp<UIButton>("contents/btn5");		//服内对垒图
		m_btnCroSerAgnstView = GetComp<UIButton>("contents/btn6");		//跨服对垒图
		m_btnIntroduce = GetComp<UIButton>("contents/btn3");		//活动介绍
		m_btnMyBattleResult = GetComp<UIButton>("contents/btn2");		//我的比赛成绩
		 
        m_txtDate = GetComp<SpriteText>("contents/info1");
        m_txtDate.Text = string.Empty;
		m_txtNowActivite = GetComp<SpriteText>("contents/info2");
		m_txtNowActivite.Text = string.Empty;
		m_txtNextActivite = GetComp<SpriteText>("contents/info3");
		m_txtNextActivite.Text = string.Empty;
		m_txtMyMatchInfo = GetComp<SpriteText>("contents/info4");
		m_txtMyMatchInfo.Text = string.Empty;
		m_txtServerOpen = GetComp<SpriteText>("contents/info5");
		m_txtServerOpen.Text = string.Empty;
		m_txtCroSerOpen = GetComp<SpriteText>("contents/info6");
		m_txtCroSerOpen.Text = string.Empty;
		// All text fields stay empty until the reply to this request raises "GodBattle:info".
		NetSender.Instance.SendGetGodBattleInfo(1);						//天神榜：天神争霸赛详细信息
		
		m_subGodBattleInfo = EventManager.Subscribe("GodBattle:info");
		// args[0] must be an S2C_GodInfo or the cast throws; text is set first, then visibility,
		// and m_state is stored last.
		m_subGodBattleInfo.Handler = (object[] args) => {
			ixtador.S2C_GodInfo s2c = (ixtador.S2C_GodInfo)args[0];
			SetGodBattleInfo(s2c.bRegister,s2c.ownFirst,s2c.ownState,s2c.state,s2c.subRound,s2c.varList);
			SetHideVisAgstView(s2c.state);
			SetMyResultHideVis(s2c.ownState);
			SetApplyHideVis(s2c.state,s2c.bRegister);
			m_state = s2c.state;
		};
		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = (object[] args) => {
			Close();
		};
	}
	
	private void SetGodBattleInfo(bool bRegister,bool ownFirst,int ownState,int state,int subRound,List<int> varList)
	{
		// Uses server time rather than the device clock; D2 pads each part to two digits, so a
		// minute of 7 shows as 07.
		System.DateTime ser = PreStart.Instance.GetServerNow();
		m_txtDate.Text = GUIColors.C1 + string.Format("当前日期：{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}",
			ser.Year, ser.Month, ser.Day, 
			ser.Hour, ser.Minute);
		
		m_txtNowActivite.Text = GUIColors.C4 + "当前活动阶段：" + GetNowActivityText(ownFirst,state,subRound,varList);
		
		m_txtNextActivite.Text = GUIColors.C1 + "下个活动阶段：" + GetNextActivityText(ownFirst,state,varList,subRound);
		
		m_txtMyMatchInfo.Text = GUIColors.C5 + "我的参赛情况：" + GetMyCurrActivityText(bRegister,ownFirst,ownState,state,subRound,varList);
	}
	
	private string GetNowActivityText(bool ownFirst,int state,int subRound,List<int> varList)
	{
		string nowActivityTxt = string.Empty;
		// Codes not listed, such as 3, 5, 16 or 18, fall to the default and show
		// strActivityOuter[8]; codes 0 and 1 show the not-started text.
		switch(state)
		{
			case 0:
			case 1:
				nowActivityTxt = strActivityInner[8];
				break;
			case 2:
				// In state 2, varList[0] is the number appended as the registered count.
				nowActivityTxt = strActivityInner[0] + varList[0] + "人";
				break;
			case 4:
				if(varList.Count > 0)
				{
					// subRound 0 shows no round number, and 1 to 999 is the round on the first
					// board. From 1000 up it is the second board, with round subRound-1000+1, so
					// 1000 shows round 1 and 1002 shows round 3. varList[2] is the remaining
					// count.
					if(subRound == 0)
						nowActivityTxt = strActivityInner[1] + "，剩余" + varList[2] + "人";
					else if(subRound < 1000)
						nowActivityTxt = strActivityInner[1] + "，第" + subRound + "轮，剩余" + varList[2] + "人";
					else
						nowActivityTxt = strActivityInner[2] + "，第" + (subRound - 1000 + 1) + "轮，剩余" + varList[2] + "人";
				}
				break;
			case 6:
				nowActivityTxt = strActivityInner[3];
				break;
			case 8:
				nowActivityTxt = strActivityInner[4];
				break;
			case 10:
				nowActivityTxt = strActivityInner[5];
				break;
			case 12:
				nowActivityTxt = strActivityInner[6];
				break;
			case 15:
				// varList[0] equal to 1 shows the whole event as ended; anything else, including
				// an empty list, shows the in-server ended text. GetNextActivityText reads the
				// same flag in state 15.
				if(varList.Count > 0 && varList[0] == 1)
					nowActivityTxt = strActivityOuter[7];
				else
					nowActivityTxt = strActivityInner[9];
				break;
			case 14:
				nowActivityTxt = strActivityInner[7];
				break;
			case 17:
				if(varList.Count > 0)
				{
					if(subRound == 0)
						nowActivityTxt = strActivityOuter[0] + "，剩余" + varList[2] + "人";
					else if(subRound < 1000)
						nowActivityTxt = strActivityOuter[0] + "，第" + subRound + "轮，剩余" + varList[2] + "人";
					else
						nowActivityTxt = strActivityOuter[1] + "，第" + (subRound - 1000 + 1) + "轮，剩余" + varList[2] + "人";
				}	
				break;
			case 19:
				nowActivityTxt = strActivityOuter[2];
				break;
			case 21:
				nowActivityTxt = strActivityOuter[3];
				break;
			case 23:
				nowActivityTxt = strActivityOuter[4];
				break;
			case 25:
				nowActivityTxt = strActivityOuter[5];
				break;
			case 27:
				nowActivityTxt = strActivityOuter[6];
				break;
			case 28:
				nowActivityTxt = strActivityOuter[7];
				break;
			default:
				nowActivityTxt = strActivityOuter[8];
				break;
				
		}
		
		return nowActivityTxt;
	}
	
	private string GetNextActivityText(bool ownFirst,int state,List<int> varList,int subRound)
	{
		string nextActivityTxt = string.Empty;
		// Each running code and the code after it, such as 6 and 7, map to the same upcoming
		// stage. States 4 and 17 depend on the board in subRound, and 27, 28 and all unlisted
		// codes give "无".
		switch(state)
		{
			case 2:
			case 3:
				nextActivityTxt = strActivityInner[1];
				break;
			case 4:
				// On the first board the next stage is the second board; once subRound reaches
				// 1000 the next stage is the first knockout round.
				if(subRound < 1000)
					nextActivityTxt = strActivityInner[2];
				else
					nextActivityTxt = strActivityInner[3];
				break;
			case 5:
				nextActivityTxt = strActivityInner[3];
				break;
			case 6:
			case 7:
				nextActivityTxt = strActivityInner[4];
				break;
			case 8:
			case 9:
				nextActivityTxt = strActivityInner[5];
				break;
			case 10:
			case 11:
				nextActivityTxt = strActivityInner[6];
				break;
			case 12:
			case 13:
				nextActivityTxt = strActivityInner[7];
				break;
			case 14:
				nextActivityTxt = strActivityInner[10];
				break;
			case 15:
				
				// A flag of 0 shows the text about the cross-server decision; any other value, or
				// an empty list, shows the cannot-open text.
				if(varList.Count > 0 && varList[0] == 0)
					nextActivityTxt = strActivityInner[10];
				else
					nextActivityTxt = strActivityInner[11];
				break;
			case 16:
				nextActivityTxt = strActivityOuter[0];
				break;
			case 17:
				if(subRound<1000)
					nextActivityTxt = strActivityOuter[1];
				else
					nextActivityTxt = strActivityOuter[2];
				break;
			case 18:
				nextActivityTxt = strActivityOuter[2];
				break;
			case 19:
			case 20:
				nextActivityTxt = strActivityOuter[3];
				break;
			case 21:
			case 22:
				nextActivityTxt = strActivityOuter[4];
				break;
			case 23:
			case 24:
				nextActivityTxt = strActivityOuter[5];
				break;
			case 25:
			case 26:
				nextActivityTxt = strActivityOuter[6];
				break;
			case 27:
			case 28:
				nextActivityTxt = "无";
				break;
			default:
				nextActivityTxt = "无";
				break;
		}
		return nextActivityTxt;
	}
	
	/// <summary>
	/// This field keeps its value between replies, so later states can reuse text built from an
	/// earlier state. State 28 prefixes it with "最终成绩" when the player did not reach ownState 28.
	/// </summary>
	private string m_strMyActiLatest;		//最后参加的活动信息
	
	private string GetMyCurrActivityText(bool bRegister,bool ownFirst,int ownState,int state,int subRound,List<int> varList)
	{
		string nowActivityTxt = string.Empty;
		string INNERMTIAN = string.Empty;
		string INNERMDI = string.Empty;
		
		// Only states 2 and 3 produce text here; states 0 and 1 return an empty string and leave
		// m_strMyActiLatest unchanged.
		if(state < 4)
		{
			if(state == 2 || state == 3)
			{
				if(bRegister)
				{
					nowActivityTxt = "已报名";
					m_strMyActiLatest = nowActivityTxt;
				}	
				else
				{
					nowActivityTxt = "未参加";
					m_strMyActiLatest = nowActivityTxt;
				}
			}
		}
		else
		{
			List<int> startList = new List<int>();
			startList.AddRange(SD.GodStartStateList);
			// A player whose ownState lags the current state counts as eliminated. The exception
			// is subRound 0 with ownState exactly one below a state listed in
			// SD.GodStartStateList. For example, with state 6 and 6 in the list, ownState 5 gives
			// "已经晋级" while ownState 4 gives "已经止步于".
			if(ownState < state)
			{
				if(!(subRound == 0 && ownState == (state-1) && startList.Contains(state)))
				{
					if(ownFirst)
					{
						// INNERMTIAN always takes the in-server template (index 0) and INNERMDI
						// the cross-server one (index 1); ownFirst only chooses between the Tian
						// and Di sets.
						INNERMTIAN = "已经止步于" + strMyCurrActivityTian[0];
						INNERMDI = "已经止步于" + strMyCurrActivityTian[1];
					}
					else
					{
						INNERMTIAN = "已经止步于" + strMyCurrActivityDi[0];
						INNERMDI = "已经止步于" + strMyCurrActivityDi[1];
					}
				}
				else
				{
					if(ownFirst)
					{
						INNERMTIAN = "已经晋级" + strMyCurrActivityTian[0];
						INNERMDI = "已经晋级" + strMyCurrActivityTian[1];
					}
					else
					{	
						INNERMTIAN = "已经晋级" + strMyCurrActivityDi[0];
						INNERMDI = "已经晋级" + strMyCurrActivityDi[1];
					}
				}
				
			}
			else
			{
				if(ownFirst)
				{
					INNERMTIAN = "已经晋级" + strMyCurrActivityTian[0];
					INNERMDI = "已经晋级" + strMyCurrActivityTian[1];
				}	
				else
				{	
					INNERMTIAN = "已经晋级" + strMyCurrActivityDi[0];
					INNERMDI = "已经晋级" + strMyCurrActivityDi[1];
				}
			}
			
			// ownState 4 to 16 uses the in-server template and 17 to 28 the cross-server one, with
			// codes paired per round. Cases 15 and 28 do not update m_strMyActiLatest, and case 28
			// leaves the text empty unless state is also 28.
			switch(ownState)
			{
				case 4:
					nowActivityTxt = string.Format(INNERMTIAN,"预选赛");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 5:
				case 6:
					// For example, ownState 6 with ownFirst true while advancing gives
					// "已经晋级服内争霸赛-天神榜32强".
					nowActivityTxt = string.Format(INNERMTIAN,32+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 7:
				case 8:
					nowActivityTxt = string.Format(INNERMTIAN,16+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 9:
				case 10:
					nowActivityTxt = string.Format(INNERMTIAN,8+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 11:
				case 12:
					nowActivityTxt = string.Format(INNERMTIAN,"半决赛");
					m_strMyActiLatest = nowActivityTxt;
					break;
				case 13:
				case 14:
				case 16:
					// Reaching the final code while the state is 15 means the final is over, so
					// the runner-up text replaces the final-round text.
					if(state == 15)
					{
						nowActivityTxt = string.Format("服内争霸赛{0}亚军",GetStrByFirst(ownFirst));
					}
					else
					{
						nowActivityTxt = string.Format(INNERMTIAN,"决赛");
					}
					m_strMyActiLatest = nowActivityTxt;					
					break;	
				case 15:
					nowActivityTxt = string.Format("服内争霸赛{0}冠军",GetStrByFirst(ownFirst));
					break;
				case 17:
					nowActivityTxt = string.Format(INNERMDI,"预选赛");
					m_strMyActiLatest = nowActivityTxt;
					break;
				case 18:
				case 19:
					nowActivityTxt = string.Format(INNERMDI,32+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 20:
				case 21:
					nowActivityTxt = string.Format(INNERMDI,16+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 22:
				case 23:
					nowActivityTxt = string.Format(INNERMDI,8+"强");
					m_strMyActiLatest = nowActivityTxt;
					break;	
				case 24:
				case 25:
					nowActivityTxt = string.Format(INNERMDI,"半决赛");
					m_strMyActiLatest = nowActivityTxt;
					break;
				case 26:
				case 27:
					if(state == 28)
					{
						nowActivityTxt = string.Format("跨服争霸赛{0}亚军",GetStrByFirst(ownFirst));
					}
					else
					{
						nowActivityTxt = string.Format(INNERMDI,"决赛");
					}
					m_strMyActiLatest = nowActivityTxt;
					break;
				case 28:
					if(state == 28)
					{
						nowActivityTxt = string.Format("最终成绩跨服争霸赛{0}冠军",GetStrByFirst(ownFirst));	
					}
					break;
				default:
					nowActivityTxt = "未参加";
					break;
			}
			// During selection states 4 and 17, the result of the switch is replaced by strXuanBa,
			// using varList[1] as the player's selection status.
			if(state == 4 || state == 17)
			{
				if(state == 4)
					nowActivityTxt = strXuanBa(subRound,varList[1],true);
				else
					nowActivityTxt = strXuanBa(subRound,varList[1],false);

				m_strMyActiLatest = nowActivityTxt;
			}
			// In the final state 28, anyone not at ownState 28 sees "最终成绩" plus the last stored
			// text.
			if (state == 28 && ownState != 28) {
				nowActivityTxt = "最终成绩" + m_strMyActiLatest;
			}
			// State 16 overrides everything above with the qualification text once ownState is
			// past 4.
			if(state == 16 && ownState > 4)
			{
				nowActivityTxt = "已获得跨服争霸赛参赛资格";
			}
		}
		return nowActivityTxt;
	}
	
	private string GetStrByFirst(bool bFirst)
	{
		string str = string.Empty;
		if(bFirst)
			str = "天神榜";
		else
			str = "地煞榜";
		return str;
	}
	
	/// <summary>
	/// With subRound below 1000, status 1 means in progress and 2 means eliminated. From 1000 up, 1
	/// means advanced on the first board, 2 means in progress on the second board and 0 means
	/// eliminated. Any other combination returns an empty string.
	/// </summary>
	private string strXuanBa(int subRound,int varListCount2,bool bInner)
	{
		
		string strTool = string.Empty;
		string strRT = string.Empty;
		if(bInner)
			strTool = "服内争霸赛-";
		else
			strTool = "跨服争霸赛-";
		
		if(subRound < 1000)
		{
			if(varListCount2==1)
				strRT = strTool + "天神榜32强选拔进行中";
			else if(varListCount2==2)
				strRT = strTool + "天神榜32强选拔被淘汰";
		}
		else
		{
			if(varListCount2==1)
				strRT = "已晋级" + strTool + "天神榜32强";
			else if(varListCount2==2)
				strRT = strTool + "地煞榜32强选拔进行中";
			else if(varListCount2==0)
				strRT = strTool + "地煞榜32强选拔被淘汰";
		}
		return strRT;
	}
	
	protected override void Start()
	{
		base.Start();
		// These requirement texts are fixed and do not depend on the server reply.
		m_txtServerOpen.Text = GUIColors.C1 + "开启条件：\n本服务器内60级以上的玩家数量达到64人。";
		m_txtCroSerOpen.Text = GUIColors.C1 + "开启条件：\n分组内全部服务器参与服内争霸赛的玩家总\n数达到64人。";
		// These stay hidden until the first reply calls the visibility helpers.
		m_btnAgainstView.Hide(true);
		m_btnCroSerAgnstView.Hide(true);
		m_btnMyBattleResult.Hide(true);
		m_btnApply.Hide(true);
		m_btnIntroduce.SetValueChangedDelegate((io)=>{
			// Moves this page to the origin at z -1000 before opening the sub-page. The sub-page
			// gets this page through m_CroSerBatObject, and SetPos puts it back at its normal
			// placement.
			transform.localPosition = new Vector3(0.0f, 0.0f, -1000f);
            BattleIntroducePrefab battleIntroducePrefab = Instantiate(this.BattleIntroducePrefab) as BattleIntroducePrefab;
			battleIntroducePrefab.m_CroSerBatObject = this;		
            battleIntroducePrefab.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
		});
		
		m_btnLook.SetValueChangedDelegate((io)=>{
			 ////处理活动赛程信息
			transform.localPosition = new Vector3(0.0f, 0.0f, -1000f);
            BattleSchedulePrefab battleSchedulePrefab = Instantiate(this.BattleSchedulePrefab) as BattleSchedulePrefab;
			battleSchedulePrefab.m_CroSerBatObject = this;		
            battleSchedulePrefab.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
			
		});
		
		m_btnMyBattleResult.SetValueChangedDelegate((io)=>{
			transform.localPosition = new Vector3(0.0f, 0.0f, -1000f);
			// Passes the last received state; the button is only shown after a reply with ownState
			// 4 or higher, so m_state has been set by then.
			Globals.PPM.SetmyBattleTab(m_state);
            MyBattleResultPrefab myBattleResultPrefab = Instantiate(this.MyBattleResultPrefab) as MyBattleResultPrefab;
			myBattleResultPrefab.m_CroSerBatObject = this;		
            myBattleResultPrefab.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
			
		});
		
		m_btnAgainstView.SetValueChangedDelegate((io)=>{
			// Unlike the other sub-pages, the matchup views close this page instead of moving it;
			// m_InnerOrOuter is 1 for the in-server view and 2 for the cross-server view.
			Close();
            BattleAgainstViewtPrefab battleAgainstViewtPrefab = Instantiate(this.BattleAgainstViewtPrefab) as BattleAgainstViewtPrefab;
			battleAgainstViewtPrefab.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
			battleAgainstViewtPrefab.m_InnerOrOuter = 1;
		});
		
		m_btnCroSerAgnstView.SetValueChangedDelegate((io)=>{
			Close();
            BattleAgainstViewtPrefab battleAgainstViewtPrefab = Instantiate(this.BattleAgainstViewtPrefab) as BattleAgainstViewtPrefab;
			battleAgainstViewtPrefab.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
			battleAgainstViewtPrefab.m_InnerOrOuter = 2;
		});
		
		m_btnApply.SetValueChangedDelegate((io)=>{
			// While the registration wait is locked, a press only shows the delay hint, so a
			// second register request is not sent.
			if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GodBattleRegister))
				ErrorHint.AddNetworkDelay();
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GodBattleRegister);
				NetSender.Instance.SendGodBattleRegister();			//报名
			}
		});
	}
	private void SetHideVisAgstView(int state)
	{
		// The in-server matchup view appears from state 5 and the cross-server one from state 18.
		if(state >= 5)
		{
			m_btnAgainstView.Hide(false);
		}
		else
		{
			m_btnAgainstView.Hide(true);
		}
		
		if(state >= 18)
		{
			m_btnCroSerAgnstView.Hide(false);
		}
		else
		{
			m_btnCroSerAgnstView.Hide(true);
		}
	}
	
	private void SetMyResultHideVis(int ownState)
	{
		// The results button appears once ownState reaches 4.
		if(ownState >= 4)
		{
			m_btnMyBattleResult.Hide(false);
		}
		else
		{
			m_btnMyBattleResult.Hide(true);
		}
	}
	
	private void SetApplyHideVis(int state,bool bRegister)
	{
		// Outside states 2 and 3 the button is hidden. When already registered it is shown but
		// disabled. When not registered it is enabled, but hidden in state 3, so registering is
		// only offered in state 2.
		if(state == 2 || state == 3)
		{
			m_btnApply.Hide(false);
			if(bRegister)
			{
				m_btnApply.controlIsEnabled = false;
			}
			else
			{
				m_btnApply.controlIsEnabled = true;
				if(state == 3)
				{
					m_btnApply.Hide(true);
				}
				else
				{
					m_btnApply.Hide(false);
				}
			}
			
		}
		else
		{
			m_btnApply.Hide(true);
		}
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{	
		base.OnDestroy();
		// Dropping both subscriptions keeps their handlers from touching this page's destroyed
		// components.
		if(m_subClose != null)
		{
			m_subClose.Unsubscribe();
		}
		if(m_subGodBattleInfo != null)
		{
			m_subGodBattleInfo.Unsubscribe();
		}
	}
	
	/// <summary>
	/// Restores the placement set in Awake after a sub-page moved the page to z -1000.
	/// </summary>
	public void SetPos()
	{
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CrossServerBattle);
	}
	
}
