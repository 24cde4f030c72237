/*
 * Builds the daily-task menu. Awake positions the page, wires the close button and fills one
 * grid-list page with an entry for each activity the player can use now. Entries are gated by a
 * daily item count, by unlock checks and, for the army entries, by army membership and level.
 * Every entry uses OnBtnClick, which closes the page. Closing destroys the GameObject, and
 * OnDestroy then releases the subscription if one is held.
 */
using UnityEngine;

/// <summary>
/// 每日任务主界面
/// </summary>
public class UI_MeiRiRenWu : MWGUIPageMobile
{
    #region const
    #endregion

    #region Unity editable
    #endregion

    #region fields
    public MWGridList m_list;
    private UIButton m_closeBtn;
    private ISubscriber m_subArmyActivityInfo;
    #endregion

    #region init
    protected override void Awake()
    {
        base.Awake();

        // Offsets the page by half the standard screen size to the left and upward. The z value
        // comes from the manager's HuoDong depth constant.
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_HuoDong);
        this.m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            this.Close();
        });

        // Creates the page that every AddItem call below addresses as index 0.
        this.m_list.AddPage();

        PlayerPropertyMain ppm = Globals.PPM;
        DailyInfo dailyInfo = ppm.m_dailyInfo;

        // The entry appears only when daily item 1007 exists and its count is positive. A missing
        // item (null) or a zero count adds nothing.
        DailyItem dailyItem = dailyInfo.GetItem(1007);
        if (dailyItem != null && dailyItem.m_cnt > 0)
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.YaoQianShu, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        // Each unlock check below adds its own entry and does not depend on the others.
        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_JINGJJC))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.JingJiChang, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_ATHLETICS))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.AthleticsDraw, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_ARENAFIGHT))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.JueDouChang, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_ELITEDUNGEON_1))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.JingYingFuBen, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_VISS))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.ShangDuiHuSong, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_TOWER))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.ZhanShenTa, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        // This single unlock adds two entries, one for each activity.
        if (ppm.checkUnlocked(ixtador.Enums.UILockType.UI_TREASURE))
        {
            this.m_list.AddItem(0, MeiRiRenWu_Type.MaoXianDaoXunBao, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));

            //explore
            this.m_list.AddItem(0, MeiRiRenWu_Type.MaoXianDaoTanXian, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick));
        }

        // Army entries need three things: an army ID above zero, non-null activity info and the
        // army-root unlock. The activity info is passed into those items. With armyLevel 1 or 2
        // only the donation entry is added, with level 3 or more both entries are added, and with
        // level 0 neither is added.
        if (Globals.PPM.m_armyID > 0)
        {
            ixtador.S2C_ArmyActivityInfo activityInfo = ppm.m_armyActivityInfo;
            if (activityInfo != null && ppm.checkUnlocked(ixtador.Enums.UILockType.UI_ARMY_INFO_ROOT))
            {
                if (activityInfo.armyLevel > 0)
                {
                    this.m_list.AddItem(0, MeiRiRenWu_Type.JunTuanJuanZeng, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick), activityInfo);
                }
                if (activityInfo.armyLevel > 2)
                {
                    this.m_list.AddItem(0, MeiRiRenWu_Type.ShiShen, new System.Action<MeiRiRenWu_Type>(this.OnBtnClick), activityInfo);
                }
            }
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Null-checked so destruction works whether or not a subscription was ever made.
        if (m_subArmyActivityInfo != null)
        {
            m_subArmyActivityInfo.Unsubscribe();
        }
    }
    #endregion

    #region unity virtual
    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region implements
    /// <summary>
    /// Destroying the GameObject is what runs OnDestroy and its cleanup.
    /// </summary>
    public override void Close()
    {
        Object.Destroy(this.gameObject);
    }
    #endregion

    #region private
    /// <summary>
    /// The type argument is ignored, so clicking any entry just closes the page.
    /// </summary>
    private void OnBtnClick(MeiRiRenWu_Type t)
    {
        this.Close();
    }
    #endregion
}
