/*
 * Plays a named cutscene animation on a configured actor and waits until its state ends, is
 * disabled or vanishes, or the cutscene is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CutsceneEvent_PlayAnimation : CutsceneEvent
{
    string m_animName;
    int m_actorId;
    bool m_autostop;

    public CutsceneEvent_PlayAnimation(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_actorId = evt.actorId;
        m_animName = evt.anim;
        // Autostop defaults to true; an extra entry such as "autostop=false" overrides it, and
        // other keys are ignored.
        m_autostop = true;

        string[] extraArgs = evt.extra.Split(',');
        foreach (string arg in extraArgs)
        {
            string[] kv = arg.Split('=');
            switch (kv[0].ToLower())
            {
                case "autostop":
                    {
                        m_autostop = bool.Parse(kv[1]);
                    }
                    break;
            }
        }
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:play anim start");
        Actor actor = GetActor(m_actorId);
        actor.m_animController.PlayCutsceneAnim(m_animName, m_autostop);

        // Wait for animation end
        yield return null;
        // Checking starts one frame after the play call and re-reads the state each frame; a
        // missing state, a disabled one, or time past its length ends the wait.
        while (true)
        {
            AnimationState animState = actor.m_animController.m_animation[m_animName];
            if (animState == null)
                break;
            if (!animState.enabled || animState.time > animState.length)
                break;
            if (cs.m_skip)
                break;
            yield return null;
        }
        Debug.Log("cutscene:play anim end");
    }
}
