/*
 * Wraps one owned stone's index, id, level and exp, and resolves its StoneData from StoneTable in
 * the constructor. From that data it derives exp thresholds and attribute bonuses that scale with
 * level.
 */
using UnityEngine;
using ixtador;
using System.Collections.Generic;

public class StoneInfo
{
    public int m_id;
    public int m_level;
    public int m_exp;
    public int m_index;
    public StoneData m_data;
    /// <summary>
    /// Each entry doubles the previous one, one entry per level from 1 to 10.
    /// </summary>
    private int[] m_num = new int[] {1, 2, 4, 8, 16, 32, 64, 128, 256, 512};

    public StoneInfo(int index, int id, int level, int exp)
    {
        m_index = index;
        m_id = id;
        m_level = level;
        m_exp = exp;
        m_data = Globals.Instance.StoneTable.GetStoneDataById(id);
    }

    public int GetHaveExp()
    {
        int needClip = 0;
        if (m_level == 1)
        {
            needClip = m_exp;
        }
        else
        {
            needClip = m_exp;
        }

        return needClip;
    }

    public int GetNextLvNeedExp()
    {
        // Level n needs 2^(n-1) times m_needExp, e.g. level 3 with needExp 100 needs 400. m_level
        // must be between 1 and 10 to stay inside m_num.
        return m_num[m_level - 1] * m_data.m_needExp;
    }

    //吸收到碎片的经验
    public int GetEatExt()
    {
        return m_exp + m_data.m_eatExp; 
    }

    //获取该水晶属性加成
    public List<ServerExtData> GetAttrs()
    {
        List<ServerExtData> exts = new List<ServerExtData>();

        // -1 marks an unused attribute slot. Each used slot scales linearly with level, e.g. value
        // 12.5 at level 4 gives 50.
        if (m_data.m_attrType1 != (ixtador.Enums.AttrType)(-1))
        {
            exts.Add(new ServerExtData((int)m_data.m_attrType1, m_data.m_attrValue1 * m_level));
        }

        if (m_data.m_attrType2 != (ixtador.Enums.AttrType)(-1))
        {
            exts.Add(new ServerExtData((int)m_data.m_attrType2, m_data.m_attrValue2 * m_level));
        }

        return exts;
    }
}
