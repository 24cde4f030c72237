/*
 * Holds town buff definitions and live buffs. TownBuffTable loads the static name, description and
 * icon for each id from TownBuffConfig. A TownBuffData parsed from a server TownBuff takes its
 * value, type and remaining time from the message, then copies the text fields from that table
 * entry, so the table must be initialised first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownBuffData
{
	public int m_id;
	public string m_name;
	string m_des;
	public string m_icon;
	public int m_value;
	public ixtador.TownBuff.TownBuffType m_type;
	float m_remainSeconds;
	
	public TownBuffData()
	{
	}
	
	public void Parse(ixtador.TownBuffConfig data)
    {
        m_id = data.id;
		m_name = data.name;
		m_des = data.des;
		m_icon = data.icon;
    }
	
	/// <summary>
	/// The text fields come from the table entry for buff.buffID, so that id must be present in
	/// TownBuffTable.
	/// </summary>
	public void Parse(ixtador.TownBuff buff)
	{
		m_id = buff.buffID;
		m_value = buff.value;
		m_remainSeconds = buff.remainSeconds;
		m_type = buff.buffType;
		
        TownBuffData data = Globals.Instance.TownBuffTable.GetData(m_id);
		m_name = data.m_name;
		m_des = data.m_des;
		m_icon = data.m_icon;
	}
	
	public float RamainSeconds
	{
		// TIME-type buffs report the stored seconds. Every other type reports the seconds left
		// until midnight on the server clock. For example, at 23:00:00 pass is 82800, so 86400 -
		// 82800 = 3600.
		get 
		{
			if(m_type == ixtador.TownBuff.TownBuffType.TIME)
			{
				return m_remainSeconds;
			}
			else
			{
				var now = PreStart.Instance.GetServerNow();
				int pass = ((now.Hour * 60 + now.Minute) * 60 + now.Second);
				int day = 24*60*60;
				
				return day - pass;
			}
		}
		set 
		{
			m_remainSeconds = value;
		}
	}
	
	public string GetDes()
	{
		// For buff id 51, m_value is treated as a monster id, and that monster's name is formatted
		// into the description's {0} placeholder.
		if(m_id == 51)
		{
            MonsterData monster = Globals.Instance.MonsterTable.GetMonster(m_value);
            return string.Format(m_des, monster.m_name);
		}
		
		return m_des;
	}
}

public class TownBuffTable : MonoBehaviour
{
	[HideInInspector]
	private Dictionary<int, TownBuffData> m_TownBuffData;
	
	public TownBuffTable()
    {
    }
	
	
	void Awake ()
    {
		m_TownBuffData = new Dictionary<int, TownBuffData>();
    }
	
	/// <summary>
	/// Each config row is keyed by its id. Dictionary.Add throws on a repeated id.
	/// </summary>
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TownBuffConfig.protodata", false);
        ProtoData<ixtador.TownBuffConfig> protoData = new ProtoData<ixtador.TownBuffConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			ixtador.TownBuffConfig cfg=protoData[i];   
			TownBuffData data  = new TownBuffData();
            data.Parse(cfg);
            m_TownBuffData.Add(data.m_id, data);
		}
	}
	
	void Update () 
	{
		
	}
	
	public TownBuffData GetData(int id)	
	{
		if(m_TownBuffData.ContainsKey(id))
		{
			return m_TownBuffData[id];
		}
		return null;
	}
}
