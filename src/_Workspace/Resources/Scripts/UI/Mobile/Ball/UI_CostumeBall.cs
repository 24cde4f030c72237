/*
 * Builds a page with three tabs whose content is swapped in from prefabs. Awake wires the close
 * button, which asks for confirmation when daily item 1026 has a count of exactly 1. It also
 * places the diamond and currency displays, hooks each radio tab to SetTab, sends the join-dance
 * request and subscribes to the close-all event. Start picks the first tab from m_visTab. SetTab
 * replaces the single live content object. OnDestroy sends the matching leave request and drops
 * the subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CostumeBall : MWGUIPageMobile
{
	public enum TabType
	{
		HuaZhuang,
		Match,
		MatchInfo,
	}

	public UI_TabContent[] m_tabPrefabs;
	
	UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[3];
	UIButton m_closeBtn;
	
	UI_TabContent m_currentContent;
	
	
	Transform m_contentContainer;
	
	Dictionary<int, object[]> m_preDatas;

	public static bool BattleBack = false;
	
	public MoneyPrefab m_moneyPrefab;
	public RmbPrefab m_RmbPrefab;
	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_CostumeBall);
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((obj)=>{
			DailyItem di = Globals.PPM.m_dailyInfo.GetItem(1026);
			// The confirmation path runs only when the item exists and its count is exactly 1; a
			// missing item or any other count closes at once.
			bool is_runMatch = di != null && di.m_cnt == 1;
			if(is_runMatch)
			{
				BattleBack = false;
				MessageBoxMobile msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"活动正在进行，关闭界面将会离开活动参与列表，是否确定？" , MessageBoxMobile.ButtonType.OKCancel);
				// Any action other than OK destroys only the message box, so the page stays open.
				msgBox.m_callback = delegate(MessageBoxMobile.ActionType action,bool option){
					if(action == MessageBoxMobile.ActionType.OK)
						Close();
					else
						Object.Destroy(msgBox);
				};
			}
			else
			{
				Close();
			}
		});
		// 钻石
		var rmb = Object.Instantiate(m_RmbPrefab) as RmbPrefab;
		rmb.transform.parent = this.transform;
		rmb.transform.localPosition = new Vector3(459f, -38f, -1f);
		rmb.ShowText(true);
		// 绯玉
		var money = Object.Instantiate(m_moneyPrefab) as MoneyPrefab;
		money.transform.parent = this.transform;
		money.transform.localPosition = new Vector3(619f, -38f, -1f);
		money.ShowText(true);
		for(int i=0; i<m_tabRadioBtns.Length; i++)
		{
			m_tabRadioBtns[i] = GetComp<UIRadioBtn>("tabs/tab" + (i+1));
			// The copy gives each lambda its own index. Capturing i directly would leave every
			// handler seeing the loop's final value, 3, which is out of range for m_tabPrefabs.
			int temI = i;
			m_tabRadioBtns[i].SetValueChangedDelegate ((iObj) => {
				bool value = (iObj as UIRadioBtn).Value;
				// The handler acts only when the button becomes selected.
				if(value){
					SetTab((TabType) temI);
				}
			});
		}
		m_contentContainer = GetComp<Transform>("contents"); 
		NetSender.Instance.SendJoinDance();
		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = (args)=>
		{
			Close();
		};
	}
	public void SetTab(TabType t){
		int ti = (int)t;
		
		if(m_currentContent != null)
		{
			Destroy(m_currentContent.gameObject);
		}
		// The enum value is used as the array index, so m_tabPrefabs needs at least three entries
		// in HuaZhuang, Match, MatchInfo order.
		m_currentContent = Object.Instantiate(m_tabPrefabs[ti]) as UI_TabContent;
		
		m_currentContent.transform.parent = m_contentContainer;
		m_currentContent.transform.localPosition = new Vector3(0, 0, -1);
		
		m_currentContent.TabType = ti;
	}
	
	protected override void Start()
	{
		base.Start();
		// m_visTab is 1-based; any other value selects no tab, so no content is created.
		switch(m_visTab)
		{
			case 1:
				m_tabRadioBtns[0].Value = true;
				break;
			case 2:
				m_tabRadioBtns[1].Value = true;
				break;
			case 3:
				m_tabRadioBtns[2].Value = true;
				// In case 3, the third tab is moved to the first slot and the other two are
				// hidden, so only that tab can be reached.
				m_tabRadioBtns[2].transform.localPosition = new Vector3(18f,-6f,0f);
				m_tabRadioBtns[0].Hide(true);
				m_tabRadioBtns[1].Hide(true);
				break;
			default:
				break;
		}
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{	
		base.OnDestroy();
		// This is the counterpart of SendJoinDance in Awake, sent however the page is destroyed.
		NetSender.Instance.SendLeaveDance();
		if(m_InfoSub != null)
			m_InfoSub.Unsubscribe();
		if(m_subClose != null)
		{
			m_subClose.Unsubscribe();
		}
	}

	public int m_visTab;

	private ISubscriber m_InfoSub;
	private ISubscriber m_subClose;

}
