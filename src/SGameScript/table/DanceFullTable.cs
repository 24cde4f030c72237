/*
 * Looks up the premium price for a given count from DanceFullConfig rows, which are keyed by their
 * count. A count without its own row is charged the price of the row whose count is -1, so the
 * asset needs that row for such lookups to succeed.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//DanceFullConfig
public class DanceFullData
{
    public int m_count;
    public int m_rmb;
    public DanceFullData()
    {
    }
    public void Parse(DanceFullConfig data)
    {
        m_count = data.count;
        m_rmb = data.rmb;
    }
}

public class DanceFullTable : MonoBehaviour
{
    [HideInInspector]
    public Dictionary<int, DanceFullData> m_danceFullData;

    // Use this for initialization
    void Awake()
    {
        m_danceFullData = new Dictionary<int, DanceFullData>();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DanceFullConfig.protodata", false);
		ProtoData<DanceFullConfig> table = new ProtoData<DanceFullConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) 
		{
			DanceFullConfig record = table[i];
			DanceFullData data = new DanceFullData();
			data.Parse(record);
			// Entries are keyed by count, so each count may appear in only one row.
			m_danceFullData.Add(data.m_count, data);
		}
    }
    // Update is called once per frame
    void Update()
    {
    }
    public int GetDanceFullRMBByCount(int count)
    {
        if (m_danceFullData.ContainsKey(count))
            return m_danceFullData[count].m_rmb;
        // Dictionary indexing throws KeyNotFoundException when no row with count -1 exists.
        return m_danceFullData[-1].m_rmb;
    }
}
