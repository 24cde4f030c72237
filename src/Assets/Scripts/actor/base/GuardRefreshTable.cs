/*
 * Maps a refresh count to its cost, and keeps the highest cost seen for counts missing from the
 * table.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardRefreshTable : MonoBehaviour {
    [HideInInspector]
    private Dictionary<int, int> m_GuardRefreshCountCosts;
    private int m_maxValue;
    void Awake()
    {
        m_GuardRefreshCountCosts = new Dictionary<int, int>();
        m_maxValue = 0;
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "GuardRefreshConfig.protodata");
        ProtoData<ixtador.GuardRefreshConfig> serializer = new ProtoData<ixtador.GuardRefreshConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.GuardRefreshConfig info = serializer[i];
            m_GuardRefreshCountCosts.Add(info.id, info.cost);
            // Tracks the highest cost over all loaded rows.
            m_maxValue = Mathf.Max(m_maxValue, info.cost);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Unknown counts, such as those past the last row, cost the maximum. With an empty table this
    /// is 0.
    /// </summary>
    public int GetCostByCount(int count)
    {
        if (m_GuardRefreshCountCosts.ContainsKey(count))
        {
            return m_GuardRefreshCountCosts[count];
        }
        return m_maxValue;
    }
}
