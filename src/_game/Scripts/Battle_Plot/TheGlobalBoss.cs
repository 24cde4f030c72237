/*
 * Data holders for a boss: BossInfo carries its state and a list of BossRankInfo entries, each
 * holding a player's uid, damage and rank, and GetRankInfo finds an entry by uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossRankInfo
{
	public int m_damage;

	public string m_name;

	public int m_uid;

	public int m_rank;

	public string GetName()
	{
		// The name is filled on first use from the player found by m_uid, then cached.
		if (string.IsNullOrEmpty(this.m_name))
		{
			Actor actor = Globals.Instance.PlayerManager.FindPlayer(this.m_uid);
			this.m_name = actor.m_Property.m_name;
		}
		return this.m_name;
	}
}

[Serializable]
public class BossInfo
{
	public int m_sceneId;

	public float m_startCoolTime;

	public float m_coolTime;

	public int m_level;

	public int m_maxHp;

	public int m_hp;

	public int m_selfDamage;

	public int m_inspireCnt;

	public int m_reviveCnt;

	public string m_bossName;

	public List<BossRankInfo> m_ranks = new List<BossRankInfo>();

	public List<int> m_killers = new List<int>();

	public BossRankInfo GetRankInfo(int uid)
	{
		// Returns the first entry with a matching uid, or null when there is none.
		return this.m_ranks.Find((BossRankInfo bri) => bri.m_uid == uid);
	}
}
