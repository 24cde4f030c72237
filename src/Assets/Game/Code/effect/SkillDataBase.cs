/*
 * Serializable effect descriptors, meaning particles, models and a sound, each with timing, an
 * attach flag and a socket name, held by a SkillDataBase component. Subclasses override
 * CreateRunner so the same data drives different SkillRunner types.
 */
using UnityEngine;

[System.Serializable]
public class ParticleData
{
    public GameObject particle;
    public float time;
    public float duration;
    public bool attach;
    public string socketName = string.Empty;
}

[System.Serializable]
public class ModelData
{
	public GameObject model;
	public float time;
	public float duration;
	public bool attach;
	public string socketName = string.Empty;
}

[System.Serializable]
public class SoundEffectData
{
    public AudioClip m_clip;
    public float m_time;
}

[AddComponentMenu("M/SkillDatabase/SkillDataBase")]
public class SkillDataBase : MonoBehaviour
{
    public SoundEffectData m_actionSE;

    public ParticleData[] m_ActionParticle = new ParticleData[0];

	public ModelData[] m_ModelEffect = new ModelData[0];
	
	public bool m_useMultiHitEffect = true; // 是否有单体伤害特效
	
    /// <summary>
    /// Adds the base SkillRunner to the given object; subclasses return their own runner type.
    /// </summary>
    public virtual SkillRunner CreateRunner(GameObject obj)
    {
        return obj.AddComponent<SkillRunner>();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
