/*
 * Loads stone configs into a map keyed by id. It answers lookups by id and lists the stones that
 * can be bought with clips. StoneInfo resolves its StoneData here, so InitData must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneData
{
    //水晶唯一ID
    public int m_id;
    //名称
    public string m_name;
    //水晶品质，分白、蓝、紫、橙
    public int m_quality;
    //水晶自身转化成的经验
    public int m_eatExp;
    //升级需要的经验
    public int m_needExp;
    //售出价格
    public int m_sellPrice;
    //图标的地址
    public string m_icon;
    //描述
    public string m_des;
    //加成属性类型
    public ixtador.Enums.AttrType m_attrType1;
    public ixtador.Enums.AttrType m_attrType2;
    //加成属性值
    public float m_attrValue1;
    public float m_attrValue2;

    //购买需要的水晶碎块，不为0才表示购买，当这个值不为0的时候，必然有m_sellClip，消耗碎片购买得到某一水晶的类型
    public int m_needClip;

    //出售能得到的水晶碎块,不为0才显示出售。为0不显示
    public int	m_sellClip;

    //art 大图icon资源名称
    public string m_artIcon;

    public void Parse(ixtador.StoneConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_quality = data.quality;
        m_eatExp = data.eatExp;
        m_needExp = data.needExp;
        m_sellPrice = data.sellPrice;
        m_icon = data.icon;
        m_des = data.des;
        m_attrType1 = data.attrType1;
        m_attrType2 = data.attrType2;
        m_attrValue1 = data.attrValue1.ToFloat();
        m_attrValue2 = data.attrValue2.ToFloat();
        m_needClip = data.needClip;
        m_sellClip = data.sellClip;
        m_artIcon = data.artIcon;
    }

    public bool IsExpStone()
    {
        // True for exactly one fixed id.
        return m_id == 91998;
    }
}

public class StoneTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, StoneData> m_stoneData;

    void Awake()
    {
        m_stoneData = new Dictionary<int, StoneData>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StoneConfig.protodata");
        ProtoData<ixtador.StoneConfig> pData = new ProtoData<ixtador.StoneConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.StoneConfig data = pData[i];
            StoneData sd = new StoneData();
            sd.Parse(data);
            // A duplicate stone id throws on Add.
            m_stoneData.Add(sd.m_id, sd);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id. StoneInfo stores that null as its m_data.
    /// </summary>
    public StoneData GetStoneDataById(int id)
    {
        if (m_stoneData.ContainsKey(id))
        {
            return m_stoneData[id];
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call that holds every stone with m_needClip above 0. The order
    /// follows the dictionary's enumeration.
    /// </summary>
    public List<StoneData> GetBuyList()
    {
        List<StoneData> sds = new List<StoneData>();
        foreach (var kv in m_stoneData)
        {
            StoneData sd = kv.Value;
            if (sd.m_needClip > 0)
            {
                sds.Add(sd);
            }
        }

        return sds;
    }
}
