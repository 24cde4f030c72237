/*
 * Holds one rolled star entry: its slot, quality, scaled value and a penalty label for its rank
 * within its group. The divisor and the quality ranges come from StarGroupTable, which must be
 * loaded first.
 */
using UnityEngine;
using ixtador;

public class StarGroupInfo
{
    public int m_slot;
    public int m_quality;
    public float m_value;
    public int m_groupID;//词条组id
    public string m_downNumDes;
    public StarGroupData m_data;

    public void Parse(int id, int slot, int quality, int value, int downNum)
    {
        m_groupID = id;
        m_data = Globals.Instance.StarGroupTable.GetData(m_groupID);
        m_slot = slot;
        m_quality = quality;
        // An int divided by the float divisor gives a float, e.g. raw 150 with digit 10 becomes
        // 15.
        m_value = value / m_data.m_digit;
        m_downNumDes = GetDownNumDes(downNum);        
    }

    public float GetMaxValue()
    {
        return m_data.m_maxValues[m_quality];
    }

    public float GetMinValue()
    {
        return m_data.m_minValues[m_quality];
    }

    /// <summary>
    /// Index 0, 1 or 2 picks no penalty, -20% or -40%. These match the 0.8 and 0.6 factors that
    /// StarItemInfo applies to a group's second and third entries.
    /// </summary>
    string GetDownNumDes(int index)
    {
        string[] downnums = new string[] { "", "-20%", "-40%" };
        return GUIColors.C9 + downnums[index];
    }
}
