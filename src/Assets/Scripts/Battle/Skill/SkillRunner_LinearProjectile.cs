/*
 * Ranged variant of SkillRunner in which damage comes from projectiles, not from fixed hit times.
 * At each scheduled projectile-particle time it launches one particle per target. Every frame it
 * moves each projectile toward its target, or toward a socket on the target. When a projectile
 * arrives it fires Hit and HitEffect for that target alone and is dropped. The skill ends only
 * when all projectiles have launched and landed and the base runner's own end conditions also
 * hold.
 */
using UnityEngine;
using System.Collections.Generic;



public class SkillRunner_LinearProjectile : SkillRunner
{
	
	/// <summary>
	/// One projectile in flight: its particle, its target, its current speed and whether it turns
	/// to face the target.
	/// </summary>
	class ProjectileInfo
	{
		public EffectSystem.ParticleEffect	m_effect;
		public Actor							m_target;
		/// <summary>
		/// Starts at 0 and is updated each frame through data.CalcVelocity.
		/// </summary>
		public float							m_velocity;
		public bool								m_lookAtTarget;
	}
	
	private int m_projectileCount;
	private List<ProjectileInfo> m_projectile = new List<ProjectileInfo>();
	protected override void Start()
	{
		base.Start();
		
		m_projectileCount = 0;
		
		// The base window's lower bound never drops below -1, so these times never fire; hits come
		// only from projectile arrival.
		m_skill.m_hitDamageTime = -999.0f;
		m_skill.m_hitEffectTime = -999.0f;
	}
	
	/// <summary>
	/// Aims at the socket named in m_targetSocket when one is configured and found; otherwise it
	/// falls back to the target's root position and logs a warning.
	/// </summary>
	private Vector3 GetTargetPosition( ProjectileInfo pi )
	{
		SkillDataBase_LinearProjectile data = m_data as SkillDataBase_LinearProjectile;
		Transform targetTransform = pi.m_target.transform;
		if( string.IsNullOrEmpty( data.m_targetSocket ) ) {
			return targetTransform.position;
		} else {
			GameObject socket = pi.m_target.GetSocket( data.m_targetSocket );
			if( null == socket ) {
				MWDebug.LogWarning( "Can not find socket: " + data.m_targetSocket );
				return targetTransform.position;
			} else {
				return socket.transform.position;
			}
		}
	}
	
	protected override void Update()
	{
		SkillDataBase_LinearProjectile data = m_data as SkillDataBase_LinearProjectile;
		
		// prevTime is captured before base.Update, because base.Update advances m_timer.
		float prevTime = m_timer;
		base.Update();
		
		List<ProjectileInfo> removeList = new List<ProjectileInfo>();
		
		foreach( ProjectileInfo pi in m_projectile ) {
			Transform projectileTransform = pi.m_effect.m_particleObject.transform;
			pi.m_velocity = data.CalcVelocity( pi.m_velocity );
			
			Vector3 dir = GetTargetPosition( pi ) - projectileTransform.position;
			float distance = dir.magnitude;
			dir.Normalize();
			
			float t = pi.m_velocity * Time.deltaTime;
			// When this frame's step would overshoot, the projectile lands. For example, at
			// distance 2, velocity 10 and dt 0.25 the step is 2.5, so the projectile snaps to the
			// target and reports its hit.
			if( t > distance ) {
				if( m_callback != null ) {
					m_callback( SkillSystem.SkillEvent.Hit, this, new Actor[] { pi.m_target } );
					m_callback( SkillSystem.SkillEvent.HitEffect, this, new Actor[] { pi.m_target } );
				}
				
				t = distance;
				pi.m_effect.m_timer = 0.0f; // stop destroy particle system
				removeList.Add( pi );
			}
			projectileTransform.position += dir * t;
			
			if( pi.m_lookAtTarget ) {
				projectileTransform.rotation = Quaternion.LookRotation( dir );
			}
		}
		
		// Removal waits until after the loop, because removing from a List while iterating it with
		// foreach throws.
		foreach( ProjectileInfo pi in removeList ) {
			m_projectile.Remove( pi );
		}
		
		// action particle
		int idx = 0;
		foreach( ParticleData p in data.m_projectileParticle ) {
			if( p.time > prevTime && p.time < m_timer ) {
				foreach( Actor a in m_targets ) {
					ProjectileInfo pi = new ProjectileInfo();
					pi.m_effect = m_actor.m_effectSystem.PlayParticleEffect( p, Vector3.zero, Quaternion.identity );
					pi.m_target = a;
					// m_lookAtTarget runs parallel to m_projectileParticle by index; missing
					// entries mean the projectile does not rotate.
					if( idx < data.m_lookAtTarget.Length ) {
						pi.m_lookAtTarget = data.m_lookAtTarget[idx];
					} else {
						pi.m_lookAtTarget = false;
					}
					
					m_projectile.Add( pi );
					++m_projectileCount;
				}
			}
			
			++idx;
		}
	}
	
	/// <summary>
	/// Every particle launches once per target, so 2 projectile particles and 3 targets need 6
	/// launches, with none still in flight.
	/// </summary>
	protected override bool SkillEnd {
		get {
			
			SkillDataBase_LinearProjectile data = m_data as SkillDataBase_LinearProjectile;
			return m_projectileCount >= data.m_projectileParticle.Length * m_targets.Length &&
					m_projectile.Count == 0 &&
					base.SkillEnd;
		}
	}
}
