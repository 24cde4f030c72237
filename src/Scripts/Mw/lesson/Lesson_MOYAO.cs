/*
 * Guides the player through opening the character window, switching to its scroll tab, using two
 * scrolls and closing the window. It runs only while CheckCanLesson finds exactly two bag entries
 * matching its two item ids; otherwise the first two steps set Step to -1. Each step waits for
 * UI_JBPMQ, masks a spot relative to its position and blocks until the hint object is destroyed. A
 * flag set by a tab condition, a tab callback or a Drug:EatDrug event ends each hint. Later steps
 * stop without advancing Step if the window has been closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lesson_MOYAO : Lesson
{

	public override LessonType Type
	{
		get { return LessonType.LESSON_MOYAO; }
	}

	#region Steps

	protected override Func<IEnumerator>[] Steps
	{
		get
		{
			return new Func<IEnumerator>[] {
				Step0, Step1, Step2, Step3,
			};
		}
	}

	IEnumerator Step0()
	{
		// The same check is repeated in Step1, so a lesson resumed at that step also stops when
		// the items are missing.
		if (!CheckCanLesson()) {
			Step = -1;
			yield break;
		}

		var guiMgr = Globals.Instance.GUIManagerMobile;
		var dock = guiMgr.MainUI.Dock;
		// Same bottom-right anchor as the bag lesson; destroying it once the dock opens ends the
		// first hint.
		GameObject go = new GameObject();
		go.layer = MWLayers.GUI;
		go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);

		var hint = guiMgr.ShowHinttip("点击打开角色界面", go.gameObject, new Vector3(0, 0, 0), () => { return go == null; });
		m_tempObjs.Add(hint.gameObject);

		while(!dock.IsOpen) yield return null;
		Destroy(go);

		UIButton jueseBtn = dock.GetDockButton("JueSe");

		// Ends once the character window UI_JBPMQ exists.
		hint = guiMgr.ShowHinttip("点击打开角色界面", jueseBtn.gameObject, new Vector3(-80, 60, 0), () => { return guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") != null; });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

		++Step;
	}

	IEnumerator Step1()
	{
		if (!CheckCanLesson()) {
			Step = -1;
			yield break;
		}

		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null) yield return null;
		UI_JBPMQ js = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");

		var mask = ShowMask((int)js.transform.position.x + 311, (int)js.transform.position.y, 132, 67);
		m_tempObjs.Add(mask.gameObject);

		// The hint ends when the window's current tab reports TabType 3.
		var hint = guiMgr.ShowHinttip("点击选择卷轴", js.gameObject, new Vector3(315, -40, -500), () => 
			{
				return js.CurrentTab.TabType == 3;
			});

		while (hint != null) yield return null;

		Destroy(mask.gameObject);

		// js == null uses Unity's destroyed-object check, so this catches the window closing while
		// the hint was shown; Step stays unchanged.
		if (js == null) yield break;

		++Step;
	}

	IEnumerator Step2()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null) yield return null;
		UI_JBPMQ js = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");

		while (js != null && js.CurrentTab.GetType() != typeof(UI_Tab_Drug)) yield return null;

		if (js == null) yield break;

		var mask = ShowMask((int)js.transform.position.x + 860, (int)js.transform.position.y - 219, 72, 72);
		m_tempObjs.Add(mask.gameObject);

		bool eat = false;
		// Here the eat flag is set by the Drug:EatDrug event, not by a window callback.
		var sub = EventManager.Subscribe("Drug:EatDrug");
		sub.Handler = (args) => {
			eat = true;
		};

		var hint = guiMgr.ShowHinttip("点击使用卷轴", js.gameObject, new Vector3(870, -255, -500), () =>
		{
				return eat;
		});
		m_tempObjs.Add(hint.gameObject);
		while (hint != null) yield return null;
		Destroy(mask.gameObject);

		if (js == null) yield break;

		++Step;
	}

	IEnumerator Step3()
	{
		var guiMgr = Globals.Instance.GUIManagerMobile;
		while (guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null) yield return null;
		UI_JBPMQ js = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");

		while (js != null && js.CurrentTab.GetType() != typeof(UI_Tab_Drug)) yield return null;

		if (js == null) yield break;

		// This first mask covers the tab row; the drug tab's m_selectTab callback, replaced below,
		// sets click.
		var mask = ShowMask((int)js.transform.position.x + 504, (int)js.transform.position.y - 77, 220, 52);
		m_tempObjs.Add(mask.gameObject);

		bool click = false;
		// The cast relies on the wait above, which only exits with a UI_Tab_Drug tab or a closed
		// window, and the return after it.
		UI_Tab_Drug drug = (UI_Tab_Drug)js.CurrentTab;
		drug.m_selectTab = () => { click = true; };

		var hint = guiMgr.ShowHinttip("点击智力卷轴标签", js.gameObject, new Vector3(515, -100, -500), () =>
		{
               return click;
		});

		while (hint != null) yield return null;
		Destroy(mask.gameObject);

		if (js == null) yield break;

		mask = ShowMask((int)js.transform.position.x + 860, (int)js.transform.position.y - 219, 72, 72);
		m_tempObjs.Add(mask.gameObject);

		bool eat = false;
		var sub = EventManager.Subscribe("Drug:EatDrug");
		sub.Handler = (args) => {
			eat = true;
		};

		hint = guiMgr.ShowHinttip("点击使用卷轴", js.gameObject, new Vector3(870, -255, -500), () =>
			{
				return eat;
			});
		m_tempObjs.Add(hint.gameObject);
		while (hint != null) yield return null;

		// After this, later Drug:EatDrug events no longer reach this step's handler.
		sub.Unsubscribe();

		Destroy(mask.gameObject);

		if (js == null) yield break;

		// Reports step -1 for this lesson over the network before asking the player to close the
		// window.
		NetSender.Instance.SendSetLesson((int)Type, -1);

		// Ends when the window is destroyed, which js == null detects through Unity's null check.
		hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击关闭强化窗口", js.gameObject, new Vector3(836, -32, -500), () => { return js == null; });
		m_tempObjs.Add(hint.gameObject);
		while (hint != null) yield return null;

		Step = -1;
	}

	#endregion

	#region Helper

	/// <summary>
	/// Counts bag entries whose item id is either of the two ids, and only a count of exactly 2
	/// passes. One of each passes, and so do two entries with the same id. Three or more matching
	/// entries fail.
	/// </summary>
	bool CheckCanLesson()
	{
		int count = 0;
		int itemId1 = 57001;
		int itemId2 = 57021;
		var m_bags= Globals.PPM.m_bags;
		foreach (var item in m_bags) {
			var slot = item.Value;
			if(slot.itemData.m_id == itemId1) {
				count++;
			}
			else if (slot.itemData.m_id == itemId2) {
				count++;
			}
		}
		if (count == 2)
			return true;
		else
			return false;
	}
	#endregion
}
