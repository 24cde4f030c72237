/*
 * Tracks the buffs on the Actor this component sits on, keyed by buff id. AddBuff builds a
 * BuffInfo from the buff table on first use and otherwise only overwrites its count. Update
 * advances each buff's timer and starts particle effects whose start time falls inside the frame.
 * RemoveBuff stops those effects and drops the entry. Both AddBuff and RemoveBuff raise their
 * event before looking up the id, so the event fires even for a repeat add or an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    private Actor                   m_actor;
    private Dictionary<int, BuffInfo> m_buffs = new Dictionary<int, BuffInfo>();

    public EffectSystem EffectSystem
    {
        get { return m_actor.m_effectSystem; }
    }

    void Awake()
    {
        m_actor = GetComponent<Actor>();
    }

    public void AddBuff(int id, int count)
    {
        EventManager.Notify("battle:addbuff", m_actor, id);
        BuffInfo bi = null;
        if (!m_buffs.TryGetValue(id, out bi))
        {
            BuffData data = Globals.Instance.BuffTable.GetBuff(id);  
            bi = new BuffInfo(data);
            m_buffs.Add(id, bi);
        }
        bi.m_count = count;
    }

    public void RemoveBuff(int id)
    {
        EventManager.Notify("battle:removebuff", m_actor, id);
        BuffInfo bi = null;
        if (!m_buffs.TryGetValue(id, out bi))
        {
            return;
        }

        foreach(EffectSystem.ParticleEffect pe in bi.m_effect)
        {
            EffectSystem.RemoveParticleEffect(pe);
        }
        m_buffs.Remove(id);
    }

    void Update()
    {
        foreach (BuffInfo bi in m_buffs.Values)
        {
            if (!bi.m_data)
            {
                continue;
            }

            float last = bi.m_timer;
            bi.m_timer += Time.deltaTime;
            foreach (ParticleData pd in bi.m_data.m_buffParticle)
            {
                // The window is half-open, [last, timer), so each particle fires once. For
                // example, with last 0.0 and a delta of 0.016, a particle at 0.0 plays this frame
                // and one at 0.016 plays next frame.
                if (pd.time >= last && pd.time < bi.m_timer)
                {
                    EffectSystem.ParticleEffect pe = EffectSystem.PlayParticleEffect(pd, Vector3.zero, Quaternion.identity);
                    bi.m_effect.Add(pe);
                }
            }
        }
    }

    public void ClearAll()
    {
        // Keys are copied first because RemoveBuff changes the dictionary, which would break
        // enumeration of Keys.
        List<int> list = new List<int>();

        foreach (int id in m_buffs.Keys)
        {
            list.Add(id);
        }
        foreach (int id in list)
        {
            RemoveBuff(id);
        }
    }

    public BuffInfo GetBuffInfo(int buffid)
    {
        BuffInfo bi = null;
        if (!m_buffs.TryGetValue(buffid, out bi))
        {
            return null;
        }

        return bi;
    }
}
