/*
 * Builds recharge entries. TopUpTable loads the TopUpConfig rows sorted by id. TopUpInfo then
 * combines one row with a server RmbToGold message to get prices, bonus amounts and an activity
 * window. The server's absolute start and end seconds are turned into Unity Time.time values, so
 * later checks only compare against Time.time.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUpInfo
{
	public float m_startTime;
	public float m_endTime;
	public int m_rmb;
	
	public int m_goldBase;
	public int m_goldFirst;
	public int m_goldActivity;
	public int m_format;
	
	public TopUpData m_data;
	
	public TopUpInfo(TopUpData data, ixtador.RmbToGold msg)
	{
		var now = PreStart.Instance.GetServerNow();
	    // This counts seconds from 1970-01-01 08:00 to the server clock's now, which makes
	    // clientUtc comparable with msg.startTime and msg.endTime. For example, a start 100 s
	    // ahead with Time.time at 50 gives m_startTime 152, because 2 s is added. The end is
	    // pulled in by 2 s, so the window shrinks on both sides.
	    var start = new System.DateTime(1970, 1, 1, 8, 0, 0, 0);
	    var subtrac = now - start;
		var clientUtc = (int)subtrac.TotalSeconds;
		
		int serverStart = msg.startTime;
		int serverEnd = msg.endTime;
		
		m_startTime = serverStart - clientUtc + Time.time + 2.0f;
		m_endTime   = serverEnd - clientUtc + Time.time -2.0f;
		
		var list = msg.golds;
		// golds holds four ints per entry id, in the order rmb, base gold, first-time bonus,
		// activity bonus. For id 2 that is indices 8 to 11, which needs Count >= 12. If the list
		// is shorter, all four fields stay 0.
		if(list.Count >= (data.m_id + 1) * 4)
		{
			m_rmb           = list[data.m_id * 4];
			m_goldBase      = list[data.m_id * 4 + 1];
			m_goldFirst     = list[data.m_id * 4 + 2];
			m_goldActivity  = list[data.m_id * 4 + 3];
		}
		
		m_data = data;
		
		// The value after six groups of four, at index 24, is read as m_format. It falls back to 0
		// when absent.
		if(msg.golds.Count >= 4*6+1)
		{
			m_format = msg.golds[4*6];
		}
		else
		{
			m_format = 0;
		}
	}
	
	/// <summary>
	/// This sums base gold, the first-time bonus while Globals.PPM.m_topUpIsFirst is set, and the
	/// activity bonus inside the window. For example, base 60, first 60 and activity 10 give 130 on
	/// a first purchase during the window.
	/// </summary>
	public int GetTopUpRmb()
	{
		int result = 0;
		result += m_goldBase;
		if(Globals.PPM.m_topUpIsFirst)
		{
			result += m_goldFirst;
		}
		
		if(Time.time >= m_startTime && Time.time <= m_endTime)
		{
			result += m_goldActivity;
		}
		
		return result;
	}
	
	public bool CheckIsActivity()
	{
		if(Time.time >= m_startTime && Time.time <= m_endTime)
		{
			return true;
		}
		return false;
	}
}

public class TopUpData
{
	public int m_id;
	public string m_name;
	
	public TopUpData()
	{

	}
	
	public void Parse(ixtador.TopUpConfig data)
	{
		m_id = data.id;
		m_name = data.name;
	}
}

public class TopUpTable : MonoBehaviour
{
	[HideInInspector]
	List<TopUpData> m_topUpDatas;
	public TopUpTable()
    {
    }
	
	void Awake ()
    {
		m_topUpDatas = new List<TopUpData>();
    }
	
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TopUpConfig.protodata", false);
		ProtoData<ixtador.TopUpConfig> protoData = new ProtoData<ixtador.TopUpConfig>(path.bytes);
		
		for (int i = 0; i < protoData.Count; i++)
		{
			ixtador.TopUpConfig cfg = protoData[i];
			TopUpData data = new TopUpData();
			data.Parse(cfg);
			m_topUpDatas.Add(data);
		}
		
		m_topUpDatas.Sort(Compare);
	}
	
	void Update () 
	{
		
	}
	
	public List<TopUpData> GetTopUpDatas()
	{
		return m_topUpDatas;
	}
	
	/// <summary>
	/// This orders ascending by m_id for the Sort in InitData.
	/// </summary>
	int Compare(TopUpData data1, TopUpData data2)
	{
		if(data1.m_id > data2.m_id)
		{
			return 1;
		}
		else if(data1.m_id < data2.m_id)
		{
			return -1;
		}
		
		return -1;
	}
}
