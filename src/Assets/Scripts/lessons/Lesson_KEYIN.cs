/*
 * Guides the player to open the UI_Sign window from the dock, press the control that raises
 * m_onSign, switch to its wash tab, press the wash control, and then close the window. Steps 1 to
 * 3 wait for UI_Sign and fetch it again by name each time. Steps 1 and 2 end the lesson with Step
 * = -1 when no equipment slot is filled. Button positions in Steps 1 and 3 depend on the player's
 * VIP level. The server is sent -1 as soon as the wash is pressed, before the closing tip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;

public class Lesson_KEYIN : Lesson
{
    public Lesson_KEYIN() { }

    public override ixtador.Enums.LessonType Type
    {
        get { return Enums.LessonType.KEYIN; }
    }

    protected override System.Func<IEnumerator>[] Steps
    {
        get {
            return new System.Func<IEnumerator>[]{
                Step0,
                Step1,
                Step2,
                Step3,
                Step4,
            };
        }
    }
    
    IEnumerator Step0()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        MainUIDock dock = guiMgr.MainUI.Dock;
        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        // This is the same lower-right anchor as the skill lesson: a half size of 480 by 320 puts
        // it at 400, -260. Tip offsets in this step use depth 0 instead of -500.
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);

        HinttipMobile hint = guiMgr.ShowHinttip("点击打开附魔界面",
                                                      go.gameObject,
                                                      new Vector3(0, 0, 0),
                                                      ()=>{
                                                          return go == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

        while(!dock.IsOpen) yield return null;

        // Destroying the anchor is what closes the first tip, whose condition is go == null.
        GameObject.Destroy(go);

        // The tip on the "KeYing" dock button closes once the UI_Sign window exists.
        UIButton keyinBtn = dock.GetDockButton("KeYing");
		hint = guiMgr.ShowHinttip("点击打开附魔界面",
                                                      keyinBtn.gameObject,
                                                      new Vector3(-80, 60, 0),
                                                      ()=>{
                                                          return guiMgr.GetUI<UI_Sign>("UI_Sign") != null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        ++Step;
    }

    IEnumerator Step1()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_Sign>("UI_Sign") == null)
            yield return null;

        UI_Sign signUI = guiMgr.GetUI<UI_Sign>("UI_Sign");

        // Any slot value other than -1 counts as equipped. For example, slots -1, -1, 12 stop the
        // loop at the third slot and the step proceeds. If every slot is -1, the lesson ends here.
        bool hasEquip = false;
        foreach(int i in Globals.PPM.m_equipSlots)
        {
            if(i != -1)
            {
               hasEquip  = true;
               break;
            }
        }

        if(!hasEquip)
        {
            Step = -1;
            yield break;
        }

        bool sign = false;
        signUI.m_onSign = ()=>{
            sign = true;
        };

        // Converts m_vipRmb to a level. At level 5 or above, the tip and the mask both shift right
        // by 119: 642 becomes 761 and 637 becomes 756.
        int vip = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        Vector3 hintPos;
        int maskX;
        if(vip < 5)
        {
            hintPos = new Vector3(642, -589f, -500);
            maskX = (int)signUI.transform.position.x + 637;
        }
        else
        {
            hintPos = new Vector3(761, -589f, -500);
            maskX = (int)signUI.transform.position.x + 756;
        }

        // The x value was already resolved against the window above. The y value is the truncated
        // window y minus 560.
        var mask = ShowMask(maskX, (int)signUI.transform.position.y - 560, 151, 63); 
        m_tempObjs.Add(mask.gameObject);

        var hint = guiMgr.ShowHinttip("点击附魔",
                                                      signUI.gameObject,
                                                      hintPos,
                                                      ()=>{
                                                          return sign;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        Step++;
    }

    IEnumerator Step2()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_Sign>("UI_Sign") == null)
            yield return null;

        UI_Sign signUI = guiMgr.GetUI<UI_Sign>("UI_Sign");
        
        // Same equipment check as Step1, applied again before the wash tab is shown.
        bool hasEquip = false;
        foreach(int i in Globals.PPM.m_equipSlots)
        {
            if(i != -1)
            {
               hasEquip  = true;
               break;
            }
        }

        if(!hasEquip)
        {
            Step = -1;
            yield break;
        }
		
        // This mask sits 275 right of and 138 below the window origin, over the tab whose tap
        // raises m_onWashTabTap.
        var mask = ShowMask((int)signUI.transform.position.x + 275, (int)signUI.transform.position.y - 138, 208, 62);
        m_tempObjs.Add(mask.gameObject);

        bool washTap = false;
        signUI.m_onWashTabTap = ()=>{
            washTap = true;
        };

        HinttipMobile hint = guiMgr.ShowHinttip("点击洗练",
                                                      signUI.gameObject,
                                                      new Vector3(272, -170f, -500),
                                                      ()=>{
                                                          return washTap;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        Step++;
    }

    IEnumerator Step3()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        while(guiMgr.GetUI<UI_Sign>("UI_Sign") == null)
            yield return null;

        UI_Sign signUI = guiMgr.GetUI<UI_Sign>("UI_Sign");

        // WashContent is read once, so m_onWash is attached to the content object that exists at
        // this moment.
        WashMobileUI washUI = signUI.WashContent;
        
        bool wash = false;

        washUI.m_onWash = ()=>{
            wash = true;
        };

        // Same VIP split as Step1, but here the shift is 100: the tip x goes from 546 to 646 and
        // the mask offset from 635 to 735.
        int vip = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        Vector3 hintPos;
        int maskX;
        if(vip < 5)
        {
            hintPos = new Vector3(546, -581f, -500);
            maskX = (int)signUI.transform.position.x + 635;
        }
        else
        {
            hintPos = new Vector3(646, -581f, -500);
            maskX = (int)signUI.transform.position.x + 735;
        }

        var mask = ShowMask(maskX, (int)signUI.transform.position.y - 545, 155, 72); 
        m_tempObjs.Add(mask.gameObject);

        HinttipMobile hint = guiMgr.ShowHinttip("点击洗练",
                                                      signUI.gameObject,
                                                      hintPos,
                                                      ()=>{
                                                          return wash;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        GameObject.Destroy(mask);

        // Progress is reported and advanced only if the wash was actually pressed. If the tip
        // ended any other way, Step is left unchanged.
        if(wash)
        {
            NetSender.Instance.SendSetLesson((int)Type, -1);
            Step++;
        }
    }

    /// <summary>
    /// Unlike the other steps, this one does not wait for the window. If UI_Sign is already gone,
    /// it returns without changing Step.
    /// </summary>
    IEnumerator Step4()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        if(guiMgr.GetUI<UI_Sign>("UI_Sign") == null) yield break;

        UI_Sign signUI = guiMgr.GetUI<UI_Sign>("UI_Sign");

        HinttipMobile hint = guiMgr.ShowHinttip("点击关闭附魔/洗练",
                                                      signUI.gameObject,
                                                      new Vector3(851, -23, -500),
                                                      ()=>{
                                                          // The tip closes once the window is destroyed, and
                                                          // the lesson then ends with Step = -1.
                                                          return signUI == null;
                                                      });
		m_tempObjs.Add(hint.gameObject);

		while (hint != null) yield return null;

        Step = -1;
    }
}
