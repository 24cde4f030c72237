/*
 * Assistant icon, visible once its button is unlocked. Its badge counts pending feature items from
 * a fixed list plus up to two army reminders.
 */
using UnityEngine;

public class TopIconMobile_XiaoZhuShou : TopIconMobile
{
    //-----------------------------------------------
    protected override void Awake()
    {
        base.Awake();
    }
    //-----------------------------------------------
    public override void UpdateUnlockInfo()
    {
        PlayerPropertyMain playerPropertyMain = Globals.PPM;
        Visible = playerPropertyMain.checkUnlocked(ixtador.Enums.UILockType.UILockType_AssistantButton);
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
        // Each listed type adds one when its item exists with m_cnt above zero, so adding a type
        // here adds it to the badge.
        DailyEnum[] arr = {
                              DailyEnum.OPEN_FUND, 
                              DailyEnum.OPEN_EQUIP, 
                              DailyEnum.OPEN_SHIELD, 
                              DailyEnum.OPEN_MONEY_PARTY, 
                              DailyEnum.OPEN_SPIRIT, 
                              DailyEnum.ACH_ZHANGHAO,
                              DailyEnum.OPEN_ZHANLING,
							  DailyEnum.OPEN_XIANSHILIBAO,
                              DailyEnum.OPEN_GOTO_OUTSIDE,
                              DailyEnum.OPEN_WIND,
							  DailyEnum.OPEN_GUWU,
            };

        int cnt = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            DailyItem die = Globals.PPM.m_dailyInfo.GetItem((int)arr[i]);
            if (die != null && die.m_cnt > 0) cnt++; 
        }

        // 科技
        if (Globals.PPM.m_armyID > 0)
        {
            ixtador.S2C_ArmyActivityInfo info = Globals.PPM.m_armyActivityInfo;
            if (info != null)
            {
                int lv = info.armyLevel;
                // An army of level 3 or higher whose foodLevel is still 0 adds one.
                if (lv >= 3)
                {
                    int techLv = info.foodLevel;
                    if (techLv == 0)
                    {
                        cnt++;
                    }
                }

                // Adds one while donations remain. For example, VIP level 3 allows 4; donations of
                // 1+1+0+0+0 use 2, leaving 2, so the count rises by one.
                int maxCount = GetArmyDonationCount();
                int donateCnt = info.donation1 + info.donation2 + info.donation3 + info.donation4 + info.donation5;
                int left = maxCount - donateCnt;

                if (left > 0)
                {
                    cnt++;
                }
            }
        }

        return cnt;
    }
    //-----------------------------------------------
    int GetArmyDonationCount()
    {
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        if (vipLv >= 5)
        {
            return 5;
        }
        else if (vipLv >= 2)
        {
            return 4;
        }
        else if (vipLv >= 1)
        {
            return 3;
        }
        else
        {
            return 2;
        }
    }
}
