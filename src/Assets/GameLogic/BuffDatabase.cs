/*
 * Caches BuffDatabase components by effect name in a static dictionary. The first request for a
 * name loads a GameObject through the bundle manager, from SkillPrefab when streaming is on and
 * BuffPrefab otherwise, and takes its BuffDatabase component; later requests return the cached
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffDatabase : MonoBehaviour
{
    public ParticleData[]   m_buffParticle;

    private static Dictionary<string, BuffDatabase> ms_buffs = new Dictionary<string, BuffDatabase>();
    public static BuffDatabase GetBuffData(string buffEffect)
    {
        if (string.IsNullOrEmpty(buffEffect))
        {
            return null;
        }
        BuffDatabase buffDB = null;
        if (!BuffDatabase.ms_buffs.TryGetValue(buffEffect, out buffDB))
        {
            string typeName = "SkillPrefab";
            if (!GameDefine.IsUseStream())
            {
                typeName = "BuffPrefab";
            }
            GameObject buffGo = Globals.Instance.BundleManager.LoadResource(typeName, buffEffect, false, typeof(GameObject)) as GameObject;
            buffDB = buffGo.GetComponent<BuffDatabase>();
            // A prefab without the component is not cached, so the next call for that name loads
            // it again.
            if (buffDB)
            {
                BuffDatabase.ms_buffs.Add(buffEffect, buffDB);
            }
        }

        return buffDB;
    }
}
