/*
 * Decides when to show small attention markers such as talent points, unused skill points or gift
 * packs. Flags set from outside are checked every five seconds while in town. LogicUpdate turns
 * each raised flag into a SmallTipData entry keyed by type and value and then lowers the flag, and
 * AddTipData announces each new entry with a "show" event. The UI pulls entries one at a time
 * through GetTipData, which drops those whose condition no longer holds, and the open/close calls
 * re-announce "show" so the next pending tip can follow.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

//小标记系统，如天赋需点、技能点，礼包
public class SmallTip : MonoBehaviour {
    /// <summary>
    /// Publishes "show" when tips are added or re-marked and "close" when the current tip is
    /// closed, under the name "smalltip".
    /// </summary>
    public class SmallTipPulisher : EventManager.Publisher
    {
        public SmallTipPulisher() { }
        public override string Name { get { return "smalltip"; } }
        public void NotifyShow() { Notify("show"); }
        public void NotifyClose() { Notify("close"); }
    }
	public const int LESSONID_PET = 300001;
	public enum SmallTipType
    {
		SMALLTIP_LIBAO_INBAG=0,
		SMALLTIP_LIBAO_INSTORAGE=1,
        SMALLTIP_TIANFU = 2,
        SMALLTIP_JINENG = 3,
        SMALLTIP_HUANSHEN = 4,
        SMALLTIP_TILI = 5,
        SMALLTIP_BAOSHI = 6,
		SMALLTIP_SHANGDIAN=7,
		SMALLTIP_ZHUANGBEIUP=8,
		SMALLTIP_ZHUCE=9,
		SMALLTIP_GENGXIN=10,
		SMALLTIP_CHENGHAO = 11,
	}
	/// <summary>
	/// Pending tips; a key already present is not added again, so each type and value pair is
	/// pending at most once.
	/// </summary>
	public Dictionary<SmallTipKey, SmallTipData> m_smallTipList = new Dictionary<SmallTipKey, SmallTipData>();
	public PlayerPropertyMain ppm = null;
	float time = 0;
	int LIBAO_ID_MIN = 53002;
	int LIBAO_ID_MAX = 53010;
	List<int> LESSONID_SKILLS = new List<int>(){60002,60005,60003,60007,60011,60012,60009,60010};//不考虑60004代表的闪避
	public bool petNewFlg = false;
	public bool skillNewFlg = false;
	public bool talentNewFlg = false;
	/// <summary>
	/// Starts raised so that bag gift packs are checked on the first pass.
	/// </summary>
	public bool libaoNewFlg = true;
	public bool baoshiNewFlg = false;
	public bool shangdianNewFlg = false;
	public bool zhuangbeiupNewFlg = false;
	public bool zhuceNewFlg = false;
	public bool gengxinNewFlg = false;
	public bool chenghaoNewFlg = false;
    bool isOpen;

    public SmallTipPulisher ms_smallTipPublisher = new SmallTipPulisher();

	// Use this for initialization
	void Awake () {
        ppm = GetComponent<PlayerPropertyMain>();
	}
	// Update is called once per frame
	void Update () {
		if (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN) return;

		// Time accumulates only while in town, so LogicUpdate runs once more than five seconds of
		// town time have passed.
		time += Time.deltaTime;
		if (time > 5) 
		{
			time = 0;
			LogicUpdate();
		}
	}

	void LogicUpdate()
	{
		if (libaoNewFlg)
		{
			foreach(KeyValuePair<int, ItemSlotInfo> kvp in ppm.m_bags)
			{
				if(kvp.Value.id>=LIBAO_ID_MIN&&kvp.Value.id<=LIBAO_ID_MAX)
				{
					// The required level rises by 10 per pack ID, starting at 20: ID 53002 needs
					// 20 and ID 53010 needs 100.
					int needLevel = (kvp.Value.id-LIBAO_ID_MIN+2)*10;
					if(ppm.m_parentPro.m_level>=needLevel)
					{
						AddTipData(SmallTipType.SMALLTIP_LIBAO_INBAG,kvp.Value.id);
						// The flag is lowered inside the loop, but the loop still finishes, so
						// every qualifying pack in this pass gets its own tip.
						SetLibaoNewFlg(false);
					}
				}
			}
		}

		if(talentNewFlg&&ppm.m_haveTalents>0&&ppm.checkUnlocked(UILockType.TalentTree))
		{
			AddTipData(SmallTipType.SMALLTIP_TIANFU,0);
			SetTalentNewFlg(false);
		}
		
		if (skillNewFlg)
        {
            foreach (KeyValuePair<int, SkillPlateInfo> skillInfo in ppm.m_plates)
            {
                // Plates in LESSONID_SKILLS are skipped; the first other plate still at level 0
                // produces one tip, and then the loop stops.
                if (skillInfo.Value.m_level == 0 && !LESSONID_SKILLS.Contains(skillInfo.Key) && ppm.checkUnlocked(UILockType.Skill))
                {
                    AddTipData(SmallTipType.SMALLTIP_JINENG, 0);
                    SetSkillNewFlg(false);
                    break;
                }
            }
		}

		// Power has no flag and is checked on every pass.
		if (ppm.m_power <= 0)
		{
			AddTipData(SmallTipType.SMALLTIP_TILI, 0);
		}
		
		if (petNewFlg && ppm.checkUnlocked(UILockType.Pet))
		{
			AddTipData(SmallTipType.SMALLTIP_HUANSHEN, 0);
			SetPetNewFlg(false);
		}

		if (baoshiNewFlg && ppm.checkUnlocked(UILockType.Baoshi))
		{
			AddTipData(SmallTipType.SMALLTIP_BAOSHI, 0);
			SetBaoShiNewFlg(false);
		}

		// The shop tip waits until the stage check against the cleared stage passes, and its flag
		// stays raised until then.
		if(shangdianNewFlg && Globals.Instance.StageTable.CheckStageEqualLess(20041,ppm.m_stageClearID))//开启商典
		{
			AddTipData(SmallTipType.SMALLTIP_SHANGDIAN,0);
			SetShangDianNewFlg(false);
		}

		// The remaining flags need no further condition, so each raised flag yields a tip on the
		// next pass.
		if (zhuangbeiupNewFlg)
		{
			AddTipData(SmallTipType.SMALLTIP_ZHUANGBEIUP, 0);
			SetZhuangBeiUpNewFlg(false);
		}

		if (zhuceNewFlg)
		{
			AddTipData(SmallTipType.SMALLTIP_ZHUCE, 0);
			SetZhuCeNewFlg(false);
		}

		if (gengxinNewFlg)
		{
			AddTipData(SmallTipType.SMALLTIP_GENGXIN, 0);
			SetGengXinFlg(false);
		}

		if (chenghaoNewFlg)
		{
			AddTipData(SmallTipType.SMALLTIP_CHENGHAO, 0);
			SetChengHaoFlg(false);
		}
	}

	public SmallTipData GetTipData()
	{
		// Removals are collected and applied after the loop because a dictionary cannot be changed
		// while it is being enumerated.
		SmallTipData retData = null;
		List<SmallTipData> removeData = new List<SmallTipData>();
		foreach (SmallTipData data in m_smallTipList.Values)
        {
			if (!data.CheckValid(ppm))
			{
				removeData.Add(data);
				continue;
			}

			// The first valid dirty entry is returned and removed, so each tip is handed out once,
			// and entries after it are not checked in this call. Dictionary order decides which
			// tip comes first; the method returns null when none is pending.
			if (data.CheckDirty())
			{
				retData = data;
				data.m_dirty = false;
				removeData.Add(data);
				break;
			}
		}
		foreach (SmallTipData data in removeData)
		{
			m_smallTipList.Remove(data.m_key);
		}
		return retData;
	}
	
	public void AddTipData(SmallTipType type,int value)
	{
		SmallTipKey key = new SmallTipKey(type,value);
		if (m_smallTipList.ContainsKey(key))
			return;
		// Only these types are stored and announced, so calls with SMALLTIP_TILI or
		// SMALLTIP_LIBAO_INSTORAGE return without effect.
		if (type == SmallTipType.SMALLTIP_HUANSHEN 
		 || type == SmallTipType.SMALLTIP_JINENG 
		 || type == SmallTipType.SMALLTIP_TIANFU
		 || type == SmallTipType.SMALLTIP_LIBAO_INBAG
		 || type == SmallTipType.SMALLTIP_BAOSHI
		 || type == SmallTipType.SMALLTIP_SHANGDIAN
		 || type == SmallTipType.SMALLTIP_ZHUANGBEIUP
		 || type == SmallTipType.SMALLTIP_GENGXIN
		 || type == SmallTipType.SMALLTIP_ZHUCE
		 || type == SmallTipType.SMALLTIP_CHENGHAO
		)
		{
			m_smallTipList.Add(key, new SmallTipData(key));
            ms_smallTipPublisher.NotifyShow();
		}
	}
	
	public void SetPetNewFlg(bool flg)
	{
		petNewFlg = flg;
	}
	
	public void SetSkillNewFlg(bool flg)
	{
		skillNewFlg = flg;
	}
	
	public void SetTalentNewFlg(bool flg)
	{
		talentNewFlg = flg;
	}
	
	public void SetLibaoNewFlg(bool flg)
	{
		libaoNewFlg = flg;
	}

	public void SetAllDirty()
	{
        foreach (SmallTipData data in m_smallTipList.Values)
        {
            data.m_dirty = true;
        }
        ms_smallTipPublisher.NotifyShow();
	}

	public void SetBaoShiNewFlg(bool flg)
	{
		baoshiNewFlg = flg;
	}
	
	public void SetShangDianNewFlg(bool flg)//设置商典点亮
	{
		shangdianNewFlg = flg;
	}
	
	public void SetZhuangBeiUpNewFlg(bool flg) {
		zhuangbeiupNewFlg = flg;
	}

	public void SetZhuCeNewFlg(bool flg) {
		zhuceNewFlg = flg;
	}
	
	public void SetGengXinFlg(bool flg) {
		gengxinNewFlg = flg;
	}

	public void SetChengHaoFlg(bool flg) {
		chenghaoNewFlg = flg;
	}

	/// <summary>
	/// Publishes close without changing isOpen, unlike NotifyClose.
	/// </summary>
	public void CloseTip() {
		ms_smallTipPublisher.NotifyClose();
	}

    /// <summary>
    /// Publishing show right after close prompts listeners to fetch the next pending tip.
    /// </summary>
    public void NotifyClose()
    {
		isOpen = false;
        ms_smallTipPublisher.NotifyClose();
        ms_smallTipPublisher.NotifyShow();
    }

    public void NotifyOpen()
    {
        isOpen = true;
    }

    public bool CheckMsgIsOpen()
    {
        return isOpen;
    }
}

/// <summary>
/// Used as a dictionary key; a struct's default equality compares both fields, so an equal type and
/// value find the same entry.
/// </summary>
public struct SmallTipKey
{
    public SmallTip.SmallTipType m_type;
    public int m_value;
    public SmallTipKey(SmallTip.SmallTipType type, int value)
    {
        m_type = type;
        m_value = value;
    }
}

public class SmallTipData
{
    public SmallTipKey m_key;
    public bool m_dirty;

    public SmallTipData(SmallTipKey key)
    {
        m_key = key;
        m_dirty = true;
    }

	/// <summary>
	/// Reports whether the condition behind a tip still holds for the given player data; unknown
	/// types and failed checks fall through to false.
	/// </summary>
	public bool CheckValid(PlayerPropertyMain ppm)
	{
		switch (m_key.m_type)
		{
			case SmallTip.SmallTipType.SMALLTIP_LIBAO_INBAG:
			case SmallTip.SmallTipType.SMALLTIP_LIBAO_INSTORAGE:
			{
				foreach(KeyValuePair<int,ItemSlotInfo> kvp in ppm.m_bags)
				{
					if(kvp.Value.id==m_key.m_value)
					{
						// Bag slot keys below 1000 count as bag and keys of 1000 or more as
						// storage, so a pack that is valid for one type is invalid for the other.
						if(kvp.Key<1000&&m_key.m_type==SmallTip.SmallTipType.SMALLTIP_LIBAO_INBAG)
						{
							return true;
						}
						if(kvp.Key>=1000&&m_key.m_type==SmallTip.SmallTipType.SMALLTIP_LIBAO_INSTORAGE)
						{
							return true;
						}
					}
				}
			}
			break;
			case SmallTip.SmallTipType.SMALLTIP_TIANFU:
			{
				if (ppm.m_haveTalents > 0 && ppm.checkUnlocked(UILockType.TalentTree))
				{
					return true;
				}
			}
			break;
			case SmallTip.SmallTipType.SMALLTIP_JINENG:
			{
				foreach (KeyValuePair<int, SkillPlateInfo> skillInfo in ppm.m_plates)
            	{
            	    // Unlike LogicUpdate, lesson skills are not excluded here, so any plate at
            	    // level 0 keeps the tip valid.
            	    if (skillInfo.Value.m_level == 0 && ppm.checkUnlocked(UILockType.Skill))
					{
						return true;
					}
				}
			}
			break;
			// Pet, shop, equipment-upgrade, update and registration tips stay valid once added.
			case SmallTip.SmallTipType.SMALLTIP_HUANSHEN:
			{
				return true;
			}
			case SmallTip.SmallTipType.SMALLTIP_TILI:
			{
				if (ppm.m_power <= 0)
				{
					return true;
				}
			}
			break;
			case SmallTip.SmallTipType.SMALLTIP_BAOSHI:
			{
				if (ppm.checkUnlocked(UILockType.Baoshi) && ppm.CheckEquipStoneFree())
				{
					return true;
				}
			}
			break;
			case SmallTip.SmallTipType.SMALLTIP_SHANGDIAN:
				return true;
			case SmallTip.SmallTipType.SMALLTIP_ZHUANGBEIUP:
				return true;
			case SmallTip.SmallTipType.SMALLTIP_GENGXIN:
				return true;
			case SmallTip.SmallTipType.SMALLTIP_ZHUCE:
				return true;
			case SmallTip.SmallTipType.SMALLTIP_CHENGHAO:
				if(ppm.checkUnlocked(UILockType.Achievement))
                {
                    return true;
                }
			break;
		}
		return false;
	}
	
	public bool CheckDirty()
    {
		return m_dirty;
    }
}
