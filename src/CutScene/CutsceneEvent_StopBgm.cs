/*
 * Asks the sound manager to stop the background music over the duration and blocks for that same
 * time, or until skip, so the next event starts after the stop.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_StopBgm : CutsceneEvent
{
    float m_duration;

    public CutsceneEvent_StopBgm(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:stopbgm");
        Globals.Instance.SoundManager.StopBGM(m_duration);
        float t = m_duration;
        while (t >= 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }
        yield break;
    }
}
