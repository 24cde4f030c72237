/*
 * Turns buff rows from the BuffConfig protodata into BuffData entries keyed by id, and builds the
 * text that lists a buff's attribute changes. BuffTable.InitData loads the asset, has each row
 * parsed, and fills the dictionary that Awake creates, so Awake must run before InitData. Parse
 * copies the display fields, and ParsAdd then collects one attribute entry for each stat field
 * that passes SD.checkFloatValid. GetBuffDes later scales those entries by skill level. Unknown
 * ids fall back to one shared, attribute-less BuffData.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//BuffConfig
public class BuffData
{
    public int m_id = 0;
    public string m_name;
    public string m_icon;
    public string m_dotHitEffect;
	public bool m_isDebuff = false;
	public string m_buffEffect;
    /// <summary>
    /// The raw row is kept for callers that need fields not copied above.
    /// </summary>
    public BuffConfig m_data = null;
    public void Parse( BuffConfig data )
    {
        m_id = data.id;
        m_name = data.name;
        m_icon = data.buffIcon;
        m_dotHitEffect = data.dotHitEffect;
		m_isDebuff = data.isDebuff == 1;
		m_buffEffect = data.buffEffect;
        m_data = data;
		// ParsAdd appends to m_attrs, so parsing the same object twice would list each attribute
		// twice.
		ParsAdd( data );
    }
	
	/// <summary>
	/// Holds (attribute type, base value) pairs in the fixed order ParsAdd checks them, and
	/// GetBuffDes prints them in that same order.
	/// </summary>
	private List<ServerExtData> m_attrs = new List<ServerExtData>();
	
	/// <summary>
	/// Adds an entry only for fields that SD.checkFloatValid accepts, so a buff that changes two
	/// stats yields two entries. The type ids stored here later index SD.BUFFATTR_KB and
	/// MWGUIStringUtility.DES_OF_TYPE.
	/// </summary>
	public	void	ParsAdd( BuffConfig info )
	{
		if ( SD.checkFloatValid( info.strBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.STR,info.strBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.dexBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.DEX,info.dexBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.intBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.INT, info.intBuff.ToFloat() ) );
		if ( SD.checkFloatValid(info.hpBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.HP,info.hpBuff ) );
		if ( SD.checkFloatValid( info.atkBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.ATK,info.atkBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.matkBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.MATK,info.matkBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.defBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.DEF,info.defBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.mdefBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.MDEF,info.mdefBuff.ToFloat() ) );
		
		if ( SD.checkFloatValid( info.hitBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.HITBUFF,info.hitBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.criBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.CRIBUFF, info.criBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.parBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.PARBUFF,info.parBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.dodBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.DODBUFF,info.dodBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.resBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.RESBUFF,info.resBuff.ToFloat() ) );
		if ( SD.checkFloatValid( info.penBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.PENBUFF,info.penBuff.ToFloat() ) );
		
		if ( SD.checkFloatValid( info.aspdBuff ) )
			m_attrs.Add( new ServerExtData( (int)AttrType.ASPD,info.aspdBuff.ToFloat() ) );
		
		if(SD.checkFloatValid( info.damBuff))
			m_attrs.Add( new ServerExtData((int)AttrType.DAMAGEBUFFVALUE,info.damBuff.ToFloat()));
		if(SD.checkFloatValid( info.healBuff))
			m_attrs.Add( new ServerExtData((int)AttrType.HEALBUFFVALUE,info.healBuff.ToFloat()));
	}
	
	/// <summary>
	/// Each entry's value is k * (skillLevel + b) * base, with k and b looked up by attribute type.
	/// For example, k 0.1, b 9, skill level 1 and base 50 give 0.1 * 10 * 50 = 50.
	/// </summary>
	public string GetBuffDes(int skillLevel)
	{
		string s = string.Empty;
		string prefix = "+";
		string prefixDebuff = "-";
		for(int i=0;i<m_attrs.Count; ++i)
		{
			int type = m_attrs[i].extType;
			float value = SD.BUFFATTR_KB[type].k*(skillLevel+SD.BUFFATTR_KB[type].b) * m_attrs[i].value;
			// The sign comes only from m_isDebuff, not from the sign of the scaled value.
			bool isPrefix = !m_isDebuff;
			string pf = isPrefix?prefix:prefixDebuff;
			s +=MWGUIStringUtility.DES_OF_TYPE[type] + pf+MWGUIStringUtility.GetValueOfType(type,value);
			// Commas go only between entries; with no entries the result is the empty string.
			if(i!=m_attrs.Count-1)
				s += ",";
		}	
		return s;
	}
}

public class BuffTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int,BuffData> m_BuffData;
    /// <summary>
    /// GetBuff returns this object for unknown ids. It has id 0 and no attributes, so its
    /// description is empty.
    /// </summary>
    private BuffData m_bakBuffData;

	// Use this for initialization
	void Awake () 
	{
        m_BuffData = new Dictionary<int, BuffData>();
        m_bakBuffData = new BuffData();
	}
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "BuffConfig.protodata", false);
		ProtoData<BuffConfig> table = new ProtoData<BuffConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) {
			BuffConfig record = table[i];
			BuffData data = new BuffData();
			data.Parse(record);
			// Dictionary.Add throws on a repeated id, so buff ids in the asset must be distinct.
			m_BuffData.Add(data.m_id, data);
		}
    }
	// Update is called once per frame
	void Update () 
	{
	}
    /// <summary>
    /// Never returns null. A missing id is logged and answered with the shared fallback, so callers
    /// should not modify what they receive.
    /// </summary>
    public BuffData GetBuff(int buffID)
    {
        BuffData data = null;
        m_BuffData.TryGetValue(buffID, out data);
        if (data == null)
        {
            MWDebug.LogError("cant find buffid:" + buffID);
            data = m_bakBuffData;
        }
        return data;
    }

}
