/*
 * Loads the pay-talent config rows from the ClientProto bundle into a dictionary keyed by each
 * row's count, for lookup by count. Awake creates the dictionary, so it must run before InitData
 * fills it.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class PayTalentTable : MonoBehaviour
{
    [HideInInspector]private Dictionary<int, PayTalentData> m_PayTalentData;

    void Awake()
    {
        m_PayTalentData = new Dictionary<int, PayTalentData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PayTalentConfig.protodata");

        ProtoData<ixtador.PayTalentConfig> protoTableConfig = new ProtoData<ixtador.PayTalentConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.PayTalentConfig info = protoTableConfig[i];
            PayTalentData pd = new PayTalentData();
            pd.Parse(info);
            m_PayTalentData.Add(pd.m_count, pd);
        }
    }

    void Update()
    {
    }

    public PayTalentData GetPayTalentDataByCount(int count)
    {
        if (m_PayTalentData.ContainsKey(count))
        {
            return m_PayTalentData[count];
        }
        // Unknown counts fall back to the row stored under key -1; without such a row this indexer
        // throws KeyNotFoundException.
        return m_PayTalentData[-1];
    }
}
