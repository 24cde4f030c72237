/*
 * Blocks the cutscene for the configured seconds, or ends early on skip; a zero or negative
 * duration returns on the first step.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_Wait : CutsceneEvent
{
    float m_duration;

    public CutsceneEvent_Wait(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:wait" + m_duration);
        float timer = m_duration;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }
    }
}
