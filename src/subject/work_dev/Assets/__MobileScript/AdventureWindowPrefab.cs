/*
 * Window for sending a pet on an adventure on one map, in normal or hunt mode. Start reads the
 * public fields m_type, m_mapID, m_blockId, m_toolLv and m_isFirst, so they must be set by then.
 * Start picks the mode's send button and icons; SetInitMess then fills five tool slots, SetPetList
 * fills the pet grid and SetBaseMess shows the current tool level's target and reward. After
 * confirmation, the refresh buttons send an upgrade request. An "adventure:refresh" event reloads
 * the tool level and redraws. Choosing a pet stores it for the send button.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventureWindowPrefab : MWGUIPageMobile
{
	/// <summary>
	/// At this tool level both refresh buttons are disabled.
	/// </summary>
	public int TOOL_MAX_LV = 4;
	//奖励道具
	Transform[] m_toolTs = new Transform[5];
	/// <summary>
	/// SetInitMess reads entries 0 to 4 and SetBaseMess indexes by m_toolLv, so the table needs at
	/// least five entries.
	/// </summary>
	List<AdventureExtraData> m_toolList = new List<AdventureExtraData>();
	/// <summary>
	/// Animation names for the five slot icons, replaced in Start by the normal or hunt set.
	/// </summary>
	string[] m_iconName = new string[5];

	//按钮
	public GameObject m_petIconPrefab;
	public GameObject m_toolIconPrefab;

	//目标
	SpriteText m_nowToolName;
	SpriteText m_nowToolReward;
	UIButton m_refreshBtn;
	UIButton m_vipRefreshBtn;
	UIButton m_sendBtn;

	//魔灵
	List<PetInfo> m_pets = new List<PetInfo>();
	Transform m_pageT;
	MWGridList m_list;

	//底部
	UIButton m_closeBtn;


	public int m_mapID;
	public int m_blockId;
	public ixtador.AdventureType m_type;
	public int m_toolLv;
	/// <summary>
	/// When true, the reward uses m_blockId - 1 and the adventure goes to m_blockId itself.
	/// Otherwise the reward uses m_blockId and the send targets the next block from
	/// AdventureBlockTable.
	/// </summary>
	public bool m_isFirst;
	int m_nowPetID;
	int m_nowPage;
	int m_vipLv;
	PetInfo m_nowPet;
	ISubscriber m_adventureRefresh;



	protected override void Awake()
	{
		base.Awake();

		transform.localPosition = new Vector3(-302f, 200f, MWGUIManagerMobile.m_guiz_AdventureMap - 10f);

		Transform windowT = transform.Find("contents");
		// Slots are looked up as bg0 to bg4 under contents, one per array entry.
		for( int i = 0; i < m_toolTs.Length; i++ ){
			m_toolTs[i] = windowT.Find("bg" + i);
		}
		
		m_nowToolName = windowT.Find("text0").GetComponent<SpriteText>();
		m_nowToolReward = windowT.Find("text1").GetComponent<SpriteText>();
		m_refreshBtn = windowT.Find("btn1").GetComponent<UIButton>();
		m_vipRefreshBtn = windowT.Find("btn0").GetComponent<UIButton>();
		m_pageT = windowT.Find("page");
		m_list = windowT.Find("list").GetComponent<MWGridList>();

		m_closeBtn = GetComp<UIButton>( "closeBtn" );

		// Copies the tool level of this map's entry in Globals.PPM.m_adventures and redraws. The
		// subscription is dropped in OnDestroy.
		m_adventureRefresh = EventManager.Subscribe("adventure:refresh");
		m_adventureRefresh.Handler = delegate(object[] args){
			Dictionary<int, AdventureInfo> ads = Globals.PPM.m_adventures;
			AdventureInfo info = ads[m_mapID];
			m_toolLv = info.m_toolLv;
			SetBaseMess();
		};
	}

	// Use this for initialization
	protected override void Start ()
	{
		m_closeBtn.SetValueChangedDelegate( delegate(IUIObject ui){
			Close();
		});

		m_refreshBtn.SetValueChangedDelegate( RefreshBtnClick );
		m_vipRefreshBtn.SetValueChangedDelegate( VipToolClick );

		// Normal mode uses btnTanxian and hides btnXunBao. Hunt mode does the reverse and also
		// hides the left and right sprites.
		if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
			m_sendBtn = transform.Find("contents/btnTanxian").GetComponent<UIButton>();
			m_iconName = new string[]{"icon1","icon2","icon3","icon4","icon5"};
			
			UIButton searchTreasureBtn = GetComp<UIButton>("contents/btnXunBao");
			searchTreasureBtn.Hide(true);
			
		}else{
			m_sendBtn = transform.Find("contents/btnXunBao").GetComponent<UIButton>();
			m_iconName = new string[]{"icon6", "icon7","icon8","icon9","icon10"};
			
			
			GetComp<PackedSprite>("left").Hide(true);
			GetComp<PackedSprite>("right").Hide(true);

			UIButton huntAdventureBtn = GetComp<UIButton>("contents/btnTanxian");
			huntAdventureBtn.Hide(true);
		}

		// Each pet sits on its own page, so a page change selects item 0 of the new page.
		m_list.m_changePageCallback = delegate(int from, int to) {
			m_list.SelectItem(to, 0);
		};


		m_sendBtn.SetValueChangedDelegate( SendBtnClick );
		
		// VIP level derived from total spend; SetBaseMess uses it to decide whether the VIP
		// refresh button shows.
		m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb( Globals.PPM.m_vipRmb );
		m_toolList = Globals.Instance.AdventureExtrTable.GetDatas();

		//init
		SetInitMess();
		// These must follow the loads above: SetInitMess needs m_toolList, and SetBaseMess needs
		// both m_toolList and m_vipLv.
		SetPetList();
		SetBaseMess();

		m_list.SelectItem(0, 0);
	}

	// Update is called once per frame
	protected override void Update ()
	{
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_adventureRefresh != null)
		{
			m_adventureRefresh.Unsubscribe();
		}
	}

	void SetInitMess(){
		for( int i = 0; i < m_toolTs.Length; i++ ){
			AdventureExtraData ext = m_toolList[i];
			SpriteText toolName = m_toolTs[i].Find("name").GetComponent<SpriteText>();
			// The colour uses the entry's m_lv - 1, so data level 1 gets colour index 0, the same
			// index SetBaseMess uses for m_toolLv 0.
			toolName.Text = MWGUIStringUtility.GetColorOfAdventureToolName( ext.m_lv - 1 ) + ext.m_name;

			GameObject iconObj = Instantiate(m_toolIconPrefab) as GameObject;
			// Named "icon" so that SetBaseMess can reach its "icon/bg" child.
			iconObj.name = "icon";
			iconObj.transform.parent = m_toolTs[i];
			iconObj.GetComponent<PackedSprite>().PlayAnim( m_iconName[i] );
			iconObj.transform.localPosition = new Vector3( 0f, 0f, -0.1f );
		}

	}

	/// <summary>
	/// Takes pets in REST or BATTLE state. Normal mode also needs a level strictly below the
	/// player's m_parentPro level, while hunt mode takes any level. Example: with parent level 30,
	/// a resting level-30 pet is left out in normal mode but kept in hunt mode.
	/// </summary>
	void SetPetList()
	{
		//get can adventure pets
		m_pets.Clear();
		Dictionary<int, PetInfo> pets = Globals.PPM.m_pets;
		int parentLv = Globals.PPM.m_parentPro.m_level;
		foreach( KeyValuePair<int, PetInfo> kv in pets ){
			//bettle and rest
			if( kv.Value.m_state == ixtador.Pet.PetState.REST || kv.Value.m_state == ixtador.Pet.PetState.BATTLE ){
				//adventure pets
				if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
					if( kv.Value.m_level < parentLv )
						m_pets.Add( kv.Value );
				}else{
					m_pets.Add( kv.Value );
				}
			}
		}

		m_pets.Sort(ComparePets);

		// Normal mode adds one page per pet. Hunt mode adds a page only for the first sorted pet,
		// which is the battle pet whenever that pet qualifies.
		if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
			//add pet list
			for(int i = 0; i < m_pets.Count; i++){
				m_list.AddItem( m_list.AddPage(),  new object[]{ m_pets[i], new System.Action<PetInfo>(SelectPet)} );
			}
		}else if( m_pets.Count > 0 ){
			m_list.AddItem( m_list.AddPage(),  new object[]{ m_pets[0], new System.Action<PetInfo>(SelectPet)} );
		}		
	}


	void SetBaseMess()
	{
		AdventureExtraData aee = m_toolList[m_toolLv];

		int blockId;
		if(m_isFirst){
			// A first visit rates the reward on the block before m_blockId.
			blockId = m_blockId - 1;
		}else{
			blockId = m_blockId;
		}

		string nowMess;
		string rewardMess;
		if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
			nowMess = GUIColors.C1 + "打野目标 " + MWGUIStringUtility.GetColorOfAdventureToolName( m_toolLv ) + aee.m_name +"野怪";
			int exp = aee.GetRewardNum( ixtador.AdventureType.ADVENTURE_NORMAL, m_mapID, blockId );
			rewardMess = GUIColors.C1 + "打野奖励 " + exp + "经验";
		}else{
			nowMess = GUIColors.C1 + "狩猎目标 " + MWGUIStringUtility.GetColorOfAdventureToolName( m_toolLv ) + aee.m_name + "猎物";
			int money = aee.GetRewardNum( ixtador.AdventureType.ADVENTURE_HUNT, m_mapID, blockId );
			rewardMess = GUIColors.C1 + "狩猎奖励 " + money + "银币";
		}

		// Compared exactly, so m_toolLv 4 disables both refresh buttons and 0 to 3 enable them.
		if( m_toolLv == TOOL_MAX_LV ){
			m_refreshBtn.controlIsEnabled = false;
			m_vipRefreshBtn.controlIsEnabled = false;
		}else{
			m_refreshBtn.controlIsEnabled = true;
			m_vipRefreshBtn.controlIsEnabled = true;
		}

		m_nowToolName.Text = nowMess;
		m_nowToolReward.Text = rewardMess;

		// Only the current level's slot shows its icon/bg highlight.
		for( int i = 0; i < m_toolTs.Length; i++ ){
			if( i != m_toolLv )
				m_toolTs[i].Find("icon/bg").GetComponent<PackedSprite>().Hide(true);
			else
				m_toolTs[i].Find("icon/bg").GetComponent<PackedSprite>().Hide(false);
		}

		if( Globals.Instance.VIPUpgradeTable.CheckAdventureRefreshTool( m_vipLv ) ){
			m_vipRefreshBtn.Hide(false);
		}else{
			m_vipRefreshBtn.Hide(true);
		}

	}

	/// <summary>
	/// Passed with every list item; SendBtnClick reads the stored pet.
	/// </summary>
	void SelectPet( PetInfo pi ){
		m_nowPet = pi;
	}

	void RefreshBtnClick( IUIObject ui )
	{
		// The price comes from AdventureRefreshTable, keyed by the number of refreshes made so
		// far.
		int oneCost = Globals.Instance.AdventureRefreshTable.GetCostRmb( Globals.PPM.m_refreshToolCount );
		string hint = "";
		if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
			hint =  GUIColors.C1 + string.Format("是否花费{0}{1}金币{2}刷新野怪,提升收益?", GUIColors.C2, oneCost, GUIColors.C1);
		}else{
			hint =  GUIColors.C1 + string.Format("是否花费{0}{1}金币{2}刷新猎物,提升收益?", GUIColors.C2, oneCost, GUIColors.C1);
		}
		
		MessageBoxMobile hintBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(hint, MessageBoxMobile.ButtonType.OKCancel);
		hintBox.m_callback = delegate(MessageBoxMobile.ActionType action, bool option){
			
			if(action == MessageBoxMobile.ActionType.OK)
			{
				// While an upgrade request awaits the server, a second one is refused with a delay
				// hint. The lock is taken just before sending.
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AdventureUpgrade))
				{
					ErrorHint.AddNetworkDelay();
					return;
				} 
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AdventureUpgrade);
				// False asks for an ordinary refresh; VipToolClick sends true.
				NetSender.Instance.SendAdventureUpgrade( m_mapID, false );
			}
			
		};
	}

	void VipToolClick( IUIObject ui ){
		string hint = "";
		if( m_type == ixtador.AdventureType.ADVENTURE_NORMAL ){
			hint =  GUIColors.C1 + string.Format("是否花费{0}{1}金币{2}将野怪升级为最高级?", GUIColors.C2, 100, GUIColors.C1);
		}else{
			hint =  GUIColors.C1 + string.Format("是否花费{0}{1}金币{2}将猎物升级为最高级?", GUIColors.C2, 100, GUIColors.C1);
		}

		MessageBoxMobile hintBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(hint, MessageBoxMobile.ButtonType.OKCancel);
		hintBox.m_callback = delegate(MessageBoxMobile.ActionType action, bool option){
			
			if(action == MessageBoxMobile.ActionType.OK)
			{
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AdventureUpgrade))
				{
					ErrorHint.AddNetworkDelay();
					return;
				} 
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AdventureUpgrade);
				NetSender.Instance.SendAdventureUpgrade( m_mapID, true );
			}
			
		};
	}

	void SendBtnClick( IUIObject ui ){
		// Nothing is sent until a pet has been chosen.
		if( m_nowPet == null )
			return;
		if( m_isFirst ){
			NetSender.Instance.SendAdventure( m_mapID, m_blockId, m_nowPet.m_petID );
		}else{
			AdventureBlockData abd = Globals.Instance.AdventureBlockTable.GetNextBlockData( m_mapID, m_blockId );
			NetSender.Instance.SendAdventure( abd.m_mapId, abd.m_blockId, m_nowPet.m_petID );
		}

		Close();
	}




	/// <summary>
	/// Orders the battle pet first, then higher level, then lower petID. Example: two level-20 pets
	/// with ids 7 and 3, neither in battle, give id 3 first; a level-10 battle pet still precedes
	/// both.
	/// </summary>
	int ComparePets(PetInfo p1, PetInfo p2)
	{
		// Without this, comparing the battle pet with itself would return -1.
		if( p1 == p2 )return 0;
		
		//宠物中的魔灵放在第一个
		if( Globals.PPM.GetBattlePet() != null ){
			if(p1.m_petID == Globals.PPM.GetBattlePet().m_petID)return -1;
			if(p2.m_petID == Globals.PPM.GetBattlePet().m_petID)return 1;
		}
		
		if (p1.m_level > p2.m_level) return -1;
		if (p1.m_level < p2.m_level) return 1;
		
		if (p1.m_petID < p2.m_petID) return -1;
		if (p1.m_petID > p2.m_petID)return 1;
		
		return 0;
	}
}
