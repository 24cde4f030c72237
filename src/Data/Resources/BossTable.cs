/*
 * Merges the ordinary boss config and the army boss config into one BossData dictionary keyed by
 * scene id. BossData has two Parse overloads that fill the fields each source lacks. Callers can
 * then look a boss up by scene id or filter the bosses by lock type.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class BossData
{
    public int m_sceneID;
    public string m_activityName;
    public float m_startTime;
    public float m_duration;
    public string m_description;
    public UILockType m_lockType;
    public int m_bossId;    //战斗编号
    public int m_battleSceneId;    //战斗场景id
    public int m_townID;
    public int m_weekOpenDay;

    public BossData() { }

    public void Parse(BossConfig data)
    {
        m_sceneID = data.sceneID;
        m_activityName = data.activityName;
        m_startTime = data.startTime.ToFloat();
        m_duration = data.duration.ToFloat();
        m_description = data.description;
        m_lockType = data.lockType;
        m_bossId = data.bossID;
        m_battleSceneId = data.fightScene;
        //军团
        m_townID = m_sceneID;
        // The ordinary config has no town or weekday columns, so the scene id stands in as the
        // town and the weekday is set to 0.
        m_weekOpenDay = 0;
    }

    public void Parse(ArmyBossConfig data)
    {
        m_sceneID = data.sceneID;
        m_activityName = data.activityName;
        m_startTime = data.startTime.ToFloat();
        m_duration = data.duration.ToFloat();
        m_description = data.description;
        m_bossId = data.bossID;
        m_battleSceneId = data.fightScene;
        //军团
        m_townID = data.townID;
        m_weekOpenDay = data.weekOpenDay;
        // Every army boss gets this lock type, so filtering by it returns them alongside any
        // ordinary bosses that carry the same type.
        m_lockType = UILockType.CASTLE_RELEATED;
    }
}

public class BossTable : MonoBehaviour
{
    private Dictionary<int, BossData> m_BossData;

    void Awake()
    {
        m_BossData = new Dictionary<int, BossData>();
    }

    public void InitData()
    {
        TextAsset configText1 = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "BossConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<BossConfig> pd1 = new ProtoData<BossConfig>(configText1.bytes);
        for (int i = 0; i < pd1.Count; i++)
        {
            BossConfig data = pd1[i];
            BossData d = new BossData();
            d.Parse(data);
            m_BossData.Add(d.m_sceneID, d);
        }

        TextAsset configText2 = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "ArmyBossConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<ArmyBossConfig> pd2 = new ProtoData<ArmyBossConfig>(configText2.bytes);
        for (int i = 0; i < pd2.Count; i++)
        {
            ArmyBossConfig data = pd2[i];
            BossData d = new BossData();
            d.Parse(data);
            // Both configs share one key space, so a scene id that appears in either file twice,
            // or in both files, makes Add throw.
            m_BossData.Add(d.m_sceneID, d);
        }

    }

    /// <summary>
    /// The argument is used as the scene-id key under which the bosses were stored.
    /// </summary>
    public BossData GetBossBySceneID(int bossID)
    {
        if (m_BossData.ContainsKey(bossID))
        {
            return m_BossData[bossID];
        }
        return null;
    }

    //通过锁类型筛选出BossData
    public List<BossData> GetAllBossDataByLockType(UILockType type)
    {
        // Scans every boss and returns a new list in dictionary enumeration order. The list is
        // empty when nothing matches.
        List<BossData> list = new List<BossData>();
        foreach (KeyValuePair<int, BossData> kvp in m_BossData)
        {
            if (kvp.Value.m_lockType == type)
            {
                list.Add(kvp.Value);
            }
        }
        return list;
    }

}
