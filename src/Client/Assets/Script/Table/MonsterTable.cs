/*
 * Loads monster rows from MonsterConfig into MonsterData keyed by row id and serves them through
 * GetMonster. Parse turns the flag columns into booleans, and SetMonsterData copies the monster's
 * fields onto a PropertyManager as a non-player character. Unknown ids are logged and answered
 * with a shared default MonsterData built by its constructor, so GetMonster never returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class MonsterData
{
    public int m_jobID;                   // 对应t_monster表

    public string m_name;                   // 名字

    public string m_modelName;              // model名字

    public int m_level;                     // 等级

    public string m_icon;                   // 脸部图标

    public bool m_isLong;

    public bool m_isMagic;

    public bool m_isBoss;

    public bool m_isElite;

    public string m_normalAttack1;

    public string m_normalAttack2;

    public string m_normalSkill;

    public string m_specialSkill;

    /// <summary>
    /// Leaves the two attack names and two skill names null and the magic, boss and elite flags
    /// false. These are the values the fallback monster carries.
    /// </summary>
    public MonsterData()
    {
        m_jobID = 0;
        m_name = "unkonwn";
        m_modelName = "Pig";
        m_level = 1;
        m_icon = string.Empty;
        m_isLong = false;
    }

    public void Parse(MonsterConfig data)
    {
        m_jobID = data.id;
        m_name = data.monsterName;
        m_modelName = data.modelName;
        m_level = data.level;
        m_icon = data.icon;
        // Only the value 1 means true; 0, 2 or any other value gives false.
        m_isLong = data.isLong == 1 ? true : false;
        m_isMagic = data.isMagic == 1 ? true : false;
        m_isBoss = data.isBoss == 1 ? true : false;
        m_isElite = data.isElite == 1 ? true : false;
        m_normalAttack1 = data.normalAttack1;
        m_normalAttack2 = data.normalAttack2;
        m_normalSkill = data.normalSkill;
        m_specialSkill = data.specialSkill;
    }

    /// <summary>
    /// Overwrites the listed fields of pm and leaves its other fields as they were; m_isMainPlayer
    /// is always set to false.
    /// </summary>
    public void SetMonsterData(PropertyManager pm)
    {
        pm.m_jobID = m_jobID;
        pm.m_isMainPlayer = false;
        pm.m_name = m_name;
        pm.m_modelName = m_modelName;
        pm.m_icon = m_icon;
        pm.m_level = m_level;
        pm.m_isLong = m_isLong;
        pm.m_isMagic = m_isMagic;
        pm.m_isBoss = m_isBoss;
        pm.m_isElite = m_isElite;
        pm.m_normalAttack1 = m_normalAttack1;
        pm.m_normalAttack2 = m_normalAttack2;
        pm.m_normalSkill = m_normalSkill;
        pm.m_specialSkill = m_specialSkill;
    }
}

public class MonsterTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, MonsterData> m_MonsterData;

    /// <summary>
    /// Shared fallback for unknown monster ids; changes a caller makes to it persist for later
    /// misses.
    /// </summary>
    private MonsterData m_bakMonsterData;

    // Use this for initialization
    void Awake()
    {
        m_MonsterData = new Dictionary<int, MonsterData>();
        m_bakMonsterData = new MonsterData();
    }

    public void InitData()
    {
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "MonsterConfig.protodata", false);
        ProtoData<MonsterConfig> data = new ProtoData<MonsterConfig>(textAsset.bytes);
        for (int i = 0; i < data.Count; ++i)
        {
            MonsterConfig monster = data[i];
            MonsterData monsterData = new MonsterData();
            monsterData.Parse(monster);
            // Add throws on a repeated id.
            m_MonsterData.Add(monsterData.m_jobID, monsterData);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public MonsterData GetMonster(int monsterID)
    {
        MonsterData data = null;
        m_MonsterData.TryGetValue(monsterID, out data);
        if (data == null)
        {
            MWDebug.LogError("cant find monsterid:" + monsterID);
            data = m_bakMonsterData;
        }

        return data;
    }
}
