/*
 * Loads UI lock rules from UILockConfig, one per lock type. Each rule records the stage and quest
 * that unlock it and the prompt shown. The indexer gives null for a type without a row.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILockData
{
	public ixtador.Enums.UILockType m_lockType;
	public int m_stageId;
	public int m_questId;
	public string m_screenShot;
	public string m_desc;
	public string m_promptDesc;
	public int m_promptStageID;
	public int m_promptQuestID;
	
	public UILockData()
	{
	}
	
	public void Parse(ixtador.UILockConfig data)
	{
		m_lockType = data.lockType;
		m_stageId = data.stageID;
		m_questId = data.finishQuestID;
		m_screenShot = data.screenShot;
		m_desc = data.desc;
		m_promptDesc = data.prompt_desc;
		m_promptStageID = data.prompt_stageID;
		m_promptQuestID = data.prompt_QuestID;
	}
}

public class UILockTable : MonoBehaviour
{
	/// <summary>
	/// This is created in the field initializer, so InitData does not depend on Awake having run.
	/// </summary>
	Dictionary<ixtador.Enums.UILockType, UILockData> m_data = new Dictionary<ixtador.Enums.UILockType, UILockData>();
	
	public UILockTable()
    {
    }
	
	
	void Awake ()
    {
    }
	
	public void InitData()
	{
		var path = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "UILockConfig.protodata", false);
		var protoData = new ProtoData<ixtador.UILockConfig>(path.bytes);
		
		for (int i = 0; i < protoData.Count; ++i)
		{
			var cfg = protoData[i];
			var data = new UILockData();
			
			data.Parse(cfg);
			// Rows are keyed by lockType. Dictionary.Add throws if a type appears twice.
			m_data.Add(cfg.lockType, data);
		}
	}
	
	public UILockData this[ixtador.Enums.UILockType type]
	{
		get
		{
			UILockData ret = null;
			
			if (m_data.TryGetValue(type, out ret))
			{
				return ret;
			}
			
			return null;
		}
	}
}
