/*
 * Loads star entry group configs into a map keyed by group id. Each StarGroupData divides its raw
 * minimum and maximum values by a divisor picked from the attribute type. It then exposes them as
 * two four-entry arrays indexed by quality. StarGroupInfo and StarItemInfo read these records
 * through StarGroupTable.GetData.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarGroupData
{
    //星辰词条组Id，一个词条组中的有绿，蓝，金，橙条
    public int m_starGroup;
    //是否是宠物词条
    public bool m_isPet;
    //属性类型
    public ixtador.Enums.AttrType m_attrType;
    //每个等级属性最大值和最小值
    private float m_minValueGreen;
    private float m_maxValueGreen;

    private float m_minValueBlue;
    private float m_maxValueBlue;

    private float m_minValuePurple;
    private float m_maxValuePurple;

    private float m_minValueGold;
    private float m_maxValueGold;

    public float[] m_maxValues;
    public float[] m_minValues;

    public float m_digit;

    public void Parse(ixtador.StarGroupConfig data)
    {
        m_starGroup = data.starGroup;
        // m_digit must be computed first, because every min and max below is divided by it.
        m_digit = GetDigit(data.attrType, data.digit);   
        m_isPet = data.isPet == 0 ? false : true;
        m_attrType = data.attrType;

        m_minValueGreen = data.minValueGreen.ToFloat() / m_digit;
        m_maxValueGreen = data.maxValueGreen.ToFloat() / m_digit;

        m_minValueBlue = data.minValueBlue.ToFloat() / m_digit;
        m_maxValueBlue = data.maxValueBlue.ToFloat() / m_digit;

        m_minValuePurple = data.minValuePurple.ToFloat() / m_digit;
        m_maxValuePurple = data.maxValuePurple.ToFloat() / m_digit;

        m_minValueGold = data.minValueGold.ToFloat() / m_digit;
        m_maxValueGold = data.maxValueGold.ToFloat() / m_digit;

        // Index 0 is green, 1 blue, 2 purple, 3 gold. A quality outside 0 to 3 indexes past these
        // arrays.
        m_maxValues = new float[] { m_maxValueGreen, m_maxValueBlue, m_maxValuePurple, m_maxValueGold };
        m_minValues = new float[] { m_minValueGreen, m_minValueBlue, m_minValuePurple, m_minValueGold };
    }

    /// <summary>
    /// Types found in SD.PET_SPE_ATTR use a thousandth of the configured digit. So digit 100
    /// becomes 0.1, and a raw 5 scales to 50 instead of 0.05.
    /// </summary>
    private float GetDigit(ixtador.Enums.AttrType type, int digit)
    {
        int idx = SD.PET_SPE_ATTR.IndexOf(type);
        if (idx == -1)
        {
            return digit;
        }
        else
        {
            return digit / 1000.0f;
        }
    }
}

public class StarGroupTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, StarGroupData> m_StarGroupData;

    void Awake()
    {
        m_StarGroupData = new Dictionary<int, StarGroupData>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarGroupConfig.protodata");
        ProtoData<ixtador.StarGroupConfig> pData = new ProtoData<ixtador.StarGroupConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.StarGroupConfig data = pData[i];
            StarGroupData starGroupdata = new StarGroupData();
            starGroupdata.Parse(data);
            // A group id that repeats in the config throws on Add.
            m_StarGroupData.Add(starGroupdata.m_starGroup, starGroupdata);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id. StarGroupInfo.Parse and StarItemInfo.Parse dereference the
    /// result directly, so every id they receive must exist in the config.
    /// </summary>
    public StarGroupData GetData(int group)
    {
        if (m_StarGroupData.ContainsKey(group))
        {
            return m_StarGroupData[group];
        }
        return null;
    }
}
