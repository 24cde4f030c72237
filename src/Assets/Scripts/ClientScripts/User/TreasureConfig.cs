/*
 * Loads treasure reward rows from TreasureConfig into a list. Each row holds money, honor and fame
 * amounts, seven item ids and a description, keyed by m_itemID, which is filled from the config
 * id. GetDate looks one up by that id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureData
{
	public int m_itemID;
	public int m_money;
	public int m_honor;
	public int m_fame;
	public int m_itemID1;
	public int m_itemID2;
	
	public int m_itemID3;
	public int m_itemID4;
	public int m_itemID5;
	public int m_itemID6;
	public int m_itemID7;
	public string m_des;
	
	public TreasureData()
	{
	}
	
	public void Parse(ixtador.TreasureConfig data)
	{
		m_itemID = data.id;
		m_money = data.money;
		m_honor = data.honor;
		m_fame = data.fame;
		m_itemID1 = data.itemID1;
		m_itemID2= data.itemID2;
		m_itemID3= data.itemID3;
		m_itemID4= data.itemID4;
		m_itemID5 = data.itemID5;
		m_itemID6 = data.itemID6;
		m_itemID7 = data.itemID7;
		m_des = data.des;
	}
}

public class TreasureTable : MonoBehaviour
{
	[HideInInspector]
	private List<TreasureData> m_treasureDatas;
	
	public TreasureTable()
    {
    }
	
	
	void Awake ()
    {
			m_treasureDatas = new List<TreasureData>();
    }
	
	/// <summary>
	/// Rows are kept in file order with no duplicate check.
	/// </summary>
	public void InitData()
	{
		TextAsset path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TreasureConfig.protodata", false);
		ProtoData<ixtador.TreasureConfig> protoData = new ProtoData<ixtador.TreasureConfig>(path.bytes);
		
		for(int i = 0; i < protoData.Count; ++i)
		{
			ixtador.TreasureConfig cfg=protoData[i];
			
			TreasureData treasureData  = new TreasureData();
			
			treasureData.Parse(cfg);
			
			m_treasureDatas.Add(treasureData);
		}
		
	}
	
	void Update () 
	{
		
	}
	
	
	/// <summary>
	/// This is a linear scan that returns the first row whose m_itemID matches, or null when none
	/// does.
	/// </summary>
	public TreasureData GetDate(int id)		//获取数据
	{	
		for(int i=0;i<m_treasureDatas.Count;i++)
	{
		if(id==m_treasureDatas[i].m_itemID)
		{
		return m_treasureDatas[i];
	}
		
	}
	return null;
	}
	
}
