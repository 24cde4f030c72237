/*
 * Maps ranks to fame and money rewards loaded from the rank reward config. A rank listed in the
 * config returns its row. A rank between two listed ranks gets linearly interpolated values, and a
 * rank outside the listed range gets a shared zero-valued reward. m_rankList mirrors the
 * dictionary keys and serves as a scratch sorted list during lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class RankRewardData
{
    public int m_rank;
    public int m_fame;
    public int m_money;

    public RankRewardData()
    {
        m_fame = 0;
        m_money = 0;
    }
    public void Parse(ixtador.RankRewardConfig data)
    {
        m_rank = data.rank;
        m_fame = data.fame;
        m_money = data.money;
    }
}

public class RankRewardTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, RankRewardData> m_RankRewardData;
    private RankRewardData m_bakRankRewardData;
    private List<int> m_rankList;

    void Awake()
    {
        m_RankRewardData = new Dictionary<int, RankRewardData>();
        m_bakRankRewardData = new RankRewardData();
        m_rankList = new List<int>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "RankRewardConfig.protodata");

        ProtoData<ixtador.RankRewardConfig> protoTableConfig = new ProtoData<ixtador.RankRewardConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.RankRewardConfig info = protoTableConfig[i];
            RankRewardData pd = new RankRewardData();
            pd.Parse(info);
            m_RankRewardData.Add(pd.m_rank, pd);
        }
        m_rankList.AddRange(m_RankRewardData.Keys);
    }

    void Update()
    {
    }

    public RankRewardData GetRankReward(int rank)
    {
        if (m_RankRewardData.ContainsKey(rank))
        {
            return m_RankRewardData[rank];
        }
        
        // The rank is inserted temporarily and the list sorted to find its neighbours. Each path
        // below removes it again, so the list goes back to holding just the keys.
        m_rankList.Add(rank);
        m_rankList.Sort();

        int index = m_rankList.IndexOf(rank);
        if (index == 0 || index == m_rankList.Count - 1)
        {
            m_rankList.Remove(rank);
            return m_bakRankRewardData;
        }
        
        int after = m_rankList[index + 1];
        int befroe = m_rankList[index - 1];

        // Fraction of the way between the neighbours. Listed ranks 10 (fame 1000, money 500) and
        // 20 (fame 600, money 300) give rank 15 an fN of 0.5, fame 800 and money 400, truncated to
        // int.
        float fN = (float)(rank - befroe) / (float)(after - befroe);
        RankRewardData rr = new RankRewardData();
        rr.m_fame = (int)(m_RankRewardData[befroe].m_fame - fN * (m_RankRewardData[befroe].m_fame - m_RankRewardData[after].m_fame));
        rr.m_money = (int)(m_RankRewardData[befroe].m_money - fN * (m_RankRewardData[befroe].m_money - m_RankRewardData[after].m_money));
        m_rankList.Remove(rank);
        return rr;
    }
}
