/*
 * Loads the diamond price for each reset count and sorts the rows by count, so GetCostRmb can find
 * a price with a forward scan. InitData must run before GetCostRmb, because the scan relies on
 * that order.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class AdventureRefreshData
{
    public int m_count;
    public int m_rmb;
    public AdventureRefreshData() { }

    public void Parse(ixtador.AdventureRefresh data)
    {
        m_count = data.count;
        m_rmb = data.rmb;
    }
}
public class AdventureRefreshTable : MonoBehaviour
{
    [HideInInspector]
    private List<AdventureRefreshData> m_AdventureRefreshData;

    void Awake()
    {
        m_AdventureRefreshData = new List<AdventureRefreshData>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "AdventureRefresh" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<AdventureRefresh> pd = new ProtoData<AdventureRefresh>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            AdventureRefresh data = pd[i];
            AdventureRefreshData d = new AdventureRefreshData();
            d.Parse(data);
            m_AdventureRefreshData.Add(d);
        }
        m_AdventureRefreshData.Sort(Compare);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private int Compare(AdventureRefreshData data1, AdventureRefreshData data2)
    {
        if (data1.m_count > data2.m_count)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// 获取重置冒险花费钻石数
    /// </summary>
    public int GetCostRmb(int count)
    {
        // Price the next reset: the number of resets done so far plus one.
        count++;
        for (int i = 0; i < m_AdventureRefreshData.Count; i++)
        {
            AdventureRefreshData data = m_AdventureRefreshData[i];
            //从小至大排序，如果当前索引的count大于当前数那么寻找上一个的count
            if (data.m_count > count)
            {
                int index = i - 1 >= 0 ? i - 1 : 0; //防止-1时数组越界
                return m_AdventureRefreshData[index].m_rmb;
            }
        }
        // A count at or above the largest configured count ends up here and gets this fixed price.
        return 200;   //通用数值
    }
}
