/*
 * Fades the screen fader from transparent to opaque black over the duration and leaves it enabled
 * and black; the cutscene's cleanup hides it.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_FadeOut : CutsceneEvent
{
    float m_duration;

    public CutsceneEvent_FadeOut(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:fade out start");
        float timer = m_duration;
        MWSimpleSprite fader = Globals.Instance.GUIManagerMobile.Fader;
        fader.renderer.enabled = true;
        fader.renderer.material.color = new Color(0, 0, 0, 0);

        float a = 0.0f;
        // Alpha rises by 1/duration per second, e.g. 4 seconds gives 0.25 per second.
        float spd = 1 / m_duration;

        yield return null;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            a += spd * Time.deltaTime;
            fader.renderer.material.color = new Color(0, 0, 0, a);
            if (cs.m_skip) break;
            yield return null;
        }
        // Whether the loop ended by time or by skip, alpha is snapped to fully opaque.
        fader.renderer.material.color = new Color(0, 0, 0, 1);

        Debug.Log("cutscene:fade out end");
    }
}
