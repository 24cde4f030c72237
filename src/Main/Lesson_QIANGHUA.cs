/*
 * Guides the player to the equipment enhance window through the dock and has them enhance once.
 * Step0 opens the window, and Step1 is empty and skipped. Step2 selects the enhance tab, listens
 * for the enhance event and shows a masked hint on the enhance button until the enhancement is
 * done or cannot be done. It then asks the player to close the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lesson_QIANGHUA : Lesson
{
  /// <summary>
  /// Subscription to the "strengthen:enhance" event, made in Step2. Its handler sets a local flag
  /// that the hint condition reads.
  /// </summary>
  ISubscriber m_subEnhance = null;

  public override LessonType Type { get { return LessonType.QIANGHUA; } }
  protected override Func<IEnumerator>[] Steps
  {
    get
    {
      return new Func<IEnumerator>[]{
        Step0, Step1, Step2
      };
    }
  }

  IEnumerator Step0()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    MainUIDock dock = guiMgr.MainUI.Dock;
    var go = new GameObject();
    go.layer = MWLayers.GUI;
    go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x-80 , -MWGUIManagerMobile.ScreenHalfSize.y+60 , 0);
    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开强化", go.gameObject,
                           new Vector3(0, 0, 0), () => {return go == null;});
    m_tempObjs.Add(hint.gameObject);
    // Also stops waiting if UI_JBPMQ is already open, not only when the dock opens.
    while (!dock.IsOpen && guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null)
      yield return null;
    UnityEngine.Object.Destroy(go);

    UIButton btn = dock.GetDockButton("JueSe");
    hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开强化", btn.gameObject,
                           new Vector3(-80 , 60 , 0), 
             () => {return guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") != null;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null)
      yield return null;
    // Adds two so the empty Step1 is never run.
    ++Step;++Step;
  }

  IEnumerator Step1()
  { yield break;
  }

  IEnumerator Step2()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    while (guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null)
      yield return null;
    UI_JBPMQ str = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");
    str.SetTab(UI_JBPMQ.TabType.QiangHua);

    bool clicked = false;
    m_subEnhance = EventManager.Subscribe("strengthen:enhance");
    m_subEnhance.Handler = (args)=>{
      clicked = true;
    };

    var mask = ShowMask((int)str.transform.position.x+527, (int)str.transform.position.y-548,
                        150, 63); m_tempObjs.Add(mask.gameObject);

    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击强化升级装备", str.gameObject , 
                           new Vector3(549,-576,-500), () => {
      // Ends when the window closes, the enhance event fires, or money is below 20. For example,
      // with money 19 the hint ends at once.
      if (str == null || clicked || Globals.PPM.m_money < 20)
        return true;
      // An empty first equip slot (0 or less) also ends the hint. Otherwise it waits until that
      // item's level passes 1, so level 1 keeps waiting and level 2 ends it.
      if (Globals.PPM.m_equipSlots[0] <= 0)
        return true;
      return Globals.PPM.m_equips[Globals.PPM.m_equipSlots[0]].m_level > 1;
    });
    m_tempObjs.Add(hint.gameObject);
    while (hint != null) yield return null;
    UnityEngine.Object.Destroy(mask);
    // A closed window ends the step without setting Step.
    if (str == null) yield break;

    hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击关闭强化窗口", str.gameObject, 
                           new Vector3(836,-32,-500), () => {return str == null;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null)
      yield return null;

    Step = -1;
  }
}
