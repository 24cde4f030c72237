/*
 * Describes consumable stat drugs loaded from DrugConfig and computes how much a stat grows after
 * a given number of uses. DrugTable keys rows by id and can also find a row by attribute type and
 * level; DrugInfo pairs such a row with a use count. Parse takes each drug's name from ItemTable
 * under the same id, so ItemTable must be loaded before DrugTable.InitData runs.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class DrugInfo
{
	public int m_type;
	public int m_count;
	public DrugData m_data;
	public int m_level;
	
	public DrugInfo(int type,int level,int count)
	{
		m_level = level;
		m_type = type;
		m_count = count;
		// Holds null when no drug matches both the type and the level.
		m_data = Globals.Instance.DrugTable.GetData( type, level );
	}
	
	public	int	GetDrugResult()
	{
		return m_data.GetValueByCount(m_count);
	}
}

//drugConfig
public class DrugData
{
    public int m_id;
	public string m_name;
    public int m_level;
    public int m_eatCount;
    public int m_canBuy;
    public ixtador.Enums.AttrType m_attrType;
	public int m_value;
	public int m_disValue;
    public DrugData()
    {
    }

    public void Parse(drugConfig data)
    {
        m_id = data.id;
        m_level = data.level;
        m_eatCount = data.eatCount;
        m_canBuy = data.canBuy;
        m_attrType = data.attrType;
        m_value = data.value;
        m_disValue = data.disValue;
		SetName(data.id);
    }
	
	private void	SetName( int id )
	{
		ItemData data = Globals.Instance.ItemTable.GetItem(id);
		m_name = data.m_name;
	}
	
	/// <summary>
	/// The price depends only on the drug level, via PayTable.
	/// </summary>
	public	int		GetNeedMoneyToBug()
	{
		return Globals.Instance.PayTable.GetDrugRmb( m_level );
	}
	
	/// <summary>
	/// Each use gives disValue less than the one before. For example, value 10, disValue 2 and 3
	/// uses give 30 - 3 * 2 / 2 * 2 = 24, that is 10 + 8 + 6. count * (count - 1) is always even,
	/// so the division by 2 is exact. A count of 0 gives 0, and a negative count also gives 0.
	/// </summary>
	public	int		GetValueByCount( int count )
	{
		if( count < 0 )
			return 0;
		return m_value*count - count*( count-1 )/2*m_disValue;
	}
	
}

public class DrugTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, DrugData> m_DrugData;
    private DrugData m_bakDrugData;

    // Use this for initialization
    void Awake()
    {
        m_DrugData = new Dictionary<int, DrugData>();
        m_bakDrugData = new DrugData();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DrugConfig.protodata", false);
		ProtoData<drugConfig> table = new ProtoData<drugConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) 
		{
			drugConfig record = table[i];
			DrugData data = new DrugData();
			data.Parse(record);
			m_DrugData.Add(data.m_id, data);
		}
    }
    // Update is called once per frame
    void Update()
    {
	}
	
    /// <summary>
    /// Scans every drug in turn and returns the first whose attribute type and level match, or null
    /// if none do. If several match, the one returned depends on dictionary enumeration order.
    /// </summary>
    public DrugData GetData(int type, int level)
    {
        foreach (var kv in m_DrugData)
        {
            DrugData data = kv.Value;
			int attrType = (int)data.m_attrType;
			if ( attrType== type && data.m_level == level)
            {
                return data;
            }
        }
        return null;
    }

	/// <summary>
	/// Returns null for an unknown id rather than a default object.
	/// </summary>
	public	DrugData GetDataById(int id)
	{
		if( m_DrugData.ContainsKey( id ) )
			return m_DrugData[ id ];
		return null;
	}

}
