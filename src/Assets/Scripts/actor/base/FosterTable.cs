/*
 * Loads foster configuration rows into an id-keyed dictionary. Each row can compute a maximum
 * value from a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class FosterData
{
	public int m_id;
	public string m_name;
	public int m_needRmb;
	public int m_needMoneyByLevel;
	public int m_minVal;
	public int m_maxK;
	public int m_maxB;
	public float m_maxP;

	public void Parse(ixtador.FosterConfig data)
	{
		m_id = data.id;
		m_name = data.name;
		m_needRmb = data.needRmb;
		m_needMoneyByLevel = data.needMoneyByLevel;
		m_minVal = data.minVal;
		m_maxK = data.maxK;
		m_maxB = data.maxB;
		// Only maxP is converted to float; the other fields stay integers.
		m_maxP = data.maxP.ToFloat ();
	}

    public int GetMaxValueByLevel(int lv)
    {
        // lv * m_maxK + m_maxB is computed in integers before the float multiply, and the result
        // is truncated. Example: lv 10, maxK 5, maxB 20, maxP 0.5 gives 70 × 0.5 = 35.
        float val = ((lv * m_maxK + m_maxB) * m_maxP);
        return (int)val;
    }
}

/// <summary>
/// 培养表
/// </summary>
public class FosterTable : MonoBehaviour {
	[HideInInspector]
	private Dictionary<int, FosterData> m_FosterData;

	void Awake()
	{
		m_FosterData = new Dictionary<int, FosterData>();
	}
	
	public void InitData()
	{
		TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "FosterConfig.protodata");
		ProtoData<ixtador.FosterConfig> serializer = new ProtoData<ixtador.FosterConfig>(file.bytes);
		for (int i = 0; i < serializer.Count; ++i)  //默认0开始
		{
            ixtador.FosterConfig info = serializer[i];
			FosterData data = new FosterData ();
			data.Parse (info);

			//添加到字典里
			m_FosterData.Add (data.m_id, data);
		}

	}
	
	void Update()
	{
	}

    /// <summary>
    /// Returns the table's own dictionary, so changes made by callers alter the loaded data.
    /// </summary>
    public Dictionary<int, FosterData> GetDatas()
    {
        return m_FosterData;
    }
}
