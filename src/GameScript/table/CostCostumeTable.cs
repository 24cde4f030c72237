/*
 * Holds costume rows keyed by id and formats their stats, price and effect on health for display.
 * CostumeTable.InitData parses each CostumeConfig row into a CostumeData. Lookups by id return
 * null when the id is absent, and GetDatasByLevel lists every costume unlocked at or below a
 * level. CostumeData converts the fractional stats with ToFloat, builds at most five attribute
 * lines, picks which currency to show, and recomputes current and maximum health against the
 * player's base maximum from Globals.PPM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//CostumeConfig
public class CostumeData
{
	public int m_id;
	public string m_name;
	public string m_icon;
	public int m_costMoney;
	public int m_costRmb;
	public int m_level;	
	public int m_norSkill;
	public int m_speSkill;
	public int m_hp;
	public int m_atk;
	public int m_defense;
	public float m_hit;
	public float m_cri;
	public float m_par;
	public float m_dod;
	public float m_res;
	public float m_pen;
	public float m_aspd;
	public string	m_modelName;
	public string	m_normalAttack1;
	public string	m_normalAttack2;
	public string	m_normalSkill;
	public string	m_specialSkill;
	
    public CostumeData()
    {
    }
    public void Parse(CostumeConfig data)
    {
		m_id = data.id;
		m_name = data.name;
		m_icon = data.icon;
		m_costMoney = data.costMoney;
		m_costRmb = data.costRmb;
		m_level = data.level;
		
		
		m_norSkill = data.norSkill;
		m_speSkill = data.SpeSkill;
		m_hp = data.hp;
		m_atk = data.atk;
		m_defense = data.defense;
		m_hit = data.hit.ToFloat();
		m_cri = data.cri.ToFloat();
		m_par = data.par.ToFloat();
		m_dod = data.dod.ToFloat();
		m_res = data.res.ToFloat();
		m_pen = data.pen.ToFloat();
		m_aspd = data.aspd.ToFloat();
		
		m_normalAttack1 = data.normalAttack1;
		m_normalAttack2 = data.normalAttack2;
		m_normalSkill = data.normalSkill;
		m_specialSkill = data.specialSkill;
		m_modelName = data.modelName;
    }
	
	/// <summary>
	/// color goes before each label and tag before each value. Only stats above zero are listed, in
	/// the order hp, attack, defense, hit, crit, parry, dodge, resist, penetration, attack speed.
	/// </summary>
	public	List<string>	GetAttrDes(string color, string tag)
	{
		List<string> ls = new List<string>();
		if( m_hp > 0 )
			ls.Add( color+"生命"+ tag +m_hp );
		if( m_atk > 0 )
			ls.Add( color+"攻击"+ tag +m_atk );
		if( m_defense > 0)
			ls.Add(color+"防御"+ tag +m_defense );
		if( m_hit > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.HIT ] + tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.HIT, m_hit ) );
		if( m_cri > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.CRI ] + tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.CRI, m_cri ) );
		if( m_par > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.PAR ] +tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.PAR, m_par ) );
		if( m_dod > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.DOD ] + tag+MWGUIStringUtility.GetValueOfType( (int)AttrType.DOD, m_dod ) );
		if( m_res > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.RES ] + tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.RES, m_res ) );
		if( m_pen > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.PEN ] + tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.PEN, m_pen ) );
		if( m_aspd > 0 )
			ls.Add( color + MWGUIStringUtility.DES_OF_TYPE[ (int)AttrType.ASPD ] + tag+ MWGUIStringUtility.GetValueOfType( (int)AttrType.ASPD, m_aspd ) );
		
		// Only the first five lines are kept, so the later stats in the order above are the first
		// to be cut.
		if( ls.Count > 5 )
			ls.RemoveRange( 5, ls.Count-5);
		return ls;
	}
	
	public	string	GetCostDes()
	{
		// A positive premium price takes precedence; otherwise the ordinary money price is shown,
		// even when it is zero.
		if( m_costRmb > 0)
		{
			return GUIColors.C3+ m_costRmb +"金币";
		}
		else
		{			
			return GUIColors.C1 +m_costMoney +"银币";
		}
	}

  /// <summary>
  /// Returns [current hp, maximum hp], where the maximum is the base maximum health plus this
  /// costume's hp bonus. A value of -1 in either argument means that value is unknown.
  /// </summary>
  public int[]	GetCostumeHp(int currHp, int oldTotalHp)
  {
    int [] hpArray = new int[2];
    int totalHp = (int)(Globals.PPM.m_parentPro.maxHealth + m_hp);

    // With no known current hp, the player starts at full health.
    if(currHp == -1)
    {
       hpArray[0] = totalHp; 
    }
    else if (oldTotalHp == -1)
    {
      // With no previous maximum to compare against, current hp is kept as it is.
      hpArray[0] = currHp;
    }
    else if (totalHp < oldTotalHp)
    {
      // If the maximum went down, current hp is clamped. For example, 1100 hp with an old maximum
      // of 1200 and a new maximum of 1000 becomes 1000.
      hpArray[0] = Math.Min(currHp, totalHp);
    }
    else 
    {
      // If the maximum stayed the same or rose, the gain is added. For example, 800 hp with an old
      // maximum of 1000 and a new maximum of 1200 becomes 1000.
      hpArray[0] = currHp + totalHp - oldTotalHp;
    }

    hpArray[1] = totalHp;
    return hpArray;
  }

}

public class CostumeTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, CostumeData> m_CostumeData;
    
    void Awake()
    {
        m_CostumeData = new Dictionary<int, CostumeData>();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "CostumeConfig.protodata", false);
		ProtoData<CostumeConfig> table = new ProtoData<CostumeConfig>(text.bytes);
		for (int i=0; i<table.Count;i++) 
        {
			CostumeConfig record = table[i];
			CostumeData data = new CostumeData();
			data.Parse(record);
			m_CostumeData.Add(data.m_id, data);
		}
    }
    // Update is called once per frame
    void Update()
    {
	}
	
	public CostumeData GetData(int id)
	{
		if( m_CostumeData.ContainsKey( id ) )
			return m_CostumeData[ id ];
		return null;
	}
	
	/// <summary>
	/// Returns every costume whose required level is at most the given level, in dictionary
	/// enumeration order, or an empty list when none qualify.
	/// </summary>
	public List<CostumeData> GetDatasByLevel(int level)
	{
		List<CostumeData> ls = new List<CostumeData>();
		foreach( KeyValuePair<int,CostumeData> kvp in m_CostumeData )
		{
			if( kvp.Value.m_level <= level )
				ls.Add( kvp.Value );
		}
		return ls;
	}
}
