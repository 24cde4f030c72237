/*
 * Runs two guided tutorial lessons. Each one is a fixed chain of coroutine steps, exposed through
 * Steps, that points the player at UI controls with hint tips and masks. A step polls frame by
 * frame until a panel exists, or until its hint is gone after the hint's completion predicate
 * turns true. It then advances the shared Step counter by one, or sets it to -1 to stop, as the
 * final steps do. Hints and masks are collected in m_tempObjs. Step-local bool flags are raised
 * through callbacks hooked onto the panels, and Globals.PPM state is read to skip guidance that is
 * already done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Talent lesson: it leads from the dock button into the talent tab, one talent selection and one
/// point allocation, then to closing the window, unless the player already owns a talent.
/// </summary>
public class Lesson_TIANFU : Lesson    //神装节点
{
    public override ixtador.Enums.LessonType Type
    {
	    get
	    {
		    return ixtador.Enums.LessonType.LESSON_TIANFU;
	    }
    }

    /// <summary>
    /// A new array is built on each get; the steps are listed in the order that ++Step walks
    /// through them.
    /// </summary>
    protected override System.Func<System.Collections.IEnumerator>[] Steps {
        get {
            return new System.Func<System.Collections.IEnumerator>[]
            {
                Step0,
                Step1,
                Step2,
            };
        }
    }

    IEnumerator Step0()
    {
        // Any existing talent means the goal is already met, so the step advances without showing
        // anything.
        if(Globals.PPM.m_talents.Count > 0)
        {
            ++Step;
            yield break;
        }

        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        MainUIDock dock = guiMgr.MainUI.Dock;

        // A temporary GUI-layer object sits 80 and 60 units in from the right and bottom
        // half-screen extents and anchors the first hint. The predicate go == null turns true once
        // go is destroyed, because Unity's == reports destroyed objects as null.
        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);
        HinttipMobile hint = guiMgr.ShowHinttip("点击打开神装界面", go.gameObject, new Vector3(0, 0, 0), ()=>go == null);
        m_tempObjs.Add(hint.gameObject);

        while (!dock.IsOpen) yield return null;
            GameObject.Destroy(go);
            UIButton tianfuBtn = dock.GetDockButton("JueSe");
            // This hint completes once the UI_JBPMQ panel exists, and the loop below waits for it
            // to disappear before advancing.
            hint = guiMgr.ShowHinttip("点击打开神装界面", tianfuBtn.gameObject , new Vector3(-30, 60, 0), ()=>guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") != null);
            hint.ReverseDir = true;
            m_tempObjs.Add(hint.gameObject);
            while(hint != null) yield return null;
        ++Step;
    }

    IEnumerator Step1()
    {
        if(Globals.PPM.m_talents.Count > 0)
        {
            ++Step;
            yield break;
        }

        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while(guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ") == null) yield return null;
        UI_JBPMQ talent = guiMgr.GetUI<UI_JBPMQ>("UI_JBPMQ");
        // Forcing the Talent tab comes before CurrentTab is cast to UI_Tab_Talent below.
        talent.SetTab(UI_JBPMQ.TabType.Talent);
        GameObject mask = ShowMask((int)talent.transform.position.x + 22, (int)talent.transform.position.y - 74, 568, 438);
        m_tempObjs.Add(mask.gameObject);

        bool sel = false;
        UI_Tab_Talent tab = (UI_Tab_Talent)talent.CurrentTab;
        // The tab's list-tap callback raises the captured sel flag, and the hint predicate reads
        // that flag.
        tab.m_onListTap = ()=>{
            sel = true;
        };
        float posX = GetTalentSelectPos();
        HinttipMobile hint = guiMgr.ShowHinttip("点击选择神装", talent.gameObject , new Vector3(posX, -230, -500), ()=>sel);
        m_tempObjs.Add(hint.gameObject);
        while(hint != null) yield return null;

        GameObject.Destroy(mask);
        // Mask rectangles are the panel's world position plus fixed offsets, followed by a width
        // and a height.
        mask = ShowMask((int)talent.transform.position.x + 697, (int)talent.transform.position.y - 471, 159, 65);
        m_tempObjs.Add(mask.gameObject);
        // Completes as soon as any talent exists, the same test that makes Step0 and Step1 skip.
        hint = guiMgr.ShowHinttip("点击分配神装点", talent.gameObject , new Vector3(700, -503, -500), ()=>Globals.PPM.m_talents.Count > 0);
        m_tempObjs.Add(hint.gameObject);
        while(hint != null) yield return null;

        GameObject.Destroy(mask);
        // The predicate talent == null becomes true once the panel object has been destroyed.
        hint = guiMgr.ShowHinttip("点击关闭神装窗口", talent.gameObject , new Vector3(845, -21, -500), ()=>talent == null);
        m_tempObjs.Add(hint.gameObject);
        while(hint != null) yield return null;
        ++Step;
    }

    IEnumerator Step2()
    {
        // Final step: sets Step to -1 instead of advancing.
        Step = -1; yield break;
    }

    /// <summary>
    /// Maps the parent profession's job ID to the horizontal offset of the "select" hint; job IDs 1
    /// to 4 and any other value all give 185.
    /// </summary>
    float GetTalentSelectPos()
    {
        int jobType = Globals.PPM.m_parentPro.m_jobID;
        switch (jobType) {
            case 3:
            case 4:
                return 185;
            case 1:
            case 2:
                return 185;
        }

        return 185;
    }
}

/// <summary>
/// Gem lesson: it leads through opening the gem screen, entering the mine, optionally using the
/// radar, digging, picking up a gem, opening the gem bag, and inlaying a gem into equipment.
/// </summary>
public class Lesson_BAOSHI : Lesson    //宝石节点
{
    public override ixtador.Enums.LessonType Type
    {
        get
        {
            return ixtador.Enums.LessonType.LESSON_BAOSHI;
        }
    }

    protected override System.Func<System.Collections.IEnumerator>[] Steps {
        get {
            return new System.Func<System.Collections.IEnumerator>[]
            {
                Step0,Step1,Step2,Step3,Step4,Step5,Step6,Step7
            };
        }
    }

    IEnumerator Step0()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        MainUIDock dock = guiMgr.MainUI.Dock;

        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, -MWGUIManagerMobile.ScreenHalfSize.y + 60, 0);
        HinttipMobile hint = guiMgr.ShowHinttip("点击打开宝石界面", go.gameObject, new Vector3(0, 0, 0), () => go == null);
        m_tempObjs.Add(hint.gameObject);

        while (!dock.IsOpen) yield return null;
        GameObject.Destroy(go);
        UIButton baoshiBtn = dock.GetDockButton("BaoShi");
        // Completes only when the UI_StoneBag panel exists and its stone hole's m_stoneHoleInfo is
        // true; a missing panel yields false without touching StoneHole.
        hint = guiMgr.ShowHinttip("点击打开宝石界面", baoshiBtn.gameObject, new Vector3(-80, 60, 0), () => {
            UI_StoneBag stUI = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
            bool enterHole = false;
            if (stUI != null)
            {
                UI_StoneHole hole = stUI.StoneHole;
                enterHole = hole.m_stoneHoleInfo; //已进入过矿洞
            }

            return stUI != null && enterHole;
        });
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;
        ++Step;
    }

    IEnumerator Step1()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneUI = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        // The mask is offset (372, -12) from the stone panel's position with a size of 127 by 45;
        // the hint below uses its own offsets.
        GameObject mask = ShowMask((int)stoneUI.transform.position.x + 372, (int)stoneUI.transform.position.y - 12, 127, 45);
        m_tempObjs.Add(mask.gameObject);

        bool inHole = false;
        // Entering the hole raises inHole through the panel's callback, which completes the hint.
        stoneUI.m_onEnterHoleCallback = delegate()
        {
            inHole = true;
        };
        HinttipMobile hint = guiMgr.ShowHinttip("点击进入矿洞", stoneUI.gameObject, new Vector3(376, -32, -500), () => inHole);
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;

        GameObject.Destroy(mask);
        ++Step;
    }

    IEnumerator Step2()
    {
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        // The radar guidance is skipped when the VIP level derived from m_vipRmb has no radar,
        // when stones already lie in the hole, or when the free first radar use is not available.
        if (!Globals.Instance.VIPUpgradeTable.CheckHaveStoneHoleRadar(vipLv) || Globals.PPM.m_stonesInHole.Count > 0 || !Globals.PPM.m_vipStoneHoleFirstFree)
        {
            ++Step;
            yield break;
        }

        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBag = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        UI_StoneHole stoneHoleUI = stoneBag.StoneHole;
        GameObject mask = ShowMask((int)stoneHoleUI.transform.position.x + 515, (int)stoneHoleUI.transform.position.y - 545, 95, 41);
        m_tempObjs.Add(mask.gameObject);

        bool click = false;
        stoneHoleUI.m_clickRadarCallBack = delegate()
        {
            click = true;
        };
        // The hint is flipped to point the other way at this lower-right control.
        HinttipMobile hint = guiMgr.ShowHinttip("点击使用探矿雷达", stoneHoleUI.gameObject, new Vector3(620, -596, -500), () => click);
        hint.ReverseDir = true;
        while (hint != null) yield return null;
        GameObject.Destroy(mask);
        mask = ShowMask((int)stoneHoleUI.transform.position.x + 345, (int)stoneHoleUI.transform.position.y - 355, 111, 53);
        Vector3 mv = mask.transform.localPosition;
        // Only the local z is replaced, with 30; the x and y set by ShowMask are kept.
        mask.transform.localPosition = new Vector3(mv.x, mv.y, 30);
        m_tempObjs.Add(mask.gameObject);

        bool clickOk = false;
        stoneHoleUI.m_clickRadarOkCallBack = delegate() {
            clickOk = true;
        };
        // Also completes if the hole has already reached level 4 without the OK callback firing.
        hint = guiMgr.ShowHinttip("点击使用探矿雷达", stoneHoleUI.gameObject, new Vector3(344, -379, -530), () => clickOk || Globals.PPM.m_holeLevel == 4);
        hint.ReverseDir = false;
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;
        GameObject.Destroy(mask);

        // A zero-size mask stays up while the step waits for m_holeLevel to become 4, and is
        // removed afterward.
        mask = ShowMask((int)stoneHoleUI.transform.position.x, (int)stoneHoleUI.transform.position.y, 0, 0);
        while(Globals.PPM.m_holeLevel != 4) yield return null;
        GameObject.Destroy(mask);
        ++Step;
    }

    IEnumerator Step3()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBag = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        UI_StoneHole stoneHoleUI = stoneBag.StoneHole;

        int maskX = 0, maskY = 0;
        Vector3 hintV;
        // Example: at hole level 4 the mask sits at offset (495, -442) and the hint at (500,
        // -516); at any other level they use (17, -442) and (151, -516).
        if (Globals.PPM.m_holeLevel == 4)
        {
            maskX = 495; maskY = -442;
            hintV = new Vector3(500, -516, -500);
        }
        else
        {
            maskX = 17; maskY = -442;
            hintV = new Vector3(151, -516, -500);
        }
        GameObject mask = ShowMask((int)stoneHoleUI.transform.position.x + maskX, (int)stoneHoleUI.transform.position.y + maskY, 136, 129);
        m_tempObjs.Add(mask.gameObject);

        HinttipMobile hint = guiMgr.ShowHinttip("点击挖矿", stoneHoleUI.gameObject, hintV, () => Globals.PPM.m_stonesInHole.Count > 0);
        // Only level 1 reverses the hint's direction.
        if (Globals.PPM.m_holeLevel == 1) hint.ReverseDir = true;
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;
        GameObject.Destroy(mask);
        ++Step;
    }

    IEnumerator Step4()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBag = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        UI_StoneHole stoneHoleUI = stoneBag.StoneHole;

        GameObject mask = ShowMask((int)stoneHoleUI.transform.position.x + 15, (int)stoneHoleUI.transform.position.y - 79, 100, 114);
        m_tempObjs.Add(mask.gameObject);
        // Completes once the bag holds any stone or the hole is empty, so the step cannot hang
        // when nothing is left to pick up.
        HinttipMobile hint = guiMgr.ShowHinttip("点击拾取宝石", stoneHoleUI.gameObject , new Vector3(108, -123, -500), () => Globals.PPM.m_stoneBags.Count > 0 || Globals.PPM.m_stonesInHole.Count == 0);
        hint.ReverseDir = true;
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;
        GameObject.Destroy(mask);

        // If the hole panel was destroyed during the wait, the step ends without changing Step.
        if(stoneHoleUI == null) yield break;
        // With no stones in the hole and none in the bag, there is nothing to inlay, so the lesson
        // stops here.
        if(Globals.PPM.m_stonesInHole.Count == 0 && Globals.PPM.m_stoneBags.Count == 0)
        {
            Step = -1;
            yield break;
        }
        ++Step;
    }

    IEnumerator Step5()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBag = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        UI_StoneHole stoneHoleUI = stoneBag.StoneHole;

        GameObject mask = ShowMask((int)stoneHoleUI.transform.position.x + 795, (int)stoneHoleUI.transform.position.y - 482, 150, 75);
        m_tempObjs.Add(mask.gameObject);

        bool bagOpen = false;
        // Opening the bag from the hole panel raises bagOpen through this callback.
        stoneHoleUI.m_openBagCallback = delegate()
        {
            bagOpen = true;
        };
        HinttipMobile hint = guiMgr.ShowHinttip("点击打开宝石袋", stoneHoleUI.gameObject, new Vector3(818, -534, -500), () => bagOpen);
        m_tempObjs.Add(hint.gameObject);
        while (hint != null) yield return null;
        GameObject.Destroy(mask);
        ++Step;
    }

    IEnumerator Step6()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBagUI = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");

        bool hasEquip = false;
        // A slot value of -1 counts as empty; one non-empty slot is enough to continue.
        foreach(var itr in Globals.PPM.m_equipSlots)
        {
            if(itr != -1)
            {
                hasEquip = true;
                break;
            }
        }
        // Inlay guidance needs both equipped gear and at least one stone in the bag; otherwise the
        // lesson ends.
        if(!hasEquip || Globals.PPM.m_stoneBags.Count == 0)
        {
            Step = -1;
            yield break;
        }

        GameObject mask = ShowMask((int)stoneBagUI.transform.position.x + 522, (int)stoneBagUI.transform.position.y - 125, 98, 97);
        m_tempObjs.Add(mask.gameObject);

        bool sel = false;
        stoneBagUI.m_onStoneSelCallback = ()=>{
            sel = true;
        };
        HinttipMobile hint = guiMgr.ShowHinttip("点击选择宝石", stoneBagUI.gameObject , new Vector3(527, -174, -500), ()=>sel);
        m_tempObjs.Add(hint.gameObject);
        while(hint != null) yield return null;
        GameObject.Destroy(mask);

        mask = ShowMask((int)stoneBagUI.transform.position.x + 312, (int)stoneBagUI.transform.position.y - 407, 156, 66);
        m_tempObjs.Add(mask.gameObject);

        bool xiangqian = false;
        // The inlay callback raises xiangqian, and the hint waits for it.
        stoneBagUI.m_onXiangQianCallback = ()=>{
            xiangqian = true;
        };
        hint = guiMgr.ShowHinttip("点击镶嵌宝石", stoneBagUI.gameObject , new Vector3(319, -441, -500), ()=>xiangqian);
        m_tempObjs.Add(hint.gameObject);
        while(hint != null) yield return null;
        GameObject.Destroy(mask);

        // Once a stone has been inlaid, passes the lesson type and -1 to NetSender before the
        // closing step.
        NetSender.Instance.SendSetLesson((int)Type, -1);
        ++Step;
    }

    IEnumerator Step7()
    {
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        while (guiMgr.GetUI<UI_StoneBag>("UI_StoneBag") == null) yield return null;
        UI_StoneBag stoneBagUI = guiMgr.GetUI<UI_StoneBag>("UI_StoneBag");
        // Step is set to -1 right after the close hint is shown, without waiting for the window to
        // close.
        HinttipMobile hint = guiMgr.ShowHinttip("点击关闭窗口", stoneBagUI.gameObject, new Vector3(844, -25, -500), () => stoneBagUI == null);
        Step = -1;
    }
}
