/*
 * Daily-task icon whose visibility follows the DailyTask unlock state; its count is always zero,
 * so Update never shows a badge for it.
 */
using UnityEngine;

public class TopIconMobile_MeiRiRenWu  : TopIconMobile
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
        // Re-evaluated on every unlock, unlock-refresh and army-update event from the bar.
        Visible = playerPropertyMain.checkUnlocked(ixtador.Enums.UILockType.UILockType_DailyTask);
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
        int total = 0;
        return total;
    }
}
