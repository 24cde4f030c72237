/*
 * Parses PVE stage config rows into PveData objects keyed by stage number, for lookup by stage or
 * access to the whole map. Awake creates the dictionary and InitData fills it once from the
 * ClientProto bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class PveData
{
    public int m_stage;
    public int m_sceneId;
    public int m_money;
    public int m_honor;
    public int m_medal;
    public int m_medalNum;
    public int m_needStage;
    public int m_FL;
    public int m_FM;
    public int m_FR;
    public int m_BL;
    public int m_BM;
    public int m_BR;

    public PveData()
    {
    }

    public void Parse(ixtador.PveConfig data)
    {
        m_stage = data.stage;
        m_sceneId = data.sceneId;
        m_money = data.money;
        m_honor = data.honor;
        m_medal = data.medal;
        m_medalNum = data.medalNum;
        // m_needStage is copied as stored, with no check here that it names an existing stage.
        m_needStage = data.needStage;
        m_FL = data.FL;
        m_FM = data.FM;
        m_FR = data.FR;
        m_BL = data.BL;
        m_BM = data.BM;
        m_BR = data.BR;
    }
}

public class PveTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, PveData> m_PveData;

    void Awake()
    {
        m_PveData = new Dictionary<int, PveData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PveConfig.protodata");
        ProtoData<ixtador.PveConfig> protoTableConfig = new ProtoData<ixtador.PveConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.PveConfig info = protoTableConfig[i];
            PveData pd = new PveData();
            pd.Parse(info);
            // Add throws on a repeated stage value.
            m_PveData.Add(pd.m_stage, pd);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Unknown stages return null, so callers such as TeamPveInfo.Parse can end up holding null.
    /// </summary>
    public PveData GetPveData(int stageId)
    {
        if (m_PveData.ContainsKey(stageId))
        {
            return m_PveData[stageId];
        }
        return null;
    }

    /// <summary>
    /// Returns the table's own dictionary, so a caller's changes affect every later lookup.
    /// </summary>
    public Dictionary<int,PveData> GetPveDataList()
    {
        return m_PveData;
    }
}
