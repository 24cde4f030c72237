/*
 * Shows town buffs as a grid of icon buttons. On each net:town_buff event it matches its pooled
 * buff objects to Globals.PPM.m_townBuffs. Extra objects are destroyed, existing ones reused and
 * missing ones instantiated. It also copies the buff data into m_buffList, so index i of both
 * lists refers to the same buff. Update rebuilds every tooltip string each frame so the remaining
 * time stays current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TownBuffsBar : MonoBehaviour {
	public GameObject m_buffPrefab;
	ISubscriber m_subTownBuffChange;

	List<GameObject> m_buffs = new List<GameObject>();
	List<TownBuffData> m_buffList = new List<TownBuffData>();

	void Awake() {
		m_subTownBuffChange = EventManager.Subscribe("net:town_buff");
		m_subTownBuffChange.Handler = UpdataBuffs;
	}

	void UpdataBuffs(object[] args) {
		List<TownBuffData> buffs = Globals.PPM.m_townBuffs;
		// Destroys pooled objects past the new count before trimming the list. Shrinking from 6
		// buffs to 4 removes entries 4 and 5.
		for(int i = buffs.Count; i < m_buffs.Count; ++i) {
			Destroy(m_buffs[i]);
		}
		if (m_buffs.Count > buffs.Count) {
			m_buffs.RemoveRange(buffs.Count, m_buffs.Count - buffs.Count);
		}
		m_buffList.Clear();
		for(int i = 0; i < buffs.Count; ++i) {
			TownBuffData buffdata = buffs[i];
			m_buffList.Add(buffdata);
			GameObject buff;
			if (i < m_buffs.Count) {
				buff = m_buffs[i];
			}else{
				buff = Instantiate(m_buffPrefab) as GameObject;
				buff.transform.parent = transform;
				m_buffs.Add(buff);
			}
			PackedSprite icon = buff.transform.Find("icon").GetComponent<PackedSprite>();
			icon.PlayAnim(buffdata.m_icon);
			TooltipReflector tip = buff.transform.Find("btn").GetComponent<TooltipReflector>();
			tip.m_disabled = false;
			string str = string.Format("{0}{1}\n{2}\n{3}{4}", GUIColors.C4, buffdata.m_name, MWGUIStringUtility.GetTimeString(buffdata.RamainSeconds), GUIColors.C1, buffdata.GetDes());
			tip.m_parameters = new object[] { str };
		}
		// Positions are recomputed after the pool size settles, because removals shift which slot
		// each object occupies.
		RepositionBuffs();
	}

	/// <summary>
	/// Five per row, 32 units apart. The seventh buff (index 6) lands at (32, -32).
	/// </summary>
	void RepositionBuffs() {
		int index = 0;
		int x = 0;
		int y = 0;
		for (int i = 0; i < m_buffs.Count; ++i) {
			m_buffs[i].transform.localPosition = new Vector3(x * 32, y, 0);
			x++;
			index++;
			if (index % 5 == 0) {
				y -= 32;
				x = 0;
			}
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < m_buffList.Count; ++i) {
			TownBuffData buffdata = m_buffList[i];
			GameObject buff = m_buffs[i];
			TooltipReflector tip = buff.transform.Find("btn").GetComponent<TooltipReflector>();
			tip.m_disabled = false;
			string str = string.Format("{0}{1}\n{2}\n{3}{4}", GUIColors.C4, buffdata.m_name, MWGUIStringUtility.GetTimeString(buffdata.RamainSeconds), GUIColors.C1, buffdata.GetDes());
			tip.m_parameters = new object[] { str };
		}
	}
}
