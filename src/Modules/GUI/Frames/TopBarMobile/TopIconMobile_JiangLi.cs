/*
 * Reward icon whose badge counts how many reward-type daily items can be claimed now; its own
 * overrides never change its visibility or highlight.
 */
using UnityEngine;

public class TopIconMobile_JiangLi : TopIconMobile
{
    //-----------------------------------------------
    protected override void Awake()
    {
        base.Awake();
    }
    //-----------------------------------------------
    public override void UpdateUnlockInfo()
    {
    }
    //-----------------------------------------------
    public override void UpdateByDailyInfo(DailyItem di)
    {
    }
    //-----------------------------------------------
    public override bool Highlight
    {
        get
        {
            return false;
        }
    }  
    //-----------------------------------------------
    public override int GetCount()
    {
        PlayerPropertyMain playerPropertyMain = Globals.PPM;
        DailyInfo dailyInfo = playerPropertyMain.m_dailyInfo;
        // Each check adds one per qualifying item, not the item's m_cnt. For example, newbie award
        // m_cnt 1 and login reward m_cnt 2 with everything else zero gives 2.
        int total = 0;

        DailyItem di = dailyInfo.GetItem((int)DailyEnum.NEWBIE_AWARD);
        if (di != null && di.m_cnt > 0) total++;

        di = dailyInfo.GetItem((int)DailyEnum.HALL_REAWARD);
        if (di != null && di.m_cnt > 0) total++;

        di = dailyInfo.GetItem((int)DailyEnum.ONLINE_AWARD);
        // The online award counts only once its cooldown has reached zero or below.
        if (di != null && di.m_cnt > 0 && (playerPropertyMain.m_onlineRewardCoolDown <= 0)) total++;

        di = dailyInfo.GetItem((int)DailyEnum.LOGIN_REWARD);
        if (di != null && di.m_cnt > 0) total++;

        ///////////////////////////////////
        di = dailyInfo.GetItem((int)DailyEnum.SIGN_REWARD);
        DailyItem di2 = dailyInfo.GetItem((int)DailyEnum.SIGN_REPEAT);
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(playerPropertyMain.m_vipRmb);
        // Sign-in adds at most one: either the sign reward's m_useCnt is nonzero, or a repeat sign
        // is available and the VIP table allows a reward at the VIP level derived from m_vipRmb.
        if ((di != null && di.m_useCnt != 0) || (di2 != null && di2.m_cnt > 0 && Globals.Instance.VIPUpgradeTable.CheckCanGetVipRerward(vipLv))) 
            total++;

        ///////////////////////////////////
        di = dailyInfo.GetItem((int)DailyEnum.INVEST_1);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.INVEST_2);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.INVEST_3);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.INVEST_4);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.FOLD_RESOURCE);
        // Counts only for a player in an army, that is, with m_armyID above zero.
        if (di != null && di.m_cnt > 0 && playerPropertyMain.m_armyID>0) total++;
        

        di = dailyInfo.GetItem((int)DailyEnum.OPEN_12_HP);
        if (di != null && di.m_cnt > 0) total++;
        /////////////////////////////////// 好友
        for (int friendType = 19001; friendType <= 19999; friendType++)
        {
            di = dailyInfo.GetItem(friendType);
            if (di != null && di.m_cnt > 0)
            {
                total++;
            }
        }
        ///////////////////////////////////
        di = dailyInfo.GetItem((int)DailyEnum.PVP_DAY_REWARD);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.MILITARY_EXP);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.MILITARY_DONTATE);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.CITY4_STEP);
        if (di != null && di.m_cnt > 0) total++;
        ///////////////////////////////////

        return total;
    }
}
