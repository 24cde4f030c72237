/*
 * Loads SkillPlateConfig rows and groups them first by job ID into SkillPlate objects, then by
 * skill ID inside each, so a lookup needs both keys. SkillPlateInfo joins one plate row with the
 * skill's SkillData and a current level, and prices the next enhancement from the row's k and b.
 * The table's dictionary is created in Awake, so InitData and the lookups only work after Awake
 * has run.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;


public class SkillPlateInfo
{

    public SkillPlateData m_data;
    public int m_level;
    public SkillData m_skill;
    public SkillPlateInfo(int jobID, int skill, int level)
    {
        // GetSkillPlateData logs and returns null when the job or skill is missing, so m_data can
        // be null here.
        m_data = Globals.Instance.SkillPlateTable.GetSkillPlateData(jobID, skill);

        m_skill = Globals.Instance.SkillTable.GetSkill(skill);
        m_level = level;
    }

    public int getNextEnhanceHonor()
    {
        int nextLevel = m_level + 1;
        // Cost is k * n * (n + b) for the next level n, truncated toward zero: with k 2, b 3 and
        // m_level 4, n is 5 and the result is 2 * 5 * 8 = 80.
        return (int)(m_data.m_k * (nextLevel) * (nextLevel + m_data.m_b));
    }
}

/// <summary>
/// 技能数据单条
/// </summary>
public class SkillPlateData
{

    public int m_jobID;
    public int m_skillID;
    public string m_skillName;
    public float m_k;
    public float m_b;
    public int m_stageID;


    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="data">数据</param>
    public SkillPlateData(SkillPlateConfig data)
    {
        Parse(data);
    }


    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="data">数据</param>
    public void Parse(SkillPlateConfig data)
    {
        m_jobID = data.jobid;
        m_skillID = data.skillID;
        m_skillName = data.action;
        m_k = data.k.ToFloat();
        m_b = data.b.ToFloat();
        m_stageID = data.stageID;
    }
}

public class SkillPlate
{
    public int m_jobID;
    /// <summary>
    /// Keyed by skill ID within this one job.
    /// </summary>
    public Dictionary<int, SkillPlateData> m_SkillPlateData = new Dictionary<int, SkillPlateData>();

    public SkillPlate(int job)
    {
        m_jobID = job;
    }

    public void AddParse(SkillPlateConfig data)
    {
        // Indexer assignment, so a repeated skill ID for the same job replaces the earlier row
        // instead of throwing.
        m_SkillPlateData[data.skillID] = new SkillPlateData(data);
    }
}
/// <summary>
/// 技能配置表
/// </summary>
public class SkillPlateTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, SkillPlate> m_SkillPlateData;

    void Awake()
    {
        m_SkillPlateData = new Dictionary<int, SkillPlate>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SkillPlateConfig.protodata", false);
        ProtoData<SkillPlateConfig> metaDatas = new ProtoData<SkillPlateConfig>(asset.bytes);
        for (int i = 0; i < metaDatas.Count; i++)
        {
            SkillPlateConfig data = metaDatas[i];
            int job = data.jobid;
            SkillPlate skillPlate = null;

            // The first row for a job creates its SkillPlate; later rows for that job reuse it.
            if (!m_SkillPlateData.ContainsKey(job))
            {
                skillPlate = new SkillPlate(job);
                m_SkillPlateData.Add(job, skillPlate);
            }
            else
            {
                skillPlate = m_SkillPlateData[job];
            }

            skillPlate.AddParse(data);
           
        }
    }

    void Update()
    {
    }

    public SkillPlateData GetSkillPlateData(int jobID, int skillID)
    {
        SkillPlate skillPlate = null;
        SkillPlateData skillPlateData = null;
        m_SkillPlateData.TryGetValue(jobID, out skillPlate);

        // An unknown job logs and returns null without checking the skill.
        if (skillPlate == null)
        {
            Debug.LogError("cant find skillPlateid:" + jobID);
            return null;
        }

        skillPlate.m_SkillPlateData.TryGetValue(skillID, out skillPlateData);

        // An unknown skill under a known job is logged, but the null value is still returned.
        if (skillPlateData == null)
        {
            Debug.LogError("cant find skillPlateskillid:" + skillID);
        }

        return skillPlateData;
    }

    public List<SkillPlateData> GetAllSkillsByJob(int jobID)
    {
        // Always a new list, empty when the job is unknown; order follows the inner dictionary's
        // enumeration.
        List<SkillPlateData> skillList = new List<SkillPlateData>();
        SkillPlate skillPlate = null;
        m_SkillPlateData.TryGetValue(jobID, out skillPlate);

        if (skillPlate == null)
        {
            Debug.LogError("GetAllSkillsByJob cant find skillPlateid:" + jobID);
            return skillList;
        }

        skillList.AddRange(skillPlate.m_SkillPlateData.Values);

        return skillList;
    }
}
