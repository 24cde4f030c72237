/*
 * Daily-activity icon, shown when the DailyActivity lock is open. Its badge counts claimable
 * activity rewards, army activities and an available discount shop.
 */
using UnityEngine;

public class TopIconMobile_RiChangHuoDong : TopIconMobile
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
        Visible = playerPropertyMain.checkUnlocked(ixtador.Enums.UILockType.UILockType_DailyActivity);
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
        int total = 0;
        PlayerPropertyMain playerPropertyMain = Globals.PPM;
        DailyInfo dailyInfo = playerPropertyMain.m_dailyInfo;

        // The four activity awards and the limited-time discount each add one when their m_cnt is
        // above zero.
        DailyItem di = dailyInfo.GetItem((int)DailyEnum.ACT_AWARD_1);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.ACT_AWARD_2);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.ACT_AWARD_3);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.ACT_AWARD_4);
        if (di != null && di.m_cnt > 0) total++;
        di = dailyInfo.GetItem((int)DailyEnum.XIANSHI_DISCOUNT);
        if (di != null && di.m_cnt > 0) total++;
        // Army entries count only for a player in an army who has the army-activity UI unlocked.
        if (playerPropertyMain.m_armyID > 0 && playerPropertyMain.checkUnlocked(ixtador.Enums.UILockType.UILockType_ArmyActivity))
        {
            bool enterPVP = false;
            // Entering PVP adds one: during sign-in only for a non-Member title in an army of
            // level 1 or higher, and in either of the two later listed states for any title.
            if (Globals.PPM.m_pvpState == (int)ixtador.PVPState.PVPState_SignIn && Globals.PPM.m_armyTitle != ixtador.ArmyTitle.ArmyTitle_Member && Globals.PPM.m_armyActivityInfo.armyLevel >= 1)
            {
                enterPVP = true;
            }
            else if (Globals.PPM.m_pvpState == (int)ixtador.PVPState.PVPState_JijieHuosaizhong || Globals.PPM.m_pvpState == (int)ixtador.PVPState.PVPState_Fanbisaizhong)
            {
                if (Globals.PPM.m_pvpState != (int)ixtador.PVPState.PVPState_SignEnd)
                {
                    enterPVP = true;
                }
            }

            if (enterPVP)
            {
                total++;
            }

            di = dailyInfo.GetItem((int)DailyEnum.ARMY_SCIENCE);
            if (di != null && di.m_cnt > 0) total++;
        }
        
        // Adds one more when the discount shop is unlocked and at least one discount is listed,
        // however many there are.
        if (playerPropertyMain.checkUnlocked(ixtador.Enums.UILockType.UILockType_DiscountShop)
            && playerPropertyMain.m_discounts.Count > 0)
        {
            total++;
        }
        
        return total;
    }
}
