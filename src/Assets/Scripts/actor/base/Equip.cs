/*
 * Builds the text lines of an equipment tooltip: enhancement level, up to two base attributes,
 * extra sign attributes and gem slots. The constructor stores what GetAttrDes reads. Colors come
 * from GUIColors, and attribute names and values from MWGUIStringUtility.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipAttr
{
    /// <summary>
    /// Separator marker placed in the returned list among the text lines.
    /// </summary>
    public const string LINE = "line";
	public int m_equipId;
    public EquipInfo m_equip;
    public List<SignInfo> m_signList;
    public List<StoneInfo> m_stoneEquips;
    public int m_userLv;

    public EquipAttr(int equipId, EquipInfo equip, List<SignInfo> signList, List<StoneInfo> stoneEquips, int userLv)
    {
		m_equipId = equipId;
        m_equip = equip;
        m_signList = signList;
        m_stoneEquips = stoneEquips;
        m_userLv = userLv;
    }

    public List<string> GetAttrDes(bool addLine)
    {
        List<string> msg = new List<string>();
        msg.Add(string.Format("强化等级:{0}", m_equip.Lv));
        ServerCharCal calc = new ServerCharCal();
        // Attribute values come from ServerCharCal, using this equipment's id and enhancement
        // level.
        Dictionary<int, List<float>> attrVals = calc.calEquip(m_equip.m_data.m_id, m_equip.m_level);
        List<string> attrStrs = MWGUIStringUtility.GetSkillValueDes(attrVals, " +");
        // Only the first two attribute strings are shown; the break stops the loop after the
        // second.
        for (int i = 0; i < attrStrs.Count; ++i)
        {
            if (i == 0)
            {
                msg.Add(GUIColors.C5 + attrStrs[i]);
            }
			if (i == 1) {
				msg.Add(GUIColors.C5 + attrStrs[i]);
				break;
			}
        }
        // m_signList must be non-null here. When it is empty, the section and its optional leading
        // separator are skipped.
        if (m_signList.Count > 0)
        {
            if (addLine)
                msg.Add(LINE);
            msg.Add("附加属性");
            for (int i = 0; i < m_signList.Count; ++i)
            {
                SignInfo sign = m_signList[i];
                SignData signData = Globals.Instance.SignTable.GetSignData(sign.m_signId);
                msg.Add(string.Format("{0}{1} +{2}", MWGUIStringUtility.GetColorBySignQuality(signData.m_quality),
                    MWGUIStringUtility.DES_OF_TYPE[(int)signData.m_attrType], sign.m_digit1));
            }
        }

        // The number of gem lines depends on user level. Level 35 gives 35 / 10 - 1 = 2. Below
        // level 20 the count is zero or negative, so no empty slots are listed.
        int lineCount = (m_userLv / 10) - 1;
        
        // This separator and the gem header are always added, even when no gem lines follow.
        msg.Add(LINE);
        msg.Add(GUIColors.C1 + "宝石镶嵌");
        if (m_stoneEquips == null || m_stoneEquips.Count == 0)
        {
            for (int i = 0; i < lineCount; ++i)
            {
                msg.Add(GUIColors.C11 + "未镶嵌");
            }
        }
        else
        {
            for (int i = 0; i < m_stoneEquips.Count; ++i)
            {
                StoneInfo stoneEquip = m_stoneEquips[i];
                List<ServerExtData> extData = stoneEquip.GetAttrs();
                string tmpStr = string.Empty;
                for (int j = 0; j < extData.Count; ++j)
                {
                    ServerExtData ext = extData[j];
                    // A stone's attributes are joined with no separator between them.
                    tmpStr = tmpStr + MWGUIStringUtility.DES_OF_TYPE[ext.extType] + " +" + MWGUIStringUtility.GetValueOfType(ext.extType, ext.value);
                }
                msg.Add(MWGUIStringUtility.GetColorByStoneQuality(stoneEquip.m_data.m_quality) + stoneEquip.m_data.m_name + " " + GUIColors.C4 + tmpStr);
            }
            // Pads with empty-slot lines up to lineCount. If there are more stones than lineCount,
            // no padding is added.
            for (int i = m_stoneEquips.Count; i < lineCount; ++i)
            {
                msg.Add(GUIColors.C11 + "未镶嵌");
            }
        }

        return msg;
    }
}
