/*
 * Runs a tutorial as an ordered list of coroutines, given by Steps, that leads the player from NPC
 * 30105 to learning two skills in one window and then setting them in a second window. Most steps
 * follow one pattern: wait for some UI to exist, lay a mask and a pointing tip over the control to
 * press, and hook a callback on that window to catch the press. Each then moves on by incrementing
 * the inherited Step, or ends the lesson by setting it to -1. Tips and masks are added to the
 * inherited m_tempObjs list. Steps 2 and 3 skip work already done by checking GetLearnedSkill, and
 * Step5 does the same by checking the player's two stored skill values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;

public class Lesson_JINENG : Lesson
{
    SkillPlateInfo m_s0;
    SkillPlateInfo m_s1;

    public Lesson_JINENG() { }

    public override ixtador.Enums.LessonType Type
    {
        get { return Enums.LessonType.JINENG; }
    }

    /// <summary>
    /// The array order is the run order. Step3 reports 4 to the server, which is Step4's index
    /// here, so inserting or reordering entries changes what that number points at.
    /// </summary>
    protected override System.Func<IEnumerator>[] Steps
    {
        get {
            return new System.Func<IEnumerator>[]{
                Step0,
                Step1,
                Step2,
                Step3,
                Step4,
                Step5,
            };
        }
    }
    
    IEnumerator Step0()
    {
        // If NPC 30105 is not present, the lesson ends at once with Step = -1 instead of waiting
        // for the NPC to appear.
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(30105);
        if (npc == null)
		{
			Step = -1;
			yield break;
		}
        // The empty "aa3" object serves only as the tip's anchor. It is placed on the NPC's
        // "Fx-Top" socket so the tip floats over that point.
        GameObject fx = new GameObject("aa3");
        fx.transform.position = npc.GetSocket("Fx-Top").transform.position;
        HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击领悟技能",
                                                      fx,
                                                      new Vector3(0, 20f, 0),
                                                      ()=>{
                                                          // Besides being the closing condition, this re-seats
                                                          // the anchor on the socket each time it is
                                                          // evaluated, so the tip follows a moving NPC. It
                                                          // returns true only when the open talk panel belongs
                                                          // to this same NPC, and false while no panel is
                                                          // open.
                                                          fx.transform.position = npc.GetSocket("Fx-Top").transform.position;
                                                          var n = Globals.Instance.GUIManagerMobile.MainUI.NpcTalk;
                                                          if(n != null) return n.m_npc == npc;
                                                          return false;
                                                      });
        m_tempObjs.Add(hint.gameObject);

        while (hint != null) yield return null;
        // The anchor was created by this step, so this step destroys it once the tip is gone. The
        // tip itself is only tracked in m_tempObjs.
        GameObject.Destroy(fx);
        ++Step;
    }
    
    IEnumerator Step1()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        // Polls each frame until a talk panel is open for NPC 30105 specifically. A panel opened
        // for any other NPC does not satisfy the wait.
        while(guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc.m_Property.iId != 30105)
			yield return null;
        
        NpcTalkMobile talk = guiMgr.MainUI.NpcTalk;

		// The tip sits at a fixed offset on the panel. talk == null uses Unity's destroyed-object
		// comparison, so it turns true once the panel is destroyed, even though the local
		// reference is never cleared.
		HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击领悟技能",
                                                      talk.gameObject,
                                                      new Vector3(341f, -288f, -500),
                                                      ()=>{
                                                          return talk == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        ++Step;
    }

    IEnumerator Step2()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        // Waits for the skill window, then fetches it again, because the loop does not keep what
        // it found.
        while(guiMgr.GetUI<UI_SkillGet>("UI_SkillGet") == null)
            yield return null;
        
        UI_SkillGet skillWnd = guiMgr.GetUI<UI_SkillGet>("UI_SkillGet");

        // One plate with a level above zero already counts as the first skill, so the player is
        // not asked to learn it again.
        if(GetLearnedSkill() >= 1)
        {
            ++Step;
            yield break;
        }

        bool sel = false;

        // Assigning with = replaces whatever handler m_onListTap held before. sel is captured by
        // the closure, so a tap flips the local flag that the tip's condition reads.
        skillWnd.m_onListTap = ()=>{
            sel = true;
        };
        
        // Offsets are added after the window position is truncated to int. For example, a window
        // at x 100.7, y 400.2 gives 105 and 265 for the first two arguments, with 311 and 88
        // fixed.
        GameObject mask = ShowMask((int)skillWnd.transform.position.x + 5, (int)skillWnd.transform.position.y - 135, 311, 88);
        m_tempObjs.Add(mask.gameObject);

		HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("选择普通技",
                                                      skillWnd.gameObject,
                                                      new Vector3(316, -177f, -500),
                                                      ()=>{
                                                          // A closed window also counts as done, so the wait
                                                          // below cannot hang when the player closes the
                                                          // window instead of tapping.
                                                          if(skillWnd == null) return true;
                                                          return sel;
                                                      });
        hint.ReverseDir = true;
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        // Closing the window ends the coroutine without changing Step, so this step is not passed.
        if(skillWnd == null) yield break;

        // This second mask sits 559 right of and 536 below the window origin, over the control
        // whose press is expected to raise the learned count.
        mask = ShowMask((int)skillWnd.transform.position.x + 559, (int)skillWnd.transform.position.y - 536, 152, 66);
        m_tempObjs.Add(mask.gameObject);
		
        hint = Globals.Instance.GUIManagerMobile.ShowHinttip("领悟普通技",
                                                      skillWnd.gameObject,
                                                      new Vector3(560f, -570f,-500),
                                                      ()=>{
                                                          // Done only when the learned count reaches 1. The
                                                          // condition ignores the window and depends on the
                                                          // plate data changing.
                                                          return GetLearnedSkill() >= 1;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        if(skillWnd == null) yield break;

        ++Step;
    }

    /// <summary>
    /// Counts the player's skill plates whose level is above zero. For example, plate levels 0, 2
    /// and 1 give 2. Steps 2 and 3 use it both to skip work already done and to detect that a skill
    /// was just learned.
    /// </summary>
    int GetLearnedSkill()
    {
        int n = 0;
        
        foreach(var i in Globals.PPM.m_plates)
        {
            if(i.Value.m_level > 0) ++n;
        }

        return n;
    }

    /// <summary>
    /// Repeats Step2's flow for the second skill, with both thresholds raised from 1 to 2. It then
    /// adds a progress report and a tip on the window's close button.
    /// </summary>
    IEnumerator Step3()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_SkillGet>("UI_SkillGet") == null)
            yield return null;
        
        UI_SkillGet skillWnd = guiMgr.GetUI<UI_SkillGet>("UI_SkillGet");

        // With two plates above level zero both skills are learned, so the whole step is skipped.
        if(GetLearnedSkill() >= 2)
        {
            ++Step;
            yield break;
        }

        bool sel = false;

        skillWnd.m_onListTap = ()=>{
            sel = true;
        };

        GameObject mask = ShowMask((int)skillWnd.transform.position.x + 5, (int)skillWnd.transform.position.y - 135, 311, 88); 
        m_tempObjs.Add(mask.gameObject);

		HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("选择终结技",
                                                      skillWnd.gameObject,
                                                      new Vector3(316, -177f, -500),
                                                      ()=>{
                                                          if(skillWnd == null) return true;
                                                          return sel;
                                                      });
        hint.ReverseDir = true;
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        if(skillWnd == null) yield break;

        mask = ShowMask((int)skillWnd.transform.position.x + 559, (int)skillWnd.transform.position.y - 536, 152, 66);
        m_tempObjs.Add(mask.gameObject);

        hint = Globals.Instance.GUIManagerMobile.ShowHinttip("领悟终结技",
                                                      skillWnd.gameObject,
                                                      new Vector3(560f, -570f,-500),
                                                      ()=>{
                                                          // Waits for a second plate to gain a level. A count
                                                          // still at 1 keeps the tip open.
                                                          return GetLearnedSkill() >= 2;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;
        
        GameObject.Destroy(mask);

        if(skillWnd == null) yield break;

        // Reports progress as 4, Step4's index, once the second skill is learned and before the
        // player is asked to close the window.
        NetSender.Instance.SendSetLesson((int)Type, 4);

        // Looks up a child named "closeBtn" directly under the window. The tip is anchored on it
        // but waits for the whole window to be destroyed.
        Transform closeBtn = skillWnd.transform.Find("closeBtn");
        hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击关闭窗口",
                                                      closeBtn.gameObject,
                                                      new Vector3(0, 0, -500),
                                                      ()=>{
                                                          return skillWnd == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        ++Step;
    }

    /// <summary>
    /// Waits until the skill-plate feature is unlocked, then has the player open the dock and press
    /// its "JiNeng" button.
    /// </summary>
    IEnumerator Step4()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        PlayerPropertyMain ppm = Globals.PPM;

        while(!ppm.checkUnlocked(ixtador.Enums.UILockType.SkillPlate))
            yield return null;

        MainUIDock dock = guiMgr.MainUI.Dock;
        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        // The anchor is placed relative to the screen's lower-right corner. For example, a half
        // size of 480 by 320 puts it at 400, -260.
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);

        HinttipMobile hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开技能界面",
                                                      go.gameObject,
                                                      new Vector3(0, 0, -500),
                                                      ()=>{
                                                          // This tip closes only when the anchor is destroyed.
                                                          // The loop below watches the dock, not the tip.
                                                          return go == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

        while(!dock.IsOpen) yield return null;

        // Destroying the anchor is what closes the first tip, as soon as the dock reports open.
        GameObject.Destroy(go);

        // The dock button is looked up only after the dock is open. This tip closes once the
        // UI_Skill window exists.
        UIButton jinengBtn = guiMgr.MainUI.Dock.GetDockButton("JiNeng");
		hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击打开技能界面",
                                                      jinengBtn.gameObject,
                                                      new Vector3(-80, 60, -500),
                                                      ()=>{
                                                          return guiMgr.GetUI<UI_Skill>("UI_Skill") != null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        // Advances only if the skill window is still open when the tip ends. Otherwise Step is
        // left unchanged.
        if(guiMgr.GetUI<UI_Skill>("UI_Skill") != null)
        ++Step;
    }

    /// <summary>
    /// Walks through tapping the skill list, switching tabs, tapping the list again and saving. If
    /// both m_norSkill and m_speSkill are already above zero, the lesson completes immediately.
    /// </summary>
    IEnumerator Step5()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_Skill>("UI_Skill") == null)
            yield return null;

        UI_Skill skillWnd = guiMgr.GetUI<UI_Skill>("UI_Skill");
        
        if(Globals.PPM.m_norSkill > 0 && Globals.PPM.m_speSkill > 0)
        {
            // Step is set before sending, so the value sent alongside quest 100022 is -1.
            Step = -1;
            NetSender.Instance.SendCompleteLessonQuest(100022);
            NetSender.Instance.SendSetLesson((int)Type, Step);
            yield break;
        }
        
        bool gskillClicked = false;
        
        skillWnd.m_onListTap = ()=>{
            gskillClicked = true;
        };

        GameObject mask = ShowMask((int)skillWnd.transform.position.x + 14, (int)skillWnd.transform.position.y - 137, 311, 87);
        m_tempObjs.Add(mask.gameObject);

		HinttipMobile hint = guiMgr.ShowHinttip("点击选择普通技",
                                                      skillWnd.gameObject,
                                                      new Vector3(319, -178, -500),
                                                      ()=>{
                                                          // Besides the tap, this first tip also closes if the
                                                          // skill window disappears.
                                                          return guiMgr.GetUI<UI_Skill>("UI_Skill") == null ||
                                                          gskillClicked;
                                                      });
        hint.ReverseDir = true;
		m_tempObjs.Add(hint.gameObject);
        
		while (hint != null) yield return null;
        
        GameObject.Destroy(mask);
        
        if(skillWnd == null) yield break;

        bool fskillClicked = false;
        
        // The tab switch is caught through its own callback, separate from list taps.
        skillWnd.m_onFSkillTab = ()=>{
            fskillClicked = true;
        };

        mask = ShowMask((int)skillWnd.transform.position.x + 176, (int)skillWnd.transform.position.y - 79, 154, 39);
        m_tempObjs.Add(mask.gameObject);

        hint = guiMgr.ShowHinttip("点击选择终结技",
                                                      skillWnd.gameObject,
                                                      new Vector3(329f, -103f, -500),
                                                      ()=>{
                                                          return fskillClicked;
                                                      });
        hint.ReverseDir = true;
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        // The flag is reused for the next list tap, so it must be reset first. Otherwise the tab
        // tap just recorded would close the next tip immediately. m_onListTap is then reassigned
        // so list taps set this flag instead of gskillClicked.
        fskillClicked = false;
        
        skillWnd.m_onListTap = ()=>{
            fskillClicked = true;
        };

        mask = ShowMask((int)skillWnd.transform.position.x + 14, (int)skillWnd.transform.position.y - 137, 311, 87);
        m_tempObjs.Add(mask.gameObject);

        hint = guiMgr.ShowHinttip("点击选择终结技",
                                                      skillWnd.gameObject,
                                                      new Vector3(319, -178, -500),
                                                      ()=>{
                                                          return fskillClicked;
                                                      });
        hint.ReverseDir = true;
		m_tempObjs.Add(hint.gameObject);
        
		while (hint != null) yield return null;
        
        GameObject.Destroy(mask);

        // The two middle tips have no closed-window condition, so the window is checked again here
        // before hooking the save button.
        if(skillWnd == null) yield break;

        bool saved = false;

        skillWnd.m_saveClicked = ()=>{
            saved = true;
        };
        
        // This mask lies 569 right of and 557 below the window origin, over the control that
        // raises m_saveClicked.
        mask = ShowMask((int)skillWnd.transform.position.x + 569, (int)skillWnd.transform.position.y - 557, 155, 64);
        m_tempObjs.Add(mask.gameObject);

        hint = guiMgr.ShowHinttip("点击保存技能",
                                                      skillWnd.gameObject,
                                                      new Vector3(578, -587f, -500),
                                                      ()=>{
                                                          return saved;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        if(skillWnd == null) yield break;
        
        // Completion is sent after saving but before the close tip, so the quest is reported even
        // if the window is closed late. The Step sent is the current value, because -1 is assigned
        // only at the end.
        NetSender.Instance.SendCompleteLessonQuest(100022);
        NetSender.Instance.SendSetLesson((int)Type, Step);
        
        hint = guiMgr.ShowHinttip("点击关闭窗口",
                                                      skillWnd.gameObject,
                                                      new Vector3(860f, -27f, -500),
                                                      ()=>{
                                                          return skillWnd == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);
        
		while (hint != null) yield return null;
        
        // The lesson ends only after the skill window has been destroyed.
        Step = -1;
    }
}
