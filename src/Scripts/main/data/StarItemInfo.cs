/*
 * Decodes a star item's flat server list into StarGroupInfo entries per slot and a weighted total
 * per group. Entries that share a group are ranked by value. The second and third are cut to 80%
 * and 60% before summing. Parse also decides whether the gold unlock holds, and it needs
 * StarItemTable and StarGroupTable loaded first.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// Pairs a slot with its scaled value, so a group's entries can be sorted and later matched back to
/// their slots.
/// </summary>
public class SlotToValue
{
    public int m_slot;
    public float m_value;

    public SlotToValue(int slot, float value)
    {
        m_slot = slot;
        m_value = value;
    }
}

public class StarItemInfo
{
    public int m_id;
    public bool m_unlockGold;
    public Dictionary<int, StarGroupInfo> m_groupList = new Dictionary<int, StarGroupInfo>();
    public Dictionary<int, float> m_typeValue = new Dictionary<int, float>(); 
    public StarItemData m_data;

    public void Parse(int id, List<int> list)
    {
        m_id = id;
        m_data = Globals.Instance.StarItemTable.GetData(m_id);
        m_unlockGold = true;
        Dictionary<int, List<SlotToValue>> dic = new Dictionary<int, List<SlotToValue>>();
        // Each entry takes three ints: slot, group id times ten plus quality, and raw value.
        // Leftover ints beyond a multiple of three are ignored.
        int grpoupCount = list.Count / 3;

        // The gold unlock needs at least m_starCount entries, and, as checked below, every quality
        // must be 3 or more.
        if (grpoupCount < m_data.m_starCount)
        {
            m_unlockGold = false;
        }

        for (int i = 0; i < grpoupCount; i++)
        {
            // index is 3*i. For example, the ints 2, 1053, 400 give slot 2, group 105, quality 3
            // and raw value 400.
            int index = i + i * 2;
            int slot = list[index];
            int groupID = list[index + 1] / 10;
            int quality = list[index + 1] % 10;
            int value = list[index + 2];
            StarGroupData sdata = Globals.Instance.StarGroupTable.GetData(groupID);

            if (m_unlockGold && quality < 3)
            {
                m_unlockGold = false;
            }

            if (dic.ContainsKey(groupID))
            {
                List<SlotToValue> stvList = dic[groupID];
                SlotToValue stv = new SlotToValue(slot, value / sdata.m_digit);
                stvList.Add(stv);
            }
            else
            {
                List<SlotToValue> stvList = new List<SlotToValue>();
                SlotToValue stv = new SlotToValue(slot, value / sdata.m_digit);
                stvList.Add(stv);
                dic.Add(groupID, stvList);
            }
        }

        foreach (var kv in dic)
        {
            // Sorts descending by value, so index 0 holds the group's strongest entry.
            kv.Value.Sort(new System.Comparison<SlotToValue>(Compare));
        }

        foreach (var kv in dic)
        {
            List<SlotToValue> val = kv.Value;
            // Values 10, 8 and 5 give 10 + 6.4 + 3 = 19.4, and a fourth entry adds nothing. The
            // scaled values are written back into the list entries.
            float total = val[0].m_value;
            if (val.Count >= 2)
            {
                val[1].m_value = val[1].m_value * 0.8f;
                total += val[1].m_value;
            }

            if (val.Count >= 3)
            {
                val[2].m_value = val[2].m_value * 0.6f;
                total += val[2].m_value;
            }

            m_typeValue.Add(kv.Key, total);
        }

        // This second pass runs after sorting, so each slot's position in its group list gives its
        // penalty rank.
        for (int i = 0; i < grpoupCount; i++)
        {
            int index = i + i * 2;
            int slot = list[index];
            int groupID = list[index + 1] / 10;
            int quality = list[index + 1] % 10;
            int value = list[index + 2];

            StarGroupInfo starGroup = new StarGroupInfo();

            List<SlotToValue> stvList = dic[groupID];
            int downIndex = stvList.FindIndex(stv=>stv.m_slot==slot);
            // Clamps FindIndex's -1 to rank 0.
            downIndex = Mathf.Max(downIndex, 0);

            starGroup.Parse(groupID, slot, quality, value, downIndex);

            // A repeated slot throws on Add.
            m_groupList.Add(slot, starGroup);
        }
    }

    int Compare(SlotToValue i1, SlotToValue i2)
    {
        if (i1.m_value > i2.m_value)
        {
            return -1;
        }

        return 1;
    }
}
