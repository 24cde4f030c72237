/*
 * Starts a camera shake and blocks for its duration or until skip.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_CameraShake : CutsceneEvent
{
    float m_duration;
    float m_force;

    public CutsceneEvent_CameraShake(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();

        // The force comes from the text field; anything that does not parse as a float falls back
        // to 0.1.
        if (!float.TryParse(evt.text, out m_force))
        {
            m_force = 0.1f;
        }
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:camerashake");
        Globals.Instance.CameraController.PlayCameraShake(m_force, m_duration);
        float t = m_duration;
        // The >= test keeps the routine alive at least one frame even for a zero duration.
        while (t >= 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }
        yield break;
    }
}
