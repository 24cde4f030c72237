/*
 * Projectile skill data that attaches a SkillRunner_LinearProjectile and gives the per-frame
 * speed.
 */
using UnityEngine;

[AddComponentMenu("M/SkillDatabase/LinearProjectile")]
public class SkillDataBase_LinearProjectile : SkillDataBase
{
    public ParticleData[] m_projectileParticle;

    public float m_initVelocity;
    public float m_acceleration;
    public float m_maxVelocity;

    public string m_targetSocket;

    public bool[] m_lookAtTarget;

    public override SkillRunner CreateRunner(GameObject obj)
    {
        return obj.AddComponent<SkillRunner_LinearProjectile>();
    }

    /// <summary>
    /// For example, speed 5, acceleration 10 and deltaTime 0.02 give 5.2. The result is capped
    /// above at m_maxVelocity but has no lower bound.
    /// </summary>
    public float CalcVelocity(float currentVel)
    {
        currentVel += m_acceleration * Time.deltaTime;
        if (currentVel > m_maxVelocity)
            currentVel = m_maxVelocity;
        return currentVel;
    }
}
