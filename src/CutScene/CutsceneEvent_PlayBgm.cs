/*
 * Switches the background music to the clip named in the anim field, then blocks for the
 * configured duration or until skip.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_PlayBgm : CutsceneEvent
{
    float m_duration;
    string m_name;

    public CutsceneEvent_PlayBgm(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();
        m_name = evt.anim;
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:playbgm " + m_name);
        Globals.Instance.SoundManager.PlayBGM(m_name);
        float t = m_duration;
        // At least one frame passes even with a zero duration.
        while (t >= 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }
        yield break;
    }
}
