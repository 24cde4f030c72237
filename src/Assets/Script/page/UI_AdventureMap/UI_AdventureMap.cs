/*
 * Drives the adventure map page for one AdventureType. SetType picks which half of the layout to
 * show, selects an owned map tab, and fills the block markers and the info panel for that map.
 * Owned map ids are split by type, sorted and indexed by m_page, which the tab handlers,
 * GetShowMapId and UpdataMess all share. Update polls the current map's cooldown each frame, and
 * an "adventure:refresh" event rebuilds the tab and point state. The buttons open pay or confirm
 * boxes that lock a server-wait slot before sending a request, or they open the adventure window
 * prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class UI_AdventureMap : MWGUIPageMobile {


	public const int MAX_POINT = 8;
	public const int MAX_MAP_COUNT = 3;

	public AdventureType 		m_type;


	public GameObject			m_adventureWindowPrefab;

	public RmbPrefab			m_rmbPrefab;

	private GameObject			m_mapMoney0;
	private GameObject			m_mapMoney1;
	private GameObject			m_mapMoney2;

	private GameObject			m_mapExp0;
	private GameObject			m_mapExp1;
	private GameObject			m_mapExp2;

	private GameObject[]		m_mapMoneys;
	private GameObject[]		m_mapExps;

	/// <summary>
	/// Holds the AdventurePoint markers of the map shown now. SetPoints refills it from the
	/// children "point0", "point1" and onward of the active map object, up to ten of them.
	/// </summary>
	private AdventurePoint[]	m_pointsT = new AdventurePoint[10];

	
	private UIButton			m_closeBtn;

	private UIButton			m_buyPointBtn;
	private SpriteText			m_pointT;

	private UIButton			m_buyMapBtn;


	private SpriteText 			m_coolText;
	private UIButton 			m_clearCoolBtn;
	private SpriteText			m_desT;

	private SpriteText			m_basePos;
	private SpriteText 			m_baseState;
	private SpriteText 			m_baseReward;
	private SpriteText 			m_baseCoolTime;
	private SpriteText 			m_basePoint;

	private UIButton 			m_btnMoney;
	private UIButton 			m_btnExp;



	private 				Dictionary<int, AdventureBlockData> m_maps;
	private 				Dictionary<int, AdventureInfo> 		m_adventures;
	private 				List<int> 							m_mapIDs;

	/// <summary>
	/// One tab per owned map, in ascending map id order. m_page is the selected index and stays -1
	/// until GetShowMapId first picks one.
	/// </summary>
	private UIRadioBtn[] 	m_tabs = new UIRadioBtn[3];
	
	/// <summary>
	/// Block id recorded by SetBaseMess and handed to the adventure window in ClickPoint.
	/// </summary>
	private int 			m_blockId;

	private int 			m_coolTime;

	private int 			m_page;

	private int 			m_point;
	private int 			m_toolLv;
	private bool 			m_isFirst;
	private int 			m_vipLv;

	private List<int> m_blockIds = new List<int>();

	private int 			m_nowMapId;
	private int				m_nowBlockId;


	private ISubscriber		m_adventureRefresh;

	protected override void Awake() {
		base.Awake();

		m_closeBtn = GetComp<UIButton>("closeBtn");

		Transform contents = transform.Find("contents");
		m_buyPointBtn = contents.Find("pointAdd").GetComponent<UIButton>();
		m_pointT = contents.Find("pointText").GetComponent<SpriteText>();
		
		m_coolText = contents.Find("coolTime/text").GetComponent<SpriteText>();
		m_clearCoolBtn = contents.Find("coolTime/btn").GetComponent<UIButton>();

		m_desT = contents.Find("desText").GetComponent<SpriteText>();

		m_basePos = GetComp<SpriteText>("contents/base/text0");
		m_baseState = GetComp<SpriteText>("contents/base/text1");
		m_baseReward = GetComp<SpriteText>("contents/base/text2");
		m_baseCoolTime = GetComp<SpriteText>("contents/base/text3");
		m_basePoint = GetComp<SpriteText>("contents/base/text4");

		m_btnMoney = GetComp<UIButton>("contents/base/btnMoney");
		m_btnExp = GetComp<UIButton>("contents/base/btnExp");

		m_mapExp0 = transform.Find("contents/mapExp0").gameObject;
		m_mapExp1 = transform.Find("contents/mapExp1").gameObject;
		m_mapExp2 = transform.Find("contents/mapExp2").gameObject;

		m_mapMoney0 = transform.Find("contents/mapMoney0").gameObject;
		m_mapMoney1 = transform.Find("contents/mapMoney1").gameObject;		
		m_mapMoney2 = transform.Find("contents/mapMoney2").gameObject;

		m_mapMoneys = new GameObject[]{m_mapMoney0, m_mapMoney1, m_mapMoney2};
		m_mapExps = new GameObject[]{m_mapExp0, m_mapExp1, m_mapExp2};

		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i] = GetComp<UIRadioBtn>("contents/tab" + i);
		}

		RmbPrefab rmbPrefab = Instantiate(m_rmbPrefab) as RmbPrefab;
		rmbPrefab.transform.parent = GetComp<Transform>("contents");
		rmbPrefab.transform.localPosition = new Vector3(29, -34, -0.1f);
		rmbPrefab.ShowText(true);

		contents.Find("text").GetComponent<SpriteText>().Text = string.Format("{0}狩猎点每{1}小时回一点", GUIColors.C1, 3);

		m_desT.Text = string.Empty;

		m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

		m_adventures = Globals.PPM.m_adventures;

		// -1 tells GetShowMapId that no tab has been chosen yet, so it searches for the first
		// unfinished map.
		m_page = -1;

		// On refresh the map list is read again, and a newly bought map switches to its tab. The
		// tabs are then re-enabled, and the point text and buy button are refreshed. OnDestroy
		// unsubscribes this handler.
		m_adventureRefresh = EventManager.Subscribe("adventure:refresh");
		m_adventureRefresh.Handler = delegate (object[] args) {
			m_nowMapId = GetShowMapId();
			SetTabsState();
			m_point = Globals.PPM.m_adventurePoint;
			m_pointT.Text = string.Format("{0}狩猎点：{1}", GUIColors.C1, Globals.PPM.m_adventurePoint);
			SetBuyPoineBtnState(m_point);
		};
	}

	private void SetBuyPoineBtnState(int point) {
		DailyItem item = Globals.PPM.m_dailyInfo.GetItem(1023);
		
		// Buying is disabled when daily item 1023 has no uses left or when the point count is
		// exactly 8.
		if(item.m_cnt <= 0 || Globals.PPM.m_adventurePoint == 8) {
			m_buyPointBtn.controlIsEnabled = false;
		}
		else {
			m_buyPointBtn.controlIsEnabled = true;
		}
	}

	protected override void Start() {
		base.Start();

		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui) {
			Close();
		});

		m_buyPointBtn.SetValueChangedDelegate(BuyPoint);
		m_clearCoolBtn.SetValueChangedDelegate(ClearCoolTime);
		m_btnExp.SetValueChangedDelegate(ClickPoint);
		m_btnMoney.SetValueChangedDelegate(ClickPoint);

		for(int i = 0; i < m_tabs.Length; i++) {
			int index = i;

			// index is a per-iteration copy, so each handler refers to its own tab. Only the tab
			// that turns on reacts, and UpdataMess runs before m_page is updated.
			m_tabs[i].SetValueChangedDelegate(delegate (IUIObject ui) {
				UIRadioBtn tab = ui as UIRadioBtn;

				if(tab.Value) {
					UpdataMess(index);
					m_page = index;
				}
			});
		}
	}

	protected override void Update () {
		base.Update();

		// A negative cooldown on the current map hides the timer and shows this type's action
		// button. A cooldown of zero or more shows the remaining time instead.
		if(Globals.PPM.m_adventures.ContainsKey(m_nowMapId) && m_coolText != null) {
			AdventureInfo info = Globals.PPM.m_adventures[m_nowMapId];

			if(info.m_coolDown < 0) {
				HideCoolTime();
			}
			else {
				ShowCoolTime(info.m_coolDown);
			}
		}
	}


	protected override void OnDestroy() {
		base.OnDestroy();

		if(m_adventureRefresh != null) {
			m_adventureRefresh.Unsubscribe();
		}
	}
	

	/// <summary>
	/// Must be called after Awake, and the order of steps matters. SetContentState assigns
	/// m_buyMapBtn before its delegate is set. GetShowMapId fills m_mapIDs and m_page before
	/// SetTabsState and the tab selection use them.
	/// </summary>
	public void SetType(AdventureType type) {
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_AdventureMap);

		m_type = type;

		SetContentState();

		m_buyMapBtn.SetValueChangedDelegate(BuyMap);
		m_nowMapId = GetShowMapId();
		SetTabsState();
		m_tabs[m_page].Value = true;

		// For AdventureType_ShouLieDao the point label and buy button are hidden, and m_point is
		// not refreshed here.
		if(type == AdventureType.AdventureType_ShouLieDao) {
			m_pointT.Hide(true);
			m_buyPointBtn.Hide(true);
			m_desT.Text = GUIColors.C1 + "高级打野图可以提高打野奖励";
		}
		else {
			m_point = Globals.PPM.m_adventurePoint;
			m_pointT.Text = string.Format("{0}狩猎点：{1}", GUIColors.C1, Globals.PPM.m_adventurePoint);
			m_desT.Text = GUIColors.C1 + "高级藏宝图可以提高狩猎奖励";
		}

		SetBuyPoineBtnState(m_point);
	}

	private void HideCoolTime() {
		m_clearCoolBtn.Hide(true);
		m_coolText.Hide(true);
		
		if(m_type == AdventureType.AdventureType_ShouLieDao) {
			m_btnExp.Hide(false);
		}
		else {
			m_btnMoney.Hide(false);
		}
	}
	private void ShowCoolTime(float time) {
		m_clearCoolBtn.Hide(false);
		m_coolText.Hide(false);
		// The cooldown is truncated to whole seconds before formatting.
		string str = MWGUIStringUtility.GetTimeDes((int)time);

		if(m_type == AdventureType.AdventureType_ShouLieDao) {
			m_btnExp.Hide(true);
			m_coolText.Text = string.Format("{0}冷却中 {1}", GUIColors.C1, str);
		}
		else {
			m_btnMoney.Hide(true);
			m_coolText.Text = string.Format("{0}冷却中 {1}", GUIColors.C1,str);
		}
	}

	/// <summary>
	/// Marker i stands for the i-th block of the map, sorted by block id. Example: blocks 1 to 5
	/// with info.m_blockId 3 give markers 0 to 2 in the old state, marker 3 as the choice and
	/// marker 4 hidden. A first visit shows only marker 0, as the choice.
	/// </summary>
	private void UpdataMess(int index) {
		bool isActive = false;
		m_nowMapId = m_mapIDs[index];

		// SetPoints must run first, so that m_pointsT holds this map's markers before they are
		// shown or hidden.
		SetPoints(m_type,index);
		SetShowContent(index);
		Dictionary<int, AdventureBlockData> maps = Globals.Instance.AdventureBlockTable.GetAdventuresByMapId(m_nowMapId);
		AdventureInfo info = m_adventures[m_nowMapId];

		m_nowBlockId = info.m_blockId;
		
		List<AdventureBlockData> list = new List<AdventureBlockData>();
		
		foreach(KeyValuePair<int, AdventureBlockData> item in maps) {	
			list.Add(item.Value);
		}
		
		list.Sort(CompareAdventureBlockData);
		m_isFirst = info.m_isFirst;

		if(info.m_isFirst) {
			m_pointsT[0].Hide(false);
			m_pointsT[0].SetChoiceState();
			isActive = true;
			for(int i = 1; i < list.Count; i++) {
				m_pointsT[i].Hide(true);
			}
		}
		else {
			for(int i = 0; i < list.Count; i++) {
				if(m_pointsT[i] != null) {
					AdventureBlockData blockData = list[i];
					
					if(blockData.m_blockId <= info.m_blockId) {
						m_pointsT[i].Hide(false);
						m_pointsT[i].SetOldState();
					}
					else if(blockData.m_blockId == info.m_blockId + 1) {
						m_pointsT[i].Hide(false);
						m_pointsT[i].SetChoiceState();
						isActive = true;
					}
					else {
						m_pointsT[i].Hide(true);
					}
				}
			}
		}

		// The action button is enabled only when some marker became the choice, that is, when a
		// next block exists.
		if(m_type == AdventureType.AdventureType_XunBaoTu) {
			m_btnMoney.controlIsEnabled = isActive;
		}
		else {
			m_btnExp.controlIsEnabled = isActive;
		}

		SetBaseMess(info);
	}

	/// <summary>
	/// Only the map object at index is shown, at z -0.1. The other two of the current type are
	/// hidden.
	/// </summary>
	private void SetShowContent(int index) {
		if(m_type == AdventureType.AdventureType_XunBaoTu) {
			for(int i = 0; i < m_mapMoneys.Length; i++) {
				if(i != index) {
					MWGUITools.HideGameObject(m_mapMoneys[i]);
				}
				else {
					MWGUITools.ShowGameObject(m_mapMoneys[i], -0.1f);
				}
			}
		}

		if(m_type == AdventureType.AdventureType_ShouLieDao) {
			for(int i = 0; i < m_mapExps.Length; i++) {
				if(i != index) {
					MWGUITools.HideGameObject(m_mapExps[i]);
				}
				else {
					MWGUITools.ShowGameObject(m_mapExps[i], -0.1f);
				}
			}
		}
	}

	private void SetBaseMess(AdventureInfo info) {
		AdventureBlockData blockData = null;

		// A first visit describes the block at m_nowBlockId, and any other visit describes the
		// block after the current one. When the table returns null, the panel keeps its previous
		// texts and m_blockId is left unchanged.
		if(m_isFirst) {
			blockData = Globals.Instance.AdventureBlockTable.GetBlockData(m_nowMapId, m_nowBlockId);
		}
		else {
			blockData = Globals.Instance.AdventureBlockTable.GetNextBlockData(info.m_mapID, info.m_blockId);
		}

		if(blockData == null) {
			return;
		}

		// AdventureType_XunBaoTu shows a money reward and the point cost. The other type shows an
		// exp reward and leaves the cost empty. Both rewards are computed from the player's level.
		if(m_type == AdventureType.AdventureType_XunBaoTu) {
			m_basePos.Text = GUIColors.C1 + "狩猎地点：" + blockData.m_name;
			m_baseState.Text = GUIColors.C1 + "狩猎状态：可以狩猎";
			m_baseReward.Text = GUIColors.C1 + "狩猎奖励：" + blockData.GetMoney(Globals.PPM.m_parentPro.m_level);
			string time = MWGUIStringUtility.GetTimeDes(blockData.m_cooldown);
			m_baseCoolTime.Text = string.Format("{0}冷却时间：{1}", GUIColors.C1, time);
			m_basePoint.Text = string.Format("{0}消耗狩猎点：{1}", GUIColors.C1, blockData.m_point);
		}
		else {
			m_basePos.Text = GUIColors.C1 + "打野地点：" + blockData.m_name;
			m_baseState.Text = GUIColors.C1 + "打野状态：可以打野";
			m_baseReward.Text = GUIColors.C1 + "打野奖励：" + blockData.GetExp(Globals.PPM.m_parentPro.m_level);
			string time = MWGUIStringUtility.GetTimeDes(blockData.m_cooldown);
			m_baseCoolTime.Text = string.Format("{0}冷却时间：{1}", GUIColors.C1, time);
			m_basePoint.Text = string.Empty;
		}

		m_blockId = info.m_blockId;
	}

	private int CompareAdventureBlockData(AdventureBlockData data1, AdventureBlockData data2) {
		if(data1.m_blockId < data2.m_blockId) {
			return -1;
		}
		else if(data1.m_blockId == data2.m_blockId) {
			return 0;
		}
		else {
			return 1;
		}
	}


	/// <summary>
	/// m_buyMapBtn is assigned inside the Show*Content call, so ShowVipContent has to run after it.
	/// </summary>
	private void SetContentState() {
		if(m_type == AdventureType.AdventureType_ShouLieDao) {
			ShowExpContent();
		}
		else {
			ShowMoneyContent();
		}

		ShowVipContent(m_vipLv);
	}

	private void ShowMoneyContent() {
		m_buyMapBtn = GetComp<UIButton>("contents/buyMapXunBao");
		GetComp<UIButton>("contents/buyMapTanXian").Hide(true);
		
		MWGUITools.HideGameObject(m_mapExp0);
		MWGUITools.HideGameObject(m_mapExp1);
		MWGUITools.HideGameObject(m_mapExp2);

		MWGUITools.HideGameObject(m_tabs[0].transform.Find("imgExp").gameObject);
		MWGUITools.HideGameObject(m_tabs[1].transform.Find("imgExp").gameObject);
		MWGUITools.HideGameObject(m_tabs[2].transform.Find("imgExp").gameObject);

		MWGUITools.HideGameObject(transform.Find("contents/bg1").gameObject);
		transform.Find("contents/title/imgExp").GetComponent<PackedSprite>().Hide(true);
		
		m_btnExp.Hide(true);
	}

	private void ShowExpContent() {
		m_buyMapBtn = GetComp<UIButton>("contents/buyMapTanXian");
		GetComp<UIButton>("contents/buyMapXunBao").Hide(true);
		
		MWGUITools.HideGameObject(m_mapMoney0);
		MWGUITools.HideGameObject(m_mapMoney1);
		MWGUITools.HideGameObject(m_mapMoney2);
		
		MWGUITools.HideGameObject(m_tabs[0].transform.Find("imgMoney").gameObject);
		MWGUITools.HideGameObject(m_tabs[1].transform.Find("imgMoney").gameObject);
		MWGUITools.HideGameObject(m_tabs[2].transform.Find("imgMoney").gameObject);

		MWGUITools.HideGameObject(transform.Find("contents/bg2").gameObject);
		transform.Find("contents/title/imgMoney").GetComponent<PackedSprite>().Hide(true);
		
		m_btnMoney.Hide(true);
	}

	/// <summary>
	/// When the VIP level allows buying maps, only the title is hidden. Otherwise the map tabs, the
	/// buy button and the description are hidden.
	/// </summary>
	private void ShowVipContent(int vip) {
		bool hasMap = Globals.Instance.VIPUpgradeTable.CheckAdventureBuyMap(vip);

		if(hasMap) {
			MWGUITools.HideGameObject(transform.Find("contents/title").gameObject);
		}
		else {
			MWGUITools.HideGameObject(m_tabs[0].gameObject);
			MWGUITools.HideGameObject(m_tabs[1].gameObject);
			MWGUITools.HideGameObject(m_tabs[2].gameObject);
			m_buyMapBtn.Hide(true);
			m_desT.Hide(true);
		}
	}

	/// <summary>
	/// Returns the map id to show and updates m_mapIDs and m_page. If the map count changed since
	/// the last call, for example from 1 to 2 after buying, it jumps to the last and highest id. On
	/// the first call (m_page -1) it picks the first map whose block is not at max, or index 0 if
	/// all are at max. Otherwise it reselects m_page and redraws it through UpdataMess. At least
	/// one map of the current type is expected, since index 0 is read.
	/// </summary>
	private int GetShowMapId() {
		List<int> list = new List<int>();

		foreach(KeyValuePair<int, AdventureInfo> item in m_adventures) {
			if(m_type == AdventureType.AdventureType_XunBaoTu) {
				// Map ids of 100 and above belong to AdventureType_XunBaoTu, and ids below 100
				// belong to AdventureType_ShouLieDao.
				if(item.Key >= 100) {
					list.Add(item.Key);
				}
			}
			else if(m_type == AdventureType.AdventureType_ShouLieDao) {
				if(item.Key < 100) {
					list.Add(item.Key);
				}
			}
		}

		list.Sort();

		if(m_mapIDs != null && m_mapIDs.Count != list.Count) {
			m_mapIDs = list;
			m_page = m_mapIDs.Count - 1;
			m_tabs[m_page].Value = true;
			return m_mapIDs[m_page];
		}

		m_mapIDs = list;

		if(m_page == -1) {
			for(int i = 0; i < m_mapIDs.Count; i++) {
				Dictionary<int, AdventureBlockData> list1 = Globals.Instance.AdventureBlockTable.GetAdventuresByMapId(m_mapIDs[i]);
				bool isMax = CheckBlockIdIsMax(m_adventures[m_mapIDs[i]].m_blockId, list1);

				if(!isMax) {
					m_page = i;
					m_tabs[i].Value = true;
					return m_mapIDs[i];
				}
			}

			m_page = 0;
			m_tabs[0].Value = true;
			return m_mapIDs[0];
		}
		else {
			m_tabs[m_page].Value = true;
			UpdataMess(m_page);
			return m_mapIDs[m_page];
		}
	}

	private void SetTabsState() {
		for(int i = 0; i < m_tabs.Length; i++) {
			if(i < m_mapIDs.Count) {
				m_tabs[i].controlIsEnabled = true;
			}
			else {
				m_tabs[i].controlIsEnabled = false;
			}
		}

		// With 3 maps owned the buy button is disabled.
		if(m_mapIDs.Count == 3) {
			m_buyMapBtn.controlIsEnabled = false;
		}
		else {
			m_buyMapBtn.controlIsEnabled = true;
		}
	}

	/// <summary>
	/// Returns true when no block in list has an id above blockID. Example: ids {1,2,3} with
	/// blockID 3 give true, and blockID 2 gives false. An empty list gives true.
	/// </summary>
	private bool CheckBlockIdIsMax(int blockID, Dictionary<int, AdventureBlockData> list) {
		foreach(KeyValuePair<int, AdventureBlockData> item in list) {
			if(item.Value.m_blockId > blockID) {
				return false;
			}
		}

		return true;
	}

	private void SetPoints(AdventureType type , int mapLv) {
		string path = string.Empty;

		if(type == AdventureType.AdventureType_XunBaoTu) {
			path = "contents/mapMoney" + mapLv;
		}
		else if(type == AdventureType.AdventureType_ShouLieDao) {
			path = "contents/mapExp" + mapLv;
		}

		// The loop stops at the first missing child. Entries past that index keep the markers of a
		// previously shown map.
		for(int i = 0; i < m_pointsT.Length; i ++) {
			Transform trans = transform.Find(path + "/point" + i);

			if(trans == null) {
				break;
			}

			m_pointsT[i] = trans.GetComponent<AdventurePoint>();
		}
	}

	private bool CheckBuyAllMap() {
		return Globals.PPM.m_adventures.Count == 3;
	}

	private void ClearCoolTime(IUIObject ui) {
		AdventureInfo info = Globals.PPM.m_adventures[m_nowMapId];
		// The price is 5 gold per started 600-second block. Examples: 600 s gives 1 block and
		// costs 5, 601 s gives 2 blocks and costs 10, and 1200 s gives 2 blocks and costs 10.
		int a = (int)((info.m_coolDown - 0.5) / 600) + 1;
		int price = 5 * a;

		string str = "是否花费{0}{1}金币{2}消除所有冷却时间";
		Globals.Instance.GUIManagerMobile.ShowPayBox(GUIColors.C1 + string.Format(str, GUIColors.C2, price, GUIColors.C1), 30024, delegate() {
			// The wait lock blocks a second request of this type while one is pending. A locked
			// slot only shows a network delay hint.
			if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AdventureCoolDown)) {
				ErrorHint.AddNetworkDelay();
				return;
			}
			
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AdventureCoolDown);
			NetSender.Instance.SendAdventureCooldown(m_nowMapId);
		});
	}

	private void ClickPoint(IUIObject ui) {
		AdventureInfo info = Globals.PPM.m_adventures[m_nowMapId];

		// A cooldown of exactly 0 passes this check.
		if(info.m_coolDown > 0) {
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "正在冷却中，请先消除冷却", MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.None);
			return;
		}

		// Only AdventureType_XunBaoTu spends points, so only that type needs m_point above 0.
		if(m_type == AdventureType.AdventureType_XunBaoTu && m_point <= 0) {
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "狩猎点不足，请先购买狩猎点", MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.None);
			return;
		}

		bool check = false;

		if(m_type == AdventureType.AdventureType_XunBaoTu) {
			check = CheckXunBaoDaoPet();
		}
		else {
			check = CheckTanXianDaoPet();
		}
		
		Debug.LogWarning("hceck: " + check);
		if(check) {
			AdventureInfo nowInfo = Globals.PPM.m_adventures[m_nowMapId];
			// Instantiate runs the new object's Awake at once. The fields below are set before its
			// Start runs.
			GameObject m = Instantiate(m_adventureWindowPrefab) as GameObject;
			AdventureWindowPrefab prefab = m.GetComponent<AdventureWindowPrefab>();
			
			prefab.m_type = m_type;
			prefab.m_toolLv = nowInfo.m_toolLv;
			prefab.m_mapID = m_nowMapId;
			prefab.m_blockId = m_blockId;
			prefab.m_isFirst = m_isFirst;
		}
	}

	private void BuyMap(IUIObject ui) {
		// The price depends on how many maps are owned; for example, owning two maps calls
		// GetCostRmb(2). Only the YES action sends a request.
		int cost = Globals.Instance.AdventureUpgradeTable.GetCostRmb(m_mapIDs.Count);
		
		MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + string.Format("是否花费{0}{1}金币{2}永久购买下一个地图?", GUIColors.C2, cost, GUIColors.C1), MessageBoxMobile.ButtonType.OKCancel);
		
		box.m_callback = delegate(MessageBoxMobile.ActionType action, bool option) {
			switch(action) {
			case MessageBoxMobile.ActionType.YES:
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AdventureMap)) {
					ErrorHint.AddNetworkDelay();
					return;
				}
				
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AdventureMap);
				NetSender.Instance.SendVIPAdventureMap(m_type);
				break;
			}
		};
	}

	private void BuyPoint(IUIObject ui) {
		string str = "花费{0}{1}金币{2}购买狩猎点";

		// The displayed price is fixed at 10.
		MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + string.Format(str, GUIColors.C2, 10, GUIColors.C1), MessageBoxMobile.ButtonType.OKCancel);
		
		box.m_callback = delegate(MessageBoxMobile.ActionType action, bool option) {
			switch(action) {
			case MessageBoxMobile.ActionType.YES:
				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AdventurePoint)) {
					ErrorHint.AddNetworkDelay();
					return;
				}
				
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AdventurePoint);
				NetSender.Instance.SendBuyAdventurePoint();
				break;
			}
		};
	}

	private void SetCoolMess() {
		// A cooldown of zero or less hides the timer and the clear button.
		if(m_coolTime <= 0) {
			m_coolText.Hide(true);
			m_clearCoolBtn.Hide(true);
			return;
		}
		else {
			m_coolText.Hide(false);
			m_clearCoolBtn.Hide(false);

			string str = MWGUIStringUtility.GetTimeDes(m_coolTime);

			if(m_type == AdventureType.AdventureType_ShouLieDao) {
				m_coolText.Text = string.Format("{0}距离下次打野还需要{1}", GUIColors.C1 , str);
			}
			else {
				m_coolText.Text = string.Format("{0}距离下次狩猎还需要{1}", GUIColors.C1, str);
			}
		}
	}

	private bool CheckXunBaoDaoPet() {
		Dictionary<int, PetInfo> list = Globals.PPM.m_pets;
		
		int count = 0;
		
		foreach(KeyValuePair<int, PetInfo> item in list) {
			// Pets in the normal or war state count as available.
			if(item.Value.m_state == PetState.PS_Normal || item.Value.m_state == PetState.PS_War) {
				count++;
			}
		}
		
		if(count <= 0) {
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "没有可以狩猎的伙伴", MessageBoxMobile.ButtonType.OK);
			return false;
		}
		
		return true;
	}

	private bool CheckTanXianDaoPet() {
		Dictionary<int, PetInfo> list = Globals.PPM.m_pets;
		
		int count = 0;
		int playerLv = Globals.PPM.m_parentPro.m_level;
		
		foreach(KeyValuePair<int, PetInfo> item in list) {
			if(item.Value.m_state == PetState.PS_Normal || item.Value.m_state == PetState.PS_War) {
				// Only pets whose level is below the player's count, so pets already at the
				// player's level do not qualify.
				if(playerLv > item.Value.m_level) {
					count++;
				}
			}
		}
		
		if(count <= 0) {
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "没有出战伙伴或出战伙伴已达最高等级", MessageBoxMobile.ButtonType.OK);
			return false;
		}
		
		return true;
	}
}
