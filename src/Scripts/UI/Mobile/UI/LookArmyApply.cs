/*
 * Lists registrations for the player's own army. Awake labels the header, sends an ARMYREG list
 * request for the main player's army id, and subscribes to "army:reglist", whose handler sorts the
 * entries by weekly points and adds them numbered from 1. The page also closes on
 * "gui:close_all_window", and OnDestroy drops both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_LookArmyApply : MWGUIPageMobile
{
	public const int SLIDER_MIN_COUNT = 8;
	private MWGridList m_list;
	UIButton m_closeBtn;

	int m_armyID;

	ISubscriber m_subGetList;
	ISubscriber m_subClose;

	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ArmyLookApply);

		m_closeBtn = GetComp<UIButton>("closeBtn");

		Transform con_tran = transform.Find("content");
		string[] texts = new string[]{"公会报名","等级","本周公会贡献","编号"};
		for (int i = 0; i < texts.Length; i++)
		{
			((SpriteText)con_tran.Find("text" + i.ToString()).GetComponent<SpriteText>()).Text = GUIColors.C5 + texts[i];
		}

		UIButton btn = (UIButton)con_tran.Find("btn").GetComponent<UIButton>();
		btn.SetValueChangedDelegate(
			ui=> { this.Close();});
		
		m_list = (MWGridList)con_tran.Find("list").GetComponent<MWGridList>();
		m_armyID = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;

		NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.ARMYREG,1,m_armyID);

		m_list.AddPage();
		
		m_subGetList = EventManager.Subscribe("army:reglist");
		m_subGetList.Handler = delegate(object[] args) {
			Debug.LogWarning("ennnn");
			List<ArmyReg> listReg = (List<ArmyReg>)args[0];
			//排序
			listReg.Sort(new Comparison<ArmyReg>(ComparisonList));
			for (int i = 0; i < listReg.Count; i++) {
				ArmyReg armyReg = listReg[i];
				// Rank is the sorted position plus one, so the top entry is 1.
				m_list.AddItem(0,i + 1,armyReg.m_armyName,armyReg.m_level,armyReg.m_weekPoint);
			}
		};

		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = delegate(object[] args) {
			Close();
		};

	}

	/// <summary>
	/// Sorts in descending order of m_weekPoint: comparing 50 against 80 returns 1, so 80 comes
	/// first. List.Sort is not stable, so entries with equal points may appear in any order.
	/// </summary>
	int ComparisonList(ArmyReg reg1,ArmyReg reg2)
	{
		if(reg1.m_weekPoint == reg2.m_weekPoint)
			return 0;

		if(reg1.m_weekPoint < reg2.m_weekPoint)
			return 1;
		
		return -1;

	}

	protected override void Start()
	{
		base.Start();
		//绑定按钮事件
		m_closeBtn.SetValueChangedDelegate(ui=> { this.Close();});
	}

	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_subGetList != null)
			m_subGetList.Unsubscribe();
		
		if(m_subClose != null)
			m_subClose.Unsubscribe();
	}
}
