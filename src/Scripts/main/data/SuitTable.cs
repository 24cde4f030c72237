/*
 * Loads suit configs in which several rows share a suit id. Each row gives the attribute bonuses
 * for one piece count. SuitTable merges the rows into one SuitData per id, keyed by suitNum.
 * Callers ask either for every tier reached by a piece count or for one exact tier. An unknown
 * suit id is logged and answered with an empty fallback.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class SuitData
{
    public int m_id;
    /// <summary>
    /// Maps a piece-count threshold to its list of bonuses.
    /// </summary>
    public Dictionary<int, List<ServerExtData>> m_Suits;

    public SuitData()
    {
        m_Suits = new Dictionary<int, List<ServerExtData>>();
    }

    /// <summary>
    /// Sets the id and adds this row's tier. Later rows with the same id go straight to ParseAdd
    /// from SuitTable.InitData.
    /// </summary>
    public void Parse(ixtador.SuitConfig data)
    {
        m_id = data.id;
        ParseAdd(data);        
    }

    public void ParseAdd(ixtador.SuitConfig config)
    {
        // Only attributes that pass SD.checkFloatValid are added, in the fixed order below. A row
        // with none of them still adds an empty tier.
        List<ServerExtData> list = new List<ServerExtData>();
        if(SD.checkFloatValid(config.STR))    list.Add(new ServerExtData((int)Enums.AttrType.STR,config.STR.ToFloat()));
        if(SD.checkFloatValid(config.INT))    list.Add(new ServerExtData((int)Enums.AttrType.INT,config.INT.ToFloat()));
        if(SD.checkFloatValid(config.DEX))    list.Add(new ServerExtData((int)Enums.AttrType.DEX,config.DEX.ToFloat()));
        if(SD.checkFloatValid(config.HP))    list.Add(new ServerExtData((int)Enums.AttrType.HP,config.HP.ToFloat()));
        if(SD.checkFloatValid(config.PATK))    list.Add(new ServerExtData((int)Enums.AttrType.PATK,config.PATK.ToFloat()));
        if(SD.checkFloatValid(config.PDEF))    list.Add(new ServerExtData((int)Enums.AttrType.PDEF,config.PDEF.ToFloat()));
        if(SD.checkFloatValid(config.MATK))    list.Add(new ServerExtData((int)Enums.AttrType.MATK,config.MATK.ToFloat()));
        if(SD.checkFloatValid(config.MDEF))    list.Add(new ServerExtData((int)Enums.AttrType.MDEF,config.MDEF.ToFloat()));
        if(SD.checkFloatValid(config.HIT))    list.Add(new ServerExtData((int)Enums.AttrType.HIT,config.HIT.ToFloat()));
        if(SD.checkFloatValid(config.CRI))    list.Add(new ServerExtData((int)Enums.AttrType.CRI,config.CRI.ToFloat()));
        if(SD.checkFloatValid(config.PEN))    list.Add(new ServerExtData((int)Enums.AttrType.PEN,config.PEN.ToFloat()));
        if(SD.checkFloatValid(config.DOD))    list.Add(new ServerExtData((int)Enums.AttrType.DOD,config.DOD.ToFloat()));
        if(SD.checkFloatValid(config.PAR))    list.Add(new ServerExtData((int)Enums.AttrType.PAR,config.PAR.ToFloat()));
        if(SD.checkFloatValid(config.RES))    list.Add(new ServerExtData((int)Enums.AttrType.RES,config.RES.ToFloat()));
        if(SD.checkFloatValid(config.Speed))   list.Add(new ServerExtData((int)Enums.AttrType.Speed,config.Speed.ToFloat()));
        if(SD.checkFloatValid(config.STRp))    list.Add(new ServerExtData((int)Enums.AttrType.STRp,config.STRp.ToFloat()));
        if(SD.checkFloatValid(config.INTp))    list.Add(new ServerExtData((int)Enums.AttrType.INTp,config.INTp.ToFloat()));
        if(SD.checkFloatValid(config.DEXp))    list.Add(new ServerExtData((int)Enums.AttrType.DEXp,config.DEXp.ToFloat()));
        if(SD.checkFloatValid(config.HPp))    list.Add(new ServerExtData((int)Enums.AttrType.HPp,config.HPp.ToFloat()));
        if(SD.checkFloatValid(config.PATKp))    list.Add(new ServerExtData((int)Enums.AttrType.PATKp,config.PATKp.ToFloat()));
        if(SD.checkFloatValid(config.PDEFp))    list.Add(new ServerExtData((int)Enums.AttrType.PDEFp,config.PDEFp.ToFloat()));
        if(SD.checkFloatValid(config.MATKp))    list.Add(new ServerExtData((int)Enums.AttrType.MATKp,config.MATKp.ToFloat()));
        if(SD.checkFloatValid(config.MDEFp))    list.Add(new ServerExtData((int)Enums.AttrType.MDEFp,config.MDEFp.ToFloat())); 
        // A second row with the same id and suitNum throws on Add.
        m_Suits.Add(config.suitNum, list);
    }

    /// <summary>
    /// The result is cumulative. With tiers 2 and 4, num 3 gives only tier 2's bonuses, while num 5
    /// gives both lists joined. Nothing is merged, so the same attribute can appear more than once.
    /// </summary>
    public List<ServerExtData> GetAttrsByNum(int num)
    {
        List<ServerExtData> attrs = new List<ServerExtData>();
        foreach (int refNum in m_Suits.Keys)
        {
            if (refNum <= num)
            {
                attrs.AddRange(m_Suits[refNum]);
            }
        }

        return attrs;
    }

    /// <summary>
    /// Exact tier only. A missing tier gives an empty list.
    /// </summary>
    public List<ServerExtData> GetAttrsBySpeNum(int num)
    {
        List<ServerExtData> attr = new List<ServerExtData>();
        if (m_Suits.ContainsKey(num))
        {
            attr.AddRange(m_Suits[num]);
        }

        return attr;
    }
}

public class SuitTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, SuitData> m_SuitData;

    /// <summary>
    /// A shared fallback with no tiers, so both getters on it return empty lists. Every failed
    /// lookup returns this same instance.
    /// </summary>
    private SuitData m_bakSuitData;

    void Awake()
    {
        m_SuitData = new Dictionary<int, SuitData>();
        m_bakSuitData = new SuitData();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SuitConfig.protodata");
        ProtoData<ixtador.SuitConfig> pData = new ProtoData<ixtador.SuitConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.SuitConfig data = pData[i];
            // Rows are merged by id, so the rows of one suit need not be next to each other in the
            // config.
            if (m_SuitData.ContainsKey(data.id))
            {
                m_SuitData[data.id].ParseAdd(data);
            }
            else
            {
                SuitData sd = new SuitData();
                sd.Parse(data);
                m_SuitData.Add(sd.m_id, sd);
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    public SuitData GetSuit(int suitID)
    {
        SuitData sd = null;
        // TryGetValue leaves sd null on a miss, which triggers the error log and the fallback.
        m_SuitData.TryGetValue(suitID,out sd );
        if(sd == null)
        {
            MWDebug.LogError("cant find suitid:"+suitID);
            sd = m_bakSuitData;
        }
        return sd;
    }
}
