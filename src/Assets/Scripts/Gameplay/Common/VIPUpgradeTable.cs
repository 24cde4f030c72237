/*
 * Holds per-VIP-level privilege values and answers feature checks from them.
 * VIPUpgradeTable.InitData creates one default VIPUpgradeData per level listed in a bundled
 * protobuf config, then ParseServerData fills fields by name from server breakpoint lists,
 * spreading each value across the level range it covers. Lookups work either by level or by amount
 * spent, which GetLvByRmb maps to a level through each level's m_rmb threshold. Most Check methods
 * report whether a field is positive for a level and dereference the looked-up data directly, so
 * the level must be present in the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Flat record of one VIP level; fields are public and m_-prefixed so SetProperty can reach them by
/// reflection.
/// </summary>
public class VIPUpgradeData
{
    public int m_level = 0; //等级
    public int m_rmb = 0; //需要RMB
    public int m_rmbToMoneyCount = 0; //可购买体力次数
    public int m_buyStaminaCount = 0; //一次购买体力值
    public int m_armyDonation = 0; //一次捐献可获得资金
    public int m_pvpCount = 0; //最高金星排名
    public int m_fosterLevel = 0; //最高可培养次数
    public int m_eliteCount = 0; //可重置精英挑战次数
    public int m_towerCount = 0; //可重置试练之塔次数
    public int m_drugRmb = 0; //一次扫荡药水可回复体力上限
    public int m_adventurePointNum = 0; //冒险家每日可获得探宝点
    public int m_flower99 = 0; //花 99回报最大倍数
    public int m_vipRest = 0; //离线最大挂机时间
    public int m_autoDig = 0; //是否拥有探矿自动寻宝功能
    public int m_vip3Reward = 0; //是否开启VIP3奖励
    public int m_secretShopRefresh = 0; //每日可刷新神秘商店次数
    public int m_bossSpecialInspire = 0; //购买特战鼓舞次数
    public int m_bossSpecialRevive = 0; //购买特战复活次数
    public int m_petShow = 0; //拥有的宠物上限
    public int m_enhanceNoCooling = 0; //强化时是否有满强化暂停时间
    public int m_autoBattleFast = 0; //自动挂机是否有暂停时间
    public int m_stoneRadar = 0; //是否开启寻宝探测仪
    public int m_autoSign = 0;//是否可以自动打签
    public int m_autoWash = 0;//是否最终洗练终了
    public int m_flowerCount = 0; //送花次数限制
    public int m_donationTwice = 0; //是否拥有双倍捐献功能
    public int m_freeAutoSign = 0; //自动打签第一次免费
    public int m_freeFinalFoster = 0; //终取一次免费
    public int m_freePetFoster = 0; //宠物培养终取一次免费
    public int m_pveResetCount = 0; // PVE挑战重置次数
    public int m_adventureFinalTool = 0; // 冒险家宝箱终数
    public int m_adventureBuyMap = 0; //冒险家藏宝洞购买
	public int m_costumeLevel = 0; //装扮强化开启

    //排位赛增益主信息
    public int m_costumeRefreshHp = 0; //是否可以在装扮界面刷新血量
    public int m_dailyRewardLevel = 0; //排位赛每日次数回满

    //神荫守卫相关
	public int m_guardCount = 0; //每日可激活次数，不限制激活活动次数
    public int m_guardFullRefresh = 0; //刷新可刷新所有应征活动，包括已经激活的。非0表示开启
    public int m_guardLock = 0; //是否开启锁定
    /// <summary>
    /// Copies config values field by field; the three guard fields are not among them and keep
    /// their current values.
    /// </summary>
    public void Parse(ixtador.VIPUpgradeConfig data)
    {
        m_level = data.level;
        m_rmb = data.rmb;
        m_rmbToMoneyCount = data.rmbToMoneyCount;
        m_buyStaminaCount = data.buyStaminaCount;
        m_armyDonation = data.armyDonation;
        m_pvpCount = data.pvpCount;
        m_fosterLevel = data.fosterLevel;
        m_eliteCount = data.eliteCount;
        m_towerCount = data.towerCount;
        m_drugRmb = data.drugRmb;
        m_adventurePointNum = data.adventurePointNum;
        m_flower99 = data.flower99;
        m_vipRest = data.vipRest;
        m_autoDig = data.autoDig;
        m_vip3Reward = data.vip3Reward;
        m_secretShopRefresh = data.secretShopRefresh;
        m_bossSpecialInspire = data.bossSpecialInspire;
        m_bossSpecialRevive = data.bossSpecialRevive;
        m_petShow = data.petShow;
        m_enhanceNoCooling = data.enhanceNoCooling;
        m_autoBattleFast = data.autoBattleFast;
        m_stoneRadar = data.stoneRadar;
        m_autoSign = data.autoSign;
        m_autoWash = data.autoWash;
        m_flowerCount = data.flowerCount;
        m_donationTwice = data.donationTwice;
        m_freeAutoSign = data.freeAutoSign;
        m_freeFinalFoster = data.freeFinalFoster;
        m_freePetFoster = data.freePetFoster;
        m_pveResetCount = data.pveResetCount;
        m_adventureFinalTool = data.adventureFinalTool;
        m_adventureBuyMap = data.adventureBuyMap;
        m_costumeLevel = data.costumeLevel;
        m_costumeRefreshHp = data.costumeRefreshHp;
        m_dailyRewardLevel = data.dailyRewardLevel;  
    }

    //设置属性值
    public void SetProperty(string name, int v)
    {
        // Prefixes m_ to the key, so "autoDig" sets m_autoDig; GetField without binding flags
        // finds only public fields, and a name with no match is ignored.
        Type objType = typeof(VIPUpgradeData);
        var field = objType.GetField("m_" + name);

        if (field != null)
        {
            field.SetValue(this, v);
        }
    }
}

public class VIPUpgradeTable : MonoBehaviour
{
    /// <summary>
    /// Highest level; lookups fall back to it, and ParseServerData fills levels up to and including
    /// it.
    /// </summary>
    public const int VIP_MAX_LEVEL = 12;	//vip等级上限
	public const int CAN_TAKE_PET_VIP_LEVEL = 3;//携带式宠物(无线传送出征等)开启条件
    public const int STRENGTHEN_NO_COOL_VIP_LEVEL = 4; //强化时是否有暂停时间开启条件

	#region 数据

    [HideInInspector]
    private Dictionary<int, VIPUpgradeData> m_vipUpgradeData;

    #endregion

    private void Awake()
    {
        m_vipUpgradeData = new Dictionary<int, VIPUpgradeData>();
    }

    public void InitData()
    {
        // Only the level numbers from the config are used below; each entry starts with all fields
        // at zero.
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "VIPUpgradeConfig.protodata", false);
        ProtoData<ixtador.VIPUpgradeConfig> list = new ProtoData<ixtador.VIPUpgradeConfig>(text.bytes);
        for (int i = 0; i < list.Count; i++)
        {
            ixtador.VIPUpgradeConfig info = list[i];
            VIPUpgradeData data = new VIPUpgradeData();
            // Dictionary.Add throws on a repeated level, including every level when InitData runs
            // a second time.
            m_vipUpgradeData.Add(info.level, data);
        }
    }

    /// <summary>
    /// Each server entry names a field and lists (level, value) breakpoints; a level takes the
    /// value of the last breakpoint at or below it, and 0 below the first breakpoint.
    /// </summary>
    public void ParseServerData(List<ixtador.VipUpgradeInfo> serverList)
    {
        for (int i = 0; i < serverList.Count; i++)
        {
            ixtador.VipUpgradeInfo serverInfo = serverList[i];

            string name = serverInfo.key;
            int startLevel = 0;
            int prevValue = 0;
            for (int j = 0; j < serverInfo.value.Count; j++)
            {
                int value = serverInfo.value[j].value;

                //将本等级设置为上等级数值
                for (int lvIter = startLevel; lvIter < serverInfo.value[j].level; lvIter++ )
                {
                    // Levels absent from the config are skipped.
                    if (m_vipUpgradeData.ContainsKey(lvIter))
                    {
                        VIPUpgradeData vipData = m_vipUpgradeData[lvIter];
                        vipData.SetProperty(serverInfo.key, prevValue);
                    }
                }
               
                startLevel = serverInfo.value[j].level;
                prevValue = value;
            }

            //超过最高等级后都设置为最高等级数值
            for (int lvIter = startLevel; lvIter < VIP_MAX_LEVEL + 1; lvIter++)
            {
                if (m_vipUpgradeData.ContainsKey(lvIter))
                {
                    VIPUpgradeData vipData = m_vipUpgradeData[lvIter];
                    vipData.SetProperty(serverInfo.key, prevValue);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    //获取VIP升级所需RMB
    public int GetRmbByLv(int lv)
    {
        if (m_vipUpgradeData.ContainsKey(lv))
        {
            return m_vipUpgradeData[lv].m_rmb;
        }

        // An unknown level reads the max level's cost; this throws KeyNotFoundException if that
        // level is missing too.
        return m_vipUpgradeData[VIPUpgradeTable.VIP_MAX_LEVEL].m_rmb;
    }

    //通过所花RMB 获取等级
    public int GetLvByRmb(int rmb)
    {
        // Walks entries in the dictionary's enumeration order and returns one less than the first
        // level whose cost exceeds rmb: costs 0, 100, 500 for levels 0-2 and rmb 300 give level 1;
        // rmb below level 0's cost gives -1; rmb reaching every cost gives VIP_MAX_LEVEL.
        foreach(KeyValuePair<int, VIPUpgradeData> kvp in m_vipUpgradeData)
        {
            if (kvp.Value.m_rmb > rmb)
            {
                return kvp.Key -1;
            }
        }

        return VIP_MAX_LEVEL;
    }

    //获取需要数据
    public VIPUpgradeData GetData(int lv)
    {
        // Returns null for a level not in the table; the checks below do not test for that, so an
        // unknown level throws NullReferenceException.
        if (m_vipUpgradeData.ContainsKey(lv))
        {
            return m_vipUpgradeData[lv];
        }

        return null;
    }

    ////////////////////////////////////////////////////////////////////////////
    //条件检测

    //获取数据
    public VIPUpgradeData GetDataByRmb(int vipRmb)
    {
        // A spend below level 0's cost maps to -1, so this then returns null.
        int lv = GetLvByRmb(vipRmb);
        return GetData(lv);
    }

    //是否拥有探矿自动寻宝
    public bool CheckHaveStoneHoleAutoDig(int lv)
    {
        // As in the checks that follow, any positive value counts as having the feature.
        VIPUpgradeData data = GetData(lv);
        if (data.m_autoDig > 0)
        {
            return true;
        }

        return false;
    }

    //是否拥有探矿雷达
    public bool CheckHaveStoneHoleRadar(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_stoneRadar > 0)
        {
            return true;
        }

        return false;
    }

    //是否可刷新神秘商店
    public bool CheckCanRefreshSecretShop(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_secretShopRefresh > 0)
        {
            return true;
        }

        return false;
    }

    //是否拥有自动应征
    public bool CheckCanAutoSign(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_autoSign > 0)
        {
            return true;
        }

        return false;
    }

    //是否拥有自动洗练
    public bool CheckCanAutoWash(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_autoWash > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以免费赠送99红玫瑰
    public bool CheckCanGiveFlower99(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_flower99 > 0)
        {
            return true;
        }

        return false;
    }

    //是否拥有额外鼓舞
    public bool CheckBossSpecialInspire(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_bossSpecialInspire > 0)
        {
            return true;
        }

        return false;
    }

    //是否拥有额外复活
    public bool CheckBossSpecialRevive(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_bossSpecialRevive > 0)
        {
            return true;
        }

        return false;
    }

    //强化无冷却
    public bool CheckNoNeedCoolInStrengthen(int lv)
    {
        VIPUpgradeData data = GetData(lv);

        if (data.m_enhanceNoCooling > 0)
        {
            return true;
        }

        return false;
    }

    //自动战斗无冷却
    public bool CheckAutoBattleNoNeedCool(int lv)
    {
        VIPUpgradeData data = GetData(lv);

        if (data.m_autoBattleFast > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以出场宠物
    public bool CheckCanPetShow(int lv)
    {
        VIPUpgradeData data = GetData(lv);

        if (data.m_petShow > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以使用VIP奖励
    public bool CheckCanGetVipRerward(int lv)
    {
        VIPUpgradeData data = GetData(lv);

        if (data.m_vip3Reward > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以精英重置
    public bool CheckCanEliteReset(int lv)
    {
        // Tests the reset count rather than a flag, so any positive allowance enables resetting.
        VIPUpgradeData data = GetData(lv);
        if (data.m_eliteCount > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以冒险家购买寻宝
    public bool CheckAdventureBuyMap(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_adventureBuyMap > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以冒险家刷新道具
    public bool CheckAdventureRefreshTool(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_adventureFinalTool > 0)
        {
            return true;
        }

        return false;
    }

    //是否可以捐献
    public bool CheckCanDonation(int vipLv, int count)
    {
        VIPUpgradeData data = GetData(vipLv);
        // Allowed donations are 2 with m_donationTwice, else 1; the result is true while count is
        // below that, so count 1 passes only with the double feature.
        int donationCount = (data.m_donationTwice > 0) ? 2 : 1;
        return  (donationCount - count) > 0;
    }

    //是否可以2倍捐献
    public bool CheckCanDonationTwice(int vipLv)
    {
        VIPUpgradeData data = GetData(vipLv);
        if (data.m_donationTwice > 0)
        {
            return true;
        }

        return false;
    }

    //自动打签第一次免费
    public bool CheckAutoSignFirstFree(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_freeAutoSign > 0)
        {
            return true;
        }

        return false;
    }

    //终取一次免费
    public bool CheckPlayerFosterFinalFree(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_freeFinalFoster > 0)
        {
            return true;
        }

        return false;
    }

    //宠物终取一次免费
    public bool CheckPetFosterFinalFree(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_freePetFoster > 0)
        {
            return true;
        }

        return false;
    }

	//掠夺PVE挑战重置
    public bool CheckPveReset(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if (data.m_pveResetCount > 0)
        {
            return true;
        }
        return false;
    }

    // 装扮能否刷新血量
    public bool CheckCanCostumeRefreshHP(int lv)
    {
        VIPUpgradeData data = GetData(lv);
        if(data.m_costumeRefreshHp > 0)
        {
            return true;
        }

        return false;
    }

    //守卫随机完全刷新
    public bool CheckGuardFullRefresh(int rmb)
    {
        // Looked up by spend instead of level, and only a value of exactly 1 enables it, unlike
        // the positive tests above.
        VIPUpgradeData data = GetDataByRmb(rmb);
        return data.m_guardFullRefresh == 1;
    }

    //守卫锁定权限
    public bool CheckGuardLock(int rmb)
    {
        VIPUpgradeData data = GetDataByRmb(rmb);
        return data.m_guardLock == 1;
    }

    //守卫总次数
    public int GetGuardCount(int rmb)
    {
        VIPUpgradeData data = GetDataByRmb(rmb);
        // Returned as stored; it stays zero unless SetProperty set guardCount.
        return data.m_guardCount;
    }
}
