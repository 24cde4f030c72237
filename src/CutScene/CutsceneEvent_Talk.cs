/*
 * Shows a dialogue box for an actor and waits for a click on it. The box is requested from the GUI
 * manager and polled for each frame until it exists. It is then placed bottom-left or bottom-right
 * by slot, filled with the actor's icon, name and text, and run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CutsceneEvent_Talk : CutsceneEvent
{
    string m_text;
    int m_actorId;
    int m_slot;

    public CutsceneEvent_Talk(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_actorId = evt.actorId;
        m_text = evt.text;
        m_slot = evt.slot;
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:talk start " + m_text);
        Actor actor = GetActor(m_actorId);

        MWGUIManagerMobile guiMgr = Globals.Instance.GUIManagerMobile;
        UI_CutSceneTalk ui = null;
        guiMgr.Create_CutsceneTalk();
        while ((ui = guiMgr.GetUI<UI_CutSceneTalk>("UI_CutsceneTalk")) == null)
        {
            yield return null;
        }

        // Slot 0 puts the box on the left, facing left; any other slot puts it on the right.
        if (m_slot == 0)
        {
            ui.Direction = 'l';
            ui.transform.localPosition = new Vector3(-Screen.width * 0.5f, -(Screen.height * 0.5f - 120), 100);
        }
        else
        {
            ui.Direction = 'r';
            ui.transform.localPosition = new Vector3(Screen.width * 0.5f, -(Screen.height * 0.5f - 120), 100);
        }

        ui.m_npcPicName = actor.m_Property.m_icon;
        // The main player is shown with a fixed name string instead of its property name.
        ui.NameText = (actor == Globals.Instance.PlayerManager.GetMainPlayer()) ? "主角" : actor.m_Property.m_name;
        ui.TalkText = m_text;
        ui.Run();

        bool clicked = false;
        ui.m_onClick = () =>
        {
            clicked = true;
        };

        while (!clicked)
        {
            // Only on skip does this routine destroy the box itself.
            if (cs.m_skip)
            {
                GameObject.Destroy(ui.gameObject);
                break;
            }
            yield return null;
        }

        Debug.Log("cutscene:talk end " + m_text);
    }
}
