/*
 * Shows one army's details from m_army, which the caller must set before Start. It then requests
 * that army's members and fills experience, description, weekly contribution and the member list
 * when an "army:detail" event arrives. The apply button sends a join request under a server-wait
 * lock and is visible only when the player has no army and bApplyed is false. Cancel and close
 * both close the page, and OnDestroy drops the subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_LookArmy : MWGUIPageMobile {
	public const int SLIDER_MIN_COUNT = 8;
	public ArmyListInfo m_army;

	[HideInInspector]
	public int m_armyID;

	UIButton m_closeBtn;

	UIButton m_applyBtn;
	UIButton m_cancleBtn;

	//基础信息
	SpriteText m_armyLevel;
	SpriteText m_armyRank;
	SpriteText m_armyNum;
	SpriteText m_armyQQ;
	SpriteText m_armyExp;
	SpriteText m_armyWeekExp;
	SpriteText m_armyDes;

	SpriteText m_armyNameValue;
	SpriteText m_armyLevelValue;
	SpriteText m_armyRankValue;
	SpriteText m_armyNumValue;
	SpriteText m_armyQQValue;
	SpriteText m_armyExpValue;
	SpriteText m_armyWeekExpValue;
	SpriteText m_armyDesValue;
	//其他
	SpriteText m_title0;
	SpriteText m_title1;
	SpriteText m_title2;
	SpriteText m_title3;
	SpriteText m_title4;
	SpriteText m_title5;
	MWGridList m_list;
	int m_page;

	List<ArmyMember> m_listMember = new List<ArmyMember>();
	SpriteText[] m_textTs = new SpriteText[8];

	int m_selfArmyID;
	ISubscriber m_subDetail;
	/// <summary>
	/// Set by the opener before Start to hide the apply button for an army the player already
	/// applied to.
	/// </summary>
	public bool bApplyed = false;


	protected override void Awake()
	{
		base.Awake();
		// Placed 10 below the army page's z so the two pages do not share a depth.
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_JunTuan - 10);	

		//基础信息

		m_armyLevel = GetComp<SpriteText>("contents/basicInfo/text1");
		m_armyRank = GetComp<SpriteText>("contents/basicInfo/text2");
		m_armyNum = GetComp<SpriteText>("contents/basicInfo/text3");
		m_armyExp = GetComp<SpriteText>("contents/basicInfo/text5");
		m_armyDes = GetComp<SpriteText>("contents/basicInfo/text7");

		m_armyLevel.Text = GUIColors.C1 + "公会等级";
		m_armyRank.Text = GUIColors.C1 + "公会排名";
		m_armyNum.Text = GUIColors.C1 + "公会人数";
		m_armyExp.Text = GUIColors.C1 + "公会经验";
		m_armyDes.Text = GUIColors.C5 + "公会描述";

		m_armyNameValue = GetComp<SpriteText>("contents/basicInfo/value0");
		m_armyNameValue.Text = "";

		m_armyLevelValue = GetComp<SpriteText>("contents/basicInfo/value1");
		m_armyLevelValue.Text = "";
		
		m_armyRankValue = GetComp<SpriteText>("contents/basicInfo/value2");
		m_armyRankValue.Text = "";
		
		m_armyNumValue = GetComp<SpriteText>("contents/basicInfo/value3");
		m_armyNumValue.Text = "";

		m_armyExpValue = GetComp<SpriteText>("contents/basicInfo/value5");
		m_armyExpValue.Text = "";
		
		m_armyWeekExpValue = GetComp<SpriteText>("contents/basicInfo/value6");
		m_armyWeekExpValue.Text = "";
		
		m_armyDesValue = GetComp<SpriteText>("contents/basicInfo/value7");
		m_armyDesValue.Text = "";

		//其他
		m_title0 = GetComp<SpriteText>("contents/title0");
		m_title1 = GetComp<SpriteText>("contents/title1");
		m_title2 = GetComp<SpriteText>("contents/title2");
		m_title3 = GetComp<SpriteText>("contents/title3");
		m_title4 = GetComp<SpriteText>("contents/title4");
		m_title5 = GetComp<SpriteText>("contents/title5");
		m_title0.Text = GUIColors.C5 + "成员列表";
		m_title1.Text = GUIColors.C5 + "等级";
		m_title2.Text = GUIColors.C5 + "职务";
		m_title3.Text = GUIColors.C5 + "竞技排名";
		m_title4.Text = GUIColors.C5 + "总贡献";
		m_title5.Text = GUIColors.C5 + "登录";

		//按钮相关
		m_applyBtn = GetComp<UIButton>("contents/applyBtn");
		m_cancleBtn = GetComp<UIButton>("contents/cancleBtn");
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((IUIObject obj) => { this.Close(); });

		m_list = GetComp<MWGridList>("contents/list");	
		// The returned page index is kept for SetListMess.
		m_page = m_list.AddPage();
	}


	protected override void Start()
	{
		base.Start();
		// Net effect of these checks: the apply button shows only when m_armyID is 0 and bApplyed
		// is false.
		m_applyBtn.Hide(true);
		if (Globals.PPM.m_armyID == 0)
		{
			m_applyBtn.Hide(false);
		}
		if (bApplyed == true || Globals.PPM.m_armyID!=0)//申请过或者已经有自己的军团时
		{
			m_applyBtn.Hide(true);
			// With apply hidden, cancel is moved to x 481, y -595.
			m_cancleBtn.transform.localPosition = new Vector3(418+60+3, -300-200-35-60, -1);
		}

		StartCoroutine(DoRun());
	}
	/// <summary>
	/// Nothing in this coroutine waits: StartCoroutine runs it up to the single yield at the end,
	/// so all of it happens inside Start.
	/// </summary>
	IEnumerator DoRun()
	{	
		Rect rc = new Rect();
		rc.x = -480;
		rc.y = - 240;
		rc.width = 360;
		rc.height = 240;
		Rect3D rc3d = new Rect3D(rc);
		// The description text is clipped to a 360 by 240 rectangle whose corner is at (-480,
		// -240).
		m_armyDesValue.ClippingRect = rc3d;
		
		//报名
		m_applyBtn.SetValueChangedDelegate(
			ui=> { 
			if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyApply))
			{
				ErrorHint.AddNetworkDelay();
				return;
			}
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyApply);
			NetSender.Instance.SendJoinArmy(true,m_army.m_armyID);
			});

		m_cancleBtn.SetValueChangedDelegate(
			ui=> { this.Close();});
		//请求公会成员列表
		NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.SENDARMY,1,m_army.m_armyID);
		
		UpdateArmyMessage(m_army);
		m_subDetail = EventManager.Subscribe("army:detail");
		m_subDetail.Handler = delegate(object[] args) {	
			// Arguments arrive as experience, then description, then the member list, in that
			// order.
			int exp = (int)args[0];
			string des = (string)args[1];
			List<ArmyMember> listMember = (List<ArmyMember>)args[2];
			m_listMember.Clear();
			int weekPoint = 0;
			for (int i = 0; i < listMember.Count; i++) {
				ArmyMember armyMember = listMember[i];
				m_listMember.Add(armyMember);
				// Weekly points are summed over all members, so members with 10, 20 and 5 show as
				// 35.
				weekPoint += armyMember.m_weekPoint;
			}
			m_armyWeekExpValue.Text = GUIColors.C4 + "本周累计贡献" + weekPoint + "经验";
			
			m_armyExpValue.Text = GUIColors.C1 + exp.ToString();
			m_armyDesValue.Text = GUIColors.C1 + des.ToString();
			SetListMess(listMember);
		};

		yield return null;
	}

	public void UpdateArmyMessage(ArmyListInfo army)
	{
		m_army = army;
		m_armyNameValue.Text = GUIColors.C5 + m_army.m_name.ToString();
		m_armyLevelValue.Text = GUIColors.C1 + m_army.m_level;
		m_armyRankValue.Text = GUIColors.C1 + m_army.m_rank  ;
		// Member count is shown as current over maximum, for example 12/30.
		m_armyNumValue.Text = GUIColors.C1 + m_army.m_playerNum + "/" + m_army.m_playerMax;
	}


	private void SetListMess(List<ArmyMember> list)
	{
		// Reads m_listMember, which the detail handler has just filled from the same list it
		// passes in.
		for (int i = 0; i < m_listMember.Count; i++) {
			m_list.AddItem(m_page,m_listMember[i] );
		}
		
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// m_subDetail is only assigned when DoRun runs from Start, so it may still be null here.
		if(m_subDetail != null)
			m_subDetail.Unsubscribe();
	}

}
