/*
 * Fills one row of a cross-server match list with two fighters, left at index 0 and right at index
 * 1, and lets the player open a stake window or a battle-detail window for the match. Awake looks
 * up the child widgets and Start wires the buttons. SetData unpacks the match record and the
 * fighter dictionary, then sets the win/fail marks before the stake buttons, because the button
 * layout depends on the not-started flag that SetWinFailImg sets. Update compares the global guess
 * ID and type in Globals.PPM with the last values seen and rebuilds the stake buttons only when
 * either one changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 跨服比武排行item
/// </summary>
public class MWGridListItem_AgainstViewtPrefab : MWGridListItem {

	/// <summary>
	/// Widgets ending in 0 make up the left fighter's panel and those ending in 1 the right's;
	/// SetStateButton's idx argument picks a panel the same way.
	/// </summary>
	private PackedSprite		m_win0;
	private PackedSprite		m_fail0;
	private PackedSprite 		m_img0;
	private PackedSprite 		m_imgLeft0;
	private SpriteText 			m_name0;
	private SpriteText 			m_server0;
	private SpriteText 			m_level0;
	private SpriteText 			m_hert0;
	private SpriteText 			m_fee0;
	private UIButton 			m_stakeBtn0;
	private UIButton 			m_stakedBtn0;

	private PackedSprite		m_win1;
	private PackedSprite		m_fail1;
	private PackedSprite 		m_img1;
	private PackedSprite 		m_imgRight1;
	private SpriteText 			m_name1;
	private SpriteText 			m_server1;
	private SpriteText 			m_level1;
	private SpriteText 			m_hert1;
	private SpriteText 			m_fee1;
	private UIButton 			m_stakeBtn1;
	private UIButton 			m_stakedBtn1;

	private SpriteText 			m_vs;
	private SpriteText 			m_scord;	
	private UIButton			m_lookBattleInfoBtn;


	/// <summary>
	/// Prefabs cloned on each button press; the clones are never parented to this row.
	/// </summary>
	public BattleLookInfoPrefab BattleLookInfoPrefab;
	public BattleStakePrefab 	BattleStakePrefab;
	
	/// <summary>
	/// Round scores counted by SetScore and copied into the battle-detail window when it opens.
	/// </summary>
	private int 				m_leftScore = 0;
	private int 				m_rightScore = 0;
	private List<int> 			m_list = new List<int>();
	private string 				m_leftName;
	private string				m_rightName;
	private int					m_round = 0;
	BattleStakePrefab 			m_BattleStake = null;
	BattleStakePrefab 			m_BattleStaked = null;
	private int					m_lID;
	private int					m_rID;
	/// <summary>
	/// True only while the match has not started (finish == -2); SetWinFailImg resets it on every
	/// SetData.
	/// </summary>
	private bool 				m_bWeiStart = false;
	private int 				m_state;
	/// <summary>
	/// Guess ID and type from the last button rebuild; Update compares them with Globals.PPM to see
	/// whether a stake has changed.
	/// </summary>
	private int					m_oldGuessID;
	private int					m_oldGuessType;

	/// <summary>
	/// These three values come from SetData slots 4, 6 and 7; SetPPMMessage copies them to
	/// Globals.PPM, and m_innerOrOut also goes to the stake window.
	/// </summary>
	private int					m_innerOrOut;	
	private int					m_nowTab;
	private int					m_nowPage;


	private bool 				m_IsGod = true;

	// Use this for initialization
	protected override void Awake () {
	
		base.Awake ();

		m_win0 				= this.GetComp<PackedSprite>("win0");
		m_fail0 			= this.GetComp<PackedSprite>("fail0");
		m_img0				= this.GetComp<PackedSprite>("headImg0");
		m_imgLeft0			= this.GetComp<PackedSprite>("headImg0/img");
		m_name0				= this.GetComp<SpriteText>("info0/name");
		// Cleared so no placeholder text shows before SetData fills the row.
		m_name0.Text		= string.Empty;
		m_server0			= this.GetComp<SpriteText>("info0/server");
		m_server0.Text		= string.Empty;
		m_level0			= this.GetComp<SpriteText>("info0/level");
		m_level0.Text		= string.Empty;
		m_hert0				= this.GetComp<SpriteText>("info0/hert");
		m_hert0.Text		= string.Empty;
		m_fee0				= this.GetComp<SpriteText>("info0/fee");
		m_fee0.Text			= string.Empty;
		m_stakeBtn0			= this.GetComp<UIButton>("BtnStake0");
		m_stakedBtn0		= this.GetComp<UIButton>("BtnStaked0");

		m_win1 				= this.GetComp<PackedSprite>("win1");
		m_fail1 			= this.GetComp<PackedSprite>("fail1");
		m_img1				= this.GetComp<PackedSprite>("headImg1");
		m_imgRight1			= this.GetComp<PackedSprite>("headImg1/img");
		m_name1				= this.GetComp<SpriteText>("info1/name");
		m_name1.Text		= string.Empty;
		m_server1			= this.GetComp<SpriteText>("info1/server");
		m_server1.Text		= string.Empty;
		m_level1			= this.GetComp<SpriteText>("info1/level");
		m_level1.Text		= string.Empty;
		m_hert1				= this.GetComp<SpriteText>("info1/hert");
		m_hert1.Text		= string.Empty;
		m_fee1				= this.GetComp<SpriteText>("info1/fee");
		m_fee1.Text			= string.Empty;
		m_stakeBtn1			= this.GetComp<UIButton>("BtnStake1");
		m_stakedBtn1		= this.GetComp<UIButton>("BtnStaked1");

		m_vs 				= this.GetComp<SpriteText>("vs");
		m_vs.Text			= string.Empty;
		m_scord				= this.GetComp<SpriteText>("scord");
		m_scord.Text		= string.Empty;
		m_lookBattleInfoBtn = this.GetComp<UIButton>("Btn0");
		
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		m_vs.Text = GUIColors.C5 + "vs" ;


		// The lambdas read the fields only when clicked, so they always use the fighter from the
		// latest SetData. A stake button opens a new stake with type 0 and that side's fighter ID.
		m_stakeBtn0.SetValueChangedDelegate((IUIObject io)=>{
			BtnOpenStake(0,m_leftName,m_state,m_lID);
		});


		// A staked button reopens the stake window with the player's current global guess type and
		// ID, not with this side's fighter ID.
		m_stakedBtn0.SetValueChangedDelegate((IUIObject io)=>{
			BtnOpenStake((int)Globals.PPM.m_guessType,m_leftName,m_state,Globals.PPM.m_guessID);
		});


		m_stakeBtn1.SetValueChangedDelegate((IUIObject io)=>{
			BtnOpenStake(0,m_rightName,m_state,m_rID);
		});

		
		m_stakedBtn1.SetValueChangedDelegate((IUIObject io)=>{
			BtnOpenStake((int)Globals.PPM.m_guessType,m_rightName,m_state,Globals.PPM.m_guessID);
		});


		m_lookBattleInfoBtn.SetValueChangedDelegate((IUIObject io)=>{
			BattleLookInfoPrefab pobj = Instantiate(BattleLookInfoPrefab) as BattleLookInfoPrefab;
			// Puts the window's origin at the top-left of the standard screen, 6 units in front of
			// the cross-server battle GUI depth.
			pobj.transform.localPosition = new Vector3(
													-MWGUIManagerMobile.StandardHalfScreenSize.x,
													MWGUIManagerMobile.StandardHalfScreenSize.y,
			                                   		MWGUIManagerMobile.m_guiz_CrossServerBattle-6.0f);

			pobj.leftScore 	= m_leftScore;
			pobj.rightScore = m_rightScore;
			// Passes the list reference itself, so the window and this row share one score list.
			pobj.m_list 	= m_list;
			pobj.rightName 	= m_rightName;
			pobj.leftName 	= m_leftName;
			pobj.m_state 	= m_state;
			pobj.m_leftID 	= m_lID;
			pobj.m_rightID 	= m_rID;

			// Saves this row's tab, page and server settings to Globals.PPM when the detail window
			// opens.
			SetPPMMessage();
		});
	}

	private void SetStakeAndStakedState()
	{
		// Before the match starts, no guess shows both stake buttons. A guess on one of these
		// fighters shows that side as staked and disables the other. A guess on another match
		// disables both. Once started or finished, all stake buttons are hidden.
		if( m_bWeiStart == true )
		{
			if( Globals.PPM.m_guessID == -1 )
			{
				SetStateButton(0,2);
				SetStateButton(1,2);
			}
			else
			{
				// Example: m_lID 7, m_rID 9, guessID 9 gives left state 3 (disabled stake) and
				// right state 1 (staked shown).
				if( Globals.PPM.m_guessID == m_lID )
				{
					SetStateButton(0,1);
					SetStateButton(1,3);
				}
				else if(Globals.PPM.m_guessID == m_rID )
				{
					SetStateButton(1,1);
					SetStateButton(0,3);
				}
				else
				{
					SetStateButton(0,3);
					SetStateButton(1,3);
				}
			}
		}
		else
		{
			SetStateButton(0,0);
			SetStateButton(1,0);
		}
		// Records the guess even when nothing changed, so Update stops rebuilding until
		// Globals.PPM changes again.
		m_oldGuessID 	= Globals.PPM.m_guessID;
		m_oldGuessType 	= (int)Globals.PPM.m_guessType;
	}


	private void SetStateButton(int idx,int stakeState)
	{
		// State 0 hides the buttons on both sides whatever idx is.
		if( stakeState == 0 )
		{
			m_stakeBtn0.Hide(true);
			m_stakedBtn0.Hide(true);
			
			m_stakeBtn1.Hide(true);
			m_stakedBtn1.Hide(true);
		}

		// Each call enables and hides its pair first. Then 1 shows the staked button, 2 shows an
		// active stake button, and 3 shows the stake button disabled.
		if( idx == 0 )
		{
			m_stakeBtn0.controlIsEnabled = true;
			m_stakedBtn0.controlIsEnabled= true; 

			m_stakeBtn0.Hide(true);
			m_stakedBtn0.Hide(true);

			if(stakeState == 1 )
			{
				m_stakedBtn0.Hide(false);
			}
			else if( stakeState == 2 )
			{
				m_stakeBtn0.Hide(false);
			}
			else if( stakeState == 3 )
			{
				m_stakeBtn0.Hide(false);
				m_stakeBtn0.controlIsEnabled = false;
			}

		}
		else if( idx == 1)
		{
			m_stakeBtn1.controlIsEnabled = true;
			m_stakedBtn1.controlIsEnabled= true; 
			
			m_stakeBtn1.Hide(true);
			m_stakedBtn1.Hide(true);

			if( stakeState == 1 )
			{
				m_stakedBtn1.Hide(false);
			}
			else if( stakeState == 2 )
			{
				m_stakeBtn1.Hide(false);
			}
			else if( stakeState == 3 )
			{
				m_stakeBtn1.Hide(false);
				m_stakeBtn1.controlIsEnabled = false;
			}
		}
	}

	private void BtnOpenStake(int index,string winName,int state ,int uid )
	{
		// Each press creates a new stake window; m_BattleStake keeps only the latest one.
		m_BattleStake = Instantiate(BattleStakePrefab) as BattleStakePrefab;
		m_BattleStake.transform.localPosition = new Vector3(
			-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
			MWGUIManagerMobile.m_guiz_CrossServerBattle-6.0f);
		
		m_BattleStake.SetStakeData(index,winName,state ,uid);
		m_BattleStake.m_inOrOut = m_innerOrOut;
		m_BattleStake.m_isGod  = m_IsGod;
	}

	public override void SetData (object[] data)
	{
		// Expected layout: [0] match record, [1] fighter info by ID, [2] round, [3] state, [4]
		// inner/outer flag, [5] bool, [6] tab, [7] page.
		m_innerOrOut 	= (int)data[4];
		m_IsGod			= (bool)data[5];

		m_nowTab		= (int)data[6];
		m_nowPage		= (int)data[7];
		
		TemBattleAgainstViewInfo pData = (TemBattleAgainstViewInfo)data[0];
		Dictionary<int,CrossServerBattleInfo> pDDic = (Dictionary<int,CrossServerBattleInfo>)data[1];
		m_round = (int)data[2];
		m_state = (int)data[3];

		m_lID = pData.m_leftID;
		m_rID = pData.m_rightID;
		int pFinish = pData.m_Finish;

		m_list = pData.m_ScoreList;
		// Both fighter IDs must be keys in the dictionary, or the lookup throws.
		m_leftName 	=  pDDic[m_lID].m_name;
		m_rightName =  pDDic[m_rID].m_name;

		LeftImage(pDDic[m_lID].m_jobID,true);
		LeftImage(pDDic[m_rID].m_jobID,false);

		// Must run before SetStakeAndStakedState, which reads the m_bWeiStart flag set here.
		SetWinFailImg(pFinish);

		SetStakeAndStakedState();

		SetScore(m_list);

		SetLeftName(m_leftName,pDDic[m_lID].m_server,pDDic[m_lID].m_level,pDDic[m_lID].m_hurtNum,pDDic[m_lID].m_fee);
		SetRightName(m_rightName,pDDic[m_rID].m_server,pDDic[m_rID].m_level,pDDic[m_rID].m_hurtNum,pDDic[m_rID].m_fee);
	
	}

	private void SetPPMMessage()
	{
		Globals.PPM.m_serverState 	= m_innerOrOut;		
		Globals.PPM.m_serverIsGod	= m_IsGod;

		Globals.PPM.m_serverTab		= m_nowTab;
		Globals.PPM.m_serverPage	= m_nowPage;
	}

	/// <summary>
	/// Job IDs 1 to 4 play animations 0 to 3 on the left or right head image; any other ID leaves
	/// the current frame as it is.
	/// </summary>
	private void LeftImage(int jobID,bool bLeft)
	{
		if( bLeft == true )
		{
			switch (jobID)
			{
			case 1: m_imgLeft0.PlayAnim(0);	break;
			case 2: m_imgLeft0.PlayAnim(1);	break;
			case 3: m_imgLeft0.PlayAnim(2);	break;
			case 4: m_imgLeft0.PlayAnim(3);	break;
			}
		}
		else
		{
			switch (jobID)
			{
			case 1: m_imgRight1.PlayAnim(0);break;
			case 2: m_imgRight1.PlayAnim(1);break;
			case 3: m_imgRight1.PlayAnim(2);break;
			case 4: m_imgRight1.PlayAnim(3);break;
			}
		}
	}

	private void SetWinFailImg(int finish)
	{
		m_fail0.Hide(true);
		m_fail1.Hide(true);
		m_win0.Hide(true);
		m_win1.Hide(true);

		m_bWeiStart = false;

		// 1 marks the left fighter as winner and -1 the right; any other value shows neither mark.
		if( finish == 1 )
		{
			m_fail1.Hide(false);
			m_win0.Hide(false);

		}
		else if( finish == -1 )
		{
			m_fail0.Hide(false);
			m_win1.Hide(false);
		}
		else if( finish == -2 ) //未开始
		{
			m_bWeiStart = true;
		}
		else
		{ // finish = 0 ！= -1，1
			
			
		}
	}

	private void SetScore(List<int> lst)
	{
		List<int> pLeft = new List<int>();
		List<int> pRight = new List<int>();

		pLeft.Clear();
		pRight.Clear();

		// Entries of 1 score for the left and 0 for the right, and other values are ignored;
		// [1,0,1,2] gives 2:1.
		for (int i = 0; i < lst.Count; i++) 
		{
			if(lst[i] == 1)
			{
				pLeft.Add(lst[i]);
			}
			if( lst[i] == 0 )
			{
				pRight.Add(lst[i]);
			}
		}

		m_leftScore 	= pLeft.Count;
		m_rightScore 	= pRight.Count;

		// Hides the detail button and score until at least one round has been counted.
		if( m_leftScore == 0 && m_rightScore == 0 )
		{
			m_lookBattleInfoBtn.Hide(true);
			m_scord.Hide(true);
		}
		else
		{
			m_lookBattleInfoBtn.Hide(false);
			m_scord.Hide(false);
		}

		m_scord.Text = GUIColors.C1 + "" + m_leftScore + ":" + m_rightScore;
	}

	private void SetLeftName(string name,int ser,int lev,int hert,int fee)
	{
		m_name0.Text = GUIColors.C5 + "名字：" + GUIColors.C1 + name;
		m_server0.Text = GUIColors.C5 + "区服：" + GUIColors.C1 + SetServerConvert(ser) + "服";
		m_level0.Text = GUIColors.C5 + "等级：" + GUIColors.C1 + lev + "级";
		m_hert0.Text = GUIColors.C5 + "战力：" + GUIColors.C1 + hert;
		m_fee0.Text = GUIColors.C5 + "身价：" + GUIColors.C1 + fee + "万";
	}

	private void SetRightName(string name,int ser,int lev,int hert,int fee)
	{
		m_name1.Text = GUIColors.C5 + "名字：" + GUIColors.C1 + name;
		m_server1.Text = GUIColors.C5 + "区服：" + GUIColors.C1 + SetServerConvert(ser) + "服";
		m_level1.Text = GUIColors.C5 + "等级：" + GUIColors.C1 + lev + "级";
		m_hert1.Text = GUIColors.C5 + "战力：" + GUIColors.C1 + hert;
		m_fee1.Text = GUIColors.C5 + "身价：" + GUIColors.C1 + fee + "万";
	}

	/// <summary>
	/// Keeps the remainder after dividing by 500, so 1503 shows as 3.
	/// </summary>
	private int SetServerConvert(int ser)
	{
		int newSer = 0;
		
		newSer = ser % 500;
		
		return newSer;
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		{
			//下注改变事件
			if( m_oldGuessID != Globals.PPM.m_guessID || m_oldGuessType != (int)Globals.PPM.m_guessType)
			{
				SetStakeAndStakedState();
			}
		}
	}

	/// <summary>
	/// Wraps the visible area in a Rect3D and applies it to every widget in the row, so each one is
	/// cut off at the list's edge.
	/// </summary>
	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			
			m_win0.ClippingRect				= rect;
			m_fail0.ClippingRect			= rect;
			m_img0.ClippingRect				= rect;
			m_imgLeft0.ClippingRect			= rect;
			m_name0.ClippingRect			= rect;
			m_server0.ClippingRect			= rect;
			m_level0.ClippingRect			= rect;
			m_hert0.ClippingRect			= rect;
			m_fee0.ClippingRect				= rect;
			m_stakeBtn0.ClippingRect		= rect;
			m_stakedBtn0.ClippingRect		= rect;
			
			m_win1.ClippingRect				= rect;
			m_fail1.ClippingRect			= rect;
			m_img1.ClippingRect				= rect;
			m_imgRight1.ClippingRect		= rect;
			m_name1.ClippingRect			= rect;
			m_server1.ClippingRect			= rect;
			m_level1.ClippingRect			= rect;
			m_hert1.ClippingRect			= rect;
			m_fee1.ClippingRect				= rect;
			m_stakeBtn1.ClippingRect		= rect;
			m_stakedBtn1.ClippingRect		= rect;
			
			m_vs.ClippingRect				= rect;
			m_scord.ClippingRect			= rect;
			m_lookBattleInfoBtn.ClippingRect= rect;
			
		}
	}
}
