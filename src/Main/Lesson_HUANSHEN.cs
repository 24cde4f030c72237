/*
 * Runs a seven-step tutorial as coroutines that lead the player from the town market NPC to
 * recruiting pet 300001, putting it into battle and handing in quest 100011. Each step places a
 * hint, often over a temporary anchor object or a mask, and waits until the hint object is gone. A
 * step then changes Step to pick what runs next. Steps 1, 2 and 4 can jump to other values, and
 * Step 4 reports those jumps to the server with SendSetLesson. Every hint object is added to
 * m_tempObjs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lesson_HUANSHEN : Lesson
{
  public override LessonType Type { get { return LessonType.HUANSHEN; } }
  protected override Func<IEnumerator>[] Steps
  {
    get
    {
      return new Func<IEnumerator>[]{
        Step0, Step1, Step2, Step3, Step4, Step5, Step6
      };
    }
  }

  /// <summary>
  /// Points at the market NPC of the current scene and ends once the NPC talk panel shows that NPC.
  /// </summary>
  IEnumerator Step0()
  {
    int npcID = Globals.Instance.NPCTalkTable.GetNPCIDByTown(Globals.Instance.SceneManager.SceneID , NPCFuncType.Market);
    var npc = Globals.Instance.PlayerManager.FindPlayer(npcID);

    var go = new GameObject("aa2");
    go.transform.position = npc.GetSocket("Fx-Top").transform.position;

    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击召唤伙伴", go, 
      new Vector3(0,20,0), () => 
    {

      // The hint condition is checked repeatedly, so the anchor is moved to the socket on every
      // check and stays on the NPC if it moves.
      go.transform.position = npc.GetSocket("Fx-Top").transform.position;
      NpcTalkMobile nd = Globals.Instance.GUIManagerMobile.MainUI.NpcTalk;
      if (nd != null)
      {
        return nd.m_npc == npc;}
        return false;
    });
    m_tempObjs.Add(hint.gameObject);
    while (hint != null)
      yield return null;
    UnityEngine.Object.Destroy(go);
    ++Step;
  }

  IEnumerator Step1()
  {
    int npcID = Globals.Instance.NPCTalkTable.GetNPCIDByTown(Globals.Instance.SceneManager.SceneID , NPCFuncType.Market);
    var npc = Globals.Instance.PlayerManager.FindPlayer(npcID);
    var guiMgr = Globals.Instance.GUIManagerMobile;
    // Repeats the NPC lookup and waits for the talk panel itself, because the hint in Step0 may
    // end before this panel exists.
    while (guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc != npc)
      yield return null;
    NpcTalkMobile nd = guiMgr.MainUI.NpcTalk;
    var go = new GameObject();
    go.layer = MWLayers.GUI;
    // Places the anchor 348 right and 290 down from the talk panel, on the GUI layer so the offset
    // is in GUI units.
    go.transform.position = nd.transform.position + new Vector3(348, -290);
    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击召唤伙伴", go, 
      new Vector3(0,0,-500), () => 
    {
      // Unity's overloaded null check makes a destroyed panel compare equal to null, so closing
      // the panel ends the hint.
      return nd == null;
    });
    m_tempObjs.Add(hint.gameObject);
    while (hint != null)
      yield return null;
    UnityEngine.Object.Destroy(go);

    QuestInfo qi;
    Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100011 , out qi);
    // The cast compares quest states by their numeric order, so QUEST_ACCEPTED and any later
    // state, or a missing quest, set Step to -1 instead of advancing.
    if (qi == null || (int)qi.GetState() >= (int)SD.QuestState.QUEST_ACCEPTED)
    {
      Step = -1;
      yield break;
    }
    ++Step;
  }

  IEnumerator Step2()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    while (guiMgr.GetUI<UI_PetRecruit>("UI_PetRecruit") == null)
      yield return null;
    UI_PetRecruit rpw = guiMgr.GetUI<UI_PetRecruit>("UI_PetRecruit");
    var mainProp = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

    // If pet 300001 is already recruited and neither Active nor Active_delay, there is nothing to
    // summon here and the step is skipped.
    if (mainProp.m_pets.ContainsKey(300001))
    {
      PetInfo pi = mainProp.m_pets[300001];
      if (pi.m_state != ixtador.Pet.PetState.Active && pi.m_state != ixtador.Pet.PetState.Active_delay) 
      { 
        ++Step;
        yield break;
      }
    }

    // The mask opens a 154 by 67 area at a fixed offset from the recruit window, which must match
    // the position of the hint's arrow below.
    var mask = ShowMask((int)rpw.transform.position.x+556, (int)rpw.transform.position.y-562,
                        154, 67); m_tempObjs.Add(mask.gameObject);

    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击召唤风行者", rpw.gameObject, 
      new Vector3(560,-597,-500), () => 
    {
      // Closing the window ends the hint. A pet that is still missing keeps it waiting, and a
      // Deactive pet reports lesson step 3 and ends it.
      if (rpw == null)
        return true;
      PetInfo pi;
      mainProp.m_pets.TryGetValue(300001 , out pi);
      if (pi == null) 
        return false;
      if (pi.m_state == ixtador.Pet.PetState.Deactive)
        NetSender.Instance.SendSetLesson((int)Type , 3);
      return pi.m_state == ixtador.Pet.PetState.Deactive;
    });
    m_tempObjs.Add(hint.gameObject);
    while (hint != null) yield return null;
    UnityEngine.Object.Destroy(mask);
    // Advances only if the pet exists and the window is still open. Otherwise Step is left
    // unchanged.
    if (mainProp.m_pets.ContainsKey(300001) && rpw != null)
    {
      ++Step;
      hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击关闭", rpw.gameObject, 
        new Vector3(836,-32,-500), () => {return rpw == null;});
      m_tempObjs.Add(hint.gameObject);
      while (rpw != null) 
        yield return null;
    }
  }

  IEnumerator Step3()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    var ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
    // Waits until the HuanShen feature is unlocked before showing anything.
    while (!ppm.checkUnlocked(UILockType.HuanShen))
      yield return null;

    MainUIDock dock = guiMgr.MainUI.Dock;
    var go = new GameObject();
    go.layer = MWLayers.GUI;
    // Puts the anchor 80 units left of the right edge and 60 units above the bottom edge of the
    // screen, where the dock toggle sits.
    go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x-80 , -MWGUIManagerMobile.ScreenHalfSize.y+60 , 0);
    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开伙伴界面", go.gameObject,
                           new Vector3(0, 0, -500), () => {return go == null;});
    m_tempObjs.Add(hint.gameObject);
    while (!dock.IsOpen)
      yield return null;
    UnityEngine.Object.Destroy(go);

    UIButton btn = dock.GetDockButton("HuanShen");
    hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开伙伴界面", btn.gameObject,
                           new Vector3(-80 , 60 , -500), 
             () => {return guiMgr.GetUI<UI_Pet>("UI_Pet") != null;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null)
      yield return null;
    // Step only advances if the pet window really opened. A hint that ended any other way leaves
    // Step unchanged.
    if (guiMgr.GetUI<UI_Pet>("UI_Pet") != null) ++Step;
  }

  IEnumerator Step4()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    var mainProp = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
    PetInfo pi;
    mainProp.m_pets.TryGetValue(300001 , out pi);
    // Without pet 300001 the lesson restarts at step 0 and tells the server.
    if (pi == null) { Step = 0; NetSender.Instance.SendSetLesson((int)Type, Step); yield break; }
    while (guiMgr.GetUI<UI_Pet>("UI_Pet") == null)
      yield return null;
    UI_Pet pet = guiMgr.GetUI<UI_Pet>("UI_Pet");

    var mask = ShowMask((int)pet.transform.position.x+163, (int)pet.transform.position.y-558,
                        157, 63); m_tempObjs.Add(mask.gameObject);
    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("选择风行者出战", pet.gameObject,
                           new Vector3(186, -594 , -500), () => { return pi.m_state == ixtador.Pet.PetState.Fighting || pi.m_state == ixtador.Pet.PetState.Active_delay;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null) yield return null;
    UnityEngine.Object.Destroy(mask);

    // Active_delay sends the lesson back to step 3 so the player reopens the pet window.
    if (pi.m_state == ixtador.Pet.PetState.Active_delay) { Step = 3; NetSender.Instance.SendSetLesson((int)Type, Step); yield break; }

    // If the window was closed, the step ends without advancing and without completing the quest.
    if (pet != null)
    {
      ++Step;
      var go = pet.transform.Find("closeBtn").gameObject;
      hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击关闭伙伴界面", go,
                    new Vector3(0, 0, -500), () => {return pet == null;});
      m_tempObjs.Add(hint.gameObject);
      while (pet != null) 
        yield return null;
    }
    else yield break;

    // Sent only after the pet window has been closed.
    NetSender.Instance.SendCompleteLessonQuest(100011);
    Debug.Log("SendCompleteLessonQuest 100011");
    yield break;
  }

  IEnumerator Step5()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    var go = new GameObject();
    go.layer = MWLayers.GUI;
    go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x-80 , MWGUIManagerMobile.ScreenHalfSize.y-60 , 0);
    HinttipMobile hint = guiMgr.ShowHinttip("点击完成任务", go,
                           new Vector3(0, 0, 0), () => {return guiMgr.MainUI.NpcTalk != null && guiMgr.MainUI.NpcTalk.m_npc.m_Property.iId == 30005;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null) yield return null;
    ++Step;
  }

  IEnumerator Step6()
  {
    var guiMgr = Globals.Instance.GUIManagerMobile;
    
    QuestInfo qi = null;
    Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100011 , out qi);
    if (qi == null) { Step = -1; yield break; }
    QuestData qd = qi.questData;
    // Finds the quest's finishing NPC through m_finNpcID rather than a fixed ID.
    var npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_finNpcID);
    while (guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc != npc)
      yield return null;
    NpcTalkMobile nd = guiMgr.MainUI.NpcTalk;
    var go = new GameObject();
    go.layer = MWLayers.GUI;
    go.transform.position = nd.transform.position + new Vector3(348 , -290);
    HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击完成任务", go,
      new Vector3(0 , -6 , -500), () =>{ return qi.GetState() == SD.QuestState.QUEST_DONE || nd == null;});
    m_tempObjs.Add(hint.gameObject);
    while (hint != null) yield return null;
    UnityEngine.Object.Destroy(go);
    // Only a finished quest ends the lesson. If the panel was closed first, Step stays the same.
    if (qi.GetState() == SD.QuestState.QUEST_DONE) Step = -1;
  }
}
