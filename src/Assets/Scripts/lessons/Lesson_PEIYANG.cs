/*
 * Guides the player to open the "JueSe" dock entry, forces the resulting UI_JBPMQ window onto its
 * PeiYang tab, and points first at the control that raises m_peiYangClicked and then at the one
 * that raises m_saveClicked. Step1 only advances, so Steps has three entries although two of them
 * do the work. The lesson ends with Step = -1 once save is pressed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;

public class Lesson_PEIYANG : Lesson
{
    public Lesson_PEIYANG() { }

    public override ixtador.Enums.LessonType Type
    {
        get { return Enums.LessonType.PEIYANG; }
    }

    protected override System.Func<IEnumerator>[] Steps
    {
        get {
            return new System.Func<IEnumerator>[]{
                Step0,
                Step1,
                Step2,
            };
        }
    }
    
    IEnumerator Step0()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        MainUIDock dock = guiMgr.MainUI.Dock;
        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        // Lower-right anchor as in the other dock lessons. The tip waits on go == null, so
        // destroying go below closes it.
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);

        HinttipMobile hint = guiMgr.ShowHinttip("点击打开角色界面",
                                                      go.gameObject,
                                                      new Vector3(0, 0, 0),
                                                      ()=>{
                                                          return go == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

        while(!dock.IsOpen) yield return null;

        GameObject.Destroy(go);

        UIButton btn = dock.GetDockButton("JueSe");
		hint = guiMgr.ShowHinttip("点击打开角色界面",
                                                      btn.gameObject,
                                                      new Vector3(-80, 60, 0),
                                                      ()=>{
                                                          // This tip closes once the UI_JBPMQ window exists.
                                                          return guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") != null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        ++Step;
    }

    /// <summary>
    /// Advances immediately with no UI. The yield break is what makes this an iterator, as Steps
    /// requires.
    /// </summary>
    IEnumerator Step1()
    {
        ++Step;
    	yield break;
    }

    IEnumerator Step2()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null)
            yield return null;

        UI_JBPMQ py = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");
        // Setting the tab first means CurrentTab is the PeiYang tab. The as cast gives null if
        // CurrentTab is any other type.
        py.SetTab(UI_JBPMQ.TabType.PeiYang);
        var tab = py.CurrentTab as UI_Tab_Foster;

        bool peiYangClicked = false; 

        // Assigning with = replaces any earlier handler. The closure sets the local flag that the
        // tip's condition reads.
        tab.m_peiYangClicked = ()=>{
            peiYangClicked = true;
        };

        HinttipMobile hint = guiMgr.ShowHinttip("点击培养获得属性加成",
                                                      py.gameObject,
                                                      new Vector3(523, -591, -500),
                                                      ()=>{
                                                          return peiYangClicked;
                                                      });
		m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;

        // If the window was closed, the coroutine stops here with Step unchanged.
        if(py == null) yield break;

        bool saveClicked = false; 

        tab.m_saveClicked = ()=>{
            saveClicked = true;
        };

        hint = guiMgr.ShowHinttip("点击保存获得新属性",
                                                      py.gameObject,
                                                      new Vector3(395, -588, -500),
                                                      ()=>{
                                                          return saveClicked;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        // The save press ends the lesson. There is no tip for closing the window here.
        Step = -1;
    }
}
