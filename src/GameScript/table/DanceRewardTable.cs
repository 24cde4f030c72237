/*
 * Maps a dance ranking to its honor, fame and money reward. InitData stores the configured ranks
 * and keeps a separate list of those ranks. GetRankReward returns the configured row for a listed
 * rank and interpolates linearly between the two nearest listed ranks for a rank in between. For a
 * rank outside the listed range it returns an all-zero reward.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//DanceRewardConfig
public class DanceRewardData
{
	public int m_rank;
	public int m_honor;
	public int m_fame;
	public int m_money;
    public DanceRewardData()
    {
		m_honor = 0;
		m_fame = 0;
		m_money = 0;
    }
    public void Parse(DanceRewardConfig data)
    {
		m_rank = data.rank;
        m_honor = data.honor;
		m_fame = data.fame;
		m_money = data.money;
    }
}

public class DanceRewardTable : MonoBehaviour
{
    [HideInInspector]
    public Dictionary<int,DanceRewardData> m_danceRewardData;
    private DanceRewardData m_bakDanceRewardData;
    /// <summary>
    /// Starts with the configured ranks. GetRankReward inserts the queried rank temporarily, sorts
    /// the list in place, and removes the rank again before returning.
    /// </summary>
    private List<int> m_rankList;
    // Use this for initialization
	void Awake ()
	{
		m_danceRewardData = new Dictionary<int, DanceRewardData>();
        m_bakDanceRewardData = new DanceRewardData();
        m_rankList = new List<int>();
	}
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DanceRewardConfig.protodata", false);
		ProtoData<DanceRewardConfig> table = new ProtoData<DanceRewardConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) 
		{
			DanceRewardConfig record = table[i];
			DanceRewardData data = new DanceRewardData();
			data.Parse(record);
			m_danceRewardData.Add(data.m_rank, data);
		}
        m_rankList.AddRange(m_danceRewardData.Keys);
    }
	// Update is called once per frame
	void Update ()
    {
	}
    public DanceRewardData GetRankReward(int rank)
    {
        if (m_danceRewardData.ContainsKey(rank))
        {
            return m_danceRewardData[rank];
        }
        else
        {
            m_rankList.Add(rank);
            m_rankList.Sort();
            int index = m_rankList.IndexOf(rank);
            // If the rank lands at either end after sorting, it has no neighbour on one side, so
            // interpolation is impossible and the shared all-zero reward is returned.
            if (index == 0 || index == m_rankList.Count -1)
            {
                m_rankList.Remove(rank);
                return m_bakDanceRewardData;
            }
            else
            {
                int max_rank = m_rankList[index + 1];
                int min_rank = m_rankList[index - 1];
                // This is the fraction of the way from the lower rank to the higher. For example,
                // ranks 1 and 10 with fame 100 and 10 give, for rank 4, percent 3/9 and fame
                // (int)(100 - 0.333 * 90) = 70.
                float percent = (rank - min_rank) * 1.0f / (max_rank - min_rank);
                // Interpolated ranks get a fresh object, unlike the shared fallback, and its
                // m_rank stays 0.
                DanceRewardData data = new DanceRewardData();
                data.m_fame = (int)(m_danceRewardData[min_rank].m_fame - percent * (m_danceRewardData[min_rank].m_fame - m_danceRewardData[max_rank].m_fame));
                data.m_money = (int)(m_danceRewardData[min_rank].m_money - percent * (m_danceRewardData[min_rank].m_money - m_danceRewardData[max_rank].m_money));
                data.m_honor = (int)(m_danceRewardData[min_rank].m_honor - percent * (m_danceRewardData[min_rank].m_honor - m_danceRewardData[max_rank].m_honor));
                m_rankList.Remove(rank);
                return data;
            }
        }
    }
}
