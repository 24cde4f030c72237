/*
 * Loads tower stage rows from TowerConfig into lists keyed by layer, sorted by m_stage. Lookups
 * use layer plus a 1-based stage position. GetMonstersAndShowCountByStage reads the six formation
 * slots of one stage and turns them into MonsterData with a count per distinct monster, using
 * Globals.Instance.MonsterTable.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class TowerData
{
	public int m_layer;//层,
	public int m_stage;//小层,
	public int m_sceneId;//场景ID
	public int m_exp;//经验
	public int m_money;//金币
	public int m_honor;//荣誉
	
	public int m_rmb;//钻石
	public float m_rmbRate;//钻石修正
	
	public int m_crystal;//结晶
	public float m_crystalRate;//结晶修正
	
	/// <summary>
	/// These are the six formation slots, front and back rows, each holding a monster id. A value
	/// of 0 means the slot is empty.
	/// </summary>
	public int m_FL;//前左
	public int m_FM;//前中
	public int m_FR;//前右
	public int m_BL;//后左
	public int m_BM;//后中
	public int m_BR;//后右
	
	public TowerData() 
	{
	}
	
	public void Parse(ixtador.TowerConfig data)
	{
		m_layer = data.layer;
		m_stage = data.stage;
		m_sceneId = data.sceneId;
		m_exp = data.exp;
		m_honor = data.honor;
		m_money = data.money;
		m_rmb = data.rmb;
		m_rmbRate = data.rmbRate.ToFloat();
		m_crystal = data.crystal;
		m_crystalRate = data.crystalRate.ToFloat();
		m_FL = data.FL;
		m_FM = data.FM;
		m_FR = data.FR;
		m_BL = data.BL;
		m_BM = data.BM;
		m_BR = data.BR;
	}
}

public class TowerTable : MonoBehaviour
{
	[HideInInspector]
	private Dictionary<int, List<TowerData>> m_TowerData;
	
	public TowerTable()
    {
    }
	
	void Awake ()
    {
		m_TowerData = new Dictionary<int, List<TowerData>>();
    }
	
	/// <summary>
	/// Rows are grouped by m_layer in file order. Sort then orders each group by m_stage, and
	/// GetTowerDataByLayerAndStage relies on that order.
	/// </summary>
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TowerConfig.protodata", false);
		ProtoData<TowerConfig> protoData = new ProtoData<TowerConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			TowerConfig cfg = protoData[i];
			TowerData data = new TowerData();
			data.Parse(cfg);
			
			if(m_TowerData.ContainsKey(data.m_layer))
			{
				
				List<TowerData> list = m_TowerData[data.m_layer];
				list.Add(data);	
			}
			else
			{
				List<TowerData> list = new List<TowerData>();
				list.Add(data);	
				m_TowerData.Add(data.m_layer,list);
			}
		}
		
		this.Sort(m_TowerData);
	}
	
	void Update () 
	{
		
	}
	
	/// <summary>
	/// This is an in-place exchange sort within each layer list. Position i is compared against
	/// every later position and swapped whenever the later one has a lower m_stage, so after pass i
	/// the lowest remaining stage sits at i.
	/// </summary>
	private void Sort(Dictionary<int, List<TowerData>> data)
    {
		foreach (KeyValuePair<int,List<TowerData>> pair in data)
		{
			List<TowerData> ItList = pair.Value;
			for (int i = 0; i < ItList.Count-1; ++i)
            {
				for (int j = i + 1; j < ItList.Count; ++j)
				{
					TowerData temp = ItList[i];
	                TowerData temp1 = ItList[j];
	                if (temp.m_stage > temp1.m_stage)
	                {
	                    TowerData ta = temp;
	                    temp = temp1;
	                    temp1 = ta;
	                    ItList[i] = temp;
	                    ItList[j] = temp1;
	                }
				}	              
			}
		}
    }

	public List<TowerData> GetTowerListByLayer(int layer)
	{
		if(m_TowerData.ContainsKey(layer))
		{
			return m_TowerData[layer];
		}
		return null;
	}
	
	/// <summary>
	/// stage is used as a 1-based position in the sorted layer list, not matched against m_stage.
	/// For example, stage 2 returns the entry with the second-lowest stage. A missing layer, or a
	/// list shorter than stage, gives null.
	/// </summary>
	public TowerData GetTowerDataByLayerAndStage(int layer,int stage)
	{
		List<TowerData> list = GetTowerListByLayer(layer);
		if(list != null && list.Count >= stage)
		{
			return list[stage - 1];
		}
		
		return null;
	}
	
	public Dictionary<MonsterData, int> GetMonstersAndShowCountByStage(int layer, int stage)
	{
        Dictionary<MonsterData,int> monsterDataList = new Dictionary<MonsterData, int>();

        TowerData towerData = GetTowerDataByLayerAndStage(layer,stage);

        // This counts occurrences of each non-zero monster id, back row first and then front row.
        // For example, BL=101, BM=101 and FR=202 give {101: 2, 202: 1}.
        Dictionary<int, int> idList = new Dictionary<int,int>();
        if (towerData.m_BL != 0)
        {
            if (!idList.ContainsKey(towerData.m_BL))
            {
                idList.Add(towerData.m_BL,1);
            }
            else
            {
                idList[towerData.m_BL]++;
            }            
        }

        if (towerData.m_BM != 0)
        {
            if (!idList.ContainsKey(towerData.m_BM))
            {
                idList.Add(towerData.m_BM,1);
            }
            else
            {
                idList[towerData.m_BM] ++;
            }          
        }

        if (towerData.m_BR != 0)
        {
            if (!idList.ContainsKey(towerData.m_BR))
            {
                idList.Add(towerData.m_BR,1);
            }
            else
            {
                idList[towerData.m_BR]++;
            }            
        }

        if (towerData.m_FL != 0)
        {
            if (!idList.ContainsKey(towerData.m_FL))
            {
                idList.Add(towerData.m_FL,1);
            }
            else
            {
                idList[towerData.m_FL]++;
            }         
        }

        if (towerData.m_FM != 0)
        {
            if (!idList.ContainsKey(towerData.m_FM))
            {
                idList.Add(towerData.m_FM,1);
            }
            else
            {
                idList[towerData.m_FM]++;
            }           
        }

        if (towerData.m_FR != 0)
        {
            if (!idList.ContainsKey(towerData.m_FR))
            {
                idList.Add(towerData.m_FR,1);
            }
            else
            {
                idList[towerData.m_FR]++;
            }            
        }

        // Each distinct id becomes one MonsterData key with its slot count as the value.
        foreach (KeyValuePair<int,int> pair in idList)
        {
            MonsterData temp = Globals.Instance.MonsterTable.GetMonster(pair.Key);
            monsterDataList.Add(temp, pair.Value);
        }

        return monsterDataList;
    }
}
