/*
 * Caches HitDatabase components (hit particles, models and sound) by hit name in a static
 * dictionary. An uncached name is loaded through the bundle manager, from SkillPrefab when
 * streaming is on and HitPrefab otherwise, and it is stored only if the component is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitDatabase : MonoBehaviour
{
    public ParticleData[]   m_hitParticle;
    public ModelData[]      m_hitModel;
    public AudioClip        m_hitSE;
    private static Dictionary<string, HitDatabase> ms_hits = new Dictionary<string, HitDatabase>();

    public static HitDatabase GetHitData(string hitName)
    {
        HitDatabase hitDB = null;
        // A null or empty name returns null without touching the cache.
        if (string.IsNullOrEmpty(hitName))
        {
            return null;
        }
        if (!HitDatabase.ms_hits.TryGetValue(hitName, out hitDB))
        {
            string typeName = "SkillPrefab";
            if (!GameDefine.IsUseStream())
            {
                typeName = "HitPrefab";
            }
            GameObject hitGo = Globals.Instance.BundleManager.LoadResource(typeName, hitName, false, typeof(GameObject)) as GameObject;
            hitDB = hitGo.GetComponent<HitDatabase>();
            if (hitDB)
            {
                HitDatabase.ms_hits.Add(hitName, hitDB);
            }
        }

        return hitDB;
    }
}
