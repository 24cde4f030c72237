/*
 * Drives the caravan-escort page: it asks the server for guard info on wake and redraws merchant
 * level, reward materials, cooldown and remaining escorts from each "guard:info" reply. Every paid
 * action follows one pattern: a confirm box, then a ServerWait check so a request still pending is
 * not sent twice, then the NetSender call. The cooldown counts down locally in Update and swaps
 * the clear-cooldown button back to the escort button when it runs out. SetCount refreshes the
 * daily counters, which SetCoolTime and the escort button both depend on.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_Caravan:MWGUIPageMobile {
	public GameObject m_rmbPrefab;
	public GameObject m_moneyPrefab;
	public UIRadioBtn[] m_choiceBtns;
	public UIButton[] m_choiceBtns2;
	public SpriteText[] m_choiceText;
	public SpriteText[] m_choiceCountText;
	public SpriteText m_rewardText0;
	public SpriteText m_rewardText1;
	public SpriteText m_desText1;
	public SpriteText m_desText0;
	public PackedSprite[] m_iconSelect;
	public SpriteText[] m_personNames;
	public SpriteText[] m_personDes;
	public SpriteText m_countText;
	public MWProgressBar m_bar;
	public SpriteText m_coolTimeText;
	public UIButton m_vipRefreshLvBtn;
	public UIButton m_refreshLvBtn;
	public UIButton m_escortBtn;
	public UIButton m_refreshChoiceBtn;
	public UIButton m_clearTimeBtn;
	public UIButton m_closeBtn;
	public UIRadioBtn m_rBtn;//默认
	/// <summary>
	/// Written by LockCaiLiao when a lock is confirmed; nothing in this class reads it.
	/// </summary>
	int m_selectIndex;
	int m_caravanCount;
	int m_caravanUseCount;
	/// <summary>
	/// Remaining cooldown in seconds, taken from the server and reduced by Time.deltaTime every
	/// frame, so it goes below zero once the cooldown is over.
	/// </summary>
	float m_coolTime;
	bool m_selectedChoice;
	bool m_firstEnter;//第一次进来
	int m_refreshPersonCount;
	/// <summary>
	/// Item ids and counts of the offered materials, kept as parallel lists from the last guard
	/// info. m_ids stays null until the first reply arrives.
	/// </summary>
	List<int> m_ids;
	List<int> m_counts;
	ISubscriber m_guardInfoSub;
	ISubscriber m_closeAll;
	ISubscriber m_dailyChange;
	protected void Awake() {
		base.Awake ();
		transform.localPosition = new Vector3 (-MWGUIManagerMobile.StandardHalfScreenSize.x
		                                 , MWGUIManagerMobile.StandardHalfScreenSize.y
		                                 , MWGUIManagerMobile.m_guiz_Guard);
		// The reply comes back through the "guard:info" subscription set up below, not as a return
		// value.
		NetSender.Instance.SendGetGuardInfo ();
		m_selectedChoice = false;
		m_firstEnter = true;
		GameObject moneyObj = GameObject.Instantiate(m_moneyPrefab) as GameObject;
		moneyObj.transform.parent = transform.Find("contents");
		moneyObj.transform.localPosition = new Vector3(350,-37,-0.1f);
		
		MoneyPrefab moneyPrefab = moneyObj.GetComponent<MoneyPrefab>();
		moneyPrefab.ShowText(true);
		
		GameObject rmbObj = GameObject.Instantiate(m_rmbPrefab) as GameObject;
		rmbObj.transform.parent = transform.Find("contents");
		rmbObj.transform.localPosition = new Vector3(169,-37,-0.1f);
		
		RmbPrefab rmbPrefab = rmbObj.GetComponent<RmbPrefab>();
		rmbPrefab.ShowText(true);


		// The order matters here. m_coolTime is set before SetCount, because SetGuardState uses it
		// to choose between the escort and clear buttons. SetCount updates m_caravanUseCount
		// before SetCoolTime looks up the cooldown length.
		m_guardInfoSub = EventManager.Subscribe("guard:info");
		m_guardInfoSub.Handler = delegate(object[] args) 
		{
			ixtador.S2C_GuardInfo msg = (ixtador.S2C_GuardInfo)args[0];
			SetRewardMessage(msg.itemIDs, msg.itemCounts);
			// The server level counts from 1, so level 1 highlights icon 0.
			SelectPerson(msg.merchantLevel - 1);
			m_coolTime = msg.coolDown;
			m_refreshPersonCount = msg.merchantCount;
			m_ids = msg.itemIDs;
			m_counts = msg.itemCounts;
			SetCount();
			SetCoolTime();
			//是否需要把已经锁定的内容进行一个标记
			if (msg.lockSlot != -1 && msg.lockSlot < m_choiceBtns.Length)
			{
				m_selectedChoice = true;
				m_choiceBtns[msg.lockSlot].Value = true;
			}
			else
			{
				for(int i = 0;i < m_choiceBtns.Length; i ++)
				{
					m_choiceBtns[i].Value = false;
				}
			}
			m_firstEnter = false;
		};

		m_dailyChange = EventManager.Subscribe("net:daily_change");
		m_dailyChange.Handler = delegate(object[] args)
		{
			int key = (int)args[0];
			// Only daily key 1029 matters here, the same entry SetCount reads.
			if(key == 1029)
			{
				SetCount();
			}
		};

		m_closeAll = EventManager.Subscribe("gui:close_all_window");
		m_closeAll.Handler = delegate(object[] args)
		{
			Close();
		};
	}
	
	// Use this for initialization
	protected void Start () {
		base.Start ();
		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			Close();
		});
		//刷新材料按钮
		m_refreshChoiceBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			int costValue = Globals.Instance.PayTable.GetGuardRefreshRmb();
			Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}是否花费{1}{2}金币{3}刷新材料?",GUIColors.C1,
			                                                       GUIColors.C3,costValue,GUIColors.C1),30033,delegate()
			{
				// If a refresh request is still waiting for the server, the player sees a
				// network-delay hint and nothing is sent.
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardRefreshItem))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardRefreshItem);
					NetSender.Instance.SendGuardRefreshItem();
				}
			});
		});
		//刷新商人界别按钮
		m_refreshLvBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			int costValue = Globals.Instance.GuardRefreshTable.GetCostByCount(m_refreshPersonCount);
			Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}是否花费{1}{2}金币{3}刷新商人提高收益?",GUIColors.C1,
			                                                           GUIColors.C3,costValue,GUIColors.C1),30031,delegate()
			{
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					// The single-step refresh and the refresh-to-top button share
					// WAITTYPE_GuardRefreshPerson, so a pending request from either one blocks
					// both.
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson);
					NetSender.Instance.SendGuardMerchantUpgrade(false);
				}
			});
		});
		//一次刷新到最顶级
		m_vipRefreshLvBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			int rmbValue = Globals.Instance.PayTable.GetGuardFullRmb();
			Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}您是否需要花费{1}{2}金币{3}刷新至顶级商人?",
			                                           GUIColors.C1,GUIColors.C3,rmbValue,GUIColors.C1),30030,delegate()
			{
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson);
					NetSender.Instance.SendGuardMerchantUpgrade(true);
				}
			});
		});
		//开始护送按钮
		m_escortBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			// The price of the next escort is looked up by how many escorts are already used
			// today. A cost of zero or less sends at once, with no confirm box and no wait lock.
			GuardCountData guardCountData = (GuardCountData)Globals.Instance.GuardCountTable.GetGuardCountByCount(m_caravanUseCount);
			if(guardCountData != null)
			{
				int cost = guardCountData.m_costRmb;
				if(cost <= 0)
				{
					NetSender.Instance.SendGuardUseDaily();
				}
				else
				{
					Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}您是否要花费{1}{2}金币{3}再次进行护送?",GUIColors.C1,
					                                                       GUIColors.C3,cost,GUIColors.C1),30032,delegate()
					{
						if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardHuSong))
						{
							ErrorHint.AddNetworkDelay();
						}
						else
						{
							Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardHuSong);
							NetSender.Instance.SendGuardUseDaily();
						}
					});
				}
			}
		});
		//消除冷却按钮
		m_clearTimeBtn.SetValueChangedDelegate(delegate(IUIObject ui){
			int cost = 0;
			// Rounds the remaining seconds up to whole minutes. For example, 125 s gives 125/60 +
			// 1 = 3.08, which truncates to 3, while exactly 120 s gives 2. Since m_coolTime is a
			// float that shrinks every frame, it is almost never an exact multiple of 60.
			if(m_coolTime % 60 == 0)
			{
				cost = (int)(m_coolTime / 60);
			}
			else
			{
				cost = (int)(m_coolTime / 60 + 1);
			}
			Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}是否需要花费{1}{2}金币{3}消除冷却?",GUIColors.C1,
			                                                       GUIColors.C3,cost,GUIColors.C1),30034,delegate()
			{
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardCoolDown))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardCoolDown);
					NetSender.Instance.SendGuardClearCoolDown();
				}
			});
		});
		for(int i = 0;i < m_choiceBtns.Length;i++)
		{
			m_choiceBtns[i].Text = GUIColors.C1 + "锁定此材料";
			// Copies i into a fresh local so each closure keeps its own slot. A C# for-loop
			// variable is shared, so without the copy every button would see the final value. This
			// also requires m_choiceBtns2 to be at least as long as m_choiceBtns.
			int index = i;
			(m_choiceBtns2[i] as UIButton).SetValueChangedDelegate(delegate(IUIObject ui){
				LockCaiLiao(index);
			});
		}
		m_desText0.Text = GUIColors.C1 + "刷新将有几率护送等级更高的商人";
		m_desText1.Text = GUIColors.C1 + "等级越高的商人，提升的收益越多";
		int factor = Globals.Instance.PayTable.GetGuardMoneyK();
		// The silver reward equals player level times the pay-table factor. For example, level 20
		// with factor 100 shows 2000.
		m_rewardText0.Text = GUIColors.C1 + string.Format("{0}您目前等级为{1}，可获得银币：{2}", GUIColors.C1,Globals.PPM.m_parentPro.m_level , Globals.PPM.m_parentPro.m_level  * factor);
		m_rewardText1.Text = GUIColors.C1 + "并可获得如下材料中的一种";
		
		// Merchant ids 1 to 4 fill name slots 0 to 3.
		for(int i = 1;i < 5;i ++)
		{
			GuardMerchantData guardMerchantData = Globals.Instance.GuardMerchantTable.GetGuardMerchantById(i);
			m_personNames[i - 1].Text = GUIColors.C1  + guardMerchantData.m_name;
			m_personDes[i - 1].Text = guardMerchantData.GetShouYi();
		}
		m_rBtn.Value = true;
		// Passing -1 hides every merchant icon until the first guard info arrives.
		SelectPerson(-1);
		SetVipMessage();
		SetGuardState(0);
		SetCount();
	}

	protected void Update() {
		base.Update ();
		// Checks the state before subtracting, so the button swap below happens only on the frame
		// the cooldown crosses zero, not on every frame after it.
		bool wasCooling = m_coolTime > 0;
		m_coolTime -= Time.deltaTime;
		SetCoolTime();
		if(wasCooling && m_coolTime <= 0)
		{
			SetGuardState(m_caravanCount);
		}
	}
	
	protected void OnDestroy()
	{
		base.OnDestroy ();
		// Releases the three subscriptions made in Awake.
		if(m_guardInfoSub != null)
		{
			m_guardInfoSub.Unsubscribe();
		}
		if(m_closeAll != null)
		{
			m_closeAll.Unsubscribe();
		}
		if(m_dailyChange != null)
		{
			m_dailyChange.Unsubscribe();
		}
	}
	void SelectPerson(int personLv)
	{
		for(int i = 0;i < m_iconSelect.Length;i ++)
		{
			if(i == personLv)
			{
				m_iconSelect[i].Hide(false);
			}
			else
			{
				m_iconSelect[i].Hide(true);
			}
		}
		//当为最高商人时刷新商人等级按钮灰掉
		if(personLv == 3)
		{
			m_refreshLvBtn.controlIsEnabled = false;
		}
		else
		{
			m_refreshLvBtn.controlIsEnabled = true;
		}
	}
	void LockCaiLiao (int index) 
	{
		// Does nothing before the first guard info or for a slot with no material. The count comes
		// from the matching index of m_counts.
		if(m_ids != null &&  m_ids.Count > index)
		{
			int id = m_ids[index];
			int count = m_counts[index];
			GuardItemData guardItemData = Globals.Instance.GuardItemTable.GetGuardItemById(id);
			if(guardItemData != null)
			{
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GuardLockItem))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					int cost = guardItemData.GetCostByCount(count);
					ItemData itemData = Globals.Instance.ItemTable.GetItem(guardItemData.m_id);
					MessageBoxMobile messageBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(
						string.Format("{0}是否花费{1}{2}金币{3}锁定 {4}*{5}，使之在下次护送中必定获得",
					              GUIColors.C1,GUIColors.C3,cost,GUIColors.C1,itemData.m_name,count),MessageBoxMobile.ButtonType.OKCancel);
					// The wait lock is taken only after YES, so a cancelled box leaves no request
					// pending.
					messageBox.m_callback = delegate(MessageBoxMobile.ActionType type,bool boo){
						if(type == MessageBoxMobile.ActionType.YES)
						{
							m_selectIndex = index;
							NetSender.Instance.SendGuardLockItem(index);
							Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GuardLockItem);
						}
					};
				}
			}
		}
	}
	void SetVipMessage()
	{
		int vipValue = Globals.PPM.m_vipRmb;
		//设置能否锁定材料
		bool switchBoo = Globals.Instance.VIPUpgradeTable.CheckGuardLock(vipValue);
		for(int i = 0;i < m_choiceBtns.Length;i ++)
		{
			m_choiceBtns[i].Hide(!switchBoo);
			m_choiceBtns2[i].Hide(!switchBoo);
		}
		//设置能否一次刷新到最高级商人
		bool knowBoo = Globals.Instance.VIPUpgradeTable.CheckGuardFullRefresh(vipValue);
		m_vipRefreshLvBtn.Hide(!knowBoo);
	}
	
	void SetGuardState(int count)
	{
		m_countText.Text = GUIColors.C1 + "今日还可护送次数 " + GUIColors.C4 + count;
		// A count of zero leaves the escort button visible but disabled.
		if(count >0)
		{
			m_escortBtn.controlIsEnabled = true;
		}
		else
		{
			m_escortBtn.controlIsEnabled = false;
		}
		// While cooling, the clear-cooldown button takes the escort button's place.
		if(m_coolTime <= 0)
		{
			m_escortBtn.Hide(false);
			m_clearTimeBtn.Hide(true);
		}
		else
		{
			m_escortBtn.Hide(true);
			m_clearTimeBtn.Hide(false);
		}
	}
	
	void SetCoolTime()
	{
		if(m_coolTime <= 0)
		{
			m_bar.Value = 0;
			m_coolTimeText.Text = string.Empty;
		}
		else 
		{
			// Uses the entry for the escort already used (use count minus one), whose length is
			// multiplied by 60 to get seconds. For example, 300 s left of a 10-minute entry gives
			// a bar value of 300/600 = 0.5.
			GuardCountData guardCountData = Globals.Instance.GuardCountTable.GetGuardCountByCount(m_caravanUseCount - 1);
			if(guardCountData != null)
			{
				m_bar.Value = m_coolTime / (guardCountData.m_coolTime * 60);
				m_coolTimeText.Text = GUIColors.C1 + "冷却时间：" + MWGUIStringUtility.GetTimeDes((int)m_coolTime);
			}
			else
			{
				m_bar.Value = 0;
				m_coolTimeText.Text = string.Empty;
			}
		}
	}
	
	void SetRewardMessage(List<int> ids,List<int> counts)
	{
		// Fills one text slot per offered item, so m_choiceText and m_choiceCountText must be at
		// least as long as ids.
		for(int i = 0;i < ids.Count;i ++)
		{
			ItemData itemData = Globals.Instance.ItemTable.GetItem(ids[i]);
			m_choiceText[i].Text = itemData.m_name;
			m_choiceCountText[i].Text = GUIColors.C1 + counts[i] + "个";
		}
	}
	
	void SetCount()
	{
		DailyItem caravanDailyItem = Globals.PPM.m_dailyInfo.GetItem(1029);
		// If the daily entry is missing, the counters keep their old values and the escort state
		// is not redrawn.
		if(caravanDailyItem != null)
		{
			m_caravanCount = caravanDailyItem.m_cnt;
			m_caravanUseCount = caravanDailyItem.m_useCnt;
			
			int guardCount = Globals.Instance.VIPUpgradeTable.GetGuardCount(Globals.PPM.m_vipRmb);
			SetGuardState(m_caravanCount);
		}
	}
}
