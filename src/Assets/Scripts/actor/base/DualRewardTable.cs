/*
 * Holds duel ranking rewards keyed by rank, loaded from a protobuf asset. A rank query is answered
 * exactly when that rank is configured, and otherwise by linear interpolation between the two
 * nearest configured ranks. Awake creates the containers, InitData fills them and GetData reads
 * them, so InitData must run after Awake and before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 决斗排行奖励
/// </summary>
public class DualRewardTable : MonoBehaviour
{

	// 变量
	[HideInInspector]
	private Dictionary<int, DualRewardData> m_DualRewardData;
	/// <summary>
	/// Configured ranks. GetData inserts the queried rank here for a moment and removes it again
	/// before returning.
	/// </summary>
	private List<int> m_rankList;
	/// <summary>
	/// Shared all-default reward, returned for ranks outside the configured range.
	/// </summary>
	private DualRewardData m_bakRankRewardData;

	void Awake()
	{
		m_DualRewardData = new Dictionary<int, DualRewardData>();
		m_rankList = new List<int> ();
		m_bakRankRewardData = new DualRewardData ();
	}

	public void InitData()
	{
		TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DualRewardConfig.protodata");
		ProtoData<ixtador.DualRewardConfig> serializer = new ProtoData<ixtador.DualRewardConfig>(file.bytes);
		for (int i = 0; i < serializer.Count; ++i)
        {
			ixtador.DualRewardConfig info = serializer[i];
			DualRewardData data = new DualRewardData();
			data.Parse(info);
			
			// Add throws if a rank appears twice, which ends the load partway.
			m_DualRewardData.Add(data.m_rank, data);
        }
		m_rankList.AddRange (m_DualRewardData.Keys);
	}

	void Update()
    {
    }

	/// <summary>
	/// 根据名次获取配置数据
	/// </summary>
	public DualRewardData GetData(int rank)
	{
		if (m_DualRewardData.ContainsKey (rank))
		{
			return m_DualRewardData[rank];
		}

		// Sorting on each call means the dictionary's key order does not matter. The queried
		// rank's position in the sorted list then gives its two neighbours.
		m_rankList.Add (rank);
		m_rankList.Sort ();
		int index = m_rankList.IndexOf (rank);
		// A rank below the smallest or above the largest configured rank has no neighbour on one
		// side. With an empty table every rank ends up here.
		if (index == 0 || index == m_rankList.Count - 1) {
			m_rankList.Remove (rank);
			return m_bakRankRewardData;
		}
		int upId = m_rankList [index + 1];
		int downId = m_rankList [index - 1];
		// Example: configured ranks 10 (star 100) and 20 (star 50), query 15. Then p = 0.5 and
		// star = 100 - 0.5 * 50 = 75. The casts below truncate toward zero.
		float p = ((float)rank - (float)downId) / (upId - downId);

		DualRewardData rankRewardData = new DualRewardData ();
		rankRewardData.m_star = (int)(m_DualRewardData [downId].m_star - p * (m_DualRewardData [downId].m_star - m_DualRewardData [upId].m_star));
		rankRewardData.m_money = (int)(m_DualRewardData [downId].m_money - p * (m_DualRewardData [downId].m_money - m_DualRewardData [upId].m_money));
		rankRewardData.m_honor = (int)(m_DualRewardData [downId].m_honor - p * (m_DualRewardData [downId].m_honor - m_DualRewardData [upId].m_honor));
		rankRewardData.m_rank = rank;

		m_rankList.Remove (rank);
		return rankRewardData;
	}
}
