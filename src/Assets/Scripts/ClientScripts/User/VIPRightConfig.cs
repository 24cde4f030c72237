/*
 * Loads VIP privilege lines from VIPRightConfig into lists grouped by VIP level, sorted by m_num.
 * ParseServerData can later overwrite or extend those lines from server data. GetVipLvDes formats
 * the lines of one level as coloured, numbered strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPRightData
{
	public int m_level;
	public int m_num;
	public string m_des;
	
	public VIPRightData() 
	{
	}
	
	public void Parse(ixtador.VIPRightConfig data)
	{
		m_level = data.level;
		m_num = data.num;
		m_des = data.des;
	}
}

public class VIPRightTable : MonoBehaviour
{
	[HideInInspector]
	private Dictionary<int, List<VIPRightData>> m_vipRightData;
	
	public VIPRightTable()
    {
    }
	
	
	void Awake ()
    {
		m_vipRightData = new Dictionary<int, List<VIPRightData>>();
    }
	
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "VIPRightConfig.protodata", false);
		ProtoData<ixtador.VIPRightConfig> protoData = new ProtoData<ixtador.VIPRightConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			ixtador.VIPRightConfig cfg = protoData[i];
			VIPRightData data = new VIPRightData();
			data.Parse(cfg);
			
			if(m_vipRightData.ContainsKey(data.m_level))
			{
				
				List<VIPRightData> list = m_vipRightData[data.m_level];
				list.Add(data);	
			}
			else
			{
				List<VIPRightData> list = new List<VIPRightData>();
				list.Add(data);	
				m_vipRightData.Add(data.m_level,list);
			}
		}
		
		// Each list holds a single level, so Compare falls through to its m_num branch and orders
		// lines ascending by number.
		foreach(var pair in m_vipRightData)
		{
			var list = pair.Value;
			list.Sort(Compare);
		}
	}
	
	/// <summary>
	/// info.num - 1 is used as a position in the level's sorted list. The description at that
	/// position is replaced, not matched by m_num. For example, for a level with 4 lines, num 2
	/// overwrites list[1], and num 6 appends a new line with m_num 6. Levels not already in the
	/// table are ignored.
	/// </summary>
	public void ParseServerData(List<ixtador.VipRightInfo> serverList)
	{
		for(int i = 0; i < serverList.Count; ++i)
		{
			var info = serverList[i];
			
			if(m_vipRightData.ContainsKey(info.level))
			{
				var list = m_vipRightData[info.level];
				VIPRightData data;
				var index = info.num - 1;
				if(index < list.Count)
				{
					data = list[index];
					data.m_des = info.des;
				}
				else
				{
					data = new VIPRightData();
					data.m_level = info.level;
					data.m_num = info.num;
					data.m_des = info.des;
					list.Add(data);
				}
			}
		}
	}
	
	void Update () 
	{
		
	}
	
	public List<string> GetVipLvDes(int lv)
	{
		// Level 0 shows the lines for level 1.
		lv	= (lv==0)?1:lv;
		List<string> result = new List<string>();
		if(m_vipRightData.ContainsKey(lv))
		{
			var list = m_vipRightData[lv];
			for(int i = 0; i < list.Count; ++i)
			{
				var data = list[i];
				
				// Each line reads as the C10 colour code, the number, a dot, then the description.
				// For example, num 3 gives "3.<des>" after the colour code.
				string str = string.Format("{0}{1}.{2}",GUIColors.C10,data.m_num,data.m_des);
				result.Add(str);
			}
		}
		
		return result;
	}
	
	int Compare(VIPRightData data1,VIPRightData data2)
	{
		if(data1.m_level != data2.m_level)
		{
			return 1;
		}
		else
		{
			if(data1.m_num > data2.m_num)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
	}
}
