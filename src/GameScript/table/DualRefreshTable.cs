/*
 * Maps a level to its refresh cost from DualRefreshConfig rows and tracks the largest cost while
 * loading. GetCost answers levels without a row with that largest cost, or 0 when no rows were
 * loaded. Requests beyond the configured levels are therefore charged the highest listed price.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//DualRefreshConfig
public class DualRefreshTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, int> m_DualRefreshs;
    private int m_maxCost = 0;

    // Use this for initialization
    void Awake()
    {
        m_DualRefreshs = new Dictionary<int, int>();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DualRefreshConfig.protodata", false);
		ProtoData<DualRefreshConfig> table = new ProtoData<DualRefreshConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) 
		{
			DualRefreshConfig record = table[i];
            // Dictionary.Add throws if two rows share an id.
            m_DualRefreshs.Add(record.id, record.cost);
            if (record.cost > m_maxCost)
                m_maxCost = record.cost;
		}
    }
    // Update is called once per frame
    void Update()
    {
	}
    public int GetCost(int level)
    {
        if (m_DualRefreshs.ContainsKey(level))
            return m_DualRefreshs[level];
        else
            return m_maxCost;
    }
}
