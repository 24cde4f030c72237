/*
 * Describes equipment. EquipData holds one parsed config row. EquipInfo pairs that row with an
 * enhancement level to compute the next enhancement cost and a tiered level label. Both look up
 * other tables through Globals, so ItemTable, and EquipTable for EquipInfo, must be loaded first.
 */
using UnityEngine;

public class EquipInfo
{
    public EquipData m_data;
    public int m_level;

    public EquipInfo(int equipID, int level)
    {
        // An unknown id gets EquipTable's blank fallback rather than null.
        m_data = Globals.Instance.EquipTable.GetEquip(equipID);
        m_level = level;
    }

    // 强化k1值列表
    static float[] ENHANCE_K1_LIST = { 2.5f, 1.5f, 1.25f, 1f, 1f, 1.5f };
    public int GetNextLevelMoney()
    {
        ixtador.EquipConfig table = m_data.m_table;
        // Cost = level squared × qiangHuaA × the factor for the equipment type, truncated. m_type
        // must index the six-entry list (0 to 5). Example: level 10, qiangHuaA 3, type 0 gives 100
        // × 3 × 2.5 = 750.
        return (int)(m_level * m_level * table.qiangHuaA * ENHANCE_K1_LIST[m_data.m_type]);
    }

    public int GetQuality() {
		ItemData item = Globals.Instance.ItemTable.GetItemByEquipId (m_data.m_id);
		return item.m_quality;
	}

	public string Lv
	{
		get{
            string[] qualityLvStr = new string[] { "青铜", "白银", "黄金", "白金", "水晶", "碧玺", "玛瑙", "翡翠", "钻石", "星尘" };
			string shopLv = string.Empty;
			for (int i=0; i<qualityLvStr.Length; i++) {
				// Each tier covers ten levels; level 23 falls in tier 2 and shows "黄金 3级". Levels
				// above 100 leave the label empty.
				if (m_level <= (i + 1) * 10) {
					int shopTmp = m_level - i * 10;
					shopLv = string.Format("{0} {1}级", qualityLvStr [i], shopTmp);
					break;
				}
			}
			return shopLv;
		}
	}
}

public class EquipData {

    public const int ALL_JOB_ID = 999;

    public int m_id;
    public string m_name;
    public string m_icon;
    public int m_type;
    public int m_job;
    public int m_modelLevel;
    public string m_leftWeapon;
    public string m_rightWeapon;
    public int m_suitID;
    public ixtador.EquipConfig m_table;
    public int m_levelLimit;

    public void Parse(ixtador.EquipConfig data)
    {
        m_table = data;

        m_id = data.id;
        m_icon = data.icon;
        m_type = (int)data.equipType;
        m_job = data.job;
        m_modelLevel = data.modelLevel;
        m_leftWeapon = data.leftWeapon;
        m_rightWeapon = data.rightWeapon;
        m_suitID = data.suitID;
        m_levelLimit = data.levelLimit;

        ItemData item = Globals.Instance.ItemTable.GetItemByEquipId(m_id);
        // Needs the item row for this equipment. The name is prefixed with the color of that
        // item's quality.
        m_name = (MWGUIStringUtility.GetColorByItemQuality(item.m_quality)) + data.name;
    }

    public string Job
    {
        get
        {
            string jobName = string.Empty;
            // ALL_JOB_ID means any job. Any other value is looked up as a character id.
            if (m_job == ALL_JOB_ID)
            {
                jobName = "所有";
            }
            else
            {
                CharacterData character = Globals.Instance.CharacterTable.GetCharacter(m_job);
                jobName = character.m_jobName;
            }
            return jobName;
        }
    }
}
