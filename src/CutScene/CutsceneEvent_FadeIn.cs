/*
 * Fades the screen fader from opaque black to transparent over the duration, then hides it; skip
 * jumps straight to transparent.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_FadeIn : CutsceneEvent
{
    float m_duration;

    public CutsceneEvent_FadeIn(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_duration = evt.duration.ToFloat();
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:fade in start");
        float timer = m_duration;
        MWSimpleSprite fader = Globals.Instance.GUIManagerMobile.Fader;
        fader.renderer.enabled = true;
        fader.renderer.material.color = new Color(0, 0, 0, 1);

        float a = 1.0f;
        // Alpha drops by 1/duration per second: with 2 seconds that is 0.5 per second, reaching 0
        // as the timer does.
        float spd = 1 / m_duration;

        // The first frame is held at full black before alpha starts to drop.
        yield return null;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            a -= spd * Time.deltaTime;
            fader.renderer.material.color = new Color(0, 0, 0, a);
            if (cs.m_skip) break;
            yield return null;
        }
        fader.renderer.material.color = new Color(0, 0, 0, 0);
        fader.renderer.enabled = false;
        Debug.Log("cutscene:fade in end");
    }
}
