/*
 * Parses pet-foster config rows into PetFosterData objects and stores them by id. PetFosterData
 * also turns a level into a maximum value through a linear formula scaled by a float factor. Awake
 * creates the table's dictionary and InitData fills it once.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class PetFosterData
{
    public int m_id;
    public string m_name;
    public int m_needRmb;
    public int m_needMoneyByLevel;
    public int m_minVal;
    public int m_maxK;
    public int m_maxB;
    public float m_maxP;

    public PetFosterData()
    {

    }
    public void Parse(ixtador.PetFosterConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_needRmb = data.needRmb;
        m_needMoneyByLevel = data.needMoneyByLevel;
        m_minVal = data.minVal;
        m_maxK = data.maxK;
        m_maxB = data.maxB;
        m_maxP = data.maxP.ToFloat();
    }
    /// <summary>
    /// The integer part is computed first, then scaled and truncated toward zero: lv 10, maxK 5,
    /// maxB 20 and maxP 1.5 give (50 + 20) * 1.5 = 105.
    /// </summary>
    public int GetMaxValueByLevel(int lv)
    {
        return (int)((lv*m_maxK+m_maxB)*m_maxP);
    }
}

public class PetFosterTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int,PetFosterData> m_PetFosterData;

    void Awake()
    {
        m_PetFosterData = new Dictionary<int,PetFosterData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PetFosterConfig.protodata");
        ProtoData<ixtador.PetFosterConfig> protoTableConfig = new ProtoData<ixtador.PetFosterConfig>(asset.bytes);
        for(int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.PetFosterConfig info = protoTableConfig[i];
            PetFosterData pd = new PetFosterData();
            pd.Parse(info);
            // Add throws on a repeated id, so ids must be unique in the config.
            m_PetFosterData.Add(pd.m_id, pd);
        }
    }

    void Update()
    {
    }

    public Dictionary<int, PetFosterData> GetDatas()
    {
        return m_PetFosterData;
    }
}
