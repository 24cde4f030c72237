/*
 * Loads CharacterConfig rows into CharacterData objects keyed by job id, and copies a job's combat
 * and display settings onto a PropertyManager. CharacterTable.Awake creates the dictionary and the
 * default entry, InitData fills the dictionary, and GetCharacter answers lookups, falling back to
 * the default with an error log. Parse converts the 0/1 integer flags to bools and keeps the raw
 * row for GetConfig.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

//CharacterConfig
public class CharacterData
{
	public int m_jobID;
	public int m_isMale;
	public string m_jobName;
	public string m_modelName;
    public string m_leftWeapon;
    public string m_rightWeapon;
	public bool m_isLong;
	public bool m_isMagic;
	public string m_icon;
	public string m_jobDesc;
	public string m_normalAttack1;
	public string m_normalAttack2;
	public string m_normalSkill;
	public string m_specialSkill;
    private CharacterConfig m_config;

    /// <summary>
    /// The fallback entry returned for unknown ids carries these defaults; its description repeats
    /// the job name.
    /// </summary>
    public CharacterData()
    {
		m_jobID			= 0;
		m_isMale		= 1;
		m_jobName		= "unkonwn";
		m_modelName		= "Titan";
		m_jobDesc		= m_jobName;
    }

    public void Parse(CharacterConfig data)
    {
		m_jobID			= data.id;
		m_isMale		= data.isMale;
		m_jobName		= data.jobName;
		m_modelName		= data.modelName;
        m_leftWeapon    = data.leftWeapon;
        m_rightWeapon   = data.rightWeapon;
		m_isLong		= data.isLong == 1;
		m_isMagic		= data.isMagic == 1;
		m_normalAttack1	= data.normalAttack1;
		m_normalAttack2	= data.normalAttack2;
		m_icon			= data.icon;
		m_jobDesc		= data.description;
		m_config		= data;
    }
	
	/// <summary>
	/// The icon name is written both to m_icon and to the manager's IconName property.
	/// </summary>
	public	void	SetCharacterData(PropertyManager pm)
	{
		pm.m_isLong				= m_isLong;
		pm.m_isMagic			= m_isMagic;
		pm.m_normalAttack1		= m_normalAttack1;
		pm.m_normalAttack2		= m_normalAttack2;
		pm.m_normalSkill		= m_normalSkill;
		pm.m_specialSkill		= m_specialSkill;
		pm.m_icon				= m_icon;
		pm.m_jobName			= m_jobName;
		pm.IconName				= m_icon;
		
	}
	
	/// <summary>
	/// Only Parse sets the row, so this returns null for the fallback object.
	/// </summary>
	public CharacterConfig GetConfig()
	{
		return m_config;
	}
}

public class CharacterTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, CharacterData> m_CharacterData;
    private CharacterData m_bakCharacterData;

    // Use this for initialization
    void Awake()
    {
        m_CharacterData = new Dictionary<int, CharacterData>();
        m_bakCharacterData = new CharacterData();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "CharacterConfig.protodata", false);
		ProtoData<CharacterConfig> table = new ProtoData<CharacterConfig>(text.bytes);
		for (int i=0; i<table.Count;i++)
		{
			CharacterConfig record	= table[i];
			CharacterData data		= new CharacterData();
			data.Parse(record);
			// Entries are keyed by job id, and a repeated id makes Dictionary.Add throw.
			m_CharacterData.Add(data.m_jobID, data);
		}
    }
    // Update is called once per frame
    void Update()
    {
	}
	
	/// <summary>
	/// Unknown ids are logged and receive the shared default built in Awake, never null.
	/// </summary>
	public CharacterData GetCharacter(int characterID)
	{
		CharacterData data = null;
		m_CharacterData.TryGetValue(characterID, out data);
		if (data == null)
		{
			MWDebug.LogError("cant find characterid:" + characterID);
			data = m_bakCharacterData;
		}
		return data;
	}

}
