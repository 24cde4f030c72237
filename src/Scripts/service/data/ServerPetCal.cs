/*
 * Computes a pet's full attribute set. calAllAttr loads the pet's config row into base stats and
 * gathers bonuses from talents, foster values and star items into the shared extAttrs. It then
 * derives attack, battle and speed values from the config, the pet level and those bonuses, and
 * finally fills and returns m_sdd. Each step reads fields that earlier steps set, so the call
 * order in calAllAttr must be kept.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;


/// <summary>
///  伙伴 Servers
/// </summary>
public class ServerPetCal : ServerBaseCal 
{
    PetInfo m_pi;
	ixtador.PetConfig pinfo;

    public Dictionary<int, TalentInfo> m_talentInfos;//天赋

    public Dictionary<int, StarItemInfo> m_stars = null;//天罡守护

    public ServerPetCal()
    {
    
    }

	void parseData()
	{
		base_PATK = pinfo.patk.ToFloat ();
		base_MATK = pinfo.matk.ToFloat ();
		base_HIT = pinfo.hit.ToFloat ();
		base_CRI = pinfo.cri.ToFloat ();
		base_PEN = pinfo.pen.ToFloat ();
		base_CRIX = pinfo.criPer.ToFloat ();
		base_Speed = pinfo.baseSpd.ToFloat ();
    }

    public ServerDetailData calAllAttr(PetInfo pi)
    {
        this.m_pi = pi;

        // When m_mainPro is null, m_talentInfos and m_stars keep whatever a previous call on this
        // instance assigned.
        if (m_pi.m_mainPro != null)
        {
            m_talentInfos = m_pi.m_mainPro.m_talents;
            m_stars = m_pi.m_mainPro.m_starItems;
        }

        // pinfo must be set before parseData and every later cal step, since all of them read it.
        pinfo = this.m_pi.m_data.m_table;
        parseData();
        // Extra attributes are collected before the second-level, battle and other attributes,
        // which read them through getExtAttrValue.
        calExtAttrs();

        calSecondAttr();

        calBattleAttr();

        calOtherAttr();

        SetProperty();

        return m_sdd;
    }

    /// <summary>
    /// Declared with new, not override, so it runs only when called through this class. It lets the
    /// base fill m_sdd first and then adds the aptitude fields.
    /// </summary>
    private new void SetProperty()
    {
        base.SetProperty();
        //灵性天资基础属性
		m_sdd.WuGongZiZhi = (int)((pinfo.patkt.ToFloat () + getExtAttrValue(40)) * 1000 + 0.5);
		m_sdd.MoGongZiZhi = (int)((pinfo.matkt.ToFloat () + getExtAttrValue(41)) * 1000 + 0.5);
		m_sdd.MingZhongZiZhi = (int)((pinfo.hitt.ToFloat () + getExtAttrValue(42)) * 1000 + 0.5);
		m_sdd.BaoJiZiZhi = (int)((pinfo.crit.ToFloat () + getExtAttrValue(43)) * 1000 + 0.5);
		m_sdd.PoJiZiZhi = (int)((pinfo.pent.ToFloat () + getExtAttrValue(44)) * 1000 + 0.5);
		m_sdd.JiaSuZiZhi = (int)((pinfo.speedt.ToFloat () + getExtAttrValue(45)) * 1000 + 0.5);
    }

    #region 获取额外加成属性

    void calExtAttrs()
    {
        // Clearing first means a reused instance starts each pet's calculation from an empty bonus
        // set.
        extAttrs.Clear();
        #region 天赋加成

        talentMgr_getAttrChange();

        #endregion

        #region 培养加成

        fosterMgr_getAttrChange();

        #endregion

        #region 伙伴星星加成

        star_getPetAttrChange();

        #endregion
    }

    /// <summary>
    /// 天赋加成属性
    /// </summary>
    void talentMgr_getAttrChange()
    {
        // A pet with no talent data adds no talent bonuses.
        if (m_talentInfos == null)
            return;

        List<ServerExtData> exts = new List<ServerExtData>();
        foreach (TalentInfo info in m_talentInfos.Values)
        {
            exts.AddRange(info.GetPetAttrs());
        }
        extendExtAttr(exts);
    }

    /// <summary>
    /// 培养加成属性
    /// </summary>
    void fosterMgr_getAttrChange()
    {
        List<ServerExtData> exts = new List<ServerExtData>();

        // Only positive foster values are added. Each is divided by 1000, so attrPATK 1500 becomes
        // 1.5 under id 40, the same id that SetProperty and calPATK read.
        if (this.m_pi.m_petFosterValues.attrPATK > 0)
        {
            exts.Add(new ServerExtData(40, this.m_pi.m_petFosterValues.attrPATK / 1000.0f));
        }
        if (this.m_pi.m_petFosterValues.attrMATK > 0)
        {
            exts.Add(new ServerExtData(41, this.m_pi.m_petFosterValues.attrMATK / 1000.0f));
        }
        if (this.m_pi.m_petFosterValues.attrCRI > 0)
        {
            exts.Add(new ServerExtData(43, this.m_pi.m_petFosterValues.attrCRI / 1000.0f));
        }
        if (this.m_pi.m_petFosterValues.attrHIT > 0)
        {
            exts.Add(new ServerExtData(42, this.m_pi.m_petFosterValues.attrHIT / 1000.0f));
        }
        if (this.m_pi.m_petFosterValues.attrPEN > 0)
        {
            exts.Add(new ServerExtData(44, this.m_pi.m_petFosterValues.attrPEN / 1000.0f));
        }
        if (this.m_pi.m_petFosterValues.attrSpeed > 0)
        {
            exts.Add(new ServerExtData(45, this.m_pi.m_petFosterValues.attrSpeed / 1000.0f));
        }
        extendExtAttr(exts);
    }

    /// <summary>
    /// 伙伴天罡加成
    /// </summary>
    void star_getPetAttrChange()
    {

        List<ServerExtData> exts = new List<ServerExtData>();

        if (m_stars != null)
        {
            foreach (StarItemInfo info in m_stars.Values)
            {
                foreach (int groupID in info.m_typeValue.Keys)
                {
                    // Star groups missing from the table, or not flagged m_isPet, are skipped.
                    StarGroupData data = Globals.Instance.StarGroupTable.GetData(groupID);

                    if (data != null && data.m_isPet)
                    {
                        float value = info.m_typeValue[groupID];
                        exts.Add(new ServerExtData((int)data.m_attrType, GetPetAttrValue(data.m_attrType, value)));
                    }
                }
            }
        }
        extendExtAttr(exts);
    }

	/// <summary>
	/// 获取表中伙伴的属性
	/// </summary>
	/// <returns>The pet attr value.</returns>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	float GetPetAttrValue(AttrType type,float value)
	{
		// Types listed in SD.PET_SPE_ATTR are scaled down by 1000 (250 becomes 0.25); all other
		// types pass through unchanged.
		int index = SD.PET_SPE_ATTR.IndexOf (type);
		if (index == -1) {
			return value;
		} else {
			return value / 1000.0f;
		}
	}
    #endregion

    #region 二级属性

    void calSecondAttr()
    {
        calPATK();
        calMATK();
        calCATK();
    }

    /// <summary>
    /// 物理攻击力
    /// </summary>
    void calPATK()
    {
        // The flat bonus grows linearly with level; e.g. patkk 2, level 10 and patkb 5 give 2 ×
        // (10 + 5) = 30, plus the id 4 extra.
        extra_PATK = pinfo.patkk.ToFloat() * (this.m_pi.m_level + pinfo.patkb.ToFloat()) + getExtAttrValue(4);
        // The percentage is the table aptitude plus two separate extra ids, so foster bonuses
        // under id 40 feed both this value and the aptitude shown by SetProperty.
        percent_PATK = pinfo.patkt.ToFloat() + getExtAttrValue(40) + getExtAttrValue(24);
    }

    /// <summary>
    /// 魔法攻击力
    /// </summary>
    void calMATK()
    {
        extra_MATK = pinfo.matkk.ToFloat() * (this.m_pi.m_level + pinfo.matkb.ToFloat()) + getExtAttrValue(5);
        percent_MATK = pinfo.matkt.ToFloat() + getExtAttrValue(41) + getExtAttrValue(25);
    }

    //固定值修正_物攻和魔攻
    void calCATK()
    {
        extra_CATK = pinfo.catk.ToFloat();
    }

    #endregion

    #region 战斗属性

    void calBattleAttr()
    {
        calRDMG();
        calHIT();
        calCRI();
        calPEN();
        calCRIX();
    }

    /// <summary>
    /// 减伤率
    /// </summary>
    void calRDMG()
    {
        // Damage reduction is linear in level, with cp1 as slope and cp2 as offset; it uses no
        // extra attributes.
        extra_RDMG = pinfo.cp1.ToFloat()* m_pi.m_level + pinfo.cp2.ToFloat();
    }

    /// <summary>
    /// 命中
    /// </summary>
    void calHIT()
    {
        // Combines the table aptitude with two extra ids; battle stats use this sum directly, with
        // no level scaling.
        extra_HIT = pinfo.hitt.ToFloat() + getExtAttrValue(8) + getExtAttrValue(42);
    }

    /// <summary>
    /// 暴击
    /// </summary>
    void calCRI()
    {
        extra_CRI = pinfo.crit.ToFloat() + getExtAttrValue(9) + getExtAttrValue(43);
    }

    /// <summary>
    /// 破击
    /// </summary>
    void calPEN()
    {
        extra_PEN = pinfo.pent.ToFloat() + getExtAttrValue(13) + getExtAttrValue(44);
    }

    /// <summary>
    /// 暴伤加成
    /// </summary>
    void calCRIX()
    {
        extra_CRIX = getExtAttrValue(14);
    }

    #endregion


    #region 其他属性

    void calOtherAttr()
    {
        calSpeed();
    }

    /// <summary>
    /// 速度
    /// </summary>
    void calSpeed()
    {
        // Speed uses only the aptitude and the id 45 extra; the flat base speed is loaded into
        // base_Speed separately in parseData.
        extra_Speed = pinfo.speedt.ToFloat() + getExtAttrValue(45);
    }
    #endregion
}
