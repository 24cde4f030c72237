/*
 * Loads rows keyed by count, each holding a cost and a cool-down, and returns the row for a given
 * count or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardCountData
{
    public int m_count;
    public int m_costRmb;
    public int m_coolTime;

    public void Parse(ixtador.GuardCountConfig data)
    {
        // The config's id serves both as the count and as the dictionary key.
        m_count = data.id;
        m_costRmb = data.costRmb;
        m_coolTime = data.coolDown;
    }
}

public class GuardCountTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, GuardCountData> m_GuardCounts;

    void Awake()
    {
        m_GuardCounts = new Dictionary<int, GuardCountData>();
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "GuardCountConfig.protodata");
        ProtoData<ixtador.GuardCountConfig> serializer = new ProtoData<ixtador.GuardCountConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.GuardCountConfig info = serializer[i];
            GuardCountData data = new GuardCountData();
            data.Parse(info);

            //添加到字典里
            m_GuardCounts.Add(data.m_count, data);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns null for a count not in the table, so callers must check the result.
    /// </summary>
    public GuardCountData GetGuardCountByCount(int count)
    {
        if (m_GuardCounts.ContainsKey(count))
        {
            return m_GuardCounts[count];
        }
        return null;
    }
}
