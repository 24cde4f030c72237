/*
 * Drives one skill cast frame by frame: Start picks and plays the caster's animation and records
 * its length, then each Update moves a clock forward. Any particle, model effect, sound, hit or
 * hit effect whose scheduled time falls inside that frame's time window fires. Hits are reported
 * through m_callback. When every scheduled effect has fired and the animation time is used up,
 * Update sends RunnerEnd and destroys the runner's GameObject.
 */
using UnityEngine;


public class SkillRunner : MonoBehaviour
{
	public SkillDataBase	m_data;
	public SkillData		m_skill;
	public Actor			m_actor;
	public Actor[]			m_targets;
	public SkillSystem.OnSkillCallback	m_callback;
	
	/// <summary>
	/// Seconds since the cast began; Start sets it to -1 so events scheduled at time 0 still fall
	/// inside the first window (-1, deltaTime).
	/// </summary>
	protected float			m_timer;
	/// <summary>
	/// Counts of effects fired so far; SkillEnd compares them against the array lengths in m_data.
	/// </summary>
	protected int			m_actionParticleCount;
	protected int			m_modelEffectCount;
	/// <summary>
	/// Counts down from the animation clip length; it stays 0 when the clip is missing, so the
	/// first Update makes it negative and the animation no longer holds the skill open.
	/// </summary>
	protected float			m_actionTimer;
	protected string		m_skillanim;
	
	protected virtual void Start()
	{
		m_timer = -1.0f;
		
		string anim = "";
		PropertyManager prop = m_actor.m_Property;
		if( m_skill.m_isNoramlAttack ) {
			// With both attack animations set, each has a 50% chance; otherwise m_normalAttack1 is
			// used as is, even when empty.
			if( !string.IsNullOrEmpty( prop.m_normalAttack1 ) &&
				!string.IsNullOrEmpty( prop.m_normalAttack2 )) {
				if( UnityEngine.Random.Range( 0, 100 ) < 50 ) {
					anim = prop.m_normalAttack1;
				} else {
					anim = prop.m_normalAttack2;
				}
			} else {
				anim = prop.m_normalAttack1;
			}
		}else if( m_skill.m_isSpecial ) {
			anim = prop.m_specialSkill;
		} else {
			anim = prop.m_normalSkill;
		}
		m_skillanim = anim;
		m_actor.m_animController.PlaySkillAnim( anim, false );
		
		// Reads the clip back by name to get its length, because PlaySkillAnim returns nothing
		// here.
		if (null == m_actor.m_animController.m_animation[anim])
		{
			Debug.LogError( "anim not found: " + anim + "   actorId: " + m_actor.m_Property.iId + " jobid: " + m_actor.m_Property.m_jobID );
		}
		else
		{
			m_actionTimer = m_actor.m_animController.m_animation[anim].length;
		}
	}
	
	protected virtual void Update()
	{
		// End is checked before the clock moves, so the last frame's effects are fired one frame
		// before RunnerEnd is sent.
		if( SkillEnd ) {
			if( m_callback != null ) {
				m_callback( SkillSystem.SkillEvent.RunnerEnd, this, null );
			}
		
			Destroy( gameObject );
			return;
		}
		
		// Each event fires in the frame where prevTime < time < m_timer. With dt 0.1, a time of
		// 0.25 fires in the window (0.2, 0.3).
		float prevTime = m_timer;
		if( m_timer < 0.0f ) {
			m_timer = 0.0f;
		}
		m_timer += Time.deltaTime;
		m_actionTimer -= Time.deltaTime;
		
		foreach( ParticleData p in m_data.m_ActionParticle ) {
			if( p.time > prevTime && p.time < m_timer ) {
				m_actor.m_effectSystem.PlayParticleEffect( p, Vector3.zero, Quaternion.identity );
				++m_actionParticleCount;
			}
		}
		
		// play se
		if( m_data.m_actionSE.m_time > prevTime && m_data.m_actionSE.m_time < m_timer ) {
			if( null != m_data.m_actionSE.m_clip ) {
				Globals.Instance.SoundManager.PlaySE( m_data.m_actionSE.m_clip, m_actor.transform.position );
			}
		}
		
		// m_targets is passed as the hit list; a subclass can keep these events from firing by
		// moving the times below -1.
		if( m_skill.m_hitDamageTime > prevTime && m_skill.m_hitDamageTime < m_timer ) {
			if( m_callback != null ) {
				m_callback( SkillSystem.SkillEvent.Hit, this, m_targets );
			}
		}

		if( m_skill.m_hitEffectTime > prevTime && m_skill.m_hitEffectTime < m_timer ) {
			if( m_callback != null ) {
				m_callback( SkillSystem.SkillEvent.HitEffect, this, m_targets );
			}
		}
		
		foreach( ModelData m in m_data.m_ModelEffect ) {
			if( m.time > prevTime && m.time < m_timer ) {
				m_actor.m_effectSystem.PlayModelEffect( m, Vector3.zero, Quaternion.identity );
				++m_modelEffectCount;
			}
		}
	}
	
	protected virtual bool SkillEnd {
		get {
			
			return m_actionParticleCount >= m_data.m_ActionParticle.Length &&
					m_modelEffectCount >= m_data.m_ModelEffect.Length &&
					m_actionTimer < 0.0f;
		}
	}
}
