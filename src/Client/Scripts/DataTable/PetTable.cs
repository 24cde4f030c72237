/*
 * Models pets in two layers. PetData is one parsed config row. PetInfo is a pet instance built
 * either from a config row alone or from a server pet message plus its owner's PlayerPropertyMain.
 * PetTable loads all PetData by id, records the sorted distinct fame requirements and groups pets
 * into fame brackets for CheckPetIsNext. PetInfo's attribute properties read a ServerDetailData
 * cache that ServerPetCal rebuilds whenever the owner's pet dirty counter has moved. Skills are
 * looked up from SkillTable during construction, so SkillTable and PetTable must be loaded before
 * pets are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetInfo
{
    public PlayerPropertyMain m_mainPro;
    public PetData m_data;
    public int m_norSkillLevel;
    public int m_backSkillLevel;
    public int m_exp;
    public int m_level;
    public int m_petID;
    public ixtador.Pet.PetState m_state;
    public SkillData m_norSkill;
    public SkillData m_backSkill;
    /// <summary>
    /// Filled by ParsePet with the six foster attributes from the server message.
    /// </summary>
    public ServerPerFosterValue m_petFosterValues = default(ServerPerFosterValue);
    /// <summary>
    /// Copy of the owner's m_petDetailDirtyCount taken at the last recalculation; starts at 0.
    /// </summary>
    public int m_detailDirtyCount;
    public ServerDetailData m_serverDetailData;//基本属性信息

    /// <summary>
    /// Builds a pet from config alone: level 1, STAND_BY and no owner, so CheckDetailDirty returns
    /// without computing and the detail cache is left as it was. A skill id of 0 or less leaves
    /// that skill field unset.
    /// </summary>
    public PetInfo(PetData pet)
    {
        m_mainPro = null;
        m_data = pet;
        m_level = 1;
        m_petID = pet.m_id;
        m_state = ixtador.Pet.PetState.STAND_BY;
        if (m_data.m_norSkillID > 0)
        {
            m_norSkill = Globals.Instance.SkillTable.GetSkill(m_data.m_norSkillID);
        }
        if (m_data.m_backSkillID > 0)
        {
            m_backSkill = Globals.Instance.SkillTable.GetSkill(m_data.m_backSkillID);
        }
    }

    /// <summary>
    /// Builds a pet from a server message. The config comes from PetTable.GetPet, which falls back
    /// to an empty PetData for unknown ids, and ParsePet then copies the live values.
    /// </summary>
    public PetInfo(ixtador.Pet pet, PlayerPropertyMain ppm)
    {
        m_mainPro = ppm;
        m_petID = pet.petID;
        m_data = Globals.Instance.PetTable.GetPet(pet.petID);
        if (m_data.m_norSkillID > 0)
        {
            m_norSkill = Globals.Instance.SkillTable.GetSkill(m_data.m_norSkillID);
        }
        if (m_data.m_backSkillID > 0)
        {
            m_backSkill = Globals.Instance.SkillTable.GetSkill(m_data.m_backSkillID);
        }

        ParsePet(pet);
    }
    public void SyncDetailData()
    {
        ServerPetCal cal = new ServerPetCal();
        m_serverDetailData = cal.calAllAttr(this);
    }
    /// <summary>
    /// 简单判断详细数据脏标志
    /// </summary>
    public void CheckDetailDirty()
    {
        if (m_mainPro == null)
        {
            return;
        }
        // A recalculation runs only when the owner's counter differs from the stored copy. Bumping
        // m_petDetailDirtyCount on the owner therefore makes each pet with that owner rebuild at
        // its next attribute read.
        if (m_mainPro.m_petDetailDirtyCount != m_detailDirtyCount)
        {
            m_detailDirtyCount = m_mainPro.m_petDetailDirtyCount;
            SyncDetailData();
        }
    }
    /// <summary>
    /// Each attribute property below refreshes the cache first and then reads one field of it.
    /// </summary>
    public int WuLiGongJi//物理攻击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.WuLiGongJi;
        }
    }
    public int MoFaGongJi//魔法攻击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.MoFaGongJi;
        }
    }
    public float MingZhong//命中
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.MingZhong;
        }
    }
    public float BaoJi//暴击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.BaoJi;
        }
    }
    public float PoJi//破击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.PoJi;
        }
    }
    public float GongSu//攻速
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.GongSu;
        }
    }
    public int MoGongZiZhi
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.MoGongZiZhi;
        }
    }
    public int MingZhongZiZhi//命中
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.MingZhongZiZhi;
        }
    }
    public int BaojiZiZhi//暴击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.BaoJiZiZhi;
        }
    }
    public int PoJiZiZhi//破击
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.PoJiZiZhi;
        }
    }
    public int JiaSuZiZhi//攻速
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.JiaSuZiZhi;
        }
    }
    public int WuGongZiZhi
    {
        get
        {
            CheckDetailDirty();
            return m_serverDetailData.WuGongZiZhi;
        }
    }
    public void ParsePet(ixtador.Pet pet)
    {
        m_norSkillLevel = pet.norSkillLv;
        m_backSkillLevel = pet.backSkillLv;
        m_exp = pet.exp;
        m_level = pet.lv;
        m_state = pet.state;
        m_petFosterValues.SetValue(pet.attrCRI, pet.attrHIT, pet.attrMATK, pet.attrPATK, pet.attrPEN, pet.attrSpeed);
    }

    public bool isInBattle()
    {
        return m_state == ixtador.Pet.PetState.IN_BATTLE;
    }

    /// <summary>
    /// Both SENT_LINGERING and STAND_BY count as released; IN_BATTLE and any other state return
    /// false.
    /// </summary>
    public bool isInReleased()
    {
        return (m_state == ixtador.Pet.PetState.SENT_LINGERING || m_state == ixtador.Pet.PetState.STAND_BY);
    }

    public void SetPetInfo(PropertyManager pm)
    {
        pm.m_level = m_level;
        pm.JingYan = m_exp;
    }

    /// <summary>
    /// The cost of the next skill level is K * (L + 1) * (L + 1 + B), using the chosen skill's
    /// coefficients, truncated to int. A normal skill at level 4 with K 2 and B 3 gives 2 * 5 * 8 =
    /// 80.
    /// </summary>
    public int GetNextLevelHonor(bool isNorSkill)
    {
        float needHonorFloat;
        if (isNorSkill)
        {
            needHonorFloat = m_data.m_norK * (m_norSkillLevel+1) * (m_norSkillLevel + 1 + m_data.m_norB);
        }
        else
        {
            needHonorFloat = m_data.m_backK * (m_backSkillLevel+1) * (m_backSkillLevel + 1 + m_data.m_backB);
        }
        return (int)needHonorFloat;
    }
}

public class PetData
{
    public int m_id;
    public string m_name;
    public string m_icon;
    public string m_modelName;
    public string m_normalAttack1;
    public string m_normalAttack2;
    public string m_normalSkill;
    public bool m_isLong;
    public bool m_isMagic;
    public int m_norSkillID;
    public int m_backSkillID;
    public int m_needMoney;
    public int m_needFame;
    public ixtador.PetConfig m_table;
    public float m_patk;
    public float m_patkt;
    public float m_matk;
    public float m_matkt;
    public float m_hitt;
    public float m_crit;
    public float m_pent;
    public float m_speedt;
    public int m_petType;
  
    /// <summary>
    /// The default coefficients of 1 survive only on a PetData that is never parsed, such as
    /// PetTable's fallback, where level 0 costs 1 * 1 * 2 = 2.
    /// </summary>
    public float m_norK = 1f;
    public float m_norB = 1f;

    public float m_backK = 1f;
    public float m_backB = 1f;

    public PetData()
    {
    }

    public void Parse(ixtador.PetConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_icon = data.icon;
        m_modelName = data.modelName;
        m_normalAttack1 = data.normalAttack1;
        m_normalAttack2 = data.normalAttack2;
        m_normalSkill = data.normalSkill;
        // Each flag is true only when its config field is exactly 1.
        m_isLong = data.isLong == 1;
        m_isMagic = data.isMagic == 1;
        m_table = data;
        m_norSkillID = data.norSkill;
        m_backSkillID = data.backSkill;
        m_needMoney = data.needMoney;
        m_needFame = data.needFame;

        m_patk = data.patk.ToFloat();
        m_patkt = data.patkt.ToFloat();
        m_matk = data.matk.ToFloat();
        m_matkt = data.matkt.ToFloat();
        m_hitt = data.hitt.ToFloat();
        m_crit = data.crit.ToFloat();
        m_pent = data.pent.ToFloat();
        m_speedt = data.speedt.ToFloat();
        m_norK = data.norK.ToFloat();
        m_norB = data.norB.ToFloat();
        m_backK = data.backK.ToFloat();
        m_backB = data.backB.ToFloat();

        m_petType = data.petType;
    }

    /// <summary>
    /// Copies display and attack settings onto a PropertyManager. The pet's config id goes into
    /// m_jobID and the entity is marked as not the main player.
    /// </summary>
    public void SetPetData(PropertyManager pm)
    {
        pm.m_jobID = m_id;
        pm.m_isMainPlayer = false;
        pm.m_name = m_name;
        pm.m_modelName = m_modelName;
        pm.m_icon = m_icon;
        pm.m_isLong = m_isLong;
        pm.m_isMagic = m_isMagic;
        pm.m_normalAttack1 = m_normalAttack1;
        pm.m_normalAttack2 = m_normalAttack2;
        pm.m_normalSkill = m_normalSkill;
    }

    /// <summary>
    /// Types 1 to 4 give a colour prefix plus a label; any other value gives an empty string.
    /// </summary>
    public string GetTypeDes()
    {
        string typeDes = string.Empty;
        switch (m_petType)
        {
            case 1:
                typeDes = GUIColors.C4 + "单体物攻型";
                break;
            case 2:
                typeDes = GUIColors.C6 + "单体魔攻型";
                break;
            case 3:
                typeDes = GUIColors.C4 + "群体物攻型";
                break;
            case 4:
                typeDes = GUIColors.C6 + "群体魔攻型";
                break;
        }
        return typeDes;
    }
}

public class PetTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, PetData> m_PetData;
    /// <summary>
    /// Shared fallback that GetPet returns for unknown ids; it is never parsed, so it carries
    /// default values.
    /// </summary>
    private PetData m_bakPetData;
    /// <summary>
    /// Distinct needFame values, sorted ascending after InitData; they bound the fame brackets.
    /// </summary>
    public List<int> m_fameLvs;
    /// <summary>
    /// Maps a bracket index from GetFameLevel to the pets whose needFame falls in that bracket.
    /// </summary>
    public Dictionary<int, List<PetData>> m_needPets;

    void Awake()
    {
        m_PetData = new Dictionary<int, PetData>();
        m_bakPetData = new PetData();
        m_fameLvs = new List<int>();
        m_needPets = new Dictionary<int, List<PetData>>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PetConfig.protodata");
        ProtoData<ixtador.PetConfig> protoTableConfig = new ProtoData<ixtador.PetConfig>(asset.bytes);
        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.PetConfig info = protoTableConfig[i];
            PetData pd = new PetData();
            pd.Parse(info);
            m_PetData.Add(pd.m_id, pd);

            if (false == m_fameLvs.Contains(pd.m_needFame))
            {
                m_fameLvs.Add(pd.m_needFame);
            }
        }
        m_fameLvs.Sort();

        List<PetData> tempPets = new List<PetData>();
        // Each pet is bucketed by its own needFame. Every bracket from 0 to m_fameLvs.Count - 2
        // therefore holds at least the pet whose needFame is that bracket's upper bound.
        foreach (PetData pet in m_PetData.Values)
        {
            int lv = GetFameLevel(pet.m_needFame);
            if(false == m_needPets.ContainsKey(lv))
            {
                List<PetData> pets = new List<PetData>();
                m_needPets.Add(lv, pets);
            }

            List<PetData> _pets = m_needPets[lv];
            _pets.Add(pet);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Logs an error and returns the shared fallback instead of null for unknown ids.
    /// </summary>
    public PetData GetPet(int petID)
    {
        PetData tempPetData = null;
        m_PetData.TryGetValue(petID, out tempPetData);
        if (tempPetData == null)
        {
            MWDebug.LogError("cant find petid:"+petID);
            tempPetData = m_bakPetData;
        }
        return tempPetData;
    }

    /// <summary>
    /// Returns i - 1 for the first i, counting from 1, where m_fameLvs[i] &gt;= fame. With [0, 100,
    /// 300], fame 50 or 100 gives 0, fame 150 gives 1 and fame 400 gives 999999999. With fewer than
    /// two distinct values the loop never runs, so every fame maps to 999999999.
    /// </summary>
    public int GetFameLevel(int fame)
    {
        for (int i = 1; i < m_fameLvs.Count; i++)
        {
            if(m_fameLvs[i] >= fame)
            {
                return i-1;
            }
        }
        return 999999999;
    }

    public bool CheckPetIsNext(int fame, int petId)
    {
        int lv = GetFameLevel(fame);
        // The sentinel means the fame lies beyond every bracket, so any pet counts.
        if(lv == 999999999)
        {
            return true;
        }

        List<PetData> temp = new List<PetData>();
        // Gathers the pets of every bracket up to and including the current one. With [0, 100,
        // 300] and fame 150 this includes pets that need up to 300.
        for (int i = 0; i <= lv; i++)
        {
            List<PetData> p = m_needPets[i];
            temp.AddRange(p);
        }

        for (int i = 0; i < temp.Count; i++)
        {
            PetData pet = temp[i];
            if (pet.m_id == petId)
            {
                return true;
            }
        }
        return false;
    }
}
