/*
 * Loads guard item rows keyed by id, each with costs for counts 5, 10 and 20, and returns a row by
 * id or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardItemData
{
    public int m_lockCost5;
    public int m_lockCost10;
    public int m_lockCost20;
    public int m_id;
    public void Parse(ixtador.GuardItemConfig data)
    {
        m_id = data.id;
        m_lockCost5 = data.lockCost5;
        m_lockCost10 = data.lockCost10;
        m_lockCost20 = data.lockCost20;
    }

    /// <summary>
    /// Only 5 and 10 are matched exactly. Every other count, whether 20 or, for example, 7, gets
    /// the 20 cost.
    /// </summary>
    public int GetCostByCount(int count)
    {
        if (count == 5)
        {
            return m_lockCost5;
        }
        else if (count == 10)
        {
            return m_lockCost10;
        }
        else
        {
            return m_lockCost20;
        }
    }
}

public class GuardItemTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, GuardItemData> m_GuardItems;

    void Awake()
    {
        m_GuardItems = new Dictionary<int, GuardItemData>();
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "GuardItemConfig.protodata");
        ProtoData<ixtador.GuardItemConfig> serializer = new ProtoData<ixtador.GuardItemConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.GuardItemConfig info = serializer[i];
            GuardItemData data = new GuardItemData();
            data.Parse(info);
            //添加到字典里
            m_GuardItems.Add(data.m_id, data);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id, so callers must check the result.
    /// </summary>
    public GuardItemData GetGuardItemById(int id)
    {
        if (m_GuardItems.ContainsKey(id))
        {
            return m_GuardItems[id];
        }
        return null;
    }
}
