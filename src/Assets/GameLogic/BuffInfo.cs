/*
 * Holds per-actor state for one active buff, which BuffManager updates: display fields copied from
 * a BuffData row, the shared BuffDatabase for its effect name, and the timer, count and spawned
 * particle effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffInfo
{
    public BuffDatabase                     m_data;
    public float                            m_timer = 0.0f;
    public int                              m_count = 0;
    public List<EffectSystem.ParticleEffect> m_effect = new List<EffectSystem.ParticleEffect>();
    public string                           m_icon = string.Empty;

    public string                           m_name = string.Empty;
    public bool                             m_isDebuff = true;
    public string                           m_dotEffect = string.Empty;
    public string                           m_buffEffect = string.Empty;

    public BuffInfo(BuffData data)
    {
        m_name = data.m_name;
        m_isDebuff = data.m_isDebuff;
        m_icon = data.m_icon;
        m_dotEffect = data.m_dotHitEffect;
        m_buffEffect = data.m_buffEffect;

        m_data = BuffDatabase.GetBuffData(data.m_buffEffect);
        // A null m_data is kept as is; BuffManager.Update skips buffs without data.
        if (m_data)
        {
            // The ParticleData objects belong to the cached BuffDatabase, so this duration change
            // reaches every buff that uses the same effect name.
            foreach (ParticleData pd in m_data.m_buffParticle)
            {
                pd.duration = -1.0f;
            }
        }
    }
}
