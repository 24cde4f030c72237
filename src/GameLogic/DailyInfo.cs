/*
 * Holds daily counters per type, with an ordered list for iteration and a map from type for
 * lookup, which AddItem and SetItem keep in step.
 */
using System.Collections.Generic;

public class DailyItem
{
    public int m_type;  //类型
    public int m_cnt;   //次数
    public int m_back;  //返回次数
    public int m_useCnt;    //已用次数
}

public class DailyInfo
{
    private List<DailyItem> m_items = new List<DailyItem>();

    private Dictionary<int, DailyItem> m_itemsMap = new Dictionary<int, DailyItem>();

    public void Clear()
    {
        m_items.Clear();
        m_itemsMap.Clear();
    }

    public void AddItem(DailyItem di)
    {
        m_items.Add(di);
        // AddItem does not check for duplicates: a second item of the same type is appended to the
        // list, and the map then points at the newer one.
        m_itemsMap[di.m_type] = di;

    }

    public void SetItem(DailyItem di)
    {
        // SetItem replaces the first list entry with the same type, or appends through AddItem
        // when there is none.
        for (int i = 0;i < m_items.Count;++i)
        {
            if (m_items[i].m_type == di.m_type)
            {
                m_items[i] = di;
                m_itemsMap[di.m_type] = di;
                return;
            }
        }
        AddItem(di);
    }

    public DailyItem GetItem(int type)
    {
        DailyItem di;
        if(m_itemsMap.TryGetValue(type,out di))
        {
            return di;
        }
        return null;
    }

    public List<DailyItem> Items
    {
        get { return m_items; }
    }
}
