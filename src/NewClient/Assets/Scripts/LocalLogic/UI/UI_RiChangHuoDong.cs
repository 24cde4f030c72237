/*
 * Builds a one-page list of daily activity entries in Awake and adds each entry only when the
 * player passes its unlock check. Army entries also need an army, army activity info and a high
 * enough army level. Every entry shares OnBtnClick, which only closes the window. The list is
 * built once and is not rebuilt while the window is open.
 */
using UnityEngine;
using ixtador;

public class UI_RiChangHuoDong : MWGUIPageMobile
{
    public MWGridList m_list;
    private UIButton m_closeBtn;

    private ISubscriber m_subArmyActivityInfo;

    protected override void Awake()
    {
        base.Awake();

        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_HuoDong);
        m_closeBtn = GetComp<UIButton>("closeBtn");

        m_closeBtn.SetValueChangedDelegate(
            delegate(IUIObject obj)
            {
                Close();
            }
        );

        m_list.AddPage();
        PlayerPropertyMain p = Globals.PPM;

        if (p.checkUnlocked(ixtador.Enums.UILockType.FUNC_XLEVEL_BOSS))
        {
            // Both boss entries share the same FUNC_XLEVEL_BOSS unlock check.
            m_list.AddItem(0, new object[] { RiChangHuoDong_Type.BOSS1, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });
            m_list.AddItem(0, new object[] { RiChangHuoDong_Type.BOSS2, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });

        }

        if (p.checkUnlocked(ixtador.Enums.UILockType.FUNC_YUNYIN_HUODONG_DUORENFUBEN))
        {
            m_list.AddItem(0, new object[] { RiChangHuoDong_Type.DuoRenFuBen, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });
        }

        if (p.checkUnlocked(ixtador.Enums.UILockType.FUNC_YUNYIN_HUODONG_COSTUMEBALL))
        {
            m_list.AddItem(0, new object[] { RiChangHuoDong_Type.CostumeBall, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });
        }

        // Army entries need an army id above 0, non-null activity info and the army function
        // unlocked. They also carry that info as a third element.
        if (Globals.PPM.m_armyID > 0 )
        {
            S2C_ArmyActivityInfo info = p.m_armyActivityInfo;
            if (info != null)
            {
                DailyInfo dailyInfo = p.m_dailyInfo;

                DailyItem fenghuoTag = dailyInfo.GetItem(1019);
                if (p.checkUnlocked(ixtador.Enums.UILockType.FUNC_XLEVEL_ARMY))
                {
                    // Army level 1 or above adds JunTuanZhan, and only a level above 3 adds
                    // JunTuanBoss. At level 3, only JunTuanZhan appears.
                    if (info.armyLevel >= 1)
                        m_list.AddItem(0, new object[] { RiChangHuoDong_Type.JunTuanZhan, new System.Action<RiChangHuoDong_Type>(OnBtnClick), info });
                    if (info.armyLevel > 3)
                        m_list.AddItem(0, new object[] { RiChangHuoDong_Type.JunTuanBoss, new System.Action<RiChangHuoDong_Type>(OnBtnClick), info });
                }
            }
        }

        // CrossServerBattle is added with no unlock check.
        m_list.AddItem(0, new object[] { RiChangHuoDong_Type.CrossServerBattle, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });
        if (p.checkUnlocked(ixtador.Enums.UILockType.FUNC_YUNYIN_HUODONG_XSZHEKOU))
            m_list.AddItem(0, new object[] { RiChangHuoDong_Type.XianShiZheKou, new System.Action<RiChangHuoDong_Type>(OnBtnClick) });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_subArmyActivityInfo != null)
            m_subArmyActivityInfo.Unsubscribe();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Close()
    {
        // Destroys the whole window object, without calling the base Close.
        Destroy(this.gameObject);
    }

    private void OnBtnClick(RiChangHuoDong_Type t)
    {
        Close();
    }
}
