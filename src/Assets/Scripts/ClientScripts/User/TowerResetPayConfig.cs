/*
 * Loads the tower reset price table from TowerResetConfig as a map from reset count to rmb cost.
 * Entries whose cost is 0 are counted as free resets, and GetFreeCount subtracts the resets
 * already used from that total.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class TowerResetPayTable : MonoBehaviour 
{
	[HideInInspector]
	private Dictionary<int, int> m_TowerResetPayData;
	
	public TowerResetPayTable()
    {
    }
	
	
	void Awake ()
    {
		m_TowerResetPayData = new Dictionary<int, int>();
		
    }
	
	/// <summary>
	/// This runs after Awake has created the map. Dictionary.Add throws if two rows share the same
	/// count.
	/// </summary>
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TowerResetConfig.protodata", false);
		ProtoData<TowerResetConfig> protoData = new ProtoData<TowerResetConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			TowerResetConfig cfg=protoData[i];       
			m_TowerResetPayData.Add(cfg.count,cfg.rmb);                   
		}
	}
	
	
	
	void Update () 
	{
		
	}
	
	
	// count 是次数
	public int GetTowerResetPayByCount(int count)
	{
		// Returns -1 when no row exists for this count, so the cost cannot be confused with 0,
		// which means free.
		if(m_TowerResetPayData.ContainsKey(count))
		{
			return m_TowerResetPayData[count];
		}
		return -1;
	}
	
	
	/// <summary>
	/// The result is the number of zero-cost rows minus count. For example, 3 free rows with 1 used
	/// gives 2. The value goes negative once count exceeds the free total.
	/// </summary>
	public int GetFreeCount(int count)
	{
		int total = GetFreeTotalCount();
		return total - count;

	}
	
	/// <summary>
	/// 获取总数量
	/// </summary>
	/// <returns></returns>
	public int GetFreeTotalCount()
	{
		int total = 0;
		foreach(KeyValuePair<int, int> cfg in m_TowerResetPayData)        
		{
			if(cfg.Value == 0)
			{
				total = total + 1;
			}        
		}
		return total;
	}
}
