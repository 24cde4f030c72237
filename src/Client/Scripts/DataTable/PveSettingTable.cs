/*
 * Loads PVE setting rows from the ClientProto bundle into a list in file order, converting start
 * time and duration to floats. Callers read one row through GetPveSettingData, which picks the row
 * at the index field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class PveSettingData
{
    public string m_activityName;
    public float m_startTime;
    public float m_duration;
    public string m_description;
    public ixtador.Enums.UILockType m_lockType;


    public PveSettingData()
    {
    }

    public void Parse(ixtador.PveSettingConfig data)
    {
        m_activityName = data.activityName;
        m_startTime = data.startTime.ToFloat();
        m_duration = data.duration.ToFloat();
        m_description = data.description;
        m_lockType = data.lockType;
    }
}

public class PveSettingTable : MonoBehaviour
{
    [HideInInspector]
    private List<PveSettingData> m_PveSettingData;
    /// <summary>
    /// Read by GetPveSettingData; starts at 0.
    /// </summary>
    private int index;
    void Awake()
    {
        m_PveSettingData = new List<PveSettingData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PveSettingConfig.protodata");
        ProtoData<ixtador.PveSettingConfig> protoTableConfig = new ProtoData<ixtador.PveSettingConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.PveSettingConfig info = protoTableConfig[i];
            PveSettingData pd = new PveSettingData();
            pd.Parse(info);
            // Rows are kept in load order with no key, so duplicate rows are allowed.
            m_PveSettingData.Add(pd);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns the row at index, or null when index is past the end, as with an empty table.
    /// </summary>
    public PveSettingData GetPveSettingData()
    {
        if (index < m_PveSettingData.Count)
        {
            return m_PveSettingData[index];
        }
        return null;
    }
}
