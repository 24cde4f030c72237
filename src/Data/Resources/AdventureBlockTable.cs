/*
 * Loads the adventure block config once and groups it as map id to block id to AdventureBlockData,
 * so one map's blocks can be read together. Awake must run before InitData because it creates the
 * outer dictionary. Lookups either go straight to a key or copy one map's blocks into a list
 * sorted by ascending block id and walk it. A block id of 0 asks for the first block of the map.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class AdventureBlockTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, Dictionary<int, AdventureBlockData>> m_AdventureBlockData;

    void Awake()
    {
        m_AdventureBlockData = new Dictionary<int, Dictionary<int, AdventureBlockData>>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "AdventureBlock" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<AdventureBlock> pd = new ProtoData<AdventureBlock>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            AdventureBlock data = pd[i];
            AdventureBlockData d = new AdventureBlockData();
            d.Parse(data);
            // Each new map gets its own inner dictionary. A repeated (map id, block id) pair makes
            // Dictionary.Add throw, so every pair in the config must be unique.
            if (m_AdventureBlockData.ContainsKey(d.m_mapId))
            {
                Dictionary<int, AdventureBlockData> tempDic = m_AdventureBlockData[d.m_mapId];
                tempDic.Add(d.m_blockId, d);
            }
            else
            {
                Dictionary<int, AdventureBlockData> tempDic = new Dictionary<int, AdventureBlockData>();
                tempDic.Add(d.m_blockId, d);
                m_AdventureBlockData.Add(d.m_mapId, tempDic);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    //通过MapId和块Id得到地块数据
    public AdventureBlockData GetData(int mapId, int blockId)
    {
        // Same lookup as GetBlockData, but this one logs which key was missing before returning
        // null.
        if (m_AdventureBlockData.ContainsKey(mapId))
        {
            Dictionary<int, AdventureBlockData> tempDic = m_AdventureBlockData[mapId];
            if (tempDic.ContainsKey(blockId))
            {
                return tempDic[blockId];
            }
            Debug.LogError("blockID error");
        }
        else
        {
            Debug.LogError("mapId error");
        }
        return null;
    }


    /// <summary>
    /// 通过MAPID获取冒险的各块数据
    /// </summary>
    public Dictionary<int, AdventureBlockData> GetAdventuresByMapId(int mapId)
    {
        // A known map returns the stored inner dictionary itself, so changes the caller makes show
        // up in the table. An unknown map logs an error and returns a new empty dictionary, which
        // lets the list-building callers fall through to their null result.
        if (m_AdventureBlockData.ContainsKey(mapId))
        {
            return m_AdventureBlockData[mapId];
        }
        Debug.LogError("mapID error");
        return new Dictionary<int, AdventureBlockData>();
    }


    /// <summary>
    /// 通过冒险的MAPID和上一块ID查询当前块的数据
    /// </summary>
    public AdventureBlockData GetBlockDataByMapIDAndLastBlockID(int mapID, int blockID)
    {
        Dictionary<int, AdventureBlockData> datas = GetAdventuresByMapId(mapID);
        List<AdventureBlockData> temp = new List<AdventureBlockData>();
        foreach(KeyValuePair<int ,AdventureBlockData> kv in datas)
        {
            temp.Add(kv.Value);
        }
        // Sorting by block id makes temp[0] the first block and temp[Count - 1] the last.
        temp.Sort(Compare);
        if (temp.Count == 0)
        {
            return null;
        }
        //blockid为零表示最开始进入，需要获取到第一块数据
        if (blockID == 0)
        {
            return temp[0];
        }
        // With blocks 101, 102 and 103, blockID 102 returns 102, and any id not found, such as
        // 150, returns 103.
        for (int i = 0; i < temp.Count; i++)
        {
            if (blockID == temp[i].m_blockId)
            {
                return temp[i];
            }
        }
        //如果至此，那么已经走完了整个冒险，把最后一块给返回即可
        return temp[temp.Count - 1];
    }

    /// <summary>
    /// 获取下一块地图的数据，如果是开始阶段则传值为0，然后获取到第一块的数据
    /// </summary>
    public AdventureBlockData GetNextBlockData(int mapID, int blockID)
    {
        Dictionary<int, AdventureBlockData> datas = GetAdventuresByMapId(mapID);
        List<AdventureBlockData> temp = new List<AdventureBlockData>();
        foreach (KeyValuePair<int, AdventureBlockData> kv in datas)
        {
            temp.Add(kv.Value);
        }
        temp.Sort(Compare);
        if (temp.Count == 0)
        {
            return null;
        }
        //blockid为零表示最开始进入，需要获取到第一块数据
        if (blockID == 0)
        {
            return temp[0];
        }
        // Returns the first block whose id is larger than blockID. With blocks 101, 102 and 103,
        // blockID 101 gives 102, and blockID 103 finds nothing larger, so it falls through to 103.
        for (int i = 0; i < temp.Count; i++)
        {
            if (blockID < temp[i].m_blockId)
            {
                return temp[i];
            }
        }
        //如果至此，那么已经走完了整个冒险,把最后一块给返回即可(理论上不可能走到这一步)
        return temp[temp.Count - 1];
    }

    /// <summary>
    /// 通过地图ID和块ID得到块数据
    /// </summary>
    public AdventureBlockData GetBlockData(int mapID, int blockID)
    {
        if (m_AdventureBlockData.ContainsKey(mapID))
        {
            Dictionary<int, AdventureBlockData> tempDic = m_AdventureBlockData[mapID];
            if (tempDic.ContainsKey(blockID))
            {
                return tempDic[blockID];
            }
        }
        return null;
    }


    /// <summary>
    /// Never returns 0, so equal ids are not treated as a tie; ids within a map are unique because
    /// they are dictionary keys.
    /// </summary>
    private int Compare(AdventureBlockData data1, AdventureBlockData data2)
    {
        if (data1.m_blockId > data2.m_blockId)
        {
            return 1;
        }
        return -1;
    }
}
