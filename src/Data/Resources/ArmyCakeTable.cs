/*
 * Loads the level table that turns a points total into a level and holds each level's rewards.
 * InitData fills the id-keyed dictionary and records the highest id as MaxLevel, which the
 * point-to-level scan then depends on.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;


public class ArmyCakeData
{
    public int m_id;//等级
    public string m_name;
    public int m_needPoint;//1,需求功勋（达到当前等级所需的总功勋）
    public int m_exp;//1,当前功勋的提升奖励（经验）
    public int m_contribution;//60,当前功勋的提升奖励（贡献度）
    public int m_money;//10000,当前功勋的提升奖励（金币）
    public int m_isStamina;//0,当前功勋的提升奖励（是否奖励体力）
    public int m_isExp;//1,当前功勋的提升奖励（是否奖励经验）

    public ArmyCakeData() { }
    public void Parse(ixtador.ArmyCakeConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_needPoint = data.needPoint;
        m_exp = data.exp;
        m_contribution = data.contribution;
        m_money = data.money;
        m_isExp = data.isExp;
        m_isStamina = data.isStamina;
    }
}

public class ArmyCakeTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, ArmyCakeData> m_ArmyCakeData;
    private int m_maxLevel;

    void Awake()
    {
        m_ArmyCakeData = new Dictionary<int, ArmyCakeData>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "ArmyCakeConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<ArmyCakeConfig> pd = new ProtoData<ArmyCakeConfig>(configText.bytes);
        m_maxLevel = 0;
        for (int i = 0; i < pd.Count; i++)
        {
            ArmyCakeConfig data = pd[i];
            ArmyCakeData d = new ArmyCakeData();
            d.Parse(data);
            // MaxLevel is the largest id, not the number of rows.
            if (d.m_id > m_maxLevel)
            {
                m_maxLevel = d.m_id;
            }
            m_ArmyCakeData.Add(d.m_id, d);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public ArmyCakeData GetArmyDataById(int id)
    {
        if (m_ArmyCakeData.ContainsKey(id))
        {
            return m_ArmyCakeData[id];
        }
        return null;
    }

    /// <summary>
    /// 通过给进来的功绩值获得对应的等级
    /// </summary>
    /// <param name="point">功绩值</param>
    public int GetLevelByPoint(int point)
    {
        // Expects every id from 1 to MaxLevel to be present, because the indexer throws on a
        // missing key. Levels are checked in order, and the result is the level just before the
        // first one whose required points exceed the total. With needs 0, 100 and 300, a total of
        // 150 stops at level 3 and returns 2. A total below level 1's need returns 0.
        for (int i = 1; i <= MaxLevel; i++)
        {
            ArmyCakeData data = m_ArmyCakeData[i];
            if (point < data.m_needPoint)
            {
                return i - 1;
            }
        }
        // A total that meets every level's requirement gets the top level.
        return m_maxLevel;
    }

    public int MaxLevel
    {
        get
        {
            return m_maxLevel;
        }
    }
}
