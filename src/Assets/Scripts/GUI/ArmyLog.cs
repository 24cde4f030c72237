/*
 * Holds one army log entry copied from an ixtador.ArmyLog message and builds its colored display
 * text. GetDes picks a text template by m_logType and fills in m_num and m_exp. Log types that
 * none of the branches handle give an empty string.
 */
using ixtador;

public class ArmyLog
{
    public int							m_exp;
    public ixtador.ArmyLog.ArmyLogType		m_logType;
    public string						m_name;
    public int							m_num;
    public int							m_time;
    public int							m_uid;

    public ArmyLog()
    {
    }

    public void Parse(ixtador.ArmyLog log)
    {
        m_exp = log.exp;
        m_logType = log.logType;
        m_name = log.name;
        m_num = log.num;
        m_time = (int)SD.TFloat(log.time);
        m_uid = log.uid;
    }

    public string GetDes()
    {
        // For chest entries, m_num is the chest level and also picks the color used for that
        // level.
        if (m_logType == ixtador.ArmyLog.ArmyLogType.ALT_GET_CHEST)
        {
            return GUIColors.C1 + "领取" + MWGUIStringUtility.GetChestColorByLevel(m_num) + m_num + "级宝箱" + GUIColors.C1 + ",获得公会经验" +
                GUIColors.C4 + m_exp + "点";
        }
        else if (m_logType == ixtador.ArmyLog.ArmyLogType.ALT_GET_REPUATION)
        {
            return GUIColors.C1 + "获得" + GUIColors.C4 + m_num + "声望" + GUIColors.C1 + ",为公会贡献了" + GUIColors.C4 + m_exp + "经验";
        }
        else if (m_logType == ixtador.ArmyLog.ArmyLogType.ALT_USE_INCENSE)
        {
            // In this branch m_num is an item id that is looked up in the item table, not a count.
            ItemData item = Globals.Instance.ItemTable.GetItem(m_num);
            return GUIColors.C1 + "获得奖励" + GUIColors.C4 + item.m_name;
        }

        return string.Empty;
    }
}
