/*
 * Loads hole-punching rows, each with a name and a money cost, into an id-keyed dictionary and
 * hands out the whole dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoleData
{
	public int m_id;
	public string m_name;
	public int m_needMoney;

	public void Parse(ixtador.HoleConfig data)
	{
		m_id = data.id;
		m_name = data.name;
		m_needMoney = data.needMoney;
	}
}

/// <summary>
/// 打孔表
/// </summary>
public class HoleTable : MonoBehaviour {
	[HideInInspector]
	private Dictionary<int, HoleData> m_holeData;

	void Awake()
	{
		m_holeData = new Dictionary<int, HoleData>();
	}
	
	public void InitData()
	{
		TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "HoleConfig.protodata");
		ProtoData<ixtador.HoleConfig> serializer = new ProtoData<ixtador.HoleConfig>(file.bytes);
		for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.HoleConfig info = serializer[i];
			HoleData data = new HoleData ();
			// A repeated id makes Add throw and ends the load.
			data.Parse (info);

			//添加到字典里
			m_holeData.Add (data.m_id, data);
		}
	}
	
	void Update()
	{
	}

    /// <summary>
    /// Returns the live dictionary, so changes made by callers alter the table itself.
    /// </summary>
    public Dictionary<int, HoleData> GetHoleDatas()
    {
        return m_holeData;
    }
}
