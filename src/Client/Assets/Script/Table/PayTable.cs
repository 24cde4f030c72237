/*
 * Loads every PayConfig row keyed by id, then fixes on the row whose id is m_payID (1) and answers
 * all price queries from it. Most getters return one column of that row. Others derive a cost from
 * a level, a slot range or a time, and a few return constants set in code. InitData must run
 * before any getter that reads m_usePayData, and the data must contain a row with id 1 or the
 * indexer throws.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;

//新版的充值表
public class PayTable : MonoBehaviour
{
    //充值数数据表， 以充值序号近 PayID
    [HideInInspector]
    private Dictionary<int, ixtador.PayConfig> m_PayData;

    private ixtador.PayConfig m_usePayData;

    private int m_payID = 1;

    void Awake()
    {
        m_PayData = new Dictionary<int, ixtador.PayConfig>();
    }

    //初始化数据
    public void InitData()
    {
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "PayConfig.protodata", false);
        ProtoData<ixtador.PayConfig> data = new ProtoData<ixtador.PayConfig>(textAsset.bytes);
        for (int i = 0; i < data.Count; ++i)
        {
            ixtador.PayConfig payData = data[i];
            // Assigning through the indexer lets a later row with the same id replace an earlier
            // one instead of throwing.
            m_PayData[payData.id] = payData;
        }
        m_usePayData = m_PayData[m_payID];
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int GetSecretShopRefreshRmb()
    {
        return m_usePayData.secretShopRefreshRmb;
    }

    public int GetDailyReward(int level)
    {
        // Linear in level: K*(level+B), truncated toward zero by the cast. K=2.5, B=3 and level 10
        // give 2.5*13 = 32.5, so 32.
        return (int)(m_usePayData.onlineRewardK.ToFloat() * (level + m_usePayData.onlineRewardB.ToFloat()));
    }

    public int GetRmbToMoney(int level)
    {
        return (int)(m_usePayData.rmbToMoneyK.ToFloat() * (level + m_usePayData.rmbToMoneyB.ToFloat()));
    }

    public int GetStoneExtendRmb(int startSlot, int endSlot)
    {
        Debug.Log("startSlot: " + startSlot + "  endSlot: " + endSlot);
        int rmb = 0;
        // Both ends are included, and each slot i costs (i-7) times the unit price. With a unit of
        // 5, slots 9 to 10 cost 10+15 = 25. Any start above end gives 0.
        for (int i = startSlot; i <= endSlot; ++i)
        {
            rmb += (i - 8 + 1) * m_usePayData.stoneExtendRmb; 
        }
        return rmb;
    }

    public int GetStoneRadarRmb()
    {
        return m_usePayData.stoneRadarRmb;
    }

    public int GetDrugRmb(int level)
    {
        // Integer arithmetic only: K*(level+B), with no truncation step.
        return m_usePayData.drugRmbK * (level + m_usePayData.drugRmbB);
    }

    public int GetAutoBattleHalfHour()
    {
        return m_usePayData.autoBattleHalfHour;
    }


    public int GetAutoBattleTwoHour()
    {
        return m_usePayData.autoBattleTwoHour;
    }

    public int GetClearEquipCooldownCost(float restTime)
    {
        // Charges per started minute plus one. A restTime of 125 gives 125/60+1 = 3.08, which the
        // cast makes 3 minutes. Any restTime under 60, including 0, charges one minute.
        return m_usePayData.clearEquipCooldownCostPerMinute * (int)(restTime / 60f + 1f);
    }

    public int GetIgnoreEquipCooldownCost()
    {
        return m_usePayData.ignoreEquipCooldownCost;
    }

    public int GetExtendBagCost(int start, int end)
    {
        int rmb = 0;
        // The end is excluded and slot i costs (i+1)*2, independent of the loaded row. Extending
        // from 2 to 4 costs 6+8 = 14; a start at or above end costs 0.
        for (int i = start; i < end; ++i)
        {
            rmb += (i + 1) * 2;
        }
        return rmb;
    }

    public int GetPVPClearCoolDownRmb()
    {
        return 10;
    }

    public int GetBossInspire()
    {
        return 100;
    }

    public int GetBossYuHuoChongSheng(int currLevel)
    {
        int[] rmb = new int[]{5, 10, 15, 20, 25};
        // Only currLevel 0 to 4 are valid, with prices rising by 5 from 5 to 25; any other level
        // throws IndexOutOfRangeException.
        return rmb[currLevel];
    }

    public int GetBossRevive()
    {
        return 2;
    }

    public int GetSignNoLock()
    {
        return m_usePayData.signCost0;
    }

    public int GetSignLockOne()
    {
        return m_usePayData.signCost1;
    }

    public int GetSignLockTow()
    {
        return m_usePayData.signCost2;
    }

    public int GetAutoSignNoLock()
    {
        return m_usePayData.autoSignCost0;
    }

    public int GetAutoSignLockOne()
    {
        return m_usePayData.autoSignCost1;
    }

    public int GetAutoSignLockTow()
    {
        return m_usePayData.autoSignCost2;
    }

    public int GetWashCrystal()
    {
        return m_usePayData.washCost;
    }

    public int GetWashMoney()
    {
        return m_usePayData.washMoney;
    }

    public int GetAutoWashCrystal()
    {
        return m_usePayData.autoWashCost;
    }

    public int GetAutoWashMoney()
    {
        return m_usePayData.autoWashMoney;
    }

    public int GetCreateArmyMoney()
    {
        return m_usePayData.createArmyCost;
    }

    public int GetResetEliteMoney(int count)
    {
        return m_usePayData.resetEliteCost;
    }

    public int GetBackDailyRewardRmb()
    {
        return m_usePayData.getBackDailyReward;
    }

    public int GetBackStoneFreeRmb()
    {
        return m_usePayData.getBackStoneFree;
    }

    public int GetBackFlowerRmb()
    {
        return m_usePayData.getBackFlower;
    }

    public int GetDailyRewardMoneyByLv(int lv)
    {
        int money = (int)(m_usePayData.onlineRewardK.ToFloat() * (m_usePayData.onlineRewardB.ToFloat() + lv));
        // Same formula as GetDailyReward but never below 1; any result under 1 becomes 1.
        money = (money < 1) ? 1 : money;
        return money;
    }

    //获取团队副本重置价格
    public int GetPveResetRmb()
    {
        return m_usePayData.resetTeamPve;
    }

    //获取抽奖价格
    public int GetLotteryRmb()
    {
        return m_usePayData.lotteryRmb;
    }

    public int GetGuardFullRmb()
    {
        return m_usePayData.guardFullCost;
    }

    public int GetGuardRefreshRmb()
    {
        return m_usePayData.guardItemRefresh;
    }

    public int GetGuardMoneyK()
    {
        return m_usePayData.guardMoneyK;
    }
   
}
