/*
 * Shows the player's VIP level, the gold still needed for the next level with a progress bar, and
 * a paged list of rights for levels 1 to 12 with one radio tab per page. The level comes from the
 * upgrade table applied to the player's recharged total, and level 0 is shown on page 1. Tabs and
 * pages stay in step both ways: a tab click sets the page, and a page change selects the tab found
 * through m_pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_VIP : MWGUIPageMobile
{
	public TopUpPrefab m_topUpPrefab;

	private SpriteText m_lvText;

	private SpriteText m_expText;

	private SpriteText m_needExpText;

	private MWProgressBar m_bar;

	private UIButton m_rechargeBtn;

	private MWGridList m_listT;

	private UIButton m_closeBtn;

	private UIRadioBtn[] m_rbtns = new UIRadioBtn[12];

	private int m_userVipLv;

	private int m_nowMessVipLv;

	private int m_userRmb;

	/// <summary>
	/// Page ids in level order; entry i is the page of VIP level i + 1.
	/// </summary>
	private List<int> m_pages = new List<int>();

	private ISubscriber m_subVipChange;

	private ISubscriber m_subVipLevelChange;

	protected override void Awake()
	{
		base.Awake();
		base.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_VIP);
		this.m_closeBtn = base.GetComp<UIButton>("closeBtn");
		this.m_closeBtn.SetValueChangedDelegate(new EZValueChangedDelegate(delegate(IUIObject ui)
		{
			base.Close();
		}));
		this.m_lvText = base.GetComp<SpriteText>("contents/text0");
		this.m_expText = base.GetComp<SpriteText>("contents/bar/text");
		this.m_needExpText = base.GetComp<SpriteText>("contents/text1");
		this.m_bar = base.GetComp<MWProgressBar>("contents/bar/bar");
		this.m_rechargeBtn = base.GetComp<UIButton>("contents/btn");
		this.m_listT = base.GetComp<MWGridList>("contents/gridlist");
		for (int i = 0; i < this.m_rbtns.Length; i++)
		{
			this.m_rbtns[i] = base.GetComp<UIRadioBtn>("contents/tabs/tab" + i);
			int index = i;
			this.m_rbtns[i].SetValueChangedDelegate(delegate(IUIObject ui)
			{
				// Acts only when the tab becomes selected.
				if (this.m_rbtns[index].Value)
				{
					this.ClickRBtn(index);
				}
			});
		}
		this.m_subVipChange = EventManager.Subscribe("vip:change");
		// A recharge change recomputes the level and refreshes the header, leaving the shown page
		// alone.
		this.m_subVipChange.Handler = delegate(object[] args)
		{
			this.m_userRmb = Globals.PPM.m_vipRmb;
			this.m_userVipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(this.m_userRmb);
			this.m_nowMessVipLv = ((this.m_userVipLv != 0) ? this.m_userVipLv : 1);
			this.SetBaseMess();
		};
		this.m_subVipLevelChange = EventManager.Subscribe("vip:levelchange");
		// A level change recomputes the level and jumps the list to that level's page.
		this.m_subVipLevelChange.Handler = delegate(object[] args)
		{
			this.m_userRmb = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_vipRmb;
			this.m_userVipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(this.m_userRmb);
			this.m_nowMessVipLv = ((this.m_userVipLv != 0) ? this.m_userVipLv : 1);
			this.m_listT.SetPage(this.m_nowMessVipLv - 1);
		};
	}

	protected override void Start()
	{
		base.Start();
		this.m_rechargeBtn.SetValueChangedDelegate(new EZValueChangedDelegate(this.RechargeVip));
		// Maps the new page id back to its tab through m_pages and selects that tab.
		this.m_listT.m_changePageCallback = delegate(int from, int to)
		{
			int num = this.m_pages.FindIndex((int page) => page == to);
			this.m_rbtns[num].Value = true;
			this.m_nowMessVipLv = num + 1;
		};
		this.m_userRmb = Globals.PPM.m_vipRmb;
		this.m_userVipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(this.m_userRmb);
		this.m_nowMessVipLv = ((this.m_userVipLv != 0) ? this.m_userVipLv : 1);
		// Pages are added before SetPage below uses them.
		this.SetVIPRightMess();
		this.SetBaseMess();
		this.m_listT.SetPage(this.m_nowMessVipLv - 1);
		this.m_rbtns[this.m_nowMessVipLv - 1].Value = true;
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.m_subVipChange != null)
		{
			this.m_subVipChange.Unsubscribe();
		}
		if (this.m_subVipLevelChange != null)
		{
			this.m_subVipLevelChange.Unsubscribe();
		}
	}

	/// <summary>
	/// The bar compares the total with the next level's threshold: 150 recharged against 300 shows
	/// 150/300 and a half-full bar. At level 12 the next-level line becomes the top-level message.
	/// </summary>
	private void SetBaseMess()
	{
		this.m_lvText.Text = string.Format("{0}您当前的等级：{1}VIP{2}", GUIColors.C1, GUIColors.C5, this.m_userVipLv);
		int rmbByLv = Globals.Instance.VIPUpgradeTable.GetRmbByLv(this.m_userVipLv + 1);
		int num = rmbByLv - this.m_userRmb;
		int num2 = (this.m_userVipLv != 12) ? (this.m_userVipLv + 1) : 12;
		if (this.m_userVipLv != 12)
		{
			this.m_needExpText.Text = string.Format("{0}再充值{1}金币，您可以升级为{2}VIP{3}", new object[]
			{
				GUIColors.C1,
				num,
				GUIColors.C5,
				num2
			});
		}
		else
		{
			this.m_needExpText.Text = string.Format("{0}恭喜您已是VIP最高等级", GUIColors.C5);
		}
		this.m_expText.Text = GUIColors.C1 + string.Format("{0}/{1}", this.m_userRmb, rmbByLv);
		this.m_bar.Value = (float)this.m_userRmb / (float)rmbByLv;
	}

	/// <summary>
	/// Records a custom analytics event, opens the top-up prefab and closes this page.
	/// </summary>
	private void RechargeVip(IUIObject ui)
	{
		LocalLogic.TDGACustomEvent("002", "charge2");
		TopUpPrefab topUpPrefab = UnityEngine.Object.Instantiate(this.m_topUpPrefab) as TopUpPrefab;
		base.Close();
	}

	private void ClickRBtn(int index)
	{
		this.m_nowMessVipLv = index + 1;
		this.m_listT.SetPage(index);
	}

	/// <summary>
	/// Adds twelve pages, each holding one level's description lines and its level number.
	/// </summary>
	private void SetVIPRightMess()
	{
		for (int i = 0; i < 12; i++)
		{
			int id = this.m_listT.AddPage();
			this.m_pages.Add(id);
			List<string> vipLvDes = Globals.Instance.VIPRightTable.GetVipLvDes(i + 1);
			this.m_listT.AddItem(id, new object[]
			{
				vipLvDes,
				i + 1
			});
		}
	}
}
