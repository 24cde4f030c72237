/*
 * Shows one pill row with its name, an eaten/limit count and a progress bar, plus an add button.
 * The icon is created on the first SetData and reused after that. Pressing add uses a copy from
 * the bag if one is there, and otherwise offers to buy with gold after a confirmation box. A wait
 * lock per request type stops duplicate sends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 丹药
/// </summary>
public class MWGridListItem_Drug : MWGridListItem {
	
	public	GameObject 	m_itmPrefab;

	private SpriteText 	m_name;
	private MWProgressBar m_countBar;
	private UIButton 	m_addBtn;

	private MWIconSprite 	m_ico;
	private PackedSprite 	m_bg;
	private PackedSprite 	m_countBg;

	private DrugInfo		m_drug;

	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();
		
		m_name 		= transform.Find("name").GetComponent<SpriteText>();
		m_countBar	= transform.Find("countBar/bar").GetComponent<MWProgressBar>();
		m_countBg	= transform.Find("countBar").GetComponent<PackedSprite>();
		m_addBtn	= transform.Find("add").GetComponent<UIButton>();
		m_bg		= transform.Find("bg").GetComponent<PackedSprite>();

		m_addBtn.SetValueChangedDelegate(EatDrug);

	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}
	
	public override void SetData (object[] data)
	{
		int count 	= (int)data[0];
		// Slot 0 is the eaten count shown here; SetAddBtnState reads the DrugInfo's own m_count
		// instead.
		m_drug 		= (DrugInfo)data[1];

		int itemID 	= m_drug.m_data.m_id;
		
		ItemData itemData = Globals.Instance.ItemTable.GetItem( itemID );

		// Created only once, so rebinding a reused row does not stack extra icons.
		if( m_ico == null )
		{
			GameObject itmgo = Instantiate( m_itmPrefab )as GameObject ;
			itmgo.transform.parent = m_bg.transform;
			itmgo.transform.localPosition = new Vector3( -41, 41, -0.1f );
			m_ico = itmgo.transform.GetComponent<MWIconSprite>();
		}


		m_ico.SetIcon(itemData.m_icon);
		m_name.Text = string.Format("{0}{1}  {2}{3}/{4}",MWGUIStringUtility.GetColorByItemQuality(itemData.m_quality),m_drug.m_data.m_name,GUIColors.C1,count,m_drug.m_data.m_eatCount);

		// Fraction of the limit already eaten, for example 3 of 10 gives 0.3.
		m_countBar.Value = (float)count/(float)m_drug.m_data.m_eatCount;

		SetAddBtnState(m_drug);
	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);

			m_name.ClippingRect	= rect;
			m_addBtn.ClippingRect = rect;
			m_bg.ClippingRect						 	= rect;
			m_countBar.ClippingRect						= value; 
			// Null before the first SetData, because the icon does not exist yet.
			if( m_ico != null )
			{
				m_ico.ClippingRect						= value;
			}
			m_countBg.ClippingRect						= rect;
			
		}
	}

	private void EatDrug(IUIObject ui)
	{	
		EventManager.Notify("Drug:EatDrug");

		//背包是否携带该丹药
		int slotIdx = GetSlotFromBags( m_drug.m_data.m_id );
		// A bag copy takes priority over buying, and the method returns either way.
		if( slotIdx != -1 )
		{
			//优先发包查询 
			if( Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDrug))
			{
				ErrorHint.AddNetworkDelay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDrug);

				NetSender.Instance.SendUseItem(slotIdx,1);
			}

			return;
		}
		
		//RMB支付丹药
		int needRmb = m_drug.m_data.GetNeedMoneyToBug();
		int nowRmb = Globals.PPM.m_rmb;
		// Enough gold opens a confirmation box; sending happens only in its confirm callback,
		// which checks the lock again.
		if( needRmb <= nowRmb )
		{
			int itemID 	= m_drug.m_data.m_id;
			ItemData itemData = Globals.Instance.ItemTable.GetItem( itemID );
			string qCol = MWGUIStringUtility.GetColorByItemQuality(itemData.m_quality);
			
			string strPay = string.Format("{0}花费{1}{2}金币{3}购买{4}{5}",GUIColors.C1,GUIColors.C2,needRmb,GUIColors.C1 ,qCol,m_drug.m_data.m_name);
			Globals.Instance.GUIManagerMobile.ShowPayBox(strPay,30006,() =>
			          {                      
				if( Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDrug))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDrug);

					NetSender.Instance.SendUseRmbDrug(m_drug.m_data.m_id);
				}
			});
		}
		else
		{
			FailTipPublisher.Instance().NotifyFailTipFrom(-1002,SE.DES.ERR_50,-1);
		}
	}

	private int GetSlotFromBags( int id )
	{
		Dictionary<int,ItemSlotInfo> bags = Globals.PPM.m_bags;
		// Returns the key of the first slot holding this item, or -1 when no slot holds it.
		foreach( KeyValuePair<int,ItemSlotInfo> kv in bags )
		{
			ItemSlotInfo val = kv.Value;
			if( val.itemData.m_id == id )
			{
				return kv.Key;
			}
		}

		return -1;
	}

	private void SetAddBtnState( DrugInfo di )
	{
		bool okBtn = false;
		// Hidden once the eaten count reaches the limit. Below it, the button shows if the pill is
		// in the bag or if the VIP level's m_drugRmb is at least the pill's level.
		if( di.m_count != di.m_data.m_eatCount )
		{
			int slotIdx = GetSlotFromBags( di.m_data.m_id );
			if( slotIdx != -1 )
			{
				//丹药在背包中存在
				okBtn = true;
			}
			else
			{
				int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb( Globals.PPM.m_vipRmb );
				VIPUpgradeData data = Globals.Instance.VIPUpgradeTable.GetData( vipLv );
				if( data.m_drugRmb >= di.m_data.m_level )
				{
					//vip可以购买
					okBtn = true;
				}
			}
		}

		if( okBtn )
		{
			m_addBtn.Hide(false);
		}
		else
		{
			m_addBtn.Hide(true);
		}
	}

}
