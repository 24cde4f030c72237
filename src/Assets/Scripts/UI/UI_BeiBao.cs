/*
 * Runs the bag screen. Start builds the currency displays, then DoRun adds the bag grid,
 * equipped-gear panel, item detail panel, warehouse panel and preview icon, and connects the
 * buttons. The selection is either m_item (a bag or warehouse slot) or m_equipSlot (an equipped
 * slot); selecting one clears the other. SetItemButton then picks the visible buttons from
 * m_showWarehouse and the item type. Actions send requests through NetSender and mark slots with
 * SetWaitBack. Handlers and HideAllButton use buttons fetched in DoRun, so they rely on it having
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/*
 * 背包界面
 */
public class UI_BeiBao : MWGUIPageMobile
{
	private const int CLICK_BAG_ITEM = 0;
	private const int CLICK_WAREHOUSE_ITEM = 1;
	private const int CLICK_PLYAERINFO_ITEM = 2;
	
	/// <summary>
	/// Optional hooks called with no arguments: the first at the end of SelectItem, the second
	/// after a use request, the third after an equip request.
	/// </summary>
	public System.Action m_selItemCallback = null;
	public System.Action m_useItemCallback = null;
	public System.Action m_putOnItemCallBack = null;
	
	public GameObject	m_moneyPrefab;
	public GameObject	m_rmbPrefab;
	public GameObject	m_honourPrefab;
	public GameObject	m_itemIconPrefab;
	public GameObject	m_bagPrefab;
	public GameObject	m_itmMessPrefab;
	public GameObject   m_playerInfoPrefab;
	public GameObject	m_warehousePrefab;
	public GameObject	m_compoundPrefab;
	
	//抛弃
	private UIButton m_discardBtn;
	//装备
	private UIButton m_putOnBtn;
	//卸下
	private UIButton m_putDownBtn;
	//存入
	private UIButton m_cunRuBtn;
	//返回
	private UIButton m_backBtn;
	//使用
	private UIButton m_useBtn;
	//取出
	private UIButton m_quChuBtn;
	//卷轴
	private UIButton m_openScrollBtn;
	
	private SpriteText m_itmText;
	private MWIconSprite m_itmIcon;
	private PackedSprite m_itmBgIcon;
	
	//展示
	private UIButton m_showBtn;
	
	private ItemMessPrefab m_itemMessT;
	private BagPrefab m_bagT;
	private PlayerInfo m_playerinfoT;
	private WarehousePrefab m_warehouseT;
	
	/// <summary>
	/// An equipped slot index, with -1 meaning no equipped slot is selected; SelectItem and
	/// ClickWarehouseItem reset it to -1.
	/// </summary>
	private int m_equipSlot;
	/// <summary>
	/// Slot numbers of 1000 and above are warehouse slots and lower ones are bag slots, as
	/// SetItemButton, InitWaitBackData and CunRuCangKu assume.
	/// </summary>
	private ItemSlotInfo m_item;
	private bool m_showWarehouse = false;
	//关闭按钮
	private UIButton m_closeBtn;
	
	/// <summary>
	/// Set by ClickShowItem; Update re-enables the show button once 10 seconds of real time have
	/// passed since then.
	/// </summary>
	private float m_lastCommitTime = 0f;
    protected override void Awake()
    {
        base.Awake();
		// Places the page with its origin at the top-left of the standard screen: x is minus half
		// the width, y is plus half the height, and z is this page's layer.
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_BeiBao);
		
        m_closeBtn = this.GetComp<UIButton>("closeBtn");		
		
		// DoRun reads these through InitWaitBackData and the empty-detail check, so they must hold
		// their "nothing selected" values by then.
		m_equipSlot = -1;
		m_item = null;
		m_showWarehouse = false;
		
		if( ! Application.isPlaying )
			return;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	// Use this for initialization
	protected override void Start()
	{		
		base.Start();
		
		m_closeBtn.SetValueChangedDelegate((ui)=>{
			
			Close ();
			
		});
		
		// The three currency displays go under innerFrame1 to innerFrame3 at the same local
		// offset, each with its text turned on.
		GameObject money = Instantiate(m_moneyPrefab) as GameObject;
		money.transform.parent = transform.Find("innerFrame1");
		money.transform.localPosition = new Vector3(30, -21.5f, 0);
		
		MoneyPrefab moneyT = money.GetComponent<MoneyPrefab>();
		moneyT.ShowText(true);
		
		GameObject rmb = Instantiate(m_rmbPrefab) as GameObject;
		rmb.transform.parent = transform.Find("innerFrame2");
		rmb.transform.localPosition = new Vector3(30, -21.5f, 0);
		
		RmbPrefab rmbT = rmb.GetComponent<RmbPrefab>();
		rmbT.ShowText(true);
		
		GameObject honour = Instantiate(m_honourPrefab) as GameObject;
		honour.transform.parent = transform.Find("innerFrame3");
		honour.transform.localPosition = new Vector3(30, -21.5f, 0);
		
		HonorPrefab honourT = honour.GetComponent<HonorPrefab>();
		honourT.ShowText(true);
		
	    if( ! Application.isPlaying )
	        return;
		
		// Runs as a coroutine so the warehouse check can happen one frame after setup.
		StartCoroutine(DoRun());
		
	}
	
	protected override void Update()
	{
		base.Update();
		// realtimeSinceStartup ignores time scaling. After the cooldown the button is re-enabled
		// on every frame, which also undoes the controlIsEnabled = false in ClickShowItem once 10
		// seconds pass.
		if(Time.realtimeSinceStartup - m_lastCommitTime >= 10f)
		{
			m_showBtn.controlIsEnabled = true;
		}
	}
	
	private IEnumerator DoRun()
	{
		// Buttons btn1 to btn8 and btnShow map in order to discard, equip, unequip, store, back,
		// use, take out, open scroll and show.
		m_discardBtn = this.GetComp<UIButton>("contents/btn1");
		m_putOnBtn = this.GetComp<UIButton>("contents/btn2");
		m_putDownBtn = this.GetComp<UIButton>("contents/btn3");
		m_cunRuBtn = this.GetComp<UIButton>("contents/btn4");
		m_backBtn = this.GetComp<UIButton>("contents/btn5");
		m_useBtn = this.GetComp<UIButton>("contents/btn6");
		m_quChuBtn = this.GetComp<UIButton>("contents/btn7");
		m_openScrollBtn = this.GetComp<UIButton>("contents/btn8");
		m_showBtn = this.GetComp<UIButton>("contents/btnShow");
		
		m_discardBtn.SetValueChangedDelegate(DiscardItem);
		m_putOnBtn.SetValueChangedDelegate(PutOnEquip);
		m_putDownBtn.SetValueChangedDelegate(PutDownEquip);
		m_cunRuBtn.SetValueChangedDelegate(CunRuCangKu);
		m_backBtn.SetValueChangedDelegate(BackBag);
		m_useBtn.SetValueChangedDelegate(UseItem);
		m_quChuBtn.SetValueChangedDelegate(QuChuItem);
		m_openScrollBtn.SetValueChangedDelegate(OpenScroll);
		m_showBtn.SetValueChangedDelegate(ClickShowItem);
		
		// The bag sits at x 560 and the detail panel at 273. The warehouse (x 5) and the player
		// panel (x 0) share the left side, so EnterWarehouse and BackBag swap them. A z of -0.1
		// keeps each in front of the page.
		GameObject bag = Instantiate(m_bagPrefab) as GameObject;
		bag.transform.parent = this.transform;
		bag.transform.localPosition = new Vector3(560, -74, -0.1f);
		
		m_bagT = bag.GetComponent<BagPrefab>();
		
		m_bagT.m_callBack = SelectItem;
		
		GameObject playerInfo = Instantiate(m_playerInfoPrefab) as GameObject;
		playerInfo.transform.parent = this.transform;
		playerInfo.transform.localPosition = new Vector3(0, 0, -0.1f);
		
		m_playerinfoT = playerInfo.GetComponent<PlayerInfo>();
		
		m_playerinfoT.m_callBack = SelectEquip;
		m_playerinfoT.m_canSelectEquip = true;
		
		GameObject itmMess = Instantiate(m_itmMessPrefab) as GameObject;
		itmMess.transform.parent = this.transform;
		itmMess.transform.localPosition = new Vector3(273, -74, -0.1f);
		
		m_itemMessT = itmMess.GetComponent<ItemMessPrefab>();
		m_itemMessT.SetPPM(Globals.PPM);
		
		GameObject warehouse = Instantiate(m_warehousePrefab) as GameObject;
		warehouse.transform.parent = this.transform;
		warehouse.transform.localPosition = new Vector3(5, -74, -0.1f);
		
		m_warehouseT = warehouse.GetComponent<WarehousePrefab>();
		
		m_warehouseT.m_callBack = ClickWarehouseItem;
		
		m_itmText = this.GetComp<SpriteText >("contents/itm/name" ); 
		m_itmBgIcon = this.GetComp<PackedSprite>("contents/itm");
		
		GameObject itmIcon = Instantiate(m_itemIconPrefab) as GameObject;
		itmIcon.transform.parent = this.transform.Find("contents/itm");
		
		m_itmIcon = itmIcon.GetComponent<MWIconSprite>();
		m_itmIcon.m_size = new Vector2(66, 66);
		
		itmIcon.transform.localPosition = new Vector3(-33, 33, -0.1f);
		
		// Starts in bag mode, with the warehouse hidden, no action buttons and the preview icon
		// hidden.
		MWGUITools.HideGameObject(m_warehouseT.gameObject);
		HideAllButton();
		
		ShowWareHouseItem(null);
		
		InitWaitBackData();
		
		if(m_equipSlot == -1 && m_item == null)
		{
			m_itemMessT.SetItemMess(null, true);
		}
		
		// After one frame, a set UI_JBPMQ.OPEN_WAREHOUSE opens the warehouse; the flag is reset so
		// this happens once for each request.
		yield return null;
		
		if( UI_JBPMQ.OPEN_WAREHOUSE )
		{
			EnterWarehouse(null);
			UI_JBPMQ.OPEN_WAREHOUSE = false;
		}
	}
	
	/// <summary>
	/// 设置等待服务器返回的格子
	/// </summary>
	void InitWaitBackData()
	{
		// An equipped slot takes priority. An item is marked only when it sits in the bag, below
		// 1000, because this call goes to the bag grid.
		if(m_equipSlot >= 0)
		{
			m_playerinfoT.SetWaitBack(m_equipSlot);
		}
		else if(m_item != null && m_item.slot < 1000)
		{
			m_bagT.SetWaitBack(m_item.slot);
		}
	}

	/// <summary>
	/// 点击背包或仓库，选中某格的物品
	/// </summary>
	/// <param name="isi"> 背包或者仓库格中的一个对象</param>
	void SelectItem(ItemSlotInfo isi, bool bBlank)
	{
		//点击空白
		if(bBlank)
		{
			//不是点击的当前格子
			if(m_item != isi)
			{
				// A blank-area report for a slot other than the current selection is ignored. The
				// check compares references, so it must be the same ItemSlotInfo instance.
				return;
			}
			
			// A blank click on the selected item deselects it, so the rest runs with null and
			// clears the detail view and buttons.
			isi = null;
		}
		
		m_item = isi;
		m_equipSlot = -1;
		
		//找到得到物品的界面
		SetItemButton(isi);
		
		// In warehouse mode the preview is the icon-and-name strip, because the detail panel and
		// player panel are hidden there.
		if(m_showWarehouse)
		{
			//找到得到物品的界面
			ShowWareHouseItem(isi);
			m_warehouseT.ClearSelection();
		}
		else
		{
			m_itemMessT.SetItemMess(isi, true);
			m_playerinfoT.ClearSelection();
		}
		
		m_bagT.SetWaitBack(-1);
		
		if(m_selItemCallback != null)
		{
			m_selItemCallback();
		}
	}
	
	/// <summary>
	/// 展示卷轴创建UI
	/// </summary>
	/// <param name="isi">卷轴的物品</param>
	void ShowScrollMess(ItemSlotInfo isi)
	{
		// Hides the main panels and creates a new compound panel on each call; its
		// m_showSelfCallBack is ShowCompoundUI, which it can use to restore them.
		ShowCompoundUI(true);
		
		GameObject compoundObj = Instantiate(m_compoundPrefab) as GameObject;
		compoundObj.transform.parent = this.transform;
		compoundObj.transform.localPosition = new Vector3(0, 0, -0.1f);
		CompoundPrefab mergePrefab = compoundObj.GetComponent<CompoundPrefab>();
		mergePrefab.m_showSelfCallBack = ShowCompoundUI;
		int equipSlot = -1;
		int slot = isi.slot;
		int pos = -1;
		
		// For equipment merges, result[0] and result[1] supply the equip slot and position; other
		// merges pass -1 for both.
		bool flag = mergePrefab.GetMergeTypeIsEquip(slot);
		if(flag)  //合成的是装备
		{
			int[] result = mergePrefab.GetMergeNeedEquipSlotAndPos(slot);
			equipSlot = result[0];
			pos = result[1];
		}
		mergePrefab.SetData(gameObject, equipSlot, slot, pos);
	}
	
	/// <summary>
	/// 设置物品界面的按钮
	/// </summary>
	void SetItemButton(ItemSlotInfo isi)
	{
		// Warehouse mode always shows back, take and store, but only one is enabled. Slot 1003
		// enables take, slot 5 enables store, and null leaves both disabled. Bag mode shows
		// nothing until an item is chosen.
		HideAllButton();
				
		if(m_showWarehouse)
		{
			m_backBtn.Hide(false);
			m_quChuBtn.Hide(false);
			m_cunRuBtn.Hide(false);
			
			m_quChuBtn.controlIsEnabled = false;
			m_cunRuBtn.controlIsEnabled = false;
			
			if(isi != null)
			{
				//在仓库中
				if(isi.slot >= 1000)
				{
					m_quChuBtn.controlIsEnabled = true;
				}
				else
				{
					m_cunRuBtn.controlIsEnabled = true;
				}
			}
		}
		else
		{
			if(isi != null)
			{
				m_discardBtn.Hide(false);
				m_discardBtn.controlIsEnabled = true;
				
				switch(isi.itemData.m_itemType)
				{
					//装备
					case ItemType.e_item_equipment:
						m_showBtn.Hide(false);
						m_putOnBtn.Hide(false);
						
						m_putOnBtn.controlIsEnabled = false;
						// Equip is enabled only if the level limit does not exceed the player's
						// level and the equipment's job matches the player's or is 999. For
						// example, a limit of 30 at level 25 leaves it disabled.
						if(isi.itemData.m_levelLimit <= Globals.PPM.m_parentPro.m_level)
						{
							EquipInfo equipT = Globals.PPM.m_equips[(int)isi.m_equipIndex]; 
							if(equipT.m_data.m_job == Globals.PPM.m_parentPro.m_jobID || equipT.m_data.m_job == 999)
								m_putOnBtn.controlIsEnabled = true;
						}
						break;
					//普通物品
					case ItemType.e_item_normal:
						// Discard stays visible for normal items but cannot be pressed.
						m_discardBtn.controlIsEnabled = false;
						break;
					//卷轴
					case ItemType.e_item_scroll:
						m_openScrollBtn.Hide(false);
						m_showBtn.Hide(false);
						break;
					//药品
					case ItemType.e_item_medicine:
						m_useBtn.Hide(false);
						break;
					//任务前置道具
					case ItemType.e_item_pre_mission:
						m_useBtn.Hide(false);
						break;
					//称号
					case ItemType.e_item_title:
						m_useBtn.Hide(false);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// 隐藏所有button
	/// </summary>
	void HideAllButton()
	{
		// Every field here is assigned in DoRun, so calling this earlier would dereference null
		// buttons.
		m_discardBtn.Hide(true);
		m_putOnBtn.Hide(true);
		m_putDownBtn.Hide(true);
		m_cunRuBtn.Hide(true);
		m_backBtn.Hide(true);
		m_useBtn.Hide(true);
		m_quChuBtn.Hide(true);
		m_openScrollBtn.Hide(true);
		m_showBtn.Hide(true);
	}
	
	/// <summary>
	/// 选择身上的装备
	/// </summary>
	/// <param name="slot">装备的部位 EquipSlot</param>
	void SelectEquip(int slot, bool bBlank)
	{
		//点击空白
		if(bBlank)
		{
			// Same blank-click rule as SelectItem, but compared by slot number.
			if(m_equipSlot != slot)
			{
				return;
			}
			
			slot = -1;
		}
		
		ItemSlotInfo isi = null;
		m_equipSlot = slot;
		m_item = null;
		
		if(slot >= 0)
		{
			// m_equipSlots maps an equip slot to an index in m_equips, and -1 means the slot is
			// empty. On this return m_equipSlot and m_item are already updated while the detail
			// panel and buttons keep their previous content.
			int index = Globals.PPM.m_equipSlots[slot];
			if(index == -1)
			{
				return;
			}
			
			EquipInfo equipT = Globals.PPM.m_equips[index];
			ItemData itemData = Globals.Instance.ItemTable.GetItemByEquipId(equipT.m_data.m_id);
			
			// The detail panel needs an ItemSlotInfo, so one is built from the item looked up by
			// the equipped item's id, with m_equipIndex pointing back at its m_equips entry.
			isi = new ItemSlotInfo(itemData.m_id, 0, -1);
			isi.m_equipIndex = index;
		}
		
		m_itemMessT.SetItemMess(isi, true);
		
		//找到得到物品的界面
		HideAllButton();
		if(slot >= 0)
		{
			m_putDownBtn.Hide(false);
		}
		// The show button also appears after deselection (slot -1); ClickShowItem then sends
		// nothing but still starts the cooldown.
		m_showBtn.Hide(false);
		
		m_bagT.ClearSelection();
		
		m_playerinfoT.SetWaitBack(-1);
	}
	
	/// <summary>
	/// 进入仓库
	/// </summary>
	void EnterWarehouse(IUIObject ui)
	{
		m_showWarehouse = true;
		MWGUITools.ShowGameObject(m_warehouseT.gameObject, -0.1f);
		
		MWGUITools.HideGameObject(m_itemMessT.gameObject);
		MWGUITools.HideGameObject(m_playerinfoT.gameObject);
		
		SetItemButton(null);
		ShowWareHouseItem(null);
		
		m_playerinfoT.ClearSelection();
		m_bagT.ClearSelection();
	}
	
	/// <summary>
	/// 1丢弃物品
	/// </summary>
	void DiscardItem(IUIObject ui)
	{
		// The OK callback reads m_item when it runs, so it sends whatever slot is selected when OK
		// is pressed.
		MessageBoxMobile mb = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"确定丢弃"+m_item.itemData.m_name,MessageBoxMobile.ButtonType.OKCancel);
        mb.m_callback=delegate(MessageBoxMobile.ActionType type,bool boo)
		{
			if(type==MessageBoxMobile.ActionType.OK)
			{
				NetSender.Instance.SendDropItem(m_item.slot);
			}
		};
	}
	
	/// <summary>
	/// 2装备物品
	/// </summary>
	void PutOnEquip(IUIObject ui)
	{
		EquipInfo equipT = Globals.PPM.m_equips[(int)m_item.m_equipIndex];
		// The equipment's m_type is sent as the target slot and is also the slot marked as waiting
		// on the player panel.
		NetSender.Instance.SendChangeEquip(true ,equipT.m_data.m_type, m_item.slot);
		
		m_playerinfoT.SetWaitBack(equipT.m_data.m_type);
		
		if(m_putOnItemCallBack != null)
		{
			m_putOnItemCallBack();
		}
	}
	
	/// <summary>
	/// 3卸下装备
	/// </summary>
	void PutDownEquip(IUIObject ui)
	{
		if(!Globals.PPM.m_parentPro.m_mainPro.CheckBagFull())
		{
			// Only checked to be non-full first, because an unequipped item needs a free bag slot;
			// -20 is what the bag's SetWaitBack gets in this case.
			NetSender.Instance.SendChangeEquip(false,m_equipSlot,-1);
			m_bagT.SetWaitBack(-20);
		}
		else
		{
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"背包空间不足",MessageBoxMobile.ButtonType.OK);
		}
	}
	
	/// <summary>
	/// 点击仓库中的物品
	/// </summary>
	/// <param name="itm">物品格对象</param>
	void ClickWarehouseItem(ItemSlotInfo itm, bool bBlank)
	{
		if(bBlank)
		{
			if(m_item != itm)
			{
				return;
			}
			
			itm = null;
		}
		
		m_item = itm;
		m_equipSlot = -1;
		
		//找到得到物品的界面
		ShowWareHouseItem(itm);
		SetItemButton(itm);
		
		m_bagT.ClearSelection();
		m_warehouseT.SetWaitBack(-1);
	}

	/// <summary>
	/// 展示仓库物品
	/// </summary>
	void ShowWareHouseItem(ItemSlotInfo itm)
	{
		Transform iconTransform = this.GetComp<Transform >("contents/itm"); 
		
		if(itm != null)
		{
			// Reads m_item rather than itm, so callers must assign m_item first, as SelectItem and
			// ClickWarehouseItem do. With a count of 3 the text reads name, colour code, then
			// "x3".
			m_itmIcon.SetIcon(m_item.itemData.m_icon);
			
			m_itmText.Text = string.Format ("{0} {1}x{2}",m_item.itemData.m_name,GUIColors.C1,m_item.count);
			
			MWGUITools.ShowGameObject(iconTransform.gameObject, -0.1f);
			
		}
		else
		{
			MWGUITools.HideGameObject(iconTransform.gameObject);
		}
		
	}
	
	/// <summary>
	/// 8移仓到仓库物品
	/// </summary>
	void CunRuCangKu(IUIObject ui)
	{
		if(!Globals.PPM.CheckStorageFull())
		{
			//寻找空格子
			int emptySlot = 0;
			// Searches slots 1000 up to m_storageSlot (exclusive) for the first one missing from
			// m_bags; if none is found, emptySlot stays 0.
			for(int i = 1000; i < Globals.PPM.m_storageSlot; i++)
			{
				if(! Globals.PPM.m_bags.ContainsKey(i))
				{
					emptySlot = i;
					break;
				}
			}
			
			NetSender.Instance.SendSwapItem(m_item.slot,emptySlot);
			m_warehouseT.SetWaitBack(emptySlot);
		}
		else
		{
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"仓库空间不足",MessageBoxMobile.ButtonType.OK);
		}
	}
	
	/// <summary>
	/// 返回背包
	/// </summary>
	void BackBag(IUIObject ui)
	{
		// Reverses EnterWarehouse: hides the warehouse, shows the detail and player panels again
		// and clears both grid selections.
		m_showWarehouse = false;
		MWGUITools.HideGameObject(m_warehouseT.gameObject);
		
		MWGUITools.ShowGameObject(m_itemMessT.gameObject, -0.1f);
		MWGUITools.ShowGameObject(m_playerinfoT.gameObject, -0.1f);
		
		ShowWareHouseItem(null);
		SetItemButton(null);
		
		m_bagT.ClearSelection();
		m_warehouseT.ClearSelection();
	}
	
	/// <summary>
	/// 4使用物品
	/// </summary>
	void UseItem(IUIObject ui)
	{
		// Always requests a use count of 1.
		NetSender.Instance.SendUseItem(m_item.slot,1);
		
		if(m_useItemCallback != null)
		{
			m_useItemCallback();
		}
	}
	
	/// <summary>
	/// 7取出物品
	/// </summary>
	void QuChuItem(IUIObject ui)
	{
		int emptySlot = -1;
		
		if(!Globals.PPM.CheckBagFull())
		{
			// Searches bag slots 0 up to m_bagSlot (exclusive) for the first free one; if none is
			// found, emptySlot stays -1.
			for(int i = 0; i < Globals.PPM.m_bagSlot; i++)
			{
				if(!Globals.PPM.m_bags.ContainsKey(i))
				{
					emptySlot = i;
					break;
				}
			}
			
			NetSender.Instance.SendSwapItem(m_item.slot,emptySlot);
			m_bagT.SetWaitBack(-20);
		}
		else
		{
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1+"背包空间不足",MessageBoxMobile.ButtonType.OK);
		}
	}
	
	/// <summary>
	/// 5展开卷轴
	/// </summary>
	void OpenScroll(IUIObject ui)
	{
		ShowScrollMess(m_item);
	}
	
	/// <summary>
	/// 9展示物品
	/// </summary>
	void ClickShowItem(IUIObject ui)
	{
		if(m_item != null)
		{
			ItemType type = m_item.itemData.m_itemType;
			// Only equipment and scrolls in the bag or warehouse are sent, with false; an equipped
			// slot is sent with true.
			if(type == ItemType.e_item_equipment || type == ItemType.e_item_scroll)
			{
				NetSender.Instance.SendShowItem(false, m_item.slot);
			}
		}
		else if(m_equipSlot >= 0)
		{
			NetSender.Instance.SendShowItem(true, m_equipSlot);
		}
		
		// The cooldown starts even when nothing was sent; Update lifts it after 10 seconds.
		m_lastCommitTime = Time.realtimeSinceStartup;
		m_showBtn.controlIsEnabled = false;
	}
	
	
	public BagPrefab Bag
	{
		get
		{
			return m_bagT;
		}
	}
	
	/// <summary>
	/// true hides the bag, detail panel, player panel and the contents button area for the compound
	/// panel; false shows all four again.
	/// </summary>
	public void ShowCompoundUI(bool show)
	{
		if(show)
		{
			MWGUITools.Hide(m_bagT.gameObject);
			MWGUITools.Hide(m_itemMessT.gameObject);
			MWGUITools.Hide(m_playerinfoT.gameObject);
			MWGUITools.Hide(transform.Find("contents").gameObject);
		}
		else
		{
			MWGUITools.Show(m_bagT.gameObject);
			MWGUITools.Show(m_itemMessT.gameObject);
			MWGUITools.Show(m_playerinfoT.gameObject);
			MWGUITools.Show(transform.Find("contents").gameObject);
		}
	}
}
