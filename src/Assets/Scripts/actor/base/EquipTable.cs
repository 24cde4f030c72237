/*
 * Loads equipment rows into an id-keyed dictionary and returns them by id, falling back to a blank
 * entry for unknown ids. EquipData.Parse queries ItemTable, so ItemTable must be initialized
 * before InitData runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipTable : MonoBehaviour {

	private const int EQUIP_UPDATE_OUT_NUM = 5;

	[HideInInspector]
	private Dictionary<int, EquipData> m_EquipData;
	//等级最低防止没有数据是返回
	private EquipData m_bakEquipData;

	void Awake()
	{
		m_EquipData = new Dictionary<int, EquipData>();
		m_bakEquipData = new EquipData ();
	}

	//初始化数据，查找物品
	public void InitData()
	{
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "EquipConfig.protodata");
		ProtoData<ixtador.EquipConfig> serializer = new ProtoData<ixtador.EquipConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.EquipConfig info = serializer[i];
			EquipData data = new EquipData();
			data.Parse(info);

			//添加到字典里
			m_EquipData.Add(data.m_id, data);
		}
	}

	void Update ()
	{
	}

	public EquipData GetEquip(int equipID)
	{
		EquipData equip = null;
		m_EquipData.TryGetValue (equipID, out equip);
		// Logs the id and returns the shared blank entry, whose fields are defaults and whose
		// m_table is null.
		if (equip == null) {
			MWDebug.LogError ("cant find equipid:" + equipID);
			equip = m_bakEquipData;
		}
		return equip;
	}

	public int GetCompoundLv(int nowLv){
		// Example: level 8 gives 3. Level 4 would give -1 and is raised to 1.
		int lv = nowLv - EQUIP_UPDATE_OUT_NUM;
		if (lv < 1) {
		
			lv = 1;
		}

		return lv;

	}
}
