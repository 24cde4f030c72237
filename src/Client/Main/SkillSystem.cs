using UnityEngine;
using ixtador;

public class SkillSystem : MonoBehaviour {

	// Events when Skill performed
	public enum SkillEvent	
	{
		Hit,
		RunnerEnd,
		HitEffect
	};
	
	public delegate void OnSkillCallback(SkillEvent evt, SkillRunner runner, params Actor[] targets);
	
	public Actor m_Actor;
	public SkillDataManager m_skillDataMgr;

	// Use this for initialization
	void Start () {
		// Both fields are filled in Start, so SkillStart must not run before this object's Start.
		m_Actor = gameObject.GetComponent<Actor>();
		m_skillDataMgr = Globals.Instance.SkillDataManager;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Call this to start skill
	/// </summary>
	/// <param name="skillID"> Skill ID </param>
	/// <param name="targets"> Target Actor(s) </param>
	public void SkillStart(int skillID, Actor[] targets, SkillData skillData, OnSkillCallback callback)
	{
		// skill
		SkillDataBase pSkillData = m_skillDataMgr.GetSkillData(skillData.m_actionEffect);
		// The lookup uses skillData.m_actionEffect, not skillID. If no data is found, nothing
		// starts.
		if(pSkillData)
		{
			// skill start
			m_Actor.StartSkill(pSkillData, targets, skillData, callback);
		}
	}
}
