/*
 * Loads the star use settings (id, cost and cooldown) into a map that Awake creates and InitData
 * fills, and answers lookups by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarUseData
{
    public int m_id;
    public int m_costRmb;
    public int m_coolDown;

    public void Parse(ixtador.StarUseConfig data)
    {
        m_id = data.id;
        m_costRmb = data.costRmb;
        m_coolDown = data.coolDown;
    }
}

public class StarUseTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, StarUseData> m_StarUseData;

    void Awake()
    {
        m_StarUseData = new Dictionary<int, StarUseData>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarUseConfig.protodata");
        ProtoData<ixtador.StarUseConfig> pData = new ProtoData<ixtador.StarUseConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.StarUseConfig data = pData[i];
            StarUseData staruseData = new StarUseData();
            staruseData.Parse(data);
            // An id that repeats in the config throws on Add and ends the load part-way.
            m_StarUseData.Add(staruseData.m_id,staruseData);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id, so callers must check the result.
    /// </summary>
    public StarUseData GetData(int id)
    {
        if (m_StarUseData.ContainsKey(id))
        {
            return m_StarUseData[id];
        }
        return null;
    }
}
