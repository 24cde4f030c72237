/*
 * Spawns an effect prefab from the Comm bundle at a spawner slot's position, raised by an optional
 * vertical offset. It keeps the effect for the duration and then destroys it, also on skip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneEvent_PlayEffect : CutsceneEvent
{
    string m_effName;
    float m_duration;
    int m_slot;
    float m_yoffset;

    public CutsceneEvent_PlayEffect(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_effName = evt.anim;
        m_duration = evt.duration.ToFloat();
        m_slot = evt.slot;
        m_yoffset = 0;

        // extra may carry "yoffset=1.5" to lift the effect 1.5 units above the converted slot
        // position; other keys are ignored.
        string[] extraArgs = evt.extra.Split(',');
        foreach (string arg in extraArgs)
        {
            string[] kv = arg.Split('=');
            switch (kv[0].ToLower())
            {
                case "yoffset":
                    {
                        m_yoffset = float.Parse(kv[1]);
                    }
                    break;
            }
        }
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:playeffect");

        GameObject effPrefab = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", m_effName, false);
        SceneManager sm = Globals.Instance.SceneManager;

        Vector2 pos; float rot;
        // The slot gives a 2D position, which _2Dto3D turns into the 3D spawn point before the
        // offset is added to y.
        sm.Spawner.GetSlotTransform(m_slot, out pos, out rot);
        Vector3 pos3d = sm._2Dto3D(pos);
        pos3d.y += m_yoffset;
        GameObject o = GameObject.Instantiate(effPrefab) as GameObject;
        o.transform.position = pos3d;

        float t = m_duration;
        while (t >= 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }

        GameObject.Destroy(o);

        yield break;
    }
}
