/*
 * Loads the donation config into a dictionary keyed by id, one ArmyDonationData per row. Lookups
 * return null for an unknown id. InitData requires Awake to have created the dictionary, and a
 * repeated id makes Add throw.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class ArmyDonationData
{
    public int m_id;//捐献等级
    public string m_name;//名称
    public int m_fame;//功绩，捐献后得到的功绩奖励
    public int m_money;//基金，捐献后得到的基金奖励
    public int m_needMoney;//102774,需求基金 金币
    public int m_needRmb;//20，需求钻石
    public int m_honor;//20,荣誉 奖励
    public int m_exp;//200,经验 奖励

    public ArmyDonationData() { }
    public void Parse(ixtador.ArmyDonationConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_fame = data.fame;
        m_money = data.money;
        m_needMoney = data.needMoney;
        m_needRmb = data.needRmb;
        m_honor = data.honor;
        m_exp = data.exp;
    }
}

public class ArmyDonationTable : MonoBehaviour 
{
    [HideInInspector]
    private Dictionary<int, ArmyDonationData> m_ArmyDonationData;

    void Awake()
    {
        m_ArmyDonationData = new Dictionary<int, ArmyDonationData>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "ArmyDonationConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<ArmyDonationConfig> pd = new ProtoData<ArmyDonationConfig>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            ArmyDonationConfig data = pd[i];
            ArmyDonationData d = new ArmyDonationData();
            d.Parse(data);
            // Keys come from the parsed id, so each id in the config must be unique.
            m_ArmyDonationData.Add(d.m_id, d);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public ArmyDonationData GetArmyDonationById(int id)
    {
        if (m_ArmyDonationData.ContainsKey(id))
        {
            return m_ArmyDonationData[id];
        }
        // Callers must handle null, because an unknown id is not logged.
        return null;
    }
}
