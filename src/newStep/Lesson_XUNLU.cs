/*
 * Runs a lesson in scene 10001 that guides the player through quest 100001 and then quest 100002
 * with hint tips. Each step looks up its quest and NPC, shows a hint anchored to a GameObject, and
 * waits until the hint is gone. Most steps first wait for the talk panel to show that NPC. Whether
 * a step then changes Step depends on the quest state, and a step that leaves Step unchanged runs
 * again from the start. Steps 1 to 5 report the lesson and step to the server on entry. Step 5
 * ends the lesson once the game is in a stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class Lesson_XUNLU : Lesson
{
    public override Enums.LessonType Type
    {
        get { return (Enums.LessonType)500; }
    }

    protected override Func<IEnumerator>[] Steps
    {
        get
        {
            return new Func<IEnumerator>[] {
                this.Step0,
                this.Step1,
                this.Step2,
                this.Step3,
                this.Step4,
                this.Step5,
            };
        }
    }

    private IEnumerator Step0()
    {
        // Outside scene 10001 the lesson stops at once.
        if (Globals.Instance.SceneManager.SceneID != 10001)
        {
            this.Step = -1;
            yield break;
        }

        // 延时2秒
        float timer = 2.0f;
        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        QuestInfo qi = null;
        Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100001, out qi);
        // If quest 100001 is missing or already at least running, the accept and finish steps are
        // skipped and the lesson jumps to step 4, the talk with quest 100002's giver.
        if (qi == null || qi.GetState() >= SD.QuestState.QUEST_RUN)
        {
            this.Step = 4;
            yield break;
        }
        QuestData qd = qi.questData;
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_getNpcID);
        // The hint anchor is a free object placed at the socket's position once, not parented to
        // the NPC, so later NPC movement does not move it.
        GameObject tempGo = new GameObject("aa1");
        tempGo.transform.position = npc.GetSocket("Fx-Top").transform.position;
        // This condition turns true once the talk panel is open for this quest's giver.
        var hint = guiMgr.ShowHinttip("点击开始任务", tempGo, new Vector3(0, 30, 0),
            () => Globals.Instance.GUIManagerMobile.MainUI.NpcTalk != null ? Globals.Instance.GUIManagerMobile.MainUI.NpcTalk.m_npc == npc : false);
        this.m_tempObjs.Add(hint.gameObject);

        // Unity's overloaded null check becomes true once the hint object is destroyed, which is
        // what ends this wait.
        while (hint != null)
        {
            yield return null;
        }
        GameObject.Destroy(tempGo);
        this.Step++;
    }

    // 触发对话
    private IEnumerator Step1()
    {
		// The step is reported on every entry, so a repeating step sends the same index again.
		NetSender.Instance.SendSetLesson((int)Type, Step);
		
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        QuestInfo qi = null;
        Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100001, out qi);
        if (qi == null)
        {
            this.Step = -1;
            yield break;
        }

        QuestData qd = qi.questData;
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_getNpcID);
        while (guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc != npc)
        {
            yield return null;
        }

        var tt = guiMgr.MainUI.NpcTalk;

        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        // The hint is offset from the talk panel's position; steps 3 and 4 use the same offset.
        go.transform.position = tt.transform.position + new Vector3(348f,-290f,0);
        var hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击对话", go, new Vector3(0, 0, -500), () => tt == null);
		
		this.m_tempObjs.Add(hint.gameObject);
		
        while (hint != null)
        {
            yield return null;
        }

        GameObject.Destroy(go);

        // If the quest is still acceptable after the talk, Step is unchanged and this step runs
        // again.
        if (qi.GetState() != SD.QuestState.QUEST_CAN_ACCEPT)
        {
            this.Step++;
        }
    }

    private IEnumerator Step2()
    {
		NetSender.Instance.SendSetLesson((int)Type, Step);
		
        QuestInfo qi = null;
        Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100001, out qi);
        if (qi == null)
        {
            this.Step = -1;
            yield break;
        }
        QuestData qd = qi.questData;
        // This step uses the finishing NPC, and its hint is attached straight to that NPC's socket
        // with no temporary object.
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_finNpcID);

        var hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击完成任务", npc.GetSocket("Fx-Top"), new Vector3(0, 30, 0),
            () => Globals.Instance.GUIManagerMobile.MainUI.NpcTalk != null ? Globals.Instance.GUIManagerMobile.MainUI.NpcTalk.m_npc == npc : false);
        this.m_tempObjs.Add(hint.gameObject);

        while (hint != null)
        {
            yield return null;
        }

        // Unlike the talk steps, this one advances without checking the quest state.
        this.Step++;
    }


    // 触发对话
    private IEnumerator Step3()
    {
		NetSender.Instance.SendSetLesson((int)Type, Step);
		
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        QuestInfo qi = null;
        Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100001, out qi);
        if (qi == null)
        {
            this.Step = -1;
            yield break;
        }

        QuestData qd = qi.questData;
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_finNpcID);
        while (guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc != npc)
        {
            yield return null;
        }

        var tt = guiMgr.MainUI.NpcTalk;

        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        go.transform.position = tt.transform.position + new Vector3(348f, -290f, 0);

        var hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击对话", go, new Vector3(0, 0, -500),
            () => qi.GetState() == SD.QuestState.QUEST_DONE || tt == null);
        this.m_tempObjs.Add(hint.gameObject);

        while (hint != null)
        {
            yield return null;
        }

        GameObject.Destroy(go);

        // Only a completed quest advances; otherwise step 3 repeats.
        if (qi.GetState() == SD.QuestState.QUEST_DONE)
        {
            this.Step++;
        }
    }

    private IEnumerator Step4()
    {
		NetSender.Instance.SendSetLesson((int)Type, Step);
		
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        QuestInfo qi = null;
        // From here the lesson uses quest 100002, which is the target of the jump from step 0.
        Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_Quests.TryGetValue(100002, out qi);
        if (qi == null)
        {
            this.Step = -1;
            yield break;
        }

        QuestData qd = qi.questData;
        Actor npc = Globals.Instance.PlayerManager.FindPlayer(qd.m_getNpcID);
        while (guiMgr.MainUI.NpcTalk == null || guiMgr.MainUI.NpcTalk.m_npc != npc)
        {
            yield return null;
        }

        var tt = guiMgr.MainUI.NpcTalk;

        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        go.transform.position = tt.transform.position + new Vector3(348f, -290f, 0);

        var hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击对话", go, new Vector3(0, 0, -500),
            () => tt == null);
        this.m_tempObjs.Add(hint.gameObject);

        while (hint != null)
        {
            yield return null;
        }

        GameObject.Destroy(go);

        // The lesson advances only when quest 100002 can be accepted; otherwise this talk step
        // repeats.
        if (qi.GetState() == SD.QuestState.QUEST_CAN_ACCEPT)
        {
            this.Step++;
        }
    }

    // 点击自动寻路
    private IEnumerator Step5()
    {
		NetSender.Instance.SendSetLesson((int)Type, Step);
		
        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;

        GameObject go = new GameObject();
        go.layer = MWLayers.GUI;
        // The anchor sits 80 and 60 units inside the positive half-screen extents.
        go.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 80, MWGUIManagerMobile.ScreenHalfSize.y - 60, 0);

        // go is destroyed only after the wait below, so this condition stays false until then.
        var hint = Globals.Instance.GUIManagerMobile.ShowHinttip("点击自动寻路", go, new Vector3(0, 0, 0), () => go == null);
        this.m_tempObjs.Add(hint.gameObject);

        // This step waits on the game state rather than on the hint, and setting Step to -1
        // afterwards ends the lesson.
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }

        GameObject.Destroy(go);
        this.Step = -1;
    }
}
