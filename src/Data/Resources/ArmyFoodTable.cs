/*
 * Loads the food-donation config into a dictionary keyed by id, which the id comment calls the
 * donation count. GetArmyFoodById returns null for an id that is not present. The dictionary is
 * created in Awake and filled once by InitData.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class ArmyFoodData
{
    public int m_id;//捐献次数
    public string m_name; //名称
    public int m_needMoney;//需求贡献（金币）
    public int m_needRmb;//需求贡献（钻石）
    public int m_point;//10,获得的功绩
    public int m_honor;//3,获得的荣誉
    public int m_fame;//10,获得的功绩
    public int m_money;//22000,获得的基金
    public ArmyFoodData() { }
    public void Parse(ixtador.ArmyFoodConfig data)
    {
        m_id = data.id;//捐献次数
        m_name = data.name; //名称
        m_needMoney = data.needMoney;//需求贡献（金币）
        m_needRmb = data.needRmb;//需求贡献（钻石）
        m_point = data.point;//10,获得的功绩
        m_honor = data.honor;//3,获得的荣誉
        m_fame = data.fame;//10,获得的功绩
        m_money = data.money;//22000,获得的基金
    }
}
public class ArmyFoodTable : MonoBehaviour 
{
    [HideInInspector]
    private Dictionary<int, ArmyFoodData> m_ArmyFoodData;

    void Awake()
    {
        m_ArmyFoodData = new Dictionary<int, ArmyFoodData>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "ArmyFoodConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<ArmyFoodConfig> pd = new ProtoData<ArmyFoodConfig>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            ArmyFoodConfig data = pd[i];
            ArmyFoodData d = new ArmyFoodData();
            d.Parse(data);
            // A repeated id in the config makes Dictionary.Add throw and stops loading the
            // remaining rows.
            m_ArmyFoodData.Add(d.m_id, d);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public ArmyFoodData GetArmyFoodById(int id)
    {
        if (m_ArmyFoodData.ContainsKey(id))
        {
            return m_ArmyFoodData[id];
        }
        return null;
    }
}
