/*
 * Loads paid-PVP price rows from PayPvpConfig, keyed by purchase count, and returns the row for a
 * count. A count with no row of its own falls back to the row keyed -1, which must be in the data
 * or the indexer throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// 充值Pvp数据结构
/// </summary>
public class PayPvpData
{
    public int m_count;
    public int m_rmb;

    public PayPvpData()
    {

    }

    public void Parse(PayPvpConfig data)
    {
        m_count = data.count;
        m_rmb = data.rmb;
    }
}

/// <summary>
/// 充值Pvp表
/// </summary>
public class PayPvpTable : MonoBehaviour
{
    //充值Pvp数据表， 以次数为键
    [HideInInspector]
    private Dictionary<int, PayPvpData> m_PayPvpData;

    void Awake()
    {
        m_PayPvpData = new Dictionary<int, PayPvpData>();
    }

    //初始化数据
    public void InitData()
    {
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PayPvpConfig.protodata", false);
        ProtoData<PayPvpConfig> data = new ProtoData<PayPvpConfig>(textAsset.bytes);
        for (int i = 0; i < data.Count; ++i)
        {
            PayPvpConfig payData = data[i];
            PayPvpData pd = new PayPvpData();
            pd.Parse(payData);
            // Add throws if two rows share a count.
            m_PayPvpData.Add(pd.m_count, pd);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    //通过次数获取充值Pvp数据
    public PayPvpData GetPayPvpDataByCount(int count)
    {
        // With rows for counts 1, 2 and -1, a query for count 5 returns the -1 row.
        if (m_PayPvpData.ContainsKey(count))
        {
            return m_PayPvpData[count];
        }
        else
        {
            return m_PayPvpData[-1];
        }
    }
}
