/*
 * Loads SignConfig rows into a dictionary keyed by sign ID; GetSignData returns null for an
 * unknown ID and GetSignList returns a fresh list of all entries.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class SignTable : MonoBehaviour
{

    [HideInInspector]
    private Dictionary<int, SignData> m_SignData;

    void Awake()
    {
        m_SignData = new Dictionary<int, SignData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SignConfig.protodata", false);
        ProtoData<SignConfig> metaDatas = new ProtoData<SignConfig>(asset.bytes);
        for (int i = 0; i < metaDatas.Count; i++)
        {
            SignConfig data = metaDatas[i];
            SignData sign = new SignData();
            sign.Parse(data);
            // Add throws on a duplicate sign ID.
            m_SignData.Add(sign.m_id, sign);
        }
    }

    void Update()
    {
    }

    public SignData GetSignData(int id)
    {
        if (m_SignData.ContainsKey(id))
        {
            return m_SignData[id];
        }

        return null;
    }

    public List<SignData> GetSignList()
    {
        List<SignData> sign = new List<SignData>();

        // Order follows dictionary enumeration, not ID order.
        foreach (KeyValuePair<int, SignData> sd in m_SignData)
        {
            sign.Add(sd.Value);
        }

        return sign;
    }
}
