/*
 * Loads town rows from TownConfig into a map by id and a sorted id list. The id list drives the
 * progression queries, which walk towns in ascending id order against the main player's quest and
 * stage state. Lookups by id fall back to an empty placeholder TownData instead of returning null.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class TownData
{
	public int m_id;
	public string m_name;
	public int m_needQuest;
	public int m_item1;
	public int m_item2;
	public int m_item3;
	public int m_item4;
	public int m_item5;
	public int m_item6;
	
	public TownData() 
	{
	}
	
	public void Parse(ixtador.TownConfig data)
	{
		m_id = data.id;
		m_name = data.name;
		m_needQuest = data.questID;
		m_item1 = data.item1;
		m_item2 = data.item2;
		m_item3 = data.item3;
		m_item4 = data.item4;
		m_item5 = data.item5;
		m_item6 = data.item6;
	}
	
	/// <summary>
	/// Returns the positive item ids from the six slots in slot order, skipping 0 and negative
	/// values.
	/// </summary>
	public List<int> GetRewardList()
	{
		List<int> list = new List<int>();
		if(m_item1 > 0)
		{
			list.Add(m_item1);
		}
		
		if(m_item2 > 0)
		{
			list.Add(m_item2);
		}
		
		if(m_item3 > 0)
		{
			list.Add(m_item3);
		}
		
		if(m_item4 > 0)
		{
			list.Add(m_item4);
		}
		
		if(m_item5 > 0)
		{
			list.Add(m_item5);
		}
		
		if(m_item6 > 0)
		{
			list.Add(m_item6);
		}
		
		return list;
	}
}

public class TownTable : MonoBehaviour
{
	[HideInInspector]
	private Dictionary<int, TownData> m_TownData;
	
	private List<int> m_TownIDList;

	private TownData m_bakTownData;
	
	public TownTable()
    {
    }
	
	
	void Awake ()
    {
		m_TownData = new Dictionary<int, TownData>();
		m_bakTownData = new TownData();

		m_TownIDList = new List<int>();
    }
	
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TownConfig.protodata", false);
		ProtoData<TownConfig> protoData = new ProtoData<TownConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			TownConfig cfg=protoData[i];      
			
			TownData data  = new TownData();
			data.Parse(cfg);
			m_TownData.Add(data.m_id,data);
			m_TownIDList.Add(data.m_id);
		}

		m_TownIDList.Sort();
	}
	
	void Update () 
	{
		
	}
	
	/// <summary>
	/// An unknown id logs an error and returns the shared blank m_bakTownData. Its fields are
	/// default values, such as id 0 and a null name.
	/// </summary>
	public TownData GetTown(int townID)
	{
		TownData data = null;
		m_TownData.TryGetValue(townID, out data);
		if(data == null)
		{
			Debug.LogError("cant find townid:" + townID);
			data = m_bakTownData;
		}
		
		return data;
	}
	
	/// <summary>
	/// 返回当前能去的最高城镇ID
	/// </summary>
	public int GetMaxTown()
	{
		// This walks towns in ascending id order. A town counts as reachable if it needs no quest,
		// if its quest passes CheckMainQuestState with QUEST_ACCEPT, or if m_nextStageID is 29999,
		// the same value GetMaxEliteTown treats as cleared. The walk stops at the first
		// unreachable town. For example, with towns 1, 2 and 3 where only 2 is blocked, it returns
		// 1. If the first town is blocked, it returns 0.
		PlayerPropertyMain property = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		
		int max = 0;
		for(int i = 0; i < m_TownIDList.Count; ++i)
		{
			var townID = m_TownIDList[i];
			var town = m_TownData[townID];
			
			if( town.m_needQuest == 0 ||
				property.CheckMainQuestState(town.m_needQuest, SD.QuestState.QUEST_ACCEPT) ||
				property.m_nextStageID == 29999)
			{
				max = townID;
			}
			else
			{
				break;
			}
		}
		
		return max;
	}
	
	public int GetMaxEliteTown()
	{
		PlayerPropertyMain property = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		
		// The cleared case returns the highest town id, which needs at least one loaded town.
		if(property.m_eliteNextStage == 29999)//已通关
		{
			return m_TownIDList[m_TownIDList.Count-1];
		}
		else if(property.m_eliteNextStage > 0)
		{
			var stage = Globals.Instance.StageTable.GetStage(property.m_eliteNextStage);
			return stage.m_linkTown;
		}
		
		return 0;
	}
}
