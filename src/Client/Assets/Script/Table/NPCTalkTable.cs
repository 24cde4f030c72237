/*
 * Indexes NPC dialogue rows two ways during InitData: by NPC id, and by town id into lists kept in
 * load order. GetNPCTalkData returns null for an unknown id, while GetNPCByTown never returns
 * null. GetNPCIDByTown searches a town's list for the first NPC offering a given function.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC对话数据表
/// </summary>
public class NPCTalkTable : MonoBehaviour
{
    public enum NPCTalkFuncType
    {
        Shop,
        Storage,
    }


    //NPC对话(ID与NPC数据)
    private Dictionary<int, NPCTalkData> m_npcData;

    private Dictionary<int, List<NPCTalkData>> m_dataByTown;

    void Awake()
    {
        m_npcData = new Dictionary<int, NPCTalkData>();
        m_dataByTown = new Dictionary<int, List<NPCTalkData>>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //初始化NPC对话数据表
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "NPCTalkConfig.protodata", false);
        ProtoData<NPCTalkConfig> data = new ProtoData<NPCTalkConfig>(text.bytes);
        for (int i = 0; i < data.Count; ++i)
        {
            NPCTalkConfig npcTalk = data[i];
            NPCTalkData npcData = new NPCTalkData();
            npcData.Parse(npcTalk);
            // Add throws on a repeated NPC id.
            m_npcData.Add(npcTalk.id, npcData);

            List<NPCTalkData> list;
            // Creates a town's list on its first NPC, so every town key holds at least one entry.
            if (!m_dataByTown.TryGetValue(npcTalk.townID, out list))
            {
                list = new List<NPCTalkData>();
                m_dataByTown.Add(npcTalk.townID, list);
            }
            list.Add(npcData);
        }
    }

    //获取指定NPC数据
    public NPCTalkData GetNPCTalkData(int npcID)
    {
        NPCTalkData talkData = null;

        //判断指定NPC数据是否存在
        if (m_npcData.TryGetValue(npcID, out talkData))
        {
            return talkData;
        }
        return null;
    }

    // 根据城镇获取NPC数据
    public List<NPCTalkData> GetNPCByTown(int town)
    {
        List<NPCTalkData> ret = null;
        m_dataByTown.TryGetValue(town, out ret);

        if (ret == null)
        {
            // The empty list for an unknown town is new and not stored. For a known town the
            // stored list itself is returned, so a caller changing it changes the table.
            ret = new List<NPCTalkData>();
        }

        return ret;
    }


    public int GetNPCIDByTown(int town, NPCFuncType type)
    {
        List<NPCTalkData> list = GetNPCByTown(town);
        foreach (NPCTalkData data in list)
        {
            // Either function slot may match. The first NPC in load order wins, and 0 is returned
            // when none matches.
            if (data.m_funcType1 == type || data.m_funcType2 == type)
                return data.m_id;
        }
        return 0;
    }
}
