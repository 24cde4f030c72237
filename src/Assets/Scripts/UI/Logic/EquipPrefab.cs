/*
 * Equipment picker tab with worn equipment and bag equipment on two pages of one grid list,
 * switched by two radio buttons that follow page changes. DoRun, started from Start, finds the
 * widgets, creates both pages, fills them with SetList and subscribes UpdateEquipMess to
 * "strengthen:up". Cell clicks go through EquipClickCallback, which maps the slot to an equipment
 * index and passes it to the public m_clickCallBack. m_clickCallBack must be set before the lists
 * fill, because SetList calls it while selecting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EquipPrefab : UI_TabContent 
{
	private PackedSprite m_downImg;

	private UIRadioBtn m_selfBtn;
	private UIRadioBtn m_bagBtn;

	private MWGridList m_listT;
	/// <summary>
	/// Grid list page numbers: element 0 is the worn page, element 1 the bag page.
	/// </summary>
	private int[] m_listPages = new int[2];

	/// <summary>
	/// m_selfIdx maps a position in slotIndex to its cell on the worn page; m_bagIdx maps a bag
	/// slot to its cell on the bag page.
	/// </summary>
	private Dictionary<int, int> m_selfIdx = new Dictionary<int, int>();
	private Dictionary<int, int> m_bagIdx = new Dictionary<int, int>();

	/// <summary>
	/// Display order of the worn slots: list position i shows equip slot slotIndex[i]. For example,
	/// the second cell shows slot 2 and the third shows slot 1.
	/// </summary>
	private int[] slotIndex = new int[]{0,2,1,3,5,4};

	public int m_selectEquipIndex = -1;
	public Action<int,bool> m_clickCallBack;
	private Action<int, bool> m_innerCallBack;
	private ISubscriber m_subStrengthen;

	// Use this for initialization
	protected override void Awake () 
	{
		base.Awake();

		m_innerCallBack = EquipClickCallback;
	}
	
	protected override void Start () {
		base.Start();

		StartCoroutine(DoRun());
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if (m_subStrengthen != null) {
			m_subStrengthen.Unsubscribe();
		}
	}

	private IEnumerator DoRun () {
		m_selfBtn = transform.Find("self").GetComponent<UIRadioBtn>();
		m_bagBtn = transform.Find("bags").GetComponent<UIRadioBtn>();
		m_downImg = transform.Find("down").GetComponent<PackedSprite>();

		m_listT = transform.Find("list").GetComponent<MWGridList>();
		m_listT.m_changePageCallback = (fromPage, toPage) => {
			for (int i = 0;i < m_listPages.Length;i++) {
				if (m_listPages[i] == toPage) {
					SetRBtnState(i == 0);
					break;
				}
			}
		};


		m_selfBtn.SetValueChangedDelegate((IUIObject ui) => 
		{
			var btn = (UIRadioBtn)ui;
			if (btn.Value) 
			{
				m_listT.SetPage(m_listPages[0]);
				m_downImg.Hide(true);
			}
		});
		
		m_bagBtn.SetValueChangedDelegate((IUIObject ui) => 
		{
			var btn = (UIRadioBtn)ui;
			if (btn.Value) 
			{
				m_listT.SetPage(m_listPages[1]);
				m_downImg.Hide(false);
			}
		});

		m_listPages[0] = m_listT.AddPage();
		m_listPages[1] = m_listT.AddPage();

		SetList();

		m_subStrengthen = EventManager.Subscribe("strengthen:up");
		m_subStrengthen.Handler = UpdateEquipMess;

		yield return null;
	}

	private void SetList () 
	{
		var equip_slots = Globals.PPM.m_equipSlots;
		var equip_all = Globals.PPM.m_equips;

		for (int i = 0; i < slotIndex.Length;i++) 
		{
			int index = slotIndex[i];
			int equipIndex = equip_slots[index];
			if (equip_all.ContainsKey(equipIndex)) 
			{
				var e = equip_all[equipIndex];
				int item_idx = m_listT.AddItem(m_listPages[0] , new object[]{true, e, index, m_innerCallBack});
				m_selfIdx.Add(i, item_idx);

				// If no selection was preset, the first equipped slot in display order becomes the
				// selection. The bag loop below then selects only an entry with a matching index.
				if (m_selectEquipIndex == -1 || m_selectEquipIndex == equipIndex)
				{
					m_selectEquipIndex = equipIndex;
					m_innerCallBack(index, true);
					SetRBtnState(true);
					
					SelectItem(m_listPages[0], item_idx);
				}
			}
			else 
			{
				int item_idx = m_listT.AddItem(m_listPages[0] , new object[]{true, null, index, null});
				m_selfIdx.Add(i, item_idx);
			}
		}

		var bagEquips = Globals.PPM.GetSortedEquip();
		for (int i = 0;i < bagEquips.Count;i++) 
		{
			var das = bagEquips[i];
			var e = equip_all[das.m_equipIndex];

			int index = das.slot;
			int item_idx = m_listT.AddItem(m_listPages[1] , new object[]{false, e, index, m_innerCallBack});
			m_bagIdx.Add(index, item_idx);

			if (m_selectEquipIndex == -1 || m_selectEquipIndex == das.m_equipIndex)
			{
				m_selectEquipIndex = das.m_equipIndex;
				m_innerCallBack(index, false);
				SetRBtnState(false);

				SelectItem(m_listPages[1], item_idx);
			}
		}

		// If nothing was selected on either page, the outer callback still receives -1 and the
		// worn page is shown.
		if (m_selectEquipIndex == -1)
		{
			m_innerCallBack(-1, true);
			SetRBtnState(true);
		}
	}

	private void SetRBtnState (bool bSelf) {
		if (bSelf) {
			m_selfBtn.Value = true;
		} else {
			m_bagBtn.Value = true;
		}
	}

	private void UpdateEquipMess (object[] args) 
	{
		var equip_slots = Globals.PPM.m_equipSlots;
		var equip_all = Globals.PPM.m_equips;
		for (int i = 0;i < equip_slots.Length;i++)
		{
			int index = slotIndex[i];
			int equipIndex = equip_slots[index];

			if (equip_all.ContainsKey(equipIndex)) 
			{
				var e = equip_all[equipIndex];
				int item_idx = m_selfIdx[i];
				m_listT.UpdateItem(m_listPages[0], item_idx, new object[]{true, e, index, m_innerCallBack});

				// Re-highlights the current selection after the refresh; because of the > 0 test,
				// an index of 0 is never re-selected here.
				if (equipIndex == m_selectEquipIndex && m_selectEquipIndex > 0)
				{
					SelectItem(m_listPages[0], item_idx);
				}
			}
		}

		var bagEquips = Globals.PPM.GetSortedEquip();

		// The bag page and m_bagIdx are cleared and rebuilt, while worn cells are updated in
		// place.
		m_listT.ClearPage(m_listPages[1]);

		m_bagIdx.Clear();
		for (int i = 0;i < bagEquips.Count;i++)
		{
			var info = bagEquips[i];

			int slot = info.slot;
			int equip_index = info.m_equipIndex;
			var e = equip_all[equip_index];

			int item_idx = m_listT.AddItem(m_listPages[1] , new object[]{false, e, slot, m_innerCallBack});
			m_bagIdx[slot] = item_idx;

			if (equip_index == m_selectEquipIndex && m_selectEquipIndex > 0)
			{
				SelectItem(m_listPages[1], item_idx);
			}
		}
	}

	private void EquipClickCallback (int slot, bool bSelf) 
	{
		int equipIndex = GetEquipIndex(slot, bSelf);
		// The outer callback runs before m_selectEquipIndex changes, so it still sees the previous
		// index in this field.
		m_clickCallBack(equipIndex,bSelf);
		m_selectEquipIndex = equipIndex;

		int selectPage = bSelf ? m_listPages[0] : m_listPages[1];
		// Clears selection on every page other than the clicked one, so only one cell across both
		// pages stays highlighted.
		ClearSelect(selectPage);
	}

	private int GetEquipIndex (int slot, bool bSelf) 
	{
		int equipIndex = -1;

		var ppm = Globals.PPM;

		if (slot < 0)
			return equipIndex;

		if (bSelf) 
		{
			if (slot < ppm.m_equipSlots.Length) 
			{
				equipIndex = ppm.m_equipSlots[slot];
			}
		} else 
		{
			if (ppm.m_bags.ContainsKey(slot)) 
			{
				var das = ppm.m_bags[slot];
				// A bag entry counts only when its item is equipment with a positive equipment
				// index; anything else gives -1.
				if (das.itemData.IsEquip() && das.m_equipIndex > 0) 
				{
					equipIndex = das.m_equipIndex;
				}
			}
		}

		return equipIndex;
	}

	private void SelectItem (int page, int index) 
	{
		m_listT.ClearAllSelection();

		m_listT.SelectItem(page, index);
	}

	private void ClearSelect (int selectPage) 
	{
		foreach (var pageIndex in m_listPages)
		{
			if (pageIndex != selectPage)
			{
				m_listT.ClearPageSelection(pageIndex);
			}
		}
	}
}
