/*
 * Loads activity settings from three bundled protodata tables and answers lookups by count:
 * rmb-to-money cost, stamina cost, and online-reward contents and wait time. InitData must run
 * before any getter, since all the tables start empty.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class ActivityTable : MonoBehaviour
{
	[HideInInspector]

	Dictionary<int, int> rmbToMoneyCost = new Dictionary<int, int>();
	Dictionary<int, int> staminaCost = new Dictionary<int, int>();
	Dictionary<int, RewardData> onlineReward = new Dictionary<int, RewardData>();
	Dictionary<int, int> onlineTime = new Dictionary<int, int>();

	int m_rmbToMoneyMaxCount;
	int m_staminaMaxCount;
	int m_onlineMaxCount;

	public ActivityTable()
	{
	}

	// Use this for initialization
	void Awake()
	{

	}
	
	/// <summary>
	/// Cost rows are expected in ascending count order, and counts between two rows take the
	/// earlier row's price. With rows (count 1, rmb 10) and (count 4, rmb 20), counts 1 to 3 cost
	/// 10, count 4 costs 20, and 4 becomes the max count.
	/// </summary>
	public void InitData()
	{
		TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "RmbToMoneyConfig.protodata", false);
		ProtoData<ixtador.RmbToMoneyConfig> protoData = new ProtoData<ixtador.RmbToMoneyConfig>(text.bytes);

		int lastCount = 0;
		int lastValue = 0;
		for(int i=0; i<protoData.Count; i++) 
		{
			ixtador.RmbToMoneyConfig data = protoData[i];
			for(int j=lastCount+1; j<data.count; j++)
				rmbToMoneyCost[j] = lastValue;
			rmbToMoneyCost[data.count] = data.rmb;
			
			lastCount = data.count;
			lastValue = data.rmb;
		}
		m_rmbToMoneyMaxCount = lastCount;

		TextAsset text2 = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StaminaConfig.protodata", false);
		ProtoData<ixtador.StaminaConfig> protoData2 = new ProtoData<ixtador.StaminaConfig>(text2.bytes);
		
		int lastCount2 = 0;
		int lastValue2 = 0;
		for(int i=0; i<protoData2.Count; i++) 
		{
			ixtador.StaminaConfig data = protoData2[i];
			for(int j=lastCount2+1; j<data.count; j++)
				staminaCost[j] = lastValue2;
			staminaCost[data.count] = data.rmb;
			
			lastCount2 = data.count;
			lastValue2 = data.rmb;
		}
		m_staminaMaxCount = lastCount2;

		TextAsset text3 = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "OnlineRewardConfig.protodata", false);
		ProtoData<ixtador.OnlineRewardConfig> protoData3 = new ProtoData<ixtador.OnlineRewardConfig>(text3.bytes);

		for(int i=0; i<protoData3.Count; i++) 
		{
			ixtador.OnlineRewardConfig data = protoData3[i];
			List<int> items = new List<int>();
			if(data.item1 > 0)
				items.Add(data.item1);
			if(data.item2 > 0)
				items.Add(data.item2);
			// Only item IDs above zero are kept, and experience is always 0 for online rewards.
			onlineReward[data.id] = new RewardData(data.money, data.honor, data.rmb, 0, data.fame, data.stamina, items);

			onlineTime[data.id] = data.second;
			// The max count is the highest reward ID, not the number of rows.
			m_onlineMaxCount = Mathf.Max(data.id, m_onlineMaxCount);
		}
	}

	/// <summary>
	/// Any count with no entry, such as one past the last row, falls back to the price at the max
	/// count; with an empty table that key is also absent and the lookup throws.
	/// </summary>
	public int GetRmbToMoneyCost(int count)
	{
		if (rmbToMoneyCost.ContainsKey(count))
			return rmbToMoneyCost[count];
		else
		{
			return rmbToMoneyCost[m_rmbToMoneyMaxCount];
		}
	}
	
	/// <summary>
	/// Uses the same fallback rule as GetRmbToMoneyCost.
	/// </summary>
	public int GetStaminaCost(int count)
	{
		if (staminaCost.ContainsKey(count))
			return staminaCost[count];
		else
		{
			return staminaCost[m_staminaMaxCount];
		}
	}
	
	/// <summary>
	/// Returns null for an ID that is not in the table, just as GetOnlineTime returns -1 in that
	/// case.
	/// </summary>
	public RewardData GetOnlineReward(int count)
	{
		if (onlineReward.ContainsKey(count))
			return onlineReward[count];
		else
		{
			return null;
		}
	}

	public int GetOnlineMaxCount()
	{
		return m_onlineMaxCount;
	}

	public int GetOnlineTime(int count)
	{
		if (onlineTime.ContainsKey(count))
			return onlineTime[count];
		else
		{
			return -1;
		}
	}
}
