/*
 * Builds SkillData entries from two sources, SkillConfig rows and NormalAttackConfig rows, and
 * stores both in one dictionary keyed by ID. For skill rows the description is preprocessed once:
 * ParseDescription turns each $name# token into a numbered {n} placeholder and records its
 * DesType. GetDescripion later computes one coloured string per recorded type from the level and
 * attack values and fills the placeholders with string.Format. GetSkill never returns null;
 * unknown IDs log an error and get a shared blank SkillData.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 技能数据单条
/// </summary>
public class SkillData
{
    /// <summary>
    /// Token names map to these values through GetDesType; NONE ends description parsing.
    /// </summary>
    public enum DesType
    {
        NONE = 0,
        SKILL = 1,
        BUFF = 2,
        DOT = 3,
        BUFFTIME = 4,
    }
    
    // 技能基本信息
    public int m_id;                     // 技能id
    public string m_name;                // 技能名称
    public string m_actionEffect;        // 攻击特效
    public string m_hitEffect;           // 击中特效
    public bool m_isNoramlAttack;        // 是否是普通攻击
    public string m_icon;				 // 技能图标
    public bool m_isSpecial;             // 是否有特殊动作
    public float m_castDistance;         // 施法距离
    public float m_hitDamageTime;        // 技能生效时间
    public float m_hitEffectTime;        // 击中特效的延迟时间
    public int m_energy;                // 消耗格挡
    // 技能描述
    private string m_des;                // 描述
    private List<DesType> m_desTypeList; // 动态属性数组
    // 技能附加
    private int m_buffID;                // buff或debuff ID
    private float m_buffTime;            // buff或debuff 时间
    // 原始数据
    private SkillConfig m_data;


    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillData()
    {
        m_isSpecial = false;
        // -999 marks "not set" and survives parsing when the config's hitDamageTime is negative.
        m_hitDamageTime = -999;
        m_hitEffectTime = -999;
        m_desTypeList = new List<DesType>();
    }


    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="data">数据</param>
    public void ParseSkill(SkillConfig data)
    {
        m_isNoramlAttack = false;
        m_id = data.id;
        m_name = data.name;
        m_hitEffect = data.hitEffect;
        m_actionEffect = data.actionEffect;
        m_icon = data.icon;
        m_isSpecial = (data.isSpecial == 1);
        m_castDistance = SD.TFloat(data.castDistance);
        // Both timing values are copied only when hitDamageTime is non-negative; a negative value
        // leaves both at -999 regardless of hitEffectTime.
        if (data.hitDamageTime >=0 )
        {
            m_hitDamageTime = SD.TFloat(data.hitDamageTime);
            m_hitEffectTime = SD.TFloat(data.hitEffectTime);
        }
        m_energy = data.energy;

        // A buff takes priority over a debuff; with neither, m_buffID and m_buffTime stay 0 and
        // the BUFF, BUFFTIME and DOT placeholders render as empty coloured text.
        if (data.buffid1>0)
        {
            m_buffID = data.buffid1;
            m_buffTime = data.bufftime1.ToFloat();
        }
        else if (data.debuffid1>0)
        {
            m_buffID = data.debuffid1;
            m_buffTime = data.debufftime1.ToFloat();
        }

        // Kept for the SKILL formula in GetInnerDes.
        m_data = data;
        ParseDescription(data.des);
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="data">数据</param>
    public void ParseNormalAttack(NormalAttackConfig data)
    {
        // Normal attacks get no name, icon, description or m_data, so their description type list
        // stays empty.
        m_isNoramlAttack = true;
        m_id = data.id;
        m_hitEffect = data.hitEffect;
        m_actionEffect = data.actionEffect;
        m_castDistance = SD.TFloat(data.castDistance);
        if (data.hitDamageTime >=0)
        {
            m_hitDamageTime = SD.TFloat(data.hitDamageTime);
            m_hitEffectTime = SD.TFloat(data.hitEffectTime);
        }
    }

    /// <summary>
    /// 解析描述
    /// </summary>
    /// <param name="des">描述字符串</param>
    public void ParseDescription(string des)
    {
        // Example: "造成$skill#伤害，持续$bufftime#" becomes "造成{0}伤害，持续{1}" with types [SKILL,
        // BUFFTIME]. A '$' with no later '#' stops the loop before it starts.
        int start = des.IndexOf('$');
        int end = -1;
        if (start >= 0)
        {
            end = des.IndexOf('#', start);
        }
        int index = 0;
        while (start >= 0 && end >= 0)
        {
            string s = des.Substring(start, end - start + 1);
            DesType type = GetDesType(s.Substring(1, s.Length - 2));
            // An unknown token stops parsing, leaving it and every later token in the text
            // unchanged.
            if (type == DesType.NONE)
            {
                break;
            }
            // Replace swaps every copy of this exact token, so a repeated token shares one
            // placeholder and one recorded type.
            des = des.Replace(s, "{" + index.ToString() + "}");
            m_desTypeList.Add(type);
            index++;
            // Searching again from the start works because each handled token has already been
            // replaced.
            start = des.IndexOf('$');
            if (start >= 0)
            {
                end = des.IndexOf('#', start);
            }
        }
        m_des = des;
    }

    /// <summary>
    /// 获取描述类型
    /// </summary>
    /// <param name="s">字符串类型</param>
    /// <returns>类型</returns>
    public DesType GetDesType(string s)
    {
        switch (s)
        {
            case "skill":
                return DesType.SKILL;
            case "buff":
                return DesType.BUFF;
            case "dot":
                return DesType.DOT;
            case "bufftime":
                return DesType.BUFFTIME;
            default:
                return DesType.NONE;
        }
    }

    /// <summary>
    /// 获取描述
    /// </summary>
    /// <param name="level">等级</param>
    /// <param name="patk">物理攻击</param>
    /// <param name="matk">魔法攻击</param>
    /// <param name="catk">真实攻击</param>
    /// <returns>拼接后的描述</returns>
    public string GetDescripion(int level, int patk, int matk, int catk)
    {
        // Values are produced in the order the types were recorded, matching placeholder indices
        // {0}, {1} and so on.
        List<string> arrayString = new List<string>();
        for (int i = 0; i < m_desTypeList.Count; i++)
        {
            arrayString.Add(GetInnerDes(m_desTypeList[i], level, patk, matk, catk));
        }
        string s = GUIColors.C1 + m_des;
        return string.Format(s, arrayString.ToArray());
    }

    /// <summary>
    /// 根据描述类型获取描述
    /// </summary>
    /// <param name="type">描述类型</param>
    /// <param name="level">等级</param>
    /// <param name="patk">物理攻击</param>
    /// <param name="matk">魔法攻击</param>
    /// <param name="catk">真实攻击</param>
    /// <returns>描述</returns>
    private string GetInnerDes(DesType type, int level, int patk, int matk, int catk)
    {
        // Each value is wrapped in the C5 colour and followed by C1 to switch back to the
        // description colour.
        string s = GUIColors.C5;
        if (type == DesType.SKILL)
        {
            // Example: patk 100 with p1 1 and p2, p3 0, k3 0.1, b1 10 and level 5 gives 100 * 0.1
            // * 15 = 150; with k4 2 and b2 0 another 10 is added, shown as 160.
            float val = patk * m_data.p1.ToFloat() + matk * m_data.p2.ToFloat() + catk * m_data.p3.ToFloat();
            val *= (m_data.k3.ToFloat() * (level + m_data.b1.ToFloat()));
            val += (m_data.k4.ToFloat() * (level + m_data.b2.ToFloat()));
            s = s + ((int)(val)).ToString();
        }
        else if (type == DesType.BUFF)
        {
            if (m_buffID > 0)
            {
                BuffData data = Globals.Instance.BuffTable.GetBuff(m_buffID);
                s = s + data.GetBuffDes(level);
            }
        }
        else if (type == DesType.BUFFTIME)
        {
            if (m_buffTime > 0)
            {
                // Only the first decimal digit decides the format: 3.0 shows as "3秒", 2.5 as
                // "2.5秒", and 3.04 as "3秒".
                if (((int) (m_buffTime*10))%10 == 0)
                {
                    s = s + m_buffTime.ToString("F0") + "秒";
                }
                else
                {
                    s = s + m_buffTime.ToString("F1") + "秒";
                }
            }
        }
        else if (type == DesType.DOT)
        {
            if (m_buffID > 0)
            {
                BuffData data = Globals.Instance.BuffTable.GetBuff(m_buffID);
                // Damage per tick is k5 * (level + b3) from the buff's own config, truncated; the
                // interval uses the same whole-second check as BUFFTIME.
                float val = data.m_data.k5.ToFloat() * (level + data.m_data.b3.ToFloat());
                float dotTime = data.m_data.dotTime.ToFloat();
                if (((int) (dotTime*10))%10 == 0)
                {
                    s = s + string.Format("每{0:F0}秒{1}点", data.m_data.dotTime.ToFloat(), (int) val);
                }
                else
                {
                    s = s + string.Format("每{0:F1}秒{1}点", data.m_data.dotTime.ToFloat(), (int) val);
                }
                
            }
        }
        return s + GUIColors.C1;
    }
}

/// <summary>
/// 技能配置表
/// </summary>
public class SkillTable : MonoBehaviour
{

    [HideInInspector]
    private Dictionary<int, SkillData> m_SkillData;
    /// <summary>
    /// Shared fallback returned for every unknown ID, so all such callers receive the same object.
    /// </summary>
    private SkillData m_bakSkillData;

    void Awake()
    {
        m_SkillData = new Dictionary<int, SkillData>();
        m_bakSkillData = new SkillData();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SkillConfig.protodata", false);
        ProtoData<SkillConfig> metaDatas = new ProtoData<SkillConfig>(asset.bytes);
        for (int i = 0; i < metaDatas.Count; i++)
        {
            SkillConfig data = metaDatas[i];
            SkillData skill = new SkillData();
            skill.ParseSkill(data);
            m_SkillData.Add(skill.m_id, skill);
        }
        
        // Normal attacks go into the same dictionary, so an ID used in both files makes Add throw.
        TextAsset asset2 = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "NormalAttackConfig.protodata", false);
        ProtoData<NormalAttackConfig> metaDatas2 = new ProtoData<NormalAttackConfig>(asset2.bytes);
        for (int i = 0; i < metaDatas2.Count; i++)
        {
            NormalAttackConfig data = metaDatas2[i];
            SkillData skill = new SkillData();
            skill.ParseNormalAttack(data);
            m_SkillData.Add(skill.m_id, skill);
        }

    }

    void Update()
    {
    }

    public SkillData GetSkill(int skillID)
    {
        SkillData skill = null;
        m_SkillData.TryGetValue(skillID, out skill);
        if (skill == null)
        {
            MWDebug.LogError("cant find skillid:" + skillID);
            skill = m_bakSkillData;
        }

        return skill;
    }

    public SkillPlateInfo GetSkillPlateInfoBySkillId(int jobId, int skillID, int lv)
    {
        // GetSkill falls back instead of returning null, so an info object is built here; its
        // plate data may still be null if the job or skill is missing from SkillPlateTable.
        SkillData data = GetSkill(skillID);
        if (data != null)
        {
            SkillPlateInfo info = new SkillPlateInfo(jobId, skillID, lv);
            info.m_skill = data;
            return info;
        }

        return null;
    }
}
