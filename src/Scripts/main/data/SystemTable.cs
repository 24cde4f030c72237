/*
 * Loads system config rows and splits them by id range into three lists, stored under keys 1, 2
 * and 3. The sound, style and pay getters read those lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemData
{
    public int m_id;
    public string m_des;
    public int m_value;

    public void Parse(ixtador.SystemConfig data)
    {
        m_id = data.id;
        m_des = data.des;
        m_value = data.value;
    }
}

public class SystemTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, List<SystemData>> m_SystemData;

    void Awake()
    {
        m_SystemData = new Dictionary<int, List<SystemData>>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "SystemConfig.protodata");
        ProtoData<ixtador.SystemConfig> pData = new ProtoData<ixtador.SystemConfig>(tAsset.bytes);

        List<SystemData> soundSD = new List<SystemData>();
        List<SystemData> styleSD = new List<SystemData>();
        List<SystemData> paySD = new List<SystemData>();

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.SystemConfig data = pData[i];
            SystemData sd = new SystemData();
            sd.Parse(data);

            // Ids below 20000 go to key 1, 20000 to 29999 to key 2, and 30000 to 39999 to key 3.
            // Ids of 40000 or more are dropped. Each list keeps the config order.
            if (sd.m_id < 20000)
            {
                soundSD.Add(sd);
            }
            else if (sd.m_id < 30000)
            {
                styleSD.Add(sd);
            }
            else if (sd.m_id < 40000)
            {
                paySD.Add(sd);
            }
        }

        // A second call to InitData throws here, because these keys already exist.
        m_SystemData.Add(1, soundSD);
        m_SystemData.Add(2, styleSD);
        m_SystemData.Add(3, paySD);
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    public List<SystemData> GetSoundList()
    {
        // Before InitData the key is missing and the indexer throws KeyNotFoundException.
        // Otherwise the stored list itself is returned, not a copy.
        return m_SystemData[1];
    }

    public List<SystemData> GetStyleList()
    {
        return m_SystemData[2];
    }

    public List<SystemData> GetPayList()
    {
        return m_SystemData[3];
    }
}
