/*
 * Holds the main player's client-side state (currencies, bag and equipment slots, quests, talents,
 * stones, buffs, shop and event timers) as public fields on a Unity component, and keeps the views
 * derived from that state in step. Awake fills slot defaults, builds the eight classified bag
 * pages and subscribes to "system:reset". The reset handler clears most collections and passes the
 * reset on to the sibling PropertyManager and Actor. Each frame, Update runs down every countdown
 * by Time.deltaTime, recounts items for collect quests, expires timed town buffs and broadcasts,
 * and raises shop flags. Setters such as SetBagSlot and SetQuestState keep the sorted secondary
 * lists consistent with the main dictionaries, and the query methods read from both.
 */
using ixtador;
using static SD;
using TaskType = SD.TaskType;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPropertyMain : MonoBehaviour
{
    /// <summary>
    /// Length of the power regeneration countdown; Awake starts m_powerUpRemain at the negative of
    /// this value.
    /// </summary>
    public const int MAX_POWERUP_TIME = 1800;
    public const int POWUP_NUM = 5;

    public int m_cgID = -1;
    public PropertyManager m_parentPro;
    public SmallTip m_smallTip;
    // 金钱数
    public int m_money;
    // RMB数
    public int m_rmb;
    // 荣誉点
    public int m_honor;
    // 声望
    public int m_fame;
    // 鲜花
    public int m_flower;
    //体力
    public int m_power;
    public int m_maxPower = 200;
    //回复剩余时间
    public float m_powerUpRemain;
    public Boolean m_isRest;
    //背包
    public Dictionary<int, ItemSlotInfo> m_bags = new Dictionary<int, ItemSlotInfo>();
    // 可装备状态
    public Dictionary<int, EquipInfo> m_equips = new Dictionary<int, EquipInfo>();
    // 已穿上装备
    public int[] m_equipSlots = new int[(int)EquipType.ECOUNT];
    /// <summary>
    /// Only ever incremented, by SetPetDetailDirty, in this class.
    /// </summary>
    public int m_petDetailDirtyCount = 0;
    //已开启包裹位置
    public int m_bagSlot;
    //储物箱位置
    public int m_storageSlot;
    //强化物品CD
    public Dictionary<int, float> m_enhanceCoolDown = new Dictionary<int, float>();
    /// <summary>
    /// Flag per key paired with m_enhanceCoolDown; Update sets it to false once the matching
    /// countdown is no longer positive, and never sets it to true.
    /// </summary>
    public Dictionary<int, bool> m_enhanceCooling = new Dictionary<int, bool>();
    //技能，校纹 
    public Dictionary<int, SkillPlateInfo> m_plates = new Dictionary<int, SkillPlateInfo>();
    //玩家配集技能
    public int m_norSkill = -1;  // G技能
    public int m_speSkill = -1;  // F技能

    // 神秘商店商品列表
    public List<SecretItem> m_secretitems = new List<SecretItem>();
    // 最近购买列表
    public List<SecretBuyData> m_recentBuys = new List<SecretBuyData>();
    // 神秘商店剩余刷新时间
    public float m_secretCoolTime;
    //是否开始神秘商店计时
    public Boolean m_secretStartRun = false;

    //宠物 
    public Dictionary<int, PetInfo> m_pets = new Dictionary<int, PetInfo>();
    // 当前关卡
    public int m_stageClearID = -1;
    public int m_nextStageID = -1;
    // 解锁的UI操作界面
    public Dictionary<UILockType, int> m_uilocks = new Dictionary<UILockType, int>();
    // 其他杂项数据
    public DailyInfo m_dailyInfo = new DailyInfo();
    // 在线奖励CD时间
    public float m_onlineRewardCoolDown = -1;
    // 任务记录
    public Dictionary<int, QuestInfo> m_Quests = new Dictionary<int, QuestInfo>();
    /// <summary>
    /// Quests in state QUEST_CAN_ACCEPT; the next two lists hold QUEST_UNCOMPLETE and
    /// QUEST_COMPLETE. SetQuestState keeps each quest in at most the one list matching its state,
    /// sorted by CompoareQuestInfo.
    /// </summary>
    public List<QuestInfo> m_canAcceptQuests = new List<QuestInfo>();
    public List<QuestInfo> m_acceptedQuests = new List<QuestInfo>();
    public List<QuestInfo> m_finishedQuests = new List<QuestInfo>();

    public delegate void OnQuestInfoChanged(QuestInfo qi);
    public OnQuestInfoChanged m_questInfoChanged;
    public int m_holeLevel;
    //锻造免费强化次数
    public int m_freeCount;
    public int m_clipCount;
    // vip装备中镶嵌的武魂是否为当天首次免费
    public Boolean m_vipStoneHoleFirstFree;
    //服务器根据玩家等级对玩家的打孔等级的判定
    public Boolean m_serverPlayerFosterFinalFree;
    //服务器根据玩家等级对宠物的经验获得点判定
    public Boolean m_serverPetFosterFinalFree;
    public int m_crystal;
    //每日签到首日是否有免费双倍奖励
    public Boolean m_autoSignIsFreeFirst;
    //玩家当前天赋信息
    public int m_clearCount;
    /// <summary>
    /// Talent points still free, set by SetTalentCount as the level-based total minus the three
    /// sums in m_useTalents.
    /// </summary>
    public int m_haveTalents;
    public Dictionary<int, TalentInfo> m_talents = new Dictionary<int, TalentInfo>();
    /// <summary>
    /// Sums of learned talent levels for types T1, T2 and T3 in that order, rebuilt from scratch by
    /// SetTalentCount.
    /// </summary>
    public int[] m_useTalents = new int[3];

    public Dictionary<int, StoneInfo> m_stones = new Dictionary<int, StoneInfo>();
    public Dictionary<int, int> m_stoneBags = new Dictionary<int, int>();
    /// <summary>
    /// For each worn equip slot, a map whose values are keys into m_stones; SetMainCharDetail uses
    /// these keys to collect the socketed stones.
    /// </summary>
    public Dictionary<int, Dictionary<int, int>> m_stoneEquips = new Dictionary<int, Dictionary<int, int>>();
    public Dictionary<int, int> m_stonesInHole = new Dictionary<int, int>();
    public int m_totalBagCount = 8;
    public ServerPlayerFosterValue m_playerFosterValues = new ServerPlayerFosterValue();
    public Dictionary<int, int> m_playerFosterMess = new Dictionary<int, int>();
    /// <summary>
    /// Awake and OnSystemReset fill this with int[6] arrays under keys 0, 1 and 2, and
    /// SetMainCharDetail passes it whole to the attribute calculator.
    /// </summary>
    public Dictionary<int, int[]> m_drugs = new Dictionary<int, int[]>();
    public List<ItemSlotInfo> m_getBack = new List<ItemSlotInfo>();
    public Dictionary<int, int> m_systems = new Dictionary<int, int>();
    public NowTowerMessage m_nowTowerMessage = new NowTowerMessage(false, 1, 1, 1);
    public Dictionary<int, Dictionary<int, SignInfo>> m_signs = new Dictionary<int, Dictionary<int, SignInfo>>();
    public int[] m_signLocks = new int[3];
    public List<TownBuffData> m_townBuffs = new List<TownBuffData>();
    public Dictionary<int, AdventureInfo> m_adventures = new Dictionary<int, AdventureInfo>();
    public int m_refreshToolCount = 1;

    //军团
    public int m_armyID = 0;
    public string m_armyName;
    public ArmyTitle m_armyTitle;
    public int m_armyRemainPoint = 0;
    //pvp状态
    public int m_pvpState = 0;//-1为不显示pvp按钮， 
    //pvp报名
    public Boolean m_pvpReg = false;
    //pvp冷却
    public float m_pvpCoolTime = 0;
    //无双之路
    public List<int> m_clearStages;
    public int m_eliteNextStage = 0;
    public int m_eliteStage = 0;
    //vip
    public int m_vipRmb;
    public int m_adventurePoint;

    //分页的物品
    public List<List<ItemSlotInfo>> m_classifyBags;
    //道具说明中下次等级
    public Dictionary<int, int[]> m_equipUps = new Dictionary<int, int[]>();

    public S2C_ArmyActivityInfo m_armyActivityInfo = null;
    public List<BroadCastMsg> m_broadList = new List<BroadCastMsg>();

    public Boolean m_topUpIsFirst = false;
    public Boolean m_topUpServerFirstDay = false;
    public int m_topUpDay;
    public int m_topUpActivityStartTime;
    public int m_topUpActivityEndTime;
    public List<TopUpInfo> m_topUps = new List<TopUpInfo>();
    public Dictionary<DiscountType, DiscountInfo> m_discounts = new Dictionary<DiscountType, DiscountInfo>();
    public List<int[]> m_discountTimes = new List<int[]>();
    private ISubscriber m_subSystemReset;

    public int m_danceHightWin = 0;//本职业本赛季最佳连胜
    public int m_danceCurrWin;//本次跳舞战斗连胜
    public int m_danceCurrHP = 0;// 本次跳舞本人的血量
    public int m_danceOldMaxHp = 0;// 本次跳舞本人的最大血量
    public int m_danceRecoverHPCnt = 0;// 本次跳舞商店可回复血量
    public List<DanceRecord> m_danceRecords = new List<DanceRecord>();
    public int m_danceRank = 0;
    public int m_danceCostumeID = 0;
    public Boolean m_danceMatchReady = false;   // 是否在跳舞匹配状态

    public int m_starLv;    //固定的骑士胸针的等级
    public int m_starExp;   //固定的骑士胸针的当前等级的经验
    public float m_starAddExpCoolTime;  //可以增加经验的冷却时间
    public int m_starCount;

    public Dictionary<int, StarItemInfo> m_starItems = new Dictionary<int, StarItemInfo>();

    public int m_guessID;
    public int m_guessType;

    // GM相关
    // Contains whether the GM had responsed the incoming question.
    public List<Boolean> m_gmResponseFromGM = new List<Boolean>();
    // Contains the response message from the GM
    public List<String> m_gmResponseMsg = new List<String>();

    public string m_godServer;
    public string m_godPort;
    //战功的购买状态
    public int m_serverState;
    public Boolean m_serverIsGod;

    public int m_serverTab;
    public int m_serverPage;

    public Dictionary<int, Boolean> m_newTitle = new Dictionary<int, Boolean>();

    public int m_myBattleTab = -1;

    /// <summary>
    /// Each equip slot starts at -1, which the rest of the class treats as empty. m_power -1 marks
    /// that no power value has been set yet.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < (int)EquipType.ECOUNT; i++)
        {
            m_equipSlots[i] = -1;
        }
        m_parentPro = GetComponent<PropertyManager>();
        m_smallTip = GetComponent<SmallTip>();
        m_powerUpRemain = -MAX_POWERUP_TIME;
        m_armyActivityInfo = null;
        m_power = -1;
        m_drugs.Add(0, new int[6]);
        m_drugs.Add(2, new int[6]);
        m_drugs.Add(1, new int[6]);
        m_classifyBags = new List<List<ItemSlotInfo>>();
        // One list per classify type; SetBagSlot indexes these by GetClassifyType, so that value
        // must stay in the range 0 to 7.
        for (int i = 0; i < 8; i++)
        {
            m_classifyBags.Add(new List<ItemSlotInfo>());
        }

        m_topUpServerFirstDay = false;
        m_topUpIsFirst = false;
        m_topUpDay = -1;
        m_danceCurrWin = -1;

        m_secretStartRun = false;

        // The subscription handle is kept in a field, and its handler runs OnSystemReset.
        m_subSystemReset = EventManager.Subscribe("system:reset");
        m_subSystemReset.Handler = OnSystemReset;
    }

	void OnSystemReset(object[] objs)
	{
		m_armyID = 0;
		m_armyName = string.Empty;
		m_Quests.Clear();
		m_canAcceptQuests.Clear();
		m_acceptedQuests.Clear();
		m_finishedQuests.Clear();

		// PropertyManager and, further down, Actor reset their own state; this method clears only
		// the collections owned here.
		m_parentPro.OnSystemReset(objs);

		m_dailyInfo.Clear();
		m_uilocks.Clear();
		m_bags.Clear();
		m_pets.Clear();
		m_equips.Clear();
		m_equipUps.Clear();
		m_drugs.Clear();
		m_Quests.Clear();
		m_acceptedQuests.Clear();
		m_canAcceptQuests.Clear();
		m_finishedQuests.Clear();
		for (int i = 0; i < (int)EquipType.ECOUNT; i++)
		{
			m_equipSlots[i] = -1;
		}
        for (int i = 0; i < 8; i++)
        {
            // The page lists are emptied in place, so the eight indexes created in Awake stay
            // valid.
            m_classifyBags[i].Clear();
        }

        GetComponent<Actor>().OnSystemReset(objs);

        // m_drugs was cleared above, so Add can recreate the same three keys Awake set up without
        // raising a duplicate-key exception.
        m_drugs.Add(0, new int[6]);
        m_drugs.Add(2, new int[6]);
        m_drugs.Add(1, new int[6]);
        m_starItems.Clear();
        m_newTitle.Clear();
    }
	
	void Start()
    {
    }

    void Update()
    {
        // The loop uses i as the dictionary key, so both cooldown dictionaries must hold exactly
        // the keys 0 to Count-1; any gap throws KeyNotFoundException.
        for (int i = 0; i < m_enhanceCoolDown.Count; ++i)
        {
            if (m_enhanceCoolDown[i] > 0)
                m_enhanceCoolDown[i] -= Time.deltaTime;
            else
                m_enhanceCooling[i] = false;
        }

        Boolean bRefreshQuest = false;
        // A collect quest's progress is the live bag count of m_collectID. Only changed quests are
        // updated, and a single "net:quest_refresh" covers every change made this frame.
        foreach (QuestInfo q in m_Quests.Values)
        {
            if (q.questData.m_type == TaskType.COLLECT)
            {
                int iCurrCount = GetCountOfItem(q.questData.m_collectID);
                if (iCurrCount != q.GetCollectData())
                {
                    q.SetCollectData(iCurrCount);
                    bRefreshQuest = true;
                }
            }
        }
        if (bRefreshQuest)
        {
            EventManager.Notify("net:quest_refresh");
        }

        if (this.m_adventures != null)
        {
            foreach (KeyValuePair<int, AdventureInfo> kvp in this.m_adventures)
            {
                kvp.Value.m_coolDown -= Time.deltaTime;
            }
        }

        // 处理时间性的Buff
        S2C_TownBuffInfo delBuffServer = null;
        // Only AUTO_DEL_TIME buffs count down. A buff whose remaining time would drop below zero
        // is left as is, and its id is gathered into one S2C_TownBuffInfo.
        foreach (TownBuffData buf in m_townBuffs)
        {
            if (buf.m_type == TownBuff.TownBuffType.AUTO_DEL_TIME)
            {
                float okTime = buf.RamainSeconds - Time.deltaTime;
                if (okTime < 0)
                {
                    if (delBuffServer == null)
                    {
                        delBuffServer = new S2C_TownBuffInfo();
                        delBuffServer.bInit = false;
                    }
                    delBuffServer.delBuffs.Add(buf.m_id);
                }
                else
                {
                    buf.RamainSeconds = okTime;
                }
            }
        }
        if (delBuffServer != null)
        {
            // The gathered deletions go through the same NetReceiver path as a server buff
            // message, after the foreach has finished walking m_townBuffs.
            NetReceiver.Instance.SelfTownBuffInfo(delBuffServer);
        }

        if (m_onlineRewardCoolDown > 0)
        {
            m_onlineRewardCoolDown -= Time.deltaTime;
        }

        //迅速购买按钮冷却时间不为空时并且神秘商店启动计时，如果冷却时间减少到0，设置菜单按钮上新的标志设置为true
        if (m_secretStartRun && m_secretCoolTime >= 0)
        {
            m_secretCoolTime -= Time.deltaTime;
            if (m_secretCoolTime <= 0)
            {
                m_smallTip.SetShangDianNewFlg(true);
            }
        }

        float currTime = Time.time;
        // Indexes are recorded in ascending order and removed from last to first, so each RemoveAt
        // leaves the indexes still waiting to be removed unchanged.
        List<int> removeBroadIndexs = new List<int>();
        for (int i = 0; i < m_broadList.Count; i++)
        {
            BroadCastMsg broad = m_broadList[i];
            if (broad.CheckCanDestroy(currTime))
            {
                removeBroadIndexs.Add(i);
            }
            else
            {
                broad.UpdateBroad(currTime);
            }
        }

        for (int i = removeBroadIndexs.Count - 1; i >= 0; --i)
        {
            m_broadList.RemoveAt(removeBroadIndexs[i]);
        }

        // The first time the flag is seen, m_topUpDay latches the current server day, since Awake
        // sets it to -1. Once the server day of month differs from the latched day, the first-day
        // flag is cleared.
        if (m_topUpServerFirstDay)
        {
            DateTime now = PreStart.Instance.GetServerNow();
            if (m_topUpDay < 0)
            {
                m_topUpDay = now.Day;
            }
            if (m_topUpDay != now.Day)
            {
                m_topUpServerFirstDay = false;
            }
        }

        // The countdown keeps running while it is at or above zero, so it ends at a small negative
        // value and then stops.
        if (m_starAddExpCoolTime >= 0)
        {
            m_starAddExpCoolTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Only quest ids up to 200000 take part. The method finds the highest such id in m_Quests and
    /// compares it with questID. Example: if the highest is 1005, then a query for 1003 returns
    /// true and a query for 1007 returns false. A query for 1005 returns true only when that
    /// quest's state is at least questState. It returns false when no qualifying quest exists.
    /// </summary>
    public Boolean CheckMainQuestState(int questID, QuestState questState)
    {
        if (questID > 200000)
        {
            return false;
        }
        QuestInfo maxQi = null;
        foreach (KeyValuePair<int, QuestInfo> kvp in m_Quests)
        {
            int tmp = (int)kvp.Key;
            if (tmp > 200000)
            {
                continue; //not zhuxian or zhixian
            }
            if (maxQi == null || maxQi.questData.m_id < tmp)
            {
                maxQi = kvp.Value;
            }
        }
        if (maxQi == null)
        {
            return false;
        }
        if (maxQi.questData.m_id > questID)
        {
            return true;
        }
        if (maxQi.questData.m_id < questID)
        {
            return false;
        }

        if (maxQi.GetState() >= questState)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the quest if it is unknown. Otherwise it takes the quest out of the list for its old
    /// state and puts it into the list for the new one, then re-sorts that list. If the state is
    /// unchanged it returns before touching any list. States other than the three listed leave the
    /// quest out of every list.
    /// </summary>
    public void SetQuestState(int questID, QuestState state)
    {
        QuestInfo qi = null;
        m_Quests.TryGetValue(questID, out qi);
        QuestState oldState;
        if (qi == null)
        {
            qi = new QuestInfo(questID);
            qi.SetState(state);
            m_Quests.Add(questID, qi);
            oldState = state;
        }
        else
        {
            oldState = qi.GetState();
            qi.SetState(state);
            if (oldState == state)
            {
                return;
            }
            if (oldState == QuestState.QUEST_CAN_ACCEPT)
            {
                m_canAcceptQuests.Remove(qi);
            }
            else if (oldState == QuestState.QUEST_UNCOMPLETE)
            {
                m_acceptedQuests.Remove(qi);
            }
            else if (oldState == QuestState.QUEST_COMPLETE)
            {
                m_finishedQuests.Remove(qi);
            }
        }
        if (state == QuestState.QUEST_CAN_ACCEPT)
        {
            m_canAcceptQuests.Add(qi);
            m_canAcceptQuests.Sort(CompoareQuestInfo);
        }
        else if (state == QuestState.QUEST_UNCOMPLETE)
        {
            m_acceptedQuests.Add(qi);
            m_acceptedQuests.Sort(CompoareQuestInfo);
        }
        else if (state == QuestState.QUEST_COMPLETE)
        {
            m_finishedQuests.Add(qi);
            m_finishedQuests.Sort(CompoareQuestInfo);
        }
    }

    /// <summary>
    /// Orders by category first (ZhuXian, then ZhiXian, then JinYing), then by ascending
    /// m_needLevel, then by ascending id. Example: a ZhuXian quest needing level 30 sorts before a
    /// ZhiXian quest needing level 10.
    /// </summary>
    public static int CompoareQuestInfo(QuestInfo q1, QuestInfo q2)
    {
        if (q1.IsZhuXian())
        {
            if (q2.IsZhiXian() || q2.IsJinYing())
            {
                return -1;
            }
        }
        if (q1.IsZhiXian())
        {
            if (q2.IsZhuXian())
            {
                return 1;
            }
            if (q2.IsJinYing())
            {
                return -1;
            }
        }
        if (q1.IsJinYing())
        {
            if (q2.IsZhuXian() || q2.IsZhiXian())
            {
                return 1;
            }
        }
        if (q1.questData.m_needLevel > q2.questData.m_needLevel)
        {
            return 1;
        }
        if (q1.questData.m_needLevel < q2.questData.m_needLevel)
        {
            return -1;
        }
        if (q1.questData.m_id < q2.questData.m_id)
        {
            return -1;
        }
        if (q1.questData.m_id > q2.questData.m_id)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns a new list, in the order of m_canAcceptQuests, of the quests the player's level
    /// meets. ZhuXian quests are included whatever their required level.
    /// </summary>
    public List<QuestInfo> GetKeJieQuest()
    {
        List<QuestInfo> ret = new List<QuestInfo>();
        foreach (QuestInfo qi in m_canAcceptQuests)
        {
            if (m_parentPro.m_level >= qi.questData.m_needLevel || qi.IsZhuXian())
            {
                ret.Add(qi);
            }
        }
        return ret;
    }
    /// <summary>
    /// An unknown quest id is logged and ignored.
    /// </summary>
    public void SetKillData(int questID, int val)
    {
        if (m_Quests.ContainsKey(questID))
        {
            m_Quests[questID].SetKillData(val);
        }
        else
        {
            MWDebug.LogError("SetKillData: no quest id:" + questID);
            return;
        }
    }

    /// <summary>
    /// Appends an entry on each call; repeated calls for the same slot add separate entries.
    /// </summary>
    public void SetGetBackList(int itemId, int slot, int num)
    {
        ItemSlotInfo s = new ItemSlotInfo(itemId, num, slot);
        m_getBack.Add(s);
    }
    /// <summary>
    /// Keeps m_bags and m_classifyBags in step, and a count of 0 or less empties the slot. The page
    /// comparer looks up equips in m_equips by m_equipIndex, so equip records must already be
    /// present when an equip lands in the bag.
    /// </summary>
    public void SetBagSlot(int slot, int id, int count)
    {
        if (!ItemSlotInfo.IsValidSlot(slot))
        {
            UnityEngine.Debug.LogError("Wrong bagslot:" + slot);
            return;
        }
        if (m_bags.ContainsKey(slot))
        {
            if (count > 0)
            {
                ItemSlotInfo s = m_bags[slot];

                // The classify type follows the item id, so a new id may move the entry to another
                // page, and only then is that page re-sorted. A count change alone keeps its
                // position.
                if (s.id != id)
                {
                    int iClassifyType = s.GetClassifyType();
                    m_classifyBags[iClassifyType].Remove(s);
                    s.SetData(id, count, slot);
                    iClassifyType = s.GetClassifyType();
                    m_classifyBags[iClassifyType].Add(s);
                    m_classifyBags[iClassifyType].Sort(CompareItemSlotInfo);
                }
                else
                {
                    s.SetData(id, count, slot);
                }
            }
            else
            {
                ItemSlotInfo s = m_bags[slot];
                int iClassifyType = s.GetClassifyType();
                m_classifyBags[iClassifyType].Remove(s);
                m_bags.Remove(slot);
            }

        }
        else
        {
            // An empty slot given a count of 0 or less stays empty.
            if (count > 0)
            {
                ItemSlotInfo s = new ItemSlotInfo(id, count, slot);
                m_bags[slot] = s;

                int iClassifyType = s.GetClassifyType();
                m_classifyBags[iClassifyType].Add(s);
                m_classifyBags[iClassifyType].Sort(CompareItemSlotInfo);
            }
        }
    }

    /// <summary>
    /// Returns the first pet in PS_BATTLE state in dictionary enumeration order, or null if there
    /// is none.
    /// </summary>
    public PetInfo GetBattlePet()
    {
        foreach (int petId in m_pets.Keys)
        {
            if (m_pets[petId].m_state == Pet.PetState.PS_BATTLE)
            {
                return m_pets[petId];
            }
        }
        return null;
    }

    /// <summary>
    /// Bag slots are the keys 0 to m_bagSlot-1; with m_bagSlot at 0 the bag counts as full.
    /// </summary>
    public Boolean CheckBagFull()
    {
        for (int i = 0; i < m_bagSlot; ++i)
        {
            if (!m_bags.ContainsKey(i)) return false;
        }
        return true;
    }

    public int GetBagFreeSpace()
    {
        int freeSlotCount = 0;
        for (int i = 0; i < m_bagSlot; ++i)
        {
            if (!m_bags.ContainsKey(i))
            {
                freeSlotCount++;
            }
        }
        return freeSlotCount;
    }

    /// <summary>
    /// Storage keys start at 1000, and m_storageSlot is used as the end of that key range, so any
    /// value at or below 1000 reports full.
    /// </summary>
    public Boolean CheckStorageFull()
    {
        for (int i = 1000; i < m_storageSlot; ++i)
        {
            if (!m_bags.ContainsKey(i)) return false;
        }
        return true;
    }

    // For Player Attach Model
    public void SetEquipAppearance(Boolean onlyPreview = false)
    {
        // The model name is the job's base model plus a two-digit level: "01" by default, or from
        // the ICON equip's m_modelLevel (3 gives "03"). Weapons come from the PANTS equip if one
        // is worn. Only slot values above 0 count as worn.
        CharacterTable cet = Globals.Instance.CharacterTable;
        CharacterData cd = cet.GetCharacter(m_parentPro.m_jobID);
        string modelName = cd.m_modelName + "01";

        string leftWeapName = cd.m_leftWeapon;
        string rightWeapName = cd.m_rightWeapon;

        int slot = m_equipSlots[(int)EquipType.ICON];
        if (slot > 0)
        {
            EquipData ed = m_equips[slot].m_data;
            modelName = cd.m_modelName + string.Format("{0:00}", ed.m_modelLevel);
        }

        slot = m_equipSlots[(int)EquipType.PANTS];
        if (slot > 0)
        {
            EquipData ed = m_equips[slot].m_data;
            leftWeapName = ed.m_leftWeapon;
            rightWeapName = ed.m_rightWeapon;
        }

        Actor at = GetComponent<Actor>();
        if (onlyPreview)
        {
            at.AttachPreivewModelAndWeapon(modelName, leftWeapName, rightWeapName);
        }
        else
        {
            int monsterID = GetMonsterID();
            // In a town with a monster buff active, the monster's model replaces the player model
            // and the weapons are taken off.
            if (SceneManager.isTown(Globals.Instance.SceneManager.SceneID) && monsterID > 0)
            {
                MonsterData md = Globals.Instance.MonsterTable.GetMonster(monsterID);
                at.TakeOffWeapon();
                at.AttachModel(md.m_modelName);
                at.m_MonsterModelUse = true;
            }
            else
            {
                at.AttachModel(modelName);
                at.AttachWeapon(leftWeapName, rightWeapName);
                at.m_MonsterModelUse = false;
            }
        }

    }

    /// <summary>
    /// Collects every worn equip, the stones socketed in it and its SignInfo entries, then passes
    /// these with talents, foster values, drugs, star items and title to ServerCharCal. The result
    /// is synced into PropertyManager.
    /// </summary>
    public void SetMainCharDetail()
    {
        ServerCharCal sc = new ServerCharCal();
        List<EquipInfo> enInfos = new List<EquipInfo>();
        List<StoneInfo> stones = new List<StoneInfo>();
        List<SignInfo> sgInfos = new List<SignInfo>();
        foreach (int slot in m_equipSlots)
        {
            if (slot > 0)
            {
                enInfos.Add(m_equips[slot]);
                if (m_stoneEquips.ContainsKey(slot))
                {
                    foreach (int stoneSlot in m_stoneEquips[slot].Values)
                    {
                        stones.Add(m_stones[stoneSlot]);
                    }
                }
                if (m_signs.ContainsKey(slot))
                {
                    sgInfos.AddRange(m_signs[slot].Values);
                }
            }
        }
        m_parentPro.SyncDetailData(sc.calAllAttr(m_parentPro.m_jobID, m_parentPro.m_level, enInfos, m_talents, stones, m_playerFosterValues, m_drugs, sgInfos, m_starItems, m_parentPro.m_titleID));
    }
    /// <summary>
    /// Adds up the cost of each bag slot from m_bagSlot up to slot inclusive, each costing (index +
    /// 1 - 60) * 2, and compares the total with m_rmb. Example: m_bagSlot 60 and slot 61 give 2 + 4
    /// = 6. When slot is below m_bagSlot the loop does nothing, the cost stays 0 and the result is
    /// true.
    /// </summary>
    public Boolean HaveExtendBagNeedMoney(int slot)
    {
        int money = 0;
        if (slot < 120)
        {
            for (int slotTmp = m_bagSlot; slotTmp <= slot; ++slotTmp)
            {
                money += (slotTmp + 1 - 60) * 2;
            }
        }
        else if (slot >= 1000 && slot < 1000)
        {
            for (int slotTemp = m_storageSlot; slotTemp <= slot; ++slotTemp)
            {
                money += (slotTemp - 1000 + 1) * 2;
            }
        }
        UnityEngine.Debug.Log("ExtendBagNeedMoney : " + money);
        return (m_rmb >= money);
    }

    /// <summary>
    /// Sums the counts over every bag and storage slot holding the item, so stacks split across
    /// slots add up.
    /// </summary>
    public int GetCountOfItem(int propId)
    {
        int num = 0;
        foreach (KeyValuePair<int, ItemSlotInfo> kvp in m_bags)
        {
            if (kvp.Value.id == propId)
            {
                num += kvp.Value.count;
            }
        }
        return num;
    }

    public Boolean checkUnlocked(UILockType type)
    {
        if (m_uilocks.ContainsKey(type))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the worn equips whose data has this suit id; each slot counts once.
    /// </summary>
    public int GetSelfSuitCountBySuitId(int suitId)
    {
        int num = 0;
        for (int i = 0; i < m_equipSlots.Length; i++)
        {
            if (m_equipSlots[i] > 0 && m_equips[m_equipSlots[i]].m_data.m_suitID == suitId)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Stores the passed lists themselves, not copies, so later changes made through the caller's
    /// references show up here.
    /// </summary>
    public void SetSecretShopMess(List<ixtador.SecretItem> items, List<ixtador.SecretBuyData> buys, float coolTime)
    {
        m_secretitems = items;
        m_recentBuys = buys;
        m_secretCoolTime = coolTime;
    }
    /// <summary>
    /// A gskill of -1 falls back to the equipped G skill, and 0 is returned if none is set. When
    /// the skill's energy divides 60 evenly, the result is 60 / energy, so energy 20 gives 3. Any
    /// other energy gives 0, and an id missing from m_plates throws.
    /// </summary>
    public int GetGSkillForFSkill(int gskill)
    {
        if(gskill == -1)
        {
            gskill = m_norSkill;
        }
        if (gskill == -1)
        {
            return 0;
        }
        SkillPlateInfo spi = m_plates[gskill];
        return (60 % spi.m_skill.m_energy) == 0 ? 60 / (spi.m_skill.m_energy) : 0 / (spi.m_skill.m_energy + 1);
    }

    /// <summary>
    /// Same as passing -1, which uses m_norSkill.
    /// </summary>
    public int GetGSkillForFSkill()
    {
        return GetGSkillForFSkill(-1);
    }

    /// <summary>
    /// Replaces all talents; a duplicate talentID in the list makes Dictionary.Add throw. It then
    /// recomputes the spent and free points.
    /// </summary>
    public void SetAllTalentData(List<ixtador.TalentInfo> list, int count)
    {
        m_talents.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            ixtador.TalentInfo item = list[i];
            TalentInfo info = new TalentInfo(item.talentID, item.talentLevel);
            m_talents.Add(item.talentID, info);
        }
        m_clearCount = count;
        SetTalentCount();
    }

    /// <summary>
    /// Updates the level of a known talent or adds a new one, then recomputes the point totals.
    /// </summary>
    public void SetSimpleTalentData(ixtador.TalentInfo ti)
    {
        if (m_talents.ContainsKey(ti.talentID))
        {
            TalentInfo info = m_talents[ti.talentID];
            info.m_lv = ti.talentLevel;
        }
        else
        {
            TalentInfo info = new TalentInfo(ti.talentID, ti.talentLevel);
            m_talents.Add(ti.talentID, info);
        }
        SetTalentCount();
    }

    /// <summary>
    /// Every talent in m_talents must exist in the talent table, or the lookup throws.
    /// </summary>
    public void SetTalentCount()
    {
        for (int i = 0; i < m_useTalents.Length; i++)
        {
            m_useTalents[i] = 0;
        }
        Dictionary<int, TalentData> table = Globals.Instance.TalentTable.GetAllTalentData();
        foreach (KeyValuePair<int, TalentInfo> kvp in m_talents)
        {
            TalentData data = table[kvp.Key];
            if (data.m_talentType == TalentType.T1)
            {
                m_useTalents[0] += kvp.Value.m_lv;
            }
            else if (data.m_talentType == TalentType.T2)
            {
                m_useTalents[1] += kvp.Value.m_lv;
            }
            else if (data.m_talentType == TalentType.T3)
            {
                m_useTalents[2] += kvp.Value.m_lv;
            }
        }
        // The level comes from the main player's property through PlayerManager, not from
        // m_parentPro.
        int lv = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_level;
        int total = GetUserTalentByLv(lv);
        m_haveTalents = total - m_useTalents[0] - m_useTalents[1] - m_useTalents[2];
    }
    /// <summary>
    /// Below level 20 there are no points; from 20 on there is one point per two levels above 18.
    /// Examples: 20 gives 1, 25 gives 3, 30 gives 6.
    /// </summary>
    private int GetUserTalentByLv(int lv)
    {
        int talent = 0;
        if (lv >= 20)
        {
            talent = (lv - 18) / 2;
        }
        return talent;
    }

    public void SetPetDetailDirty()
    {
        m_petDetailDirtyCount++;
    }

    /// <summary>
    /// Requires the AutoBattle UI unlock, and the stage must be at or before the last cleared
    /// stage.
    /// </summary>
    public Boolean CheckCanAutoBattle(int stageID)
    {
        if (!checkUnlocked(UILockType.AutoBattle))
        {
            return false;
        }
        return Globals.Instance.StageTable.CheckStageEqualLess(stageID, m_stageClearID);
    }

    /// <summary>
    /// The town buff with id 51 carries a monster id in m_value; 0 means no such buff is active.
    /// </summary>
    public int GetMonsterID()
    {
        foreach (TownBuffData buffData in m_townBuffs)
        {
            if (buffData.m_id == 51)
            {
                return buffData.m_value;
            }
        }
        return 0;
    }

    //按前台分页中表示的那样排序
    int CompareItemSlotInfo(ItemSlotInfo sLeft, ItemSlotInfo sRight)
    {
        // Equips sort by higher EquipInfo level first, then ascending item id, then equip index.
        // Other items sort by ascending id, then larger stack first. The slot number breaks any
        // remaining tie.
        if (sLeft.itemData.IsEquip() && sRight.itemData.IsEquip())
        {
            EquipInfo eLeft = m_equips[sLeft.m_equipIndex];
            EquipInfo eRight = m_equips[sRight.m_equipIndex];
            if (eLeft.m_level > eRight.m_level)
            {
                return -1;
            }
            if (eLeft.m_level < eRight.m_level)
            {
                return 1;
            }
            if (sLeft.id < sRight.id)
            {
                return -1;
            }
            if (sLeft.id > sRight.id)
            {
                return 1;
            }
            if (sLeft.m_equipIndex < sRight.m_equipIndex)
            {
                return -1;
            }
            if (sLeft.m_equipIndex > sRight.m_equipIndex)
            {
                return 1;
            }
        }
        else
        {
            if (sLeft.id < sRight.id)
            {
                return -1;
            }
            if (sLeft.id > sRight.id)
            {
                return 1;
            }
            if (sLeft.count > sRight.count)
            {
                return -1;
            }
            if (sLeft.count < sRight.count)
            {
                return 1;
            }
        }
        return sLeft.slot < sRight.slot?-1:1;
    }

    //道具界面装备排序
    public List<ItemSlotInfo> GetSortedEquip()
    {
        // Builds a new list, so sorting it leaves the page lists untouched.
        List<ItemSlotInfo> sortedList = new List<ItemSlotInfo>();
        sortedList.AddRange(m_classifyBags[(int)ItemType.IT_EQUIP]);
        sortedList.AddRange(m_classifyBags[(int)ItemType.IT_STONE]);
        sortedList.RemoveAll(s => !s.itemData.IsEquip());     // the page holds recipes and stones too
        sortedList.Sort(CompareItemSlotInfo);
        return sortedList;
    }

    //装备宝石附魂背包中物品增减的时候，对相应分页排序
    public void SortClassifyEquip()
    {
        // Re-sorts both pages in place after bag changes made elsewhere.
        m_classifyBags[(int)ItemType.IT_EQUIP].Sort(CompareItemSlotInfo);
        m_classifyBags[(int)ItemType.IT_STONE].Sort(CompareItemSlotInfo);
    }

    /// <summary>
    /// Returns false until level 20, since (level - 10) / 10 must be positive (level 35 gives 2).
    /// After that it returns true on the first equip slot that is empty (below 0), has no stone
    /// entry, or has at least one stone; otherwise false.
    /// </summary>
    public Boolean CheckEquipStoneFree()
    {
        int freeCount = (m_parentPro.m_level - 10) / 10;
        if (freeCount <= 0)
        {
            return false;
        }
        foreach (int eiSlot in m_equipSlots)
        {
            if (eiSlot < 0)
            {
                return true;
            }
            if (!m_stoneEquips.ContainsKey(eiSlot))
            {
                return true;
            }
            else
            {
                if (m_stoneEquips[eiSlot].Count > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Compares the stored m_equipUps with a fresh result for the six equip types 0 to 5.
    /// m_equipUps must already hold keys 0 to 5. The upgrade flag is raised when a merge item is
    /// present and either the best equip changed or its merge item differs. The fresh data then
    /// replaces m_equipUps.
    /// </summary>
    public void ShowEquipUpBox()
    {
        Dictionary<int, int[]> tempInfor = GetMaxEquipMergeMessage();

        for (int i = 0; i < 6; i++)
        {
            int m_equip_ID = m_equipUps[i][0];
            int m_item_ID = m_equipUps[i][1];

            int o_eqip_ID = tempInfor[i][0];
            int o_item_ID = tempInfor[i][1];

            if (m_equip_ID == o_eqip_ID && m_item_ID != o_item_ID && o_item_ID != -1)
            {
                m_smallTip.SetZhuangBeiUpNewFlg(true);
                break;
            }
            else if (m_equip_ID != o_eqip_ID && o_item_ID != -1)
            {
                m_smallTip.SetZhuangBeiUpNewFlg(true);
                break;
            }

        }
        m_equipUps = tempInfor;
    }

    /// <summary>
    /// For each type 0 to 5, the entry is {best equip id, merge item id}. The item id is -1 unless
    /// the bag holds the item that equipMergeMap gives for that equip. Example: best equip 300 with
    /// no merge item in the bag gives {300, -1}.
    /// </summary>
    public Dictionary<int, int[]> GetMaxEquipMergeMessage()
    {
        Dictionary<int, int[]> tempInfor = new Dictionary<int, int[]>();
        Dictionary<int, int> equipMergeMap = Globals.Instance.ItemTable.m_equipMergeMap;
        for (int i = 0; i < 6; i++)
        {

            int equipID = GetMaxEquipIDByType(i);

            int itemID = -1;
            if (equipMergeMap.ContainsKey(equipID))
            {
                int tempItemID = equipMergeMap[equipID];
                foreach (KeyValuePair<int, ItemSlotInfo> kvp in m_bags)
                {
                    if (kvp.Value.id == tempItemID)
                    {
                        itemID = tempItemID;
                        break;
                    }
                }
            }
            int[] m_itemID = { equipID, itemID };
            tempInfor.Add(i, m_itemID);
        }
        return tempInfor;

    }
    /// <summary>
    /// Returns -1 when no equip of the type exists; otherwise the id of the equip with the highest
    /// m_levelLimit.
    /// </summary>
    private int GetMaxEquipIDByType(int type)
    {
        List<EquipInfo> equipInfos = new List<EquipInfo>();
        foreach (KeyValuePair<int, EquipInfo> kvp in m_equips)
        {
            if (kvp.Value.m_data.m_type == type)
            {
                equipInfos.Add(kvp.Value);
            }
        }
        if (equipInfos.Count == 0)
        {
            return -1;
        }
        else if (equipInfos.Count == 1)
        {
            return equipInfos[0].m_data.m_id;
        }
        else
        {
            equipInfos.Sort(CompareEquipByLimitLv);
            return equipInfos[0].m_data.m_id;
        }
    }
    /// <summary>
    /// Sorts descending by m_levelLimit, so the first element after sorting has the highest limit.
    /// </summary>
    private int CompareEquipByLimitLv(EquipInfo ei1, EquipInfo ei2)
    {
        if (ei1.m_data.m_levelLimit > ei2.m_data.m_levelLimit)
        {
            return -1;
        }
        else if (ei1.m_data.m_levelLimit < ei2.m_data.m_levelLimit)
        {
            return 1;
        }
        else
        {
            return ei1.GetHashCode() - ei2.GetHashCode();
        }
    }

    /// <summary>
    /// Builds one TopUpInfo per table row from the server's deposit data, and copies the
    /// first-deposit and server-first-day flags.
    /// </summary>
    public void SetTopUpMessage(RmbToGold golds)
    {
        m_topUps.Clear();
        List<TopUpData> datas = Globals.Instance.TopUpTable.GetTopUpDatas();
        for (int i = 0; i < datas.Count; i++)
        {
            TopUpInfo info = new TopUpInfo(datas[i], golds);
            m_topUps.Add(info);
        }
        m_topUpIsFirst = golds.bFirstDeposit;
        m_topUpServerFirstDay = golds.bServerFirstDay;
    }

    //关リ跳舞情况
    public Boolean CheckCostumeDanceOK()
    {
        // Awake sets m_danceCurrWin to -1, so this returns false until a value is received.
        return m_danceCurrWin != -1;
    }

	//设置自己的天梯类型，根据自己的最佳连胜数
	public void SetmyBattleTab(int state)
	{
		// A value from 4 to 16 inclusive selects TENPJ and anything else selects NORMAL. The
		// result is written to the instance Globals.PPM refers to.
		if (4 <= state && state <= 16)
			Globals.PPM.m_myBattleTab = (int)BattleTab.TENPJ;
		else
			Globals.PPM.m_myBattleTab = (int)BattleTab.NORMAL;
	}

}
