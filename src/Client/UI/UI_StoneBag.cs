/*
 * Runs the stone bag page: on Awake it builds four child panels (bag list, equipment list, message
 * panel, eat panel) under "contents", points their selection callbacks back here and subscribes to
 * two stone events. A click in either list stores the chosen stone index, slot and equip index in
 * shared fields, and the Click* actions later read those fields to send move, sell or eat requests
 * through NetSender. The m_showEat flag switches between the message panel and the eat panel.
 * Entering eat mode moves the current selection into the m_main* fields, and ShowStoneMess puts it
 * back. Each request checks and takes the WAITTYPE_StoneBag lock first, so a second tap is refused
 * until that lock is released.
 */
using System;
using UnityEngine;

public class UI_StoneBag : MWGUIPageMobile
{
	public UI_StoneHole m_stoneHoleWindow;
	public StoneExchangePrefab m_stoneExchangePrefab;
	public Action m_onStoneSelCallback;
	public Action m_onXiangQianCallback;
	public Action m_onEnterHoleCallback;
	public GameObject m_bagPrefab;
	public GameObject m_equipPrefab;
	public GameObject m_stoneMessPrefab;
	public GameObject m_stoneEatPrefab;
	private UI_StoneHole m_stoneHole;
	private StoneExchangePrefab m_stoneExchange;
	private StoneBagPrefab m_stoneBagT;
	private StoneMessPrefab m_stoneMessT;
	private StoneEquipPrefab m_stoneEquipT;
	private StoneEatPrefab m_stoneEatT;
	private SpriteText m_clipT;
	private UIButton m_btnExchange;
	private UIButton m_btnEnterHole;
	private UIButton m_closeBtn;
	private PlayerPropertyMain m_ppm;
	private ISubscriber m_subClipUpdate;
	private ISubscriber m_subStoneChange;
	/// <summary>
	/// True while the eat panel is shown in place of the message panel; both selection handlers and
	/// every Click* action branch on it.
	/// </summary>
	private bool m_showEat = false;
	/// <summary>
	/// Stone index picked in the bag list, or -1. SelectBag and SelectEquip each reset the other
	/// list's index, so at most one of these two is set after either handler runs.
	/// </summary>
	private int m_bagSelectIndex = -1;
	private int m_equipSelectIndex = -1;
	public int m_selectSlot = -1;
	public int m_selectEquipIndex = -1;
	/// <summary>
	/// Destination for a move: the free slot and equip index found when a stone is picked, or -1
	/// when there is none.
	/// </summary>
	public int m_blankSlot = -1;
	public int m_blankEquipIndex = -1;
	/// <summary>
	/// Main stone's slot and equip index, held while the eat panel is open and restored to the
	/// m_select* fields on return.
	/// </summary>
	public int m_mainSlot = -1;
	public int m_mainEquipIndex = -1;
	protected override void Awake()
	{
		base.Awake();
		// Cached before the subscriptions below, because their handlers and every selection
		// handler read stones and the clip count from it.
		m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_StoneExchange);
		GameObject goBag = Instantiate(m_bagPrefab) as GameObject;
		goBag.transform.parent = GetComp<Transform>("contents");
		goBag.transform.localPosition = new Vector3(511, -70, -0.1f);
		m_stoneBagT = goBag.GetComponent<StoneBagPrefab>();
		m_stoneBagT.m_callBack = this.SelectBag;
		m_stoneBagT.m_uiStoneBag = this;
		GameObject goEquip = Instantiate(m_equipPrefab) as GameObject;
		goEquip.transform.parent = GetComp<Transform>("contents");
		goEquip.transform.localPosition = new Vector3(0, 0, -0.1f);
		m_stoneEquipT = goEquip.GetComponent<StoneEquipPrefab>();
		m_stoneEquipT.m_callBack = this.SelectEquip;
		m_stoneEquipT.m_pageChangeCallback = this.EquipPageChange;
		m_stoneEquipT.m_uiStoneBag = this;
		GameObject goMess = Instantiate(m_stoneMessPrefab) as GameObject;
		goMess.transform.parent = GetComp<Transform>("contents");
		goMess.transform.localPosition = new Vector3(275, -70, -0.1f);
		m_stoneMessT = goMess.GetComponent<StoneMessPrefab>();
		m_stoneMessT.m_uiStoneBag = this;
		GameObject goEat = Instantiate(m_stoneEatPrefab) as GameObject;
		goEat.transform.parent = GetComp<Transform>("contents");
		goEat.transform.localPosition = new Vector3(275, -70, -0.1f);
		m_stoneEatT = goEat.GetComponent<StoneEatPrefab>();
		m_stoneEatT.m_uiStoneBag = this;
		m_clipT = GetComp<SpriteText>("contents/clip");
		m_btnEnterHole = GetComp<UIButton>("contents/btnGo");
		m_btnExchange = GetComp<UIButton>("contents/btnDH");
		m_closeBtn = GetComp<UIButton>("closeBtn");
		// The hole window is created once, given a reference back to this page, and kept hidden
		// until ShowHole.
		if (m_stoneHole == null)
		{
			m_stoneHole = Instantiate(m_stoneHoleWindow) as UI_StoneHole;
			m_stoneHole.m_stoneBag = this.gameObject;
		}
		MWGUITools.Hide(m_stoneHole.gameObject);
		m_subClipUpdate = EventManager.Subscribe("stone:clipupdate");
		m_subClipUpdate.Handler = args =>
		{
			ShowClipMess();
		};
		// A bag change is passed to all four panels so each can refresh its own view.
		m_subStoneChange = EventManager.Subscribe("stone:bagchange");
		m_subStoneChange.Handler = args =>
		{
			m_stoneEatT.NotifyStoneChange(args);
			m_stoneMessT.NotifyStoneChange(args);
			m_stoneEquipT.NotifyStoneChange(args);
			m_stoneBagT.NotifyStoneChange(args);
		};
	}
	protected override void Start()
	{
		base.Start();
		m_closeBtn.SetValueChangedDelegate(ui => { this.Close(); });
		m_btnEnterHole.SetValueChangedDelegate(EnterHole);
		m_btnExchange.SetValueChangedDelegate(EnterExchange);
		this.ShowClipMess();
		this.ShowStoneMess();
	}
	protected override void Update()
	{
		base.Update();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Both subscriptions are dropped first so their handlers cannot reach panels destroyed
		// with this page.
		if (m_subClipUpdate != null)
		{
			m_subClipUpdate.Unsubscribe();
		}
		if (m_subStoneChange != null)
		{
			m_subStoneChange.Unsubscribe();
		}
		// The hole and exchange windows are instantiated here without a parent, so they are closed
		// explicitly.
		if (m_stoneHole != null)
		{
			m_stoneHole.Close();
		}
		if (m_stoneExchange != null)
		{
			m_stoneExchange.Close();
		}
	}
	private void EnterHole(IUIObject ui)
	{
		this.ShowHole();
		if (m_onEnterHoleCallback != null)
		{
			m_onEnterHoleCallback.Invoke();
		}
	}
	public void ShowHole()
	{
		// Records this page as the hole window's m_parent, then swaps which of the two is visible.
		m_stoneHole.m_parent = this.gameObject;
		MWGUITools.Hide(this.gameObject);
		MWGUITools.Show(m_stoneHole.gameObject);
	}
	private void EnterExchange(IUIObject ui)
	{
		// Created on the first click and reused after that.
		if (m_stoneExchange == null)
		{
			m_stoneExchange = Instantiate(m_stoneExchangePrefab) as StoneExchangePrefab;
		}
		m_stoneExchange.m_stoneHole = this.m_stoneHole;
		m_stoneExchange.m_parent = this.gameObject;
		this.ShowExchange();
	}
	private void ShowExchange()
	{
		MWGUITools.Hide(this.gameObject);
		MWGUITools.Show(m_stoneExchange.gameObject);
	}
	/// <summary>
	/// The selection callback fires first, before the blank-entry early return below.
	/// </summary>
	private void SelectBag(int stoneIndex, bool bBlank, int slot, int equipIndex)
	{
		if (m_onStoneSelCallback != null)
		{
			m_onStoneSelCallback.Invoke();
		}
		// A blank entry only counts when it matches the current selection, and then it clears it.
		// With bag stone 5 selected, a blank click reporting 5 deselects (stoneIndex becomes -1),
		// while one reporting 7 returns with nothing changed.
		if (bBlank == true)
		{
			if (m_bagSelectIndex != stoneIndex)
			{
				return;
			}
			else
			{
				stoneIndex = -1;
				m_stoneBagT.EnableEatBtn(false);
			}
		}
		if (m_showEat == true)
		{
			StoneInfo si = null;
			if (m_ppm.m_stones.ContainsKey(stoneIndex))
			{
				si = m_ppm.m_stones[stoneIndex];
			}
			m_stoneEatT.SetEatMess(si);
		}
		else
		{
			// A bag stone's destination is a free slot on the equipment page now shown; when
			// GetFreeSlot gives -1, SetMess receives false.
			m_blankEquipIndex = m_stoneEquipT.GetCurrEquipIndex();
			m_blankSlot = m_stoneEquipT.GetFreeSlot();
			m_stoneMessT.SetMess(stoneIndex, true, m_blankSlot != -1);
			if (stoneIndex >= 0)
			{
				StoneInfo si = m_ppm.m_stones[stoneIndex];
				// Eating is offered only for non-exp stones below level 10: a level 9 stone shows
				// the button, a level 10 stone hides it.
				bool bBtnEatShow = !(si.m_data.IsExpStone() == true || si.m_level >= 10);
				m_stoneBagT.EnableEatBtn(bBtnEatShow);
			}
			else
			{
				m_stoneBagT.EnableEatBtn(false);
			}
		}
		m_stoneEquipT.ClearSelection();
		m_bagSelectIndex = stoneIndex;
		m_equipSelectIndex = -1;
		m_selectEquipIndex = equipIndex;
		m_selectSlot = slot;
		m_stoneBagT.SetWaitBack(-1);
	}
	private void SelectEquip(int stoneIndex, bool bBlank, int slot, int equipIndex)
	{
		if (bBlank == true)
		{
			if (m_equipSelectIndex != stoneIndex)
			{
				return;
			}
			else
			{
				stoneIndex = -1;
				m_stoneBagT.EnableEatBtn(false);
			}
		}
		if (m_showEat == true)
		{
			StoneInfo si = null;
			if (m_ppm.m_stones.ContainsKey(stoneIndex))
			{
				si = m_ppm.m_stones[stoneIndex];
			}
			m_stoneEatT.SetEatMess(si);
		}
		else
		{
			// An equipped stone's destination is the bag, which uses equip index 0, matching the 0
			// check in ShowStoneMess.
			m_blankEquipIndex = 0;
			m_blankSlot = m_stoneBagT.GetFreeSlot();
			m_stoneMessT.SetMess(stoneIndex, false, m_blankSlot != -1);
			if (stoneIndex >= 0)
			{
				StoneInfo si = m_ppm.m_stones[stoneIndex];
				// Unlike SelectBag, there is no level cap here; only exp stones hide the button.
				bool bBtnEatShow = si.m_data.IsExpStone() == false;
				m_stoneBagT.EnableEatBtn(bBtnEatShow);
			}
			else
			{
				m_stoneBagT.EnableEatBtn(false);
			}
		}
		m_stoneBagT.ClearSelection();
		m_equipSelectIndex = stoneIndex;
		m_bagSelectIndex = -1;
		m_selectEquipIndex = equipIndex;
		m_selectSlot = slot;
		m_stoneEquipT.SetWaitBack(-1);
		Debug.Log(equipIndex + "####");
	}
	/// <summary>
	/// The free slot depends on which equipment page is shown, so the destination is recomputed on
	/// a page change, but only while a bag stone is selected.
	/// </summary>
	private void EquipPageChange()
	{
		if (m_bagSelectIndex != -1)
		{
			m_stoneMessT.SetXQBlank(m_stoneEquipT.GetFreeSlot() != -1);
			m_blankEquipIndex = m_stoneEquipT.GetCurrEquipIndex();
			m_blankSlot = m_stoneEquipT.GetFreeSlot();
		}
	}
	private void ShowClipMess()
	{
		m_clipT.Text = GUIColors.C5 + "宝石碎片  " + m_ppm.m_clipCount;
	}
	private void ShowStoneMess()
	{
		MWGUITools.ShowGameObject(m_stoneMessT.gameObject, -0.1f);
		MWGUITools.HideGameObject(m_stoneEatT.gameObject);
		m_showEat = false;
		m_stoneBagT.ShowEatBtn();
		// Only true after ShowStoneEat has stored a main stone. Equip index 0 means that stone
		// sits in the bag, so the bag list gets the wait-back and the bag selection; otherwise the
		// equipment list does.
		if (m_mainEquipIndex >= 0)
		{
			m_selectEquipIndex = m_mainEquipIndex;
			m_selectSlot = m_mainSlot;
			m_mainEquipIndex = -1;
			m_mainSlot = -1;
			int stoneIndex = m_stoneEatT.GetMainStone().m_index;
			if (m_selectEquipIndex == 0)
			{
				m_stoneBagT.SetWaitBack(stoneIndex);
				m_equipSelectIndex = -1;
				m_bagSelectIndex = stoneIndex;
			}
			else
			{
				m_stoneEquipT.SetWaitBack(stoneIndex);
				m_equipSelectIndex = stoneIndex;
				m_bagSelectIndex = -1;
			}
			m_stoneEquipT.NotifyStoneChange(null);
			m_stoneBagT.NotifyStoneChange(null);
		}
	}
	private void ShowStoneEat(int stoneIndex)
	{
		MWGUITools.ShowGameObject(m_stoneEatT.gameObject, -0.1f);
		MWGUITools.HideGameObject(m_stoneMessT.gameObject);
		m_showEat = true;
		m_stoneBagT.ShowBackBtn();
		// Indexes m_stones directly, so stoneIndex must already be a key; ClickEatBtn passes only
		// an index that is zero or above.
		StoneInfo si = m_ppm.m_stones[stoneIndex];
		m_stoneEatT.SetMainMess(si);
		m_stoneEatT.SetEatMess(null);
		// The selection is moved into the main fields and cleared, so the next pick in either list
		// chooses the stone to be eaten, and ClickEatStoneBtn waits until both are set.
		m_mainSlot = m_selectSlot;
		m_mainEquipIndex = m_selectEquipIndex;
		m_selectSlot = -1;
		m_selectEquipIndex = -1;
		m_stoneEquipT.NotifyStoneChange(null);
		m_stoneBagT.NotifyStoneChange(null);
	}
	public void ClickXiangQian()
	{
		// A source and a destination equip index are both required.
		if (m_selectEquipIndex == -1 || m_blankEquipIndex == -1)
		{
			return;
		}
		// If the lock is already held, only the delay hint is shown and no request is sent.
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneBag) == true)
		{
			ErrorHint.AddNetworkDelay();
			return;
		}
		Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneBag);
		NetSender.Instance.SendMoveStone(m_selectSlot, m_blankSlot, m_selectEquipIndex, m_blankEquipIndex);
		this.m_stoneEquipT.SetWaitBack(this.m_bagSelectIndex);
		if (this.m_onXiangQianCallback != null)
		{
			this.m_onXiangQianCallback.Invoke();
		}
	}
	public void ClickQuXia()
	{
		if (m_selectEquipIndex == -1 || m_blankEquipIndex == -1)
		{
			return;
		}
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneBag) == true)
		{
			ErrorHint.AddNetworkDelay();
			return;
		}
		Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneBag);
		NetSender.Instance.SendMoveStone(m_selectSlot, m_blankSlot, m_selectEquipIndex, m_blankEquipIndex);
		this.m_stoneBagT.SetWaitBack(this.m_equipSelectIndex);
	}
	/// <summary>
	/// Only a source is required, because no destination is involved.
	/// </summary>
	public void ClickChaiJie()
	{
		if (m_selectEquipIndex == -1)
		{
			return;
		}
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneBag) == true)
		{
			ErrorHint.AddNetworkDelay();
			return;
		}
		Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneBag);
		NetSender.Instance.SendSellStone(m_selectEquipIndex, m_selectSlot);
	}
	public void ClickEatBtn()
	{
		int stoneIndex = m_equipSelectIndex;
		// A bag selection takes precedence over an equipment selection.
		if (m_bagSelectIndex >= 0)
		{
			stoneIndex = m_bagSelectIndex;
		}
		if (stoneIndex >= 0 && m_showEat == false)
		{
			ShowStoneEat(stoneIndex);
		}
	}
	public void ClickEatBackBtn()
	{
		if (m_showEat == true)
		{
			ShowStoneMess();
		}
	}
	public void ClickEatStoneBtn()
	{
		if (m_showEat == true && m_mainEquipIndex >= 0 && m_selectEquipIndex >= 0)
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneBag) == true)
			{
				ErrorHint.AddNetworkDelay();
				return;
			}
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneBag);
			NetSender.Instance.SendEatStone(m_mainSlot, m_selectSlot, m_mainEquipIndex, m_selectEquipIndex);
			Debug.Log("m_mainSlot: " + m_mainSlot + " m_selectSlot: " + m_selectSlot + " MainEquipIndex: " + m_mainEquipIndex + " m_selectEquipIndex: " + m_selectEquipIndex);
		}
	}
	/// <summary>
	/// Ranks two stones for eating: id 91998 ranks below any other id, then higher quality ranks
	/// first, then higher exp. A result of 1 means si1 ranks below si2. For a main stone of quality
	/// 3, a quality 2 candidate returns -1 and a quality 4 candidate returns 1. Equal quality and
	/// equal exp give -1.
	/// </summary>
	public int CmpGetLvOfEat(StoneInfo si1, StoneInfo si2)
	{
		if (si1.m_id == 91998 && si2.m_id != 91998)
		{
			return 1;
		}
		if (si1.m_id != 91998 && si2.m_id == 91998)
		{
			return -1;
		}
		if (si1.m_data.m_quality < si2.m_data.m_quality)
		{
			return 1;
		}
		if (si1.m_data.m_quality > si2.m_data.m_quality)
		{
			return -1;
		}
		if (si1.m_exp < si2.m_exp)
		{
			return 1;
		}
		return -1;
	}
	/// <summary>
	/// Only used in eat mode. A stone is excluded if it is the main stone itself or if the main
	/// stone ranks below it; a null on either side gives false.
	/// </summary>
	public bool CantBeEaten(StoneInfo si)
	{
		if (m_showEat == true)
		{
			StoneInfo mainSi = m_stoneEatT.GetMainStone();
			if (si != null && mainSi != null)
			{
				if (si == mainSi || CmpGetLvOfEat(mainSi, si) > 0)
				{
					return true;
				}
			}
		}
		return false;
	}
	public UI_StoneHole StoneHole
	{
		get
		{
			return this.m_stoneHole;
		}
	}
}
