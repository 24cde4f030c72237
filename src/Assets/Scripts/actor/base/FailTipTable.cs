/*
 * Loads failure tip texts from a protobuf asset into an id-keyed dictionary and returns them by
 * id. InitData must follow Awake, which creates the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class FailTipData
{
	public int m_id;				//ID
	public string m_des;			//文本
	public string m_designDes;

	public void Parse(ixtador.FailTipConfig data)
	{
		m_id = data.id;
		m_des = data.des;
		m_designDes = data.designDes;
	}
}

/// <summary>
/// 失败提示表
/// </summary>
public class FailTipTable : MonoBehaviour {
	[HideInInspector]
	private Dictionary<int, FailTipData> m_FailTipDatas;
	private FailTipData m_bakFailTipData;
	
	void Awake()
	{
		m_FailTipDatas = new Dictionary<int, FailTipData>();
		m_bakFailTipData = new FailTipData ();
	}
	
	public void InitData()
	{
		TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "FailTipConfig.protodata");
		ProtoData<ixtador.FailTipConfig> serializer = new ProtoData<ixtador.FailTipConfig>(file.bytes);
		// Rows are stored by id; a repeated id makes Add throw and ends the load.
		for (int i = 0; i < serializer.Count; ++i)  //默认0开始
		{
            ixtador.FailTipConfig info = serializer[i];
			FailTipData data = new FailTipData ();
			data.Parse (info);

			//添加到字典里
			m_FailTipDatas.Add (data.m_id, data);
		}
	}
	
	void Update()
    {
    }

    /// <summary>
    /// Returns null for an id not in the table, so callers must check the result.
    /// </summary>
    public FailTipData GetFailTipByFailID(int failTipID)
    {
        if (m_FailTipDatas.ContainsKey(failTipID))
        {
            return m_FailTipDatas[failTipID];
        }
        return null;
    }
}
