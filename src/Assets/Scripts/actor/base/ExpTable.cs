/*
 * Maps each level to the experience needed to level up and the HP gained, loaded from a protobuf
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpData
{
	public int m_exp;
	public int m_hp;
	public int m_level;

	public void Parse(ixtador.ExpConfig info)
	{
		m_exp = info.needExp;
		m_hp = info.addHp;
		m_level = info.level;
	}
}

public class ExpTable : MonoBehaviour {

	public Dictionary<int, ExpData> m_exps;

	void Awake()
	{
		m_exps = new Dictionary<int, ExpData>();
	}
	
	public void InitData()
	{
		TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "ExpConfig.protodata");
		ProtoData<ixtador.ExpConfig> serializer = new ProtoData<ixtador.ExpConfig>(file.bytes);
		for (int i = 0; i < serializer.Count; ++i)  //默认0开始
		{
			ixtador.ExpConfig info = serializer[i];
			ExpData data = new ExpData ();
			data.Parse (info);
			// Keyed by info.level; a repeated level makes Add throw.
			m_exps.Add (info.level, data);
		}
	}

	//获取升级需要经验
	public int GetNeedExp(int currLv)
	{
        // Returned for any level missing from the table, acting as an effectively unreachable
        // threshold.
        int needExp = 99999999;
		if (m_exps.ContainsKey (currLv)) {
			needExp = m_exps[currLv].m_exp;
		}
		return needExp;
	}

	//获取升级加血
	public int GetAddHp(int currLv)
	{
		// Levels missing from the table add no HP.
		int addHp = 0;
		if (m_exps.ContainsKey (currLv)) {
			addHp = m_exps[currLv].m_hp;
		}
		return addHp;
	}


}
