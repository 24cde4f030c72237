/*
 * Loads talent configs into a map keyed by id and records which skill ids belong to talents.
 * TalentInfo pairs a talent id with a level and takes its TalentData from TalentTable or from the
 * caller. It then multiplies the talent value by level to produce attribute bonuses, using the
 * keyed lookups SD.TALENT_ATTRS and SD.TALENT_PET_ATTRS.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalentInfo
{
    public int m_id;

    public int m_lv;

    public TalentData m_data;

    /// <summary>
    /// Gets its data through TalentTable. An unknown id leaves m_data null.
    /// </summary>
    public TalentInfo(int id,int lv)
    {
        m_id = id;
        m_lv = lv;
        m_data = Globals.Instance.TalentTable.GetTalentDataByID(id);
    }

    /// <summary>
    /// Lets the caller supply the TalentData, which skips the table lookup.
    /// </summary>
    public TalentInfo(int id, int lv,TalentData data)
    {
        m_id = id;
        m_lv = lv;
        m_data = data;
    }
    //获取该技能属性加成
    public List<ServerExtData> GetAttrs()
    {
        List<ServerExtData> exts = new List<ServerExtData>();
        
        // Only ids present in SD.TALENT_ATTRS produce a bonus, so the list holds zero or one
        // entry. For example, m_value 0.5 at level 3 gives 1.5.
        if (SD.TALENT_ATTRS.ContainsKey(m_id))
        {
            exts.Add(new ServerExtData(SD.TALENT_ATTRS[m_id], m_data.m_value * m_lv));
        }

        return exts;
    }
    
    //获取该技能属性加成
    public List<ServerExtData> GetPetAttrs()
    {
        List<ServerExtData> exts = new List<ServerExtData>();
        
        // Same rule as GetAttrs, but using the pet lookup.
        if (SD.TALENT_PET_ATTRS.ContainsKey(m_id))
        {
            exts.Add(new ServerExtData(SD.TALENT_PET_ATTRS[m_id], m_data.m_value * m_lv));
        }
        
        return exts;
    }
}

public class TalentData
{
    public int m_id;
    public string m_name;
    public ixtador.Enums.TalentType m_talentType;
    public int  m_line;
    public int m_rank;
    public int m_maxPoint;
    public int m_skillID;
    public int m_preTalentID;
    public float m_value;
    public string m_des;
    public string m_icon;

    public void Parse(ixtador.TalentConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_talentType = data.talentType;
        m_line = data.line;
        m_rank = data.rank;
        m_maxPoint = data.maxPoint;
        m_skillID = data.skillID;
        m_preTalentID = data.preTalentID;
        m_value = data.value.ToFloat();
        m_des = data.des;
        m_icon = data.icon;
    }

    public float GetValueByLv(int lv)
    {
        // Linear in level, the same rule the bonuses use.
        return lv * m_value;
    }
}

public class TalentTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, TalentData> m_talentData;
    private List<int> m_talentSkills;

    void Awake()
    {
        m_talentData = new Dictionary<int, TalentData>();
        m_talentSkills = new List<int>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TalentConfig.protodata");
        ProtoData<ixtador.TalentConfig> pData = new ProtoData<ixtador.TalentConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.TalentConfig data = pData[i];
            TalentData td = new TalentData();
            td.Parse(data);
            m_talentData.Add(td.m_id, td);

            // Only positive skill ids are recorded. A skill shared by two talents appears twice,
            // which Contains handles.
            if (data.skillID > 0)
            {
                m_talentSkills.Add(data.skillID);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public TalentData GetTalentDataByID(int ID)
    {
        if (m_talentData.ContainsKey(ID))
        {
            return m_talentData[ID];
        }

        return null;
    }

    public Dictionary<int,TalentData> GetAllTalentData()
    {
        // Returns the live dictionary, not a copy.
        return m_talentData;
    }

    public bool CheckIsTanlentSkill(int skillID)
    {
        // Linear search over the recorded skill ids.
        if (m_talentSkills.Contains(skillID))
        {
            return true;
        }
        return false;
    }
}
