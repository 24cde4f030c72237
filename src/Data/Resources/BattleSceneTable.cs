/*
 * Groups battle-scene config rows by scene id and answers which role ids are tied to a given scene
 * and battle pair. InitData adds each row to its scene's list in config order. The query filters
 * that list and builds a new result list on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class BattleSceneData
{
    public int m_sceneID;           //有冲突的场景ID      
    public int m_jobID;             //角色ID
    public int m_battleID;          //战场ID

    public BattleSceneData() { }

    public void Parse(ixtador.BattleSceneConfig data)
    {
        m_sceneID = data.sceneId;
        m_jobID = data.jobid;
        m_battleID = data.battleID;
    }
}

public class BattleSceneTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, List<BattleSceneData>> m_BattleSceneData;

    void Awake()
    {
        m_BattleSceneData = new Dictionary<int, List<BattleSceneData>>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "BattleSceneConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<BattleSceneConfig> pd = new ProtoData<BattleSceneConfig>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            BattleSceneConfig data = pd[i];
            BattleSceneData d = new BattleSceneData();
            d.Parse(data);
            // Several rows may share a scene id, so each scene keeps a list, and repeated rows are
            // all kept.
            if (m_BattleSceneData.ContainsKey(d.m_sceneID))
            {
                m_BattleSceneData[d.m_sceneID].Add(d);
            }
            else
            {
                List<BattleSceneData> tempList = new List<BattleSceneData>();
                tempList.Add(d);
                m_BattleSceneData.Add(d.m_sceneID, tempList);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 通过场景ID和战场ID建立联系返回角色ID的列表
    /// </summary>
    public List<int> GetJobIdsBySceneIDAndBattleID(int sceneID, int battleID)
    {
        // Returns an empty list, never null, when the scene is unknown or no row matches the
        // battle id. A role id listed twice for the pair appears twice.
        List<int> temp = new List<int>();
        if (m_BattleSceneData.ContainsKey(sceneID))
        {
            List<BattleSceneData> tempList = m_BattleSceneData[sceneID];
            for (int i = 0; i < tempList.Count; i++)
            {
                BattleSceneData d = tempList[i];
                if (d.m_battleID == battleID)
                {
                    temp.Add(d.m_jobID);
                }
            }

        }
        return temp;
    }

}
