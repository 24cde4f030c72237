/*
 * Fills a reward list once, when the page awakes, from the player's daily info in
 * Globals.PPM.m_dailyInfo. For each reward kind it looks up a DailyItem and adds an entry only if
 * the record exists and its m_cnt is above zero, with extra checks for a few kinds. All entries
 * share one click handler, which closes the page, and closing destroys the page's GameObject.
 */
using System;
using UnityEngine;

public class UI_JiangLi : MWGUIPageMobile
{
	public MWGridList m_list;
	UIButton m_closeBtn;
	// Use this for initialization
	
	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_HuoDong);	
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((IUIObject obj) => { this.Close(); });

		// Every AddItem below targets page 0, so this must be the first page added to m_list.
		m_list.AddPage();
	
		// One delegate is built once and handed to every entry.
		Action<JiangLi_Type> click_handler = OnBtnClick;

		DailyInfo di = Globals.PPM.m_dailyInfo;
		DailyItem item = di.GetItem((int)JiangLi_Type.XinShouJiangLi);
		// A null item means the player has no record for this reward, and a count of zero or less
		// also hides the entry.
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0,JiangLi_Type.XinShouJiangLi,click_handler);
		}
		item = di.GetItem((int)JiangLi_Type.ShangXianJiangLi);
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0,JiangLi_Type.ShangXianJiangLi,click_handler);
		}
		item = di.GetItem((int)JiangLi_Type.ZaiXianJiangLi);
		// ZaiXianJiangLi also waits until m_onlineRewardCoolDown is zero or below.
		if (item!=null && item.m_cnt>0 && Globals.PPM.m_onlineRewardCoolDown <= 0)
		{
			m_list.AddItem(0,JiangLi_Type.ZaiXianJiangLi,click_handler);
		}

		item = di.GetItem((int)JiangLi_Type.PaiMingJiangLi);
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0,JiangLi_Type.PaiMingJiangLi,click_handler);
		}
		// MeiRiQianDao is added with no daily-item check.
		m_list.AddItem(0,JiangLi_Type.MeiRiQianDao,click_handler);
		//添加5中boss
		item = di.GetItem(2002);
		// These entries share the BossJiangLi type, so the item id is passed as the extra argument
		// to tell them apart.
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0, JiangLi_Type.BossJiangLi, click_handler, 2002); 
		}
		item = di.GetItem(2003);
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0, JiangLi_Type.BossJiangLi, click_handler, 2003); 
		}
		item = di.GetItem(2004);
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0, JiangLi_Type.BossJiangLi, click_handler, 2004); 
		}
		item = di.GetItem(2005);
		if (item!=null && item.m_cnt>0)
		{
			m_list.AddItem(0, JiangLi_Type.BossJiangLi, click_handler, 2005); 
		}

		//军团站排名领奖添加
		//此处必须判断玩家是否加入了公会
		item = di.GetItem((int)JiangLi_Type.JunTuanZhanJiangLi);
		if (item!=null && item.m_cnt>0 && Globals.PPM.m_armyID > 0)
		{
			m_list.AddItem(0,JiangLi_Type.JunTuanZhanJiangLi,click_handler);
		}

		item = di.GetItem((int)JiangLi_Type.TiLiJiangLi);
		if (item != null && item.m_cnt > 0)
		{
			m_list.AddItem(0, JiangLi_Type.TiLiJiangLi, click_handler);
		}

		item = di.GetItem((int)JiangLi_Type.XinShouLiBao);
		if (item != null && item.m_cnt > 0)
		{
			m_list.AddItem(0, JiangLi_Type.XinShouLiBao, click_handler);
		}

		// Probes every id from 19001 to 19999 inclusive, which is 999 lookups per opening, and
		// each id with a positive count becomes its own HuoDongJiangLi entry carrying that id.
		for (int i = 19001; i <= 19999; i++)
		{
			int id = i;
			item = di.GetItem(id);
			if (null != item && item.m_cnt > 0)
			{
				m_list.AddItem(0, JiangLi_Type.HuoDongJiangLi, click_handler, id);
			}
		}

		item = di.GetItem((int)JiangLi_Type.ShouChongJiangLi);
		if (item != null && item.m_cnt > 0)
		{
			m_list.AddItem(0, JiangLi_Type.ShouChongJiangLi, click_handler);
		}

		item = di.GetItem((int)JiangLi_Type.JueDouJiangLi);
		if (item != null && item.m_cnt > 0)
		{
			m_list.AddItem(0, JiangLi_Type.JueDouJiangLi, click_handler); 
		}

		item = di.GetItem((int)JiangLi_Type.ZhengBaZhanJiangLi);
		if( item != null && item.m_cnt>0 )
		{
			m_list.AddItem (0,JiangLi_Type.ZhengBaZhanJiangLi, click_handler);
		}
	
	}
	
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}
    public override void Close()
    {
        Destroy(gameObject);
     }

    /// <summary>
    /// The reward type passed by the entry is not used, so any click just closes the page.
    /// </summary>
    void OnBtnClick(JiangLi_Type t)
	{
		Close();
	}
}
