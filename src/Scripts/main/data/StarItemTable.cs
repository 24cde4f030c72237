/*
 * Loads star item configs into a map keyed by id. Each StarItemData keeps its stats and the
 * positive ids from eleven group columns, in column order. GetAttrList resolves those ids through
 * StarGroupTable. It orders the results by a fixed player attribute order and then a fixed pet
 * attribute order, so StarGroupTable must be loaded before GetAttrList is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 星辰数据，3个属性绝性组成的词条，n个词条组在一起
/// </summary>
public class StarItemData
{
    //星辰id
    public int m_id;
    //星辰名称
    public string m_name;
    //需要等级
    public int m_lockLevel;
    //需要星数
    public int m_starCount;
    //icon
    public string m_icon;
    //属性1
    public ixtador.Enums.AttrType m_attrType1;
    //属性1加成
    public float m_value1;
    //属性2
    public ixtador.Enums.AttrType m_attrType2;
    //属性2加成
    public float m_value2;
    //属性3
    public ixtador.Enums.AttrType m_attrType3;
    //属性3加成
    public float m_value3;

    /// <summary>
    /// Filled only by Parse. Ids of 0 or below are skipped, so it holds 0 to 11 ids.
    /// </summary>
    private List<int> m_groupIds = new List<int>();
    
    /// <summary>
    /// The three attribute values are converted with ToFloat. Each group column is checked
    /// separately, so a gap in the middle columns does not stop later ones.
    /// </summary>
    public void Parse(ixtador.StarItemConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_lockLevel = data.lockLevel;
        m_starCount = data.starCount;
        m_icon = data.icon;
        m_attrType1 = data.attrType1;
        m_value1 = data.value1.ToFloat();
        m_attrType2 = data.attrType2;
        m_value2 = data.value2.ToFloat();
        m_attrType3 = data.attrType3;
        m_value3 = data.value3.ToFloat();

        if (data.group1 > 0)
        {
            m_groupIds.Add(data.group1);
        }
        if (data.group2 > 0)
        {
            m_groupIds.Add(data.group2);
        }
        if (data.group3 > 0)
        {
            m_groupIds.Add(data.group3);
        }
        if (data.group4 > 0)
        {
            m_groupIds.Add(data.group4);
        }
        if (data.group5 > 0)
        {
            m_groupIds.Add(data.group5);
        }
        if (data.group6 > 0)
        {
            m_groupIds.Add(data.group6);
        }
        if (data.group7 > 0)
        {
            m_groupIds.Add(data.group7);
        }
        if (data.group8 > 0)
        {
            m_groupIds.Add(data.group8);
        }
        if (data.group9 > 0)
        {
            m_groupIds.Add(data.group9);
        }
        if (data.group10 > 0)
        {
            m_groupIds.Add(data.group10);
        }
        if (data.group11 > 0)
        {
            m_groupIds.Add(data.group11);
        }
    }

    /// <summary>
    /// 按顺序并且去除掉没有的词条组
    /// </summary>
    /// <returns>The GetAttr.</returns>
    public List<StarGroupData> GetAttrList()
    {

        // Ids with no StarGroupData are dropped here. A group id listed twice for one item throws
        // on Add.
        StarGroupTable gt = Globals.Instance.StarGroupTable;
        Dictionary<int,StarGroupData> _groupDic = new Dictionary<int,StarGroupData>();

        for (int i = 0;i < m_groupIds.Count;i++)
        {
            StarGroupData data = gt.GetData(m_groupIds[i]);
            if (data != null)
            {
                _groupDic.Add(data.m_starGroup, data);
            }
        }
        
        //玩家属性顺序
        ixtador.Enums.AttrType[] playerTypeOrder = new ixtador.Enums.AttrType[]
        {
            ixtador.Enums.AttrType.HP,
            ixtador.Enums.AttrType.PATK,
            ixtador.Enums.AttrType.MATK,
            ixtador.Enums.AttrType.PDEF,
            ixtador.Enums.AttrType.MDEF,
            ixtador.Enums.AttrType.HIT,
            ixtador.Enums.AttrType.CRI,
            ixtador.Enums.AttrType.RES,
            ixtador.Enums.AttrType.PEN,
            ixtador.Enums.AttrType.PAR,
            ixtador.Enums.AttrType.Speed,
            ixtador.Enums.AttrType.STR,
            ixtador.Enums.AttrType.INT,
            ixtador.Enums.AttrType.DEX,
            ixtador.Enums.AttrType.MP,
            ixtador.Enums.AttrType.POW,

            ixtador.Enums.AttrType.CritResistStar,
            ixtador.Enums.AttrType.ParryResistStar,
            ixtador.Enums.AttrType.CritDmgStar,
            ixtador.Enums.AttrType.ParryReboundStar,
            ixtador.Enums.AttrType.CritRateReduceStar,
            ixtador.Enums.AttrType.ParryRateReduceStar,
        };


        //宠物属性顺序
        ixtador.Enums.AttrType[] petTypeOrder = new ixtador.Enums.AttrType[]
        {
            ixtador.Enums.AttrType.PATK,
            ixtador.Enums.AttrType.MATK,
            ixtador.Enums.AttrType.CritRatePet,
            ixtador.Enums.AttrType.CritBurstPet,
            ixtador.Enums.AttrType.ParryRatePet,
            ixtador.Enums.AttrType.ParryBurstPet,
            ixtador.Enums.AttrType.MADPet,
            ixtador.Enums.AttrType.PADPet
        };

        // Player groups come first in the 22-type player order, then pet groups in the 8-type pet
        // order. So the result holds at most 30 entries.
        List<StarGroupData> groupList = new List<StarGroupData>();

        for (int i = 0; i < playerTypeOrder.Length; i++)
        {
            ixtador.Enums.AttrType attr = playerTypeOrder[i];
            // Only the first group with the player flag and this type is taken, and "first"
            // follows the dictionary's enumeration. Further groups of the same type are left out,
            // as are groups whose type is in neither order.
            foreach (var kv in _groupDic)
            {
                if (!kv.Value.m_isPet && kv.Value.m_attrType == attr)
                {
                    groupList.Add(kv.Value);
                    break;
                }
            }
        }

        for (int i = 0; i < petTypeOrder.Length; i++)
        {
            ixtador.Enums.AttrType attr = petTypeOrder[i];
            foreach (var kv in _groupDic)
            {
                // Same selection as above, but only groups with m_isPet set are taken.
                if (kv.Value.m_isPet && kv.Value.m_attrType == attr)
                {
                    groupList.Add(kv.Value);
                    break;
                }
            }
        }

        return groupList;
    }
}

/// <summary>
/// Awake must run before InitData, which fills the map. A duplicate item id throws on Add.
/// </summary>
public class StarItemTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, StarItemData> m_StarItemData;

    void Awake()
    {
        m_StarItemData = new Dictionary<int, StarItemData>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarItemConfig.protodata");
        ProtoData<ixtador.StarItemConfig> pData = new ProtoData<ixtador.StarItemConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.StarItemConfig data = pData[i];
            StarItemData starItemData = new StarItemData();
            starItemData.Parse(data);
            m_StarItemData.Add(starItemData.m_id, starItemData);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id. StarItemInfo.Parse reads m_starCount from the result, so the
    /// ids it passes must be present.
    /// </summary>
    public StarItemData GetData(int id)
    {
        if (m_StarItemData.ContainsKey(id))
        {
            return m_StarItemData[id];
        }
        return null;
    }

    /// <summary>
    /// 获取整个星辰表,没有就返回空
    /// </summary>
    /// <returns>The data list.</returns>
    public Dictionary<int,StarItemData> GetDataList()
    {
        // Returns the table's own dictionary rather than a copy, so a caller that modifies it
        // changes what GetData returns.
        return m_StarItemData;
    }
}
