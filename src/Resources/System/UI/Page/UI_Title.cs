/*
 * Shows the player's titles in a list, with the selected title's attributes in one panel and the
 * equipped title's attributes in another, and lets the player equip or remove a title. Awake
 * requests title data and subscribes to the reply. Each reply rebuilds the whole list from the
 * title table, sorts it and refreshes both panels. Clicking an item stores it as the selection and
 * switches the buttons. Start wires the buttons to send a title id.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Title : MWGUIPageMobile {
	// 列表
	public MWGridList m_list;
	// 属性加成
	public TitleAttrPrefab m_attr0;
	public TitleAttrPrefab m_attr1;
	// 使用
	public UIButton m_useBtn;
	public UIButton m_unsnatchBtn;
	// 关闭按钮
	public UIButton m_closeBtn;
	// 监听界面关闭
	private ISubscriber m_subClose;
	private ISubscriber m_InfoSub;
	private ISubscriber m_SelectSub;
	// 全部 树装备 可拓展
	public UIRadioBtn m_tab;
	// 列表中个数信息
	private List<TitleInfo> m_titleInfoList = new List<TitleInfo>();
	// 当前选中的神装
	public TitleInfo m_selectInfo;
	private PlayerPropertyMain m_ppm;
	
	
	protected override void Awake () {
		base.Awake ();
		// Places the page at the negative half-screen width, the positive half-screen height and
		// the title layer's depth.
		this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
                                                 MWGUIManagerMobile.StandardHalfScreenSize.y,
		                                           MWGUIManagerMobile.m_guiz_Title);
		m_closeBtn.SetValueChangedDelegate((IUIObject obj) => {
			Close();
		});
		m_list.AddPage();
		NetSender.Instance.SendGetTitleInfo();
		m_InfoSub = EventManager.Subscribe ("title:info");
		m_InfoSub.Handler = (object[] objs) =>{
			ixtador.S2C_TitleInfo pkt = (ixtador.S2C_TitleInfo)objs[0];
			Dictionary<int,ixtador.UnlockTitleInfo> dic = new Dictionary<int, ixtador.UnlockTitleInfo>();
			Dictionary<int,ixtador.WaitTitleInfo> waitDic = new Dictionary<int, ixtador.WaitTitleInfo>();
			// Dictionary.Add throws on a repeated titleID, so each id must appear at most once in
			// each packet list.
			foreach (var item in pkt.titles) {
				dic.Add(item.titleID,item);
			}
			foreach (var item in pkt.waitTitles) {
				waitDic.Add(item.titleID,item);
			}
			m_titleInfoList.Clear();
			Dictionary<int,TitleData> allDic = Globals.Instance.TitleTable.GetTotalDic();
			// Only ids in the title table reach the list. An unlocked entry wins over a waiting
			// one with the same id, and ids in neither packet list are built from the id alone.
			// Packet titles missing from the table are dropped.
			foreach (var item in allDic.Keys) {
				if(dic.ContainsKey(item)){
					m_titleInfoList.Add(new TitleInfo(dic[item]));
				}else if(waitDic.ContainsKey(item))
				{
					m_titleInfoList.Add(new TitleInfo(waitDic[item]));
				}else
				{
					m_titleInfoList.Add(new TitleInfo(item));
				}
			}
			SetAllMess(m_titleInfoList);
		};
		m_SelectSub = EventManager.Subscribe ("title:select");
		// Replays the click on the current selection so its panel and buttons pick up any change,
		// then redraws the equipped panel.
		m_SelectSub.Handler = (object[] objs) => {
			if(m_selectInfo != null)
			{
				ClickItem(m_selectInfo);
			}
			SetRightMess();
		};

		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = delegate(object[] args) {
			Close();
		};
	}
	
	/// <summary>
	/// 设置整体的信息
	/// </summary>
	/// <param name="titleInfoList">神装基础信息</param>
	private void SetAllMess(List<TitleInfo> titleInfoList){
		SetLeftMess(titleInfoList);
		SetRightMess();
	}
	
	/// <summary>
	/// 设置左侧列表
	/// </summary>
	/// <param name="lstTitleInfo">Lst title info.</param>
	private void SetLeftMess(List<TitleInfo> lstTitleInfo){
		// Sorts the caller's list in place, so m_titleInfoList keeps this order for SetRightMess
		// and later refreshes.
		lstTitleInfo.Sort(CompareList);
		m_list.ClearPage (0);
		for (int i=0; i<lstTitleInfo.Count; i++) {
			m_list.AddItem (0, new object[]{lstTitleInfo[i],(System.Action<TitleInfo>)ClickItem});
		}
		m_list.SelectItem(0,0);
	}
	
	/// <summary>
	/// Unlocked titles come first, then titles whose GetExpiredTime is not -999, then ascending id.
	/// For example, unlocked id 7 against locked id 2 returns -1, and two unlocked ids 3 and 9 with
	/// ordinary times return -6.
	/// </summary>
	private int CompareList(TitleInfo info1,TitleInfo info2)
	{
		if (info1.m_bUnlock != info2.m_bUnlock) {
			if(info1.m_bUnlock){
				return -1;
			}else if(info2.m_bUnlock){
				return 1;
			}
		}
		int time1 = info1.GetExpiredTime();
		int time2 = info2.GetExpiredTime();
		if (time1 == -999 && time2 != -999) {
			return 1;
		}else if(time1 != -999 && time2 == -999)
		{
			return -1;
		}
		return info1.m_titleId - info2.m_titleId;
	}
	
	/// <summary>
	/// 点击列表
	/// </summary>
	/// <param name="titleInfo">Title info.</param>
	private void ClickItem(TitleInfo titleInfo){
		m_selectInfo = titleInfo;
		SetMiddMes(titleInfo);
		// The equipped title shows only the remove button. An unlocked title whose time is not
		// -999 shows an enabled use button. Every other title shows the use button disabled.
		if (titleInfo.m_titleId == m_ppm.m_parentPro.m_titleID) {
			m_useBtn.controlIsEnabled = true;
			m_unsnatchBtn.Hide(false);
			m_useBtn.Hide(true);
		}else if(titleInfo.m_bUnlock && titleInfo.GetExpiredTime() != -999)
		{
			m_useBtn.controlIsEnabled = true;
			m_unsnatchBtn.Hide(true);
			m_useBtn.Hide(false);
		}else
		{
			m_useBtn.Hide(false);
			m_useBtn.controlIsEnabled = false;
			m_unsnatchBtn.Hide(true);
		}
	}
	
	/// <summary>
	/// 设置中间的标题
	/// </summary>
	/// <param name="titleInfo">Title info.</param>
	private void SetMiddMes(TitleInfo titleInfo){
		m_attr0.SetData (titleInfo,false);
	}

	/// <summary>
	/// 设置已装备的神装
	/// </summary>
	private void SetRightMess(){
		// An id of 0 or below, or an id not found in the current list, sets the equipped panel
		// with null.
		if (Globals.PPM.m_parentPro.m_titleID > 0) {
			foreach (var item in m_titleInfoList) {
				if(item.m_titleId == Globals.PPM.m_parentPro.m_titleID)
				{
					m_attr1.SetData(item,true);
					return;
				}
			}
		}
		m_attr1.SetData (null,true);
	}

	protected override void Start () {
		base.Start ();
		m_tab.Value = true;
		m_useBtn.Hide (true);
		m_unsnatchBtn.Hide (true);
		m_ppm = Globals.PPM;
		m_useBtn.SetValueChangedDelegate ((IUIObject io) => {
			if(m_selectInfo!=null){
				NetSender.Instance.SendSetTitle(m_selectInfo.m_titleId);
			}
		});
		m_unsnatchBtn.SetValueChangedDelegate ((IUIObject io) => {
			// Sends -1 in place of a title id; ClickItem shows this button only while the selected
			// title is the equipped one.
			NetSender.Instance.SendSetTitle(-1);
		});
	}

	protected override void Update () {
		base.Update ();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Releases all three subscriptions so their handlers stop reaching this destroyed page.
		if(m_subClose != null) {
			m_subClose.Unsubscribe();
		}
		if (m_InfoSub != null) {
			m_InfoSub.Unsubscribe();
		}
		if (m_SelectSub != null) {
			m_SelectSub.Unsubscribe();
		}
	}
}
