/*
 * Walks the player through opening the bag, selecting and using a gift pack item, switching to the
 * equipment tab, and then putting on each item listed in m_equipIds. Steps returns the five
 * coroutines in run order. Each step waits for the bag window, places masks and hints relative to
 * it, and blocks until the hint object is destroyed. It then advances Step, and the last step sets
 * Step to -1. Callbacks on UI_BeiBao and its Bag set local flags that the hint conditions poll,
 * and masks and hints are collected in m_tempObjs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lesson_LIBAO : Lesson
{
	/// <summary>
	/// Equipment ids the last step tries to have the player put on, in this order; ids already worn
	/// or not found in the bag are skipped.
	/// </summary>
	private int[] m_equipIds = new int[] {90005, 90006, 90007, 90008, 90009};


	public override LessonType Type
	{
		get { return LessonType.LESSON_LIBAO; }
	}

	#region Steps

	/// <summary>
	/// A new array is built on every read; the order here is the order that Step counts through.
	/// </summary>
	protected override Func<IEnumerator>[] Steps
	{
		get
		{
			return new Func<IEnumerator>[] {
				Step0, Step1, Step2, Step3, Step4,
			};
		}
	}

	IEnumerator Step0()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		var dock = guiMgr.MainUI.Dock;
		// Temporary anchor near the bottom-right corner of the screen (half-size x minus 80, minus
		// half-size y plus 60) for the first hint, whose condition is that this object is gone.
		GameObject go = new GameObject();
		go.layer = MWLayers.GUI;
		go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);

		var hint = guiMgr.ShowHinttip("点击打开背包界面", go.gameObject, new Vector3(0, 0, -500), () => { return go == null; });
		m_tempObjs.Add(hint.gameObject);

		while(!dock.IsOpen) yield return null;
		// Destroying the anchor makes the first hint's go == null condition true, so that hint
		// ends once the dock is open.
		Destroy(go);

		UIButton jueseBtn = dock.GetDockButton("BeiBao");

		// The second hint sits on the dock's bag button and ends when the UI_BeiBao window exists.
		hint = guiMgr.ShowHinttip("点击打开背包界面", jueseBtn.gameObject, new Vector3(-80, 60, -500), () => { return guiMgr.GetUI<UI_BeiBao>("UI_BeiBao") != null; });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

		++Step;
	}

	IEnumerator Step1()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_BeiBao>("UI_BeiBao") == null) yield return null;
		UI_BeiBao js = guiMgr.GetUI<UI_BeiBao>("UI_BeiBao");

		var mask = ShowMask((int)js.transform.position.x + 166, (int)js.transform.position.y, 132, 67);
		m_tempObjs.Add(mask.gameObject);

		Destroy(mask.gameObject);

		++Step;
	}

	IEnumerator Step2()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_BeiBao>("UI_BeiBao") == null) yield return null;
		UI_BeiBao js = guiMgr.GetUI<UI_BeiBao>("UI_BeiBao");

		var mask = ShowMask((int)js.transform.position.x + 600, (int)js.transform.position.y - 165, 99, 103);
		m_tempObjs.Add(mask.gameObject);

		bool sel = false;
		// Assignment replaces any earlier select callback on the window; the lambda captures sel,
		// so the hint condition below sees it change.
		js.m_selItemCallback = () => { sel = true; };
		var hint = guiMgr.ShowHinttip("点击选择新手礼包", js.gameObject, new Vector3(590, -215, -500), () => { return sel; });
		m_tempObjs.Add(hint.gameObject);
		while (hint != null) yield return null;
		Destroy(mask.gameObject);

		mask = ShowMask((int)js.transform.position.x + 680, (int)js.transform.position.y - 566, 148, 61);
		m_tempObjs.Add(mask.gameObject);
		// sel is reset so the selection made above does not end the use-button hint at once; the
		// use callback then replaces any earlier one.
		sel = false;
		js.m_useItemCallback = () => { sel = true; };
		hint = guiMgr.ShowHinttip("点击使用新手礼包", js.gameObject, new Vector3(700, -597, -500), () => { return sel; });
		m_tempObjs.Add(hint.gameObject);
		while (hint != null) yield return null;
		Destroy(mask.gameObject);

		++Step;
	}
	
	IEnumerator Step3()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_BeiBao>("UI_BeiBao") == null) yield return null;
		UI_BeiBao js = guiMgr.GetUI<UI_BeiBao>("UI_BeiBao");

		var mask = ShowMask((int)js.transform.position.x + 757, (int)js.transform.position.y - 77, 96, 62);
		m_tempObjs.Add(mask.gameObject);

		bool sel = false;
		// The equipment-tab callback is set on the window's Bag component, not on the window
		// itself.
		js.Bag.m_equipTabCallback = () => { sel = true; };
		var hint = guiMgr.ShowHinttip("点击装备标签使用新手装备", js.gameObject, new Vector3(759, -111, -500), () => { return sel; });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;
		Destroy(mask.gameObject);

		++Step;
	}

	IEnumerator Step4()
	{
		// One pass per id: select the item in the grid, press put on, then wait for the bag to
		// report a change.
		for (int i = 0; i < m_equipIds.Length; i++)
		{
			var equipID = m_equipIds[i];
			int equipSlot = GetEquipSlot(equipID);
			// Skips ids already equipped and ids not among the first nine equipment-bag entries,
			// since only those have grid positions.
			if (CheckBodyHaveEquip(equipID) || equipSlot == -1) continue;

			var guiMgr = Globals.Instance.GUIManagerMobile;
			while (guiMgr.GetUI<UI_BeiBao>("UI_BeiBao") == null) yield return null;
				UI_BeiBao js = guiMgr.GetUI<UI_BeiBao>("UI_BeiBao");

			// Mask and hint positions come from the slot index laid out on a 3-by-3 grid; see
			// GetMask and GetHintPos.
			var mask = GetMask(equipSlot, js.gameObject);
			m_tempObjs.Add(mask.gameObject);

			var v = GetHintPos(equipSlot);
			bool sel = false;
			js.m_selItemCallback = () => { sel = true; };
			var hint = guiMgr.ShowHinttip("点击选择装备", js.gameObject, v, () => { return sel; });
			m_tempObjs.Add(hint.gameObject);
			while (hint != null) yield return null;
			Destroy(mask.gameObject);

			// Same button area as the use button in Step2, here for the put-on action.
			mask = ShowMask((int)js.transform.position.x + 680, (int)js.transform.position.y - 566, 148, 61);
			sel = false;
			js.m_putOnItemCallBack = () => { sel = true; };
			hint = guiMgr.ShowHinttip("点击穿上装备", js.gameObject, new Vector3(700, -597, -500), () => { return sel; });
			m_tempObjs.Add(hint.gameObject);
			while (hint != null) yield return null;
			Destroy(mask.gameObject);

			// Zero-size mask at the window's origin, shown while waiting for the bag to refresh.
			mask = ShowMask((int)js.transform.position.x, (int)js.transform.position.y, 0, 0);
			bool updata = false;
			// The handler unsubscribes itself, so each pass reacts to one bag:change only, and the
			// next id is checked against the refreshed bag and worn equipment.
			var updataSub = EventManager.Subscribe("bag:change");
			updataSub.Handler = (args) => {
				updata = true;
				updataSub.Unsubscribe();
			};
			while (!updata) yield return null;

			Destroy(mask);
		}

		// -1 marks the lesson finished; LessonManager stores the same value for lessons it will
		// not start again.
		Step = -1;
	}

	#endregion

	#region Helper

	/// <summary>
	/// Returns true if any non-empty equip slot (-1 means empty) maps to an m_equips entry whose
	/// data id equals equipID; slot values missing from m_equips are skipped.
	/// </summary>
	bool CheckBodyHaveEquip(int equipID)
	{
		foreach (var slot in Globals.PPM.m_equipSlots)
		{
			if (slot == -1) continue;

			var equips = Globals.PPM.m_equips;
			if (!equips.ContainsKey(slot)) continue;

			var info = equips[slot];
			if (info.m_data.m_id == equipID) return true;
		}

		return false;
	}

	int GetEquipSlot(int equipID)
	{
		// Searches only the first nine entries of the bag at index 2 of m_classifyBags, the ones
		// the 3-by-3 grid can show, and returns the list index or -1.
		var bags = Globals.PPM.m_classifyBags;
		var equipBag = bags[2];
		int maxBagSlot = equipBag.Count > 9 ? 9 : equipBag.Count;
		for (int i = 0; i < maxBagSlot; i++)
		{
			var item = equipBag[i];
			if (item.itemData.m_equipID != equipID) continue;
			return i;
		}

		return -1;
	}

	/// <summary>
	/// Column is slot % 3 and row is slot / 3, spaced 108 units from a (600, -165) origin relative
	/// to the window; slot 4 gives column 1, row 1, so the 99 by 103 mask is at window x + 708, y -
	/// 273.
	/// </summary>
	GameObject GetMask(int slot, GameObject go)
	{
		int x = slot % 3;
		int y = slot / 3;
		int offset = 108;

		int rx = 600 + x * offset;
		int ry = -165 - y * offset;

		return ShowMask((int)go.transform.position.x + rx, (int)go.transform.position.y + ry, 99, 103);
	}

	/// <summary>
	/// Same grid as GetMask from a (590, -215) origin; slot 4 gives (698, -323), with the z of -500
	/// that the other hints use.
	/// </summary>
	Vector3 GetHintPos(int slot)
	{
		int x = slot % 3;
		int y = slot / 3;
		int offset = 108;

		int rx = 590 + x * offset;
		int ry = -215 - y * offset;

		return new Vector3(rx, ry, -500);
	}

	#endregion
}
