/*
 * Shows a text on the fader text widget through fade-in, hold and fade-out periods in turn, then
 * hides it. The fade periods only wait; the text's look is not changed here. On skip each
 * remaining phase breaks before yielding, so the text is hidden on that same step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneEvent_FadeText : CutsceneEvent
{
    string m_text;
    float m_duration;
    float m_fadeInTime;
    float m_fadeOutTime;

    public CutsceneEvent_FadeText(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_text = evt.text;
        m_duration = evt.duration.ToFloat();

        // extra holds comma-separated key=value pairs with case-insensitive keys; e.g.
        // "fadein=0.5,fadeout=1" sets 0.5 and 1. Unknown keys are ignored, and an absent key
        // leaves its time at 0, which skips that phase.
        string[] extraArgs = evt.extra.Split(',');
        foreach (string arg in extraArgs)
        {
            string[] kv = arg.Split('=');
            switch (kv[0].ToLower())
            {
                case "fadein":
                    {
                        m_fadeInTime = float.Parse(kv[1]);
                    }
                    break;
                case "fadeout":
                    {
                        m_fadeOutTime = float.Parse(kv[1]);
                    }
                    break;
            }
        }
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:fade text start");
        SpriteText text = Globals.Instance.GUIManagerMobile.FaderText;
        text.Text = m_text;
        text.renderer.enabled = true;

        // Example: fadein 0.5, duration 2 and fadeout 1 keep the text up about 3.5 seconds.
        if (m_fadeInTime > 0)
        {
            float timer = m_fadeInTime;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                if (cs.m_skip) break;
                yield return null;
            }
        }

        float t = m_duration;
        while (t > 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }

        if (m_fadeOutTime > 0)
        {
            float timer = m_fadeOutTime;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                if (cs.m_skip) break;
                yield return null;
            }
        }

        text.renderer.enabled = false;

        Debug.Log("cutscene:fade text end");
        yield break;
    }
}
