/*
 * Loads duel scene rows from a protobuf asset into an id-keyed dictionary and returns them by id.
 * Each row is copied field by field into a DualSceneData. InitData must follow Awake, which
 * creates the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-scene values: point thresholds, rewards for a win and for a loss, an item id and a challenge
/// cost.
/// </summary>
public class DualSceneData
{
    public int m_id;
    public string m_name;
    public int m_upPoint;
	public int m_downPoint;
	public int m_winMoney;
	public int m_winHonor;
	public int m_winStar;
	public int m_loseMoney;
	public int m_loseHonor;
	public int m_loseStar;
    public int m_itemId;
	public int m_challangeRmb;

    public void Parse(ixtador.DualSceneConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_upPoint = data.upPoint;
        m_downPoint = data.downPoint;
		m_winStar = data.winStar;
		m_winMoney = data.winMoney;
		m_winHonor = data.winHonor;
		m_loseStar = data.loseStar;
		m_loseMoney = data.loseMoney;
		m_loseHonor = data.loseHonor;
        m_itemId = data.itemID;
		m_challangeRmb = data.challangeRmb;
    }
}

public class DualSceneTable : MonoBehaviour {
    [HideInInspector]
    private Dictionary<int, DualSceneData> m_DualSceneData;

    void Awake()
    {
        m_DualSceneData = new Dictionary<int, DualSceneData>();
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DualSceneConfig.protodata");
        ProtoData<ixtador.DualSceneConfig> serializer = new ProtoData<ixtador.DualSceneConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)
        {
            ixtador.DualSceneConfig info = serializer[i];
            DualSceneData data = new DualSceneData();
            data.Parse(info);
            // A repeated id makes Dictionary.Add throw, which stops the load partway.
            m_DualSceneData.Add(data.m_id, data);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id, so callers must check the result.
    /// </summary>
    public DualSceneData GetData(int id)
    {
        if (m_DualSceneData.ContainsKey(id))
        {
            return m_DualSceneData[id];
        }

        return null;
    }
}
