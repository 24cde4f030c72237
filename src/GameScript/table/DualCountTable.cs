/*
 * Maps a level to its premium cost from DualCountConfig rows and remembers the highest cost seen
 * while loading. A level with no row is charged that highest cost, or 0 if the table is empty. For
 * example, rows for levels 1 to 5 costing 10 to 50 make level 9 cost 50.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//DualCountConfig
public class DualCountTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, int> m_DualCounts;
    private int m_maxCost = 0;

    void Awake()
    {
        m_DualCounts = new Dictionary<int, int>();
    }

    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DualCountConfig.protodata", false);
		ProtoData<DualCountConfig> table = new ProtoData<DualCountConfig>(text.bytes);
		for (int i=0; i<table.Count; i++) 
		{
			DualCountConfig record = table[i];
            // Dictionary.Add throws if two rows share an id.
            m_DualCounts.Add(record.id, record.costRmb);
            if (record.costRmb > m_maxCost)
                m_maxCost = record.costRmb;
		}
    }

    void Update()
    {
	}

    public int GetCostRmb (int level)
    {
        if (m_DualCounts.ContainsKey(level))
            return m_DualCounts[level];
        else
            return m_maxCost;
    }
}
