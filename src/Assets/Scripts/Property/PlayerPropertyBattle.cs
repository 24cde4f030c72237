/*
 * Holds an actor's battle state: health, combat points, server death flag and its two skills. The
 * unit type is derived from flags on the sibling PropertyManager that Awake fetches, so UnitType
 * depends on that component being present.
 */
using UnityEngine;


	public class PlayerPropertyBattle : MonoBehaviour {
		
		public PropertyManager m_parentPro;
		
		public float maxHealth = 100;
		public float health;
		public int m_maxCp = 60;
		public int m_cp;
		public bool m_serverDead;
		public SkillData m_norSkill;
		public SkillData m_speSkill;
		
		//battle only attribute
		[System.Flags]
		public enum BattleUnitType {
	       Melee = 0, 
		   Range = 1,
		   Mag = 2,
		   Elite = 8,
		   Boss = 4
		}
		
		/// <summary>
		/// The base kind is Mag when magic, else Range when long-ranged, else Melee (0). Elite and
		/// Boss are OR'ed on top, so a magic boss gives Mag|Boss = 6.
		/// </summary>
		public BattleUnitType UnitType {
			get {
				BattleUnitType type = BattleUnitType.Melee;
				if (m_parentPro.m_isMagic) {
					type = BattleUnitType.Mag;
				} else if (m_parentPro.m_isLong) {
					type = BattleUnitType.Range;
				}
				if (m_parentPro.m_isElite) {
					type |= BattleUnitType.Elite;
				}
				if (m_parentPro.m_isBoss) {
					type |= BattleUnitType.Boss;
				}
				return type;
			}
		}

		// Use this for initialization
		void Awake () {
			m_parentPro = GetComponent<PropertyManager>();
			
		}
		
		void Start () {
	
		}
		
		void Update () {
	
		}
		
		/// <summary>
		/// Starts a battle at full health and clears the server death flag. OnHit subtracts without
		/// clamping, so health can go below zero.
		/// </summary>
		void StartBattle(float hp){maxHealth = health = hp; m_serverDead = false;}
		void OnHit(int damage){health -= damage;}
		
		/// <summary>
		/// Returns 0 unless both skills are set. Otherwise it gives the number of normal-skill
		/// uses, rounded up, needed to fill the CP cap: 60 CP with an energy of 25 gives ceil(2.4)
		/// = 3.
		/// </summary>
		public int GetGSkillForFSkill() {
			if (m_norSkill == null || m_speSkill == null) {
				return 0;
			}
			return Mathf.CeilToInt(m_maxCp / (float)m_norSkill.m_energy);
		}
	}
