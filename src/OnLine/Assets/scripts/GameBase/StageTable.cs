/*
 * Loads StageConfig rows into a dictionary by stage ID and, in the same pass, into two groupings
 * by linked town: ordinary stages, and elite stages whose ID lies strictly between 27000 and
 * 28000. Rows with linkTown 0 join neither grouping. After all rows are in, each town's list is
 * sorted by seqid and the towns are walked in ascending ID order to build a flat ID list per
 * grouping, whose index serves as the progression order for the unlock and comparison checks.
 * GetStage falls back to a blank StageData instead of returning null.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// 关卡数据单条
/// </summary>
public class StageData
{
    // 本地数据
    public int m_id;
    public string m_name;
    public int m_seqid;
    public int m_levelLimit;
    public string m_backTex;
    public int m_linkTown;
    public int m_cutsceneEnter;
    public int m_cutsceneFinish;
    public string m_sceneName;

    /// <summary>
    /// 构造函数
    /// </summary>
    public StageData()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data">数据</param>
    public void Parse(StageConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_seqid = data.seqid;
        m_levelLimit = data.levelLimit;
        m_backTex = data.backTex;
        m_linkTown = data.linkTown;
        m_cutsceneEnter = data.cutsceneEnter;
        m_cutsceneFinish = data.cutsceneFinish;
        m_sceneName = data.sceneID;
    }
}


/// <summary>
/// 关卡数据列表
/// </summary>
public class StageTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, StageData> m_StageData;
    /// <summary>
    /// Shared blank stage returned by GetStage for unknown IDs; its empty scene name makes
    /// GetSceneName build a name from the ID.
    /// </summary>
    private StageData m_bakStageData;

    private Dictionary<int, List<StageData>> m_StageLists;
    /// <summary>
    /// Ordinary stage IDs ordered by town ID, then by seqid within a town; a stage's position here
    /// is its progression index.
    /// </summary>
    private List<int> m_StageIDList;

    private Dictionary<int, List<StageData>> m_EliteLists;
    /// <summary>
    /// Same ordering, for elite stages.
    /// </summary>
    private List<int> m_EliteIDList;
    void Awake()
    {
        m_StageData = new Dictionary<int, StageData>();
        m_bakStageData = new StageData();
        m_StageLists = new Dictionary<int, List<StageData>>();
        m_StageIDList = new List<int>();
        m_EliteLists = new Dictionary<int, List<StageData>>();
        m_EliteIDList = new List<int>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StageConfig.protodata", false);
        ProtoData<StageConfig> metaDatas = new ProtoData<StageConfig>(asset.bytes);
        for (int i = 0; i < metaDatas.Count; i++)
        {
            StageConfig data = metaDatas[i];
            StageData stage = new StageData();
            stage.Parse(data);
            m_StageData.Add(stage.m_id, stage);
            AddToStageLists(stage);
            AddToEliteLists(stage);
        }
        // Sorting runs once, after every row has been grouped, so the flat ID lists reflect the
        // final order.
        SortStageLists();
        SortEliteLists();
    }

    void Update()
    {
    }

    private void AddToStageLists(StageData sd)
    {
        // Elite IDs are 27001 to 27999; both bounds are exclusive.
        if (sd.m_id > 27000 && sd.m_id < 28000) //过滤掉精英表的关卡id
        {
            return;
        }

		if (sd.m_linkTown == 0)
        {
            return;
        }
        if (m_StageLists.ContainsKey(sd.m_linkTown))
        {
            List<StageData> list = m_StageLists[sd.m_linkTown];
            list.Add(sd);
        }
        else
        {
            List<StageData> list = new List<StageData>();
            list.Add(sd);
            m_StageLists.Add(sd.m_linkTown, list);
        }
    }
    private void SortStageLists()
    {
        foreach (List<StageData> list in m_StageLists.Values)
        {
            list.Sort(CompoareStageData);
        }
        List<int> keys = new List<int>();
        keys.AddRange(m_StageLists.Keys);
        keys.Sort();
        for (int i = 0; i < keys.Count; i++)
        {
            for (int j = 0; j < m_StageLists[keys[i]].Count; j++)
            {
                // Example: town 1 holding seqids 2 and 1 and town 3 holding one stage yields the
                // IDs of town 1's seqid 1, town 1's seqid 2, then town 3's stage.
                m_StageIDList.Add(m_StageLists[keys[i]][j].m_id);
            }
        }
    }

    private void AddToEliteLists(StageData sd)
    {
		if (sd.m_linkTown == 0)
		{
			return;
		}
		
		if (sd.m_id > 27000 && sd.m_id < 28000) //过滤掉剧情表的关卡id
        {
            if (m_EliteLists.ContainsKey(sd.m_linkTown))
            {
                List<StageData> list = m_EliteLists[sd.m_linkTown];
                list.Add(sd);
            }
            else
            {
                List<StageData> list = new List<StageData>();
                list.Add(sd);
                m_EliteLists.Add(sd.m_linkTown, list);
            }
        }
    }
    private void SortEliteLists()
    {
        foreach (List<StageData> list in m_EliteLists.Values)
        {
            list.Sort(CompoareStageData);
        }
        List<int> keys = new List<int>();
        keys.AddRange(m_EliteLists.Keys);
        keys.Sort();
        for (int i = 0; i < keys.Count; i++)
        {
            for (int j = 0; j < m_EliteLists[keys[i]].Count; j++)
            {
                m_EliteIDList.Add(m_EliteLists[keys[i]][j].m_id);
            }
        }
    }
    /// <summary>
    /// Never returns 0: equal seqids compare as -1, so their relative order after sorting is not
    /// fixed.
    /// </summary>
    public static int CompoareStageData(StageData sd1, StageData sd2)
    {
        if (sd1.m_seqid > sd2.m_seqid)
        {
            return 1;
        }
        return -1;
    }

    public StageData GetStage(int stageID)
    {
        StageData stage = null;
        m_StageData.TryGetValue(stageID, out stage);
        if (stage == null)
        {
            MWDebug.LogError("cant find stageid:" + stageID);
            stage = m_bakStageData;
        }

        return stage;
    }
    public List<StageData> GetStagesByTown(int townID)
    {
        List<StageData> stages;
        m_StageLists.TryGetValue(townID, out stages);
        // Null for a town with no ordinary stages; the null is returned after logging.
        if (stages == null)
        {
            MWDebug.LogError("cant find GetStagesByTown:" + townID);
        }

        return stages;
    }

    public int GetStageIndexByStageId(int stageId)
    {
        return m_StageIDList.IndexOf(stageId);
    }

    public bool checkStageUnlocked(int stageID, int cmpStageID)
    {
        // 29999 counts as unlocked unconditionally.
        if (stageID == 29999)
        {
            return true;
        }
        // True when stageID is at or past cmpStageID in progression; an unknown ID has index -1,
        // so an unknown stageID is never unlocked and an unknown cmpStageID unlocks any known
        // stage.
        return GetStageIndexByStageId(stageID) >= GetStageIndexByStageId(cmpStageID);
    }

    public string GetSceneName(int stageID)
    {
        StageData stage = GetStage(stageID);
        if (string.IsNullOrEmpty(stage.m_sceneName))
        {
            // Example: stage 20130 with no scene name gives (20130 - 20000) / 10 = 13 and the name
            // "Stage013".
            int stageIndex = (stageID - 20000) / 10;
            string sceneName = string.Format("Stage{0:000}", stageIndex);
            return sceneName;
        }
        return stage.m_sceneName;
    }

    public int GetTownIdByEliteID(int eliteID)
    {
        // Linear search over all elite towns; -1 when the ID is not an elite stage.
        foreach (KeyValuePair<int, List<StageData>> kv in m_EliteLists)
        {
            int townID = kv.Key;
            List<StageData> list = kv.Value;
            foreach (StageData sd in list)
            {
                if (sd.m_id == eliteID)
                {
                    return townID;
                }
            }
        }
        return -1;
    }

    public List<StageData> GetEliteStagesByTown(int townID)
    {
        List<StageData> stages;
        m_EliteLists.TryGetValue(townID, out stages);
        // Null for a town with no elite stages; the log message reuses the ordinary method's name.
        if (stages == null)
        {
            Debug.LogError("cant find GetStagesByTown:" + townID);
        }

        return stages;
    }

    public int GetNextTownIDByNowID(int nowTownID)
    {
        List<int> keys = new List<int>();
        keys.AddRange(m_EliteLists.Keys);
        keys.Sort();
        int index = keys.FindIndex(delegate(int id){return id == nowTownID;});
        int newIndex = index+1;
        // Clamped to the last town, so the last town returns itself; an unknown nowTownID gives
        // index -1 and returns the first town.
        newIndex = Mathf.Clamp(newIndex, 0, keys.Count-1);
        return keys[newIndex];
    }

    public int GetBeforeTownIDByNowID(int nowTownID)
    {
        List<int> keys = new List<int>();
        keys.AddRange(m_EliteLists.Keys);
        keys.Sort();
        int index = keys.FindIndex(delegate(int id) { return id == nowTownID; });
        int newIndex = index-1;
        // The first town returns itself; an unknown nowTownID gives -2, which is clamped to the
        // first town.
        newIndex = Mathf.Clamp(newIndex, 0, keys.Count-1);
        return keys[newIndex];
    }

    public bool CheckStageEqualLess(int stageID, int cmpStageID)
    {
        // Indices come from the global StageTable instance, not necessarily this one.
        StageTable stageTable = Globals.Instance.StageTable;
        int stageIDIndex = stageTable.GetStageIndexByStageId(stageID);
        int cmpStageIndex = stageTable.GetStageIndexByStageId(cmpStageID);
        // An unknown stageID is never equal-or-less; 29999 as cmpStageID accepts any known stage;
        // otherwise progression indices are compared, so an unknown cmpStageID (-1) yields false.
        if (stageIDIndex < 0)
        {
            return false;
        }
        if (cmpStageID == 29999)
        {
            return true;
        }
        return stageIDIndex <= cmpStageIndex;
    }

    public bool CheckEliteStageEqualLess(int stageID, int cmpStageID)
    {
        StageTable stageTable = Globals.Instance.StageTable;
        int stageIDIndex = stageTable.GetEliteStageIndexByStageId(stageID);
        int cmpStageIndex = stageTable.GetEliteStageIndexByStageId(cmpStageID);
        // Same rules as CheckStageEqualLess, using elite progression indices.
        if (stageIDIndex < 0)
        {
            return false;
        }
        if (cmpStageID == 29999)
        {
            return true;
        }
        return stageIDIndex <= cmpStageIndex;
    }

    public int GetEliteStageIndexByStageId(int stageId)
    {
        return m_EliteIDList.IndexOf(stageId);
    }
}
