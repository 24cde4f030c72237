/*
 * Loads title definitions from the TitleConfig proto data into TitleTable, which maps id to
 * TitleData. TitleInfo wraps one title's runtime state for the client. It can be built from a bare
 * id, from an unlock message that carries the remaining seconds, or from a wait message that
 * carries the progress count. The TitleData and progress target are looked up through
 * Globals.Instance.TitleTable, so that table's InitData must already have run. Expiry is held as
 * an absolute server time and checked against PreStart's server clock.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleInfo
{
	/// <summary>
	/// These are status codes returned by GetExpiredTime, not durations. NO_EXPIRED also marks
	/// m_remains when no countdown applies.
	/// </summary>
	public const int STILL_USE = 1;
	public const int EXPIRED = -999;
	public const int NO_EXPIRED = -1;
	
	private TitleData m_titleData;
	public int m_titleId;
	public bool m_bUnlock;
	
	public int m_remains;
	public bool m_bUseExpired;
	
	public int m_currCount;
	public int m_achiveMax;
	public System.DateTime m_serverExpTime;
	
	public TitleInfo(int titleID)
	{
		m_titleData = Globals.Instance.TitleTable.GetData(titleID);
		m_titleId = titleID;
		m_bUnlock = false;
		m_remains = NO_EXPIRED;
		m_bUseExpired = false;
		m_currCount = 0;
		
		m_achiveMax = m_titleData.m_achieveCount;
	}
	
	/// <summary>
	/// An unlocked title only expires when its config has m_validMinute &gt; 0. For example, with
	/// remainSecond 600 the expiry becomes server now plus 600 s. Otherwise m_serverExpTime keeps
	/// its default DateTime value.
	/// </summary>
	public TitleInfo(ixtador.UnlockTitleInfo info)
	{
		m_titleData = Globals.Instance.TitleTable.GetData(info.titleID);
		m_titleId = info.titleID;
		m_bUnlock = true;
		
		m_remains = info.remainSecond;
		m_bUseExpired = m_titleData.m_validMinute > 0;
		
		m_currCount = 0;
		m_achiveMax = m_titleData.m_achieveCount;
		
		if(m_bUseExpired)
		{
			m_serverExpTime = PreStart.Instance.GetServerNow().AddSeconds(m_remains);
		}
	}
	
	public TitleInfo(ixtador.WaitTitleInfo info)
	{
		m_titleData = Globals.Instance.TitleTable.GetData(info.titleID);
		m_titleId = info.titleID;
		m_bUnlock = false;
		m_remains = NO_EXPIRED;
		m_bUseExpired = false;
		m_currCount = info.count;
		
		m_achiveMax = m_titleData.m_achieveCount;
	}
	
	/// <summary>
	/// This is true only for a locked title whose config sets a positive achieve target, which is
	/// when a progress view like m_currCount / m_achiveMax applies.
	/// </summary>
	public bool IsShowFinish()
	{
		if(!m_bUnlock && m_achiveMax > 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// This returns STILL_USE while the server clock is before m_serverExpTime, EXPIRED once it is
	/// reached, and NO_EXPIRED for titles without a time limit.
	/// </summary>
	public int GetExpiredTime()
	{
		if(m_bUseExpired)
		{
			var now = PreStart.Instance.GetServerNow();
			
			if(m_serverExpTime > now)
			{
				return STILL_USE;
			}
			else
			{
				return EXPIRED;
			}
		}
		else
		{
			return NO_EXPIRED;
		}
	}
	
	public System.DateTime GetExpiredDateTime()
	{
		return m_serverExpTime;
	}
	
	public TitleData titleData{get{return m_titleData;}}
}

public class TitleData
{
	public int m_id;
	public string m_name;
	public string m_des;
	public int m_quality;
	public ixtador.Enums.TitleType m_titleType;
	public int m_var;
	public List<ServerExtData> m_attrs;
	public int m_achieveCount;
	public int m_validMinute;
	
	public TitleData()
	{
		m_attrs = new List<ServerExtData>();
	}
	
	/// <summary>
	/// Each of the five attribute slots is appended in order 1 to 5 unless its type is INVALID. The
	/// list is the one created in the constructor, so every call to Parse adds entries to it.
	/// </summary>
	public void Parse(ixtador.TitleConfig data)
	{
		m_id = data.id;
		m_name = data.name;
		m_des = data.des;
		m_quality = data.quality;
		m_titleType = data.titleType;
		m_var = data.var;
		if(data.attrType1 != ixtador.Enums.AttrType.INVALID)
		{
			m_attrs.Add(new ServerExtData((int)data.attrType1, data.value1.ToFloat()));
		}
		if(data.attrType2 != ixtador.Enums.AttrType.INVALID)
		{
			m_attrs.Add(new ServerExtData((int)data.attrType2, data.value2.ToFloat()));
		}
		if(data.attrType3 != ixtador.Enums.AttrType.INVALID)
		{
			m_attrs.Add(new ServerExtData((int)data.attrType3, data.value3.ToFloat()));
		}
		if(data.attrType4 != ixtador.Enums.AttrType.INVALID)
		{
			m_attrs.Add(new ServerExtData((int)data.attrType4, data.value4.ToFloat()));
		}
		if(data.attrType5 != ixtador.Enums.AttrType.INVALID)
		{
			m_attrs.Add(new ServerExtData((int)data.attrType5, data.value5.ToFloat()));
		}
		m_achieveCount = data.achieveCount;
		m_validMinute = data.validMinute;
	}
	
	public string GetColoredName()
	{
		string clrName = MWGUIStringUtility.GetColorByTitleQuality(m_quality);
		// The result is the colour prefix for m_quality, then the name, then a trailing space.
		return string.Format("{0}{1} ", clrName, m_name);
	}
	
	public List<ServerExtData> GetAttrs()
	{
		return m_attrs;
	}
}

public class TitleTable : MonoBehaviour
{
	[HideInInspector]
	Dictionary<int, TitleData> m_Title;
	public TitleTable()
    {
    }
	
	void Awake ()
    {
		m_Title = new Dictionary<int, TitleData>();
    }
	
	/// <summary>
	/// Awake must run first so that m_Title exists. Dictionary.Add throws if two config rows share
	/// an id.
	/// </summary>
	public void InitData()
	{
		TextAsset titleConfigPath = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TitleConfig.protodata", false);
		ProtoData<ixtador.TitleConfig> titleConfigData = new ProtoData<ixtador.TitleConfig>(titleConfigPath.bytes);
		
		for (int i = 0; i < titleConfigData.Count; i++)
		{
			ixtador.TitleConfig cfg = titleConfigData[i];
			TitleData data = new TitleData();
			data.Parse(cfg);
			m_Title.Add(data.m_id, data);
		}
	}
	
	void Update () 
	{
		
	}
	
	public TitleData GetData(int id)
	{
		if(m_Title.ContainsKey(id))
		{
			return m_Title[id];
		}
		return null;
	}
	
	public string GetTitleName(int id)
	{
		string name = string.Empty;
		TitleData data = GetData(id);
		if(data != null)
		{
			name = data.GetColoredName();
		}
		return name;
	}
	
	/// <summary>
	/// This returns the live dictionary, not a copy, so any change by a caller alters the table.
	/// </summary>
	public Dictionary<int, TitleData> GetTotalDic()
	{
		return m_Title;
	}
}
