/*
 * Shows a pet's two skills behind a pair of tabs and lets the player upgrade the selected one.
 * SetData stores the pet, sets both icons and renders whichever tab is on. Switching a tab calls
 * SelectSkill, which records the choice in m_isNor and redraws the description and next-level
 * requirements. UpSkill checks the level cap and honor on the client, then sends an enhance
 * request under a server-wait lock.
 */
using UnityEngine;

using ixtador;


public class PetSkillPrefab : MWGUIPageMobile
{
    public GameObject m_iconPrefab;
    public GameObject m_honorPrefab;

    private SpriteText m_desT;
    private SpriteText m_honorT;
    private SpriteText m_lvT;
    private SpriteText m_nameT;
    private SpriteText m_needHonorT;
    private SpriteText m_needLvT;
    private SpriteText m_text0;
    private SpriteText m_text1;
    private UIButton m_upBtn;
    private MWIconSprite m_norIcon;
    private MWIconSprite m_backIcon;
    private UIRadioBtn m_norBtn;
    private UIRadioBtn m_backBtn;

    private SkillPlateInfo m_spi;
    private PetInfo m_pet;
    /// <summary>
    /// True when the normal-skill tab is active and false for the back skill; it decides which
    /// skill UpSkill upgrades.
    /// </summary>
    private bool m_isNor;

    protected override void Awake()
    {
        base.Awake();

        m_desT = GetComp<SpriteText>("des");
        this.m_honorT = GetComp<SpriteText>("honor");
        m_lvT = GetComp<SpriteText>("lv");
        this.m_nameT = GetComp<SpriteText>("name");
        this.m_needHonorT = GetComp<SpriteText>("needHonor");
        m_needLvT = GetComp<SpriteText>("needLv");
        m_text0 = GetComp<SpriteText>("text0");
        m_text1 = GetComp<SpriteText>("text1");
        m_upBtn = GetComp<UIButton>("upBtn");
        m_norBtn = GetComp<UIRadioBtn>("tab0");
        m_backBtn = GetComp<UIRadioBtn>("tab1");

        // Two skill icons and an honor display are spawned from prefabs at fixed local offsets.
        GameObject tempObj = Instantiate(m_iconPrefab) as GameObject;
        tempObj.transform.parent = transform;
        tempObj.transform.localPosition = new Vector3(95.7f, -129.6f, -0.3f);
        m_norIcon = tempObj.GetComponent<MWIconSprite>();

        GameObject tempObj1 = Instantiate(m_iconPrefab) as GameObject;
        tempObj1.transform.parent = transform;
        tempObj1.transform.localPosition = new Vector3(221.5f, -129.6f, -0.3f);
        m_backIcon = tempObj1.GetComponent<MWIconSprite>();

        GameObject tempObj2 = Instantiate(m_honorPrefab) as GameObject;
        tempObj2.transform.parent = transform;
        tempObj2.transform.localPosition = new Vector3(128f, -89f, -0.1f);
        HonorPrefab honor = tempObj2.GetComponent<HonorPrefab>();
        honor.ShowText(false);

        m_text0.Text = GUIColors.C5 + "技能描述";
        m_text1.Text = GUIColors.C5 + "升级需求";
        this.m_honorT.Text = string.Format("{0}当前荣誉值", GUIColors.C1);

        m_upBtn.SetValueChangedDelegate(UpSkill);

        // Both radio tabs report changes when they turn off too, so each handler acts only when
        // its own tab becomes on.
        m_norBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (m_norBtn.Value) SelectSkill(true);
        });

        m_backBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (m_backBtn.Value) SelectSkill(false);
        });
    }

    /**
     * initilize
     * */
    protected override void Start()
    {
        base.Start();
    }

    /**
     * every frame all do
     * */
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // 选中招式
    private void SelectSkill(bool isNor)
    {
        // Picks the skill and level pair for the chosen tab; m_pet must already be set by SetData.
        m_isNor = isNor;

        SkillData skill;
        int lv;
        if (isNor)
        {
            skill = m_pet.m_norSkill;
            lv = m_pet.m_norSkillLevel;
        }
        else
        {
            skill = m_pet.m_backSkill;
            lv = m_pet.m_backSkillLevel;
        }

        m_desT.Text = string.Format("{0}{1}", GUIColors.C1, skill.GetDescripion(lv, m_pet.WuLiGongJi, m_pet.MoFaGongJi, 0));
        m_lvT.Text = string.Format("{0}LV {1}级", GUIColors.C5, lv);
        m_nameT.Text = string.Format("{0}{1}", GUIColors.C5, skill.m_name);

        int honor = m_pet.GetNextLevelHonor(isNor);
        // A requirement turns C4 when met and C9 when not: the skill level must be below the pet
        // level, and the next-level honor cost must not exceed the player's honor.
        string lvColor = lv < m_pet.m_level ? GUIColors.C4 : GUIColors.C9;
        string honorColor = honor <= Globals.PPM.m_honor ? GUIColors.C4 : GUIColors.C9;

        // The m_needHonorT text carries the pet-level requirement and the m_needLvT text carries
        // the honor cost.
        m_needHonorT.Text = string.Format("{0}伙伴等级 {1}", lvColor, lv + 1);
        m_needLvT.Text = string.Format("{0}荣誉值 {1}", honorColor, honor);
    }

    private void UpSkill(IUIObject ui)
    {
        // A skill cannot go above the pet's level; for example, a level-20 skill on a level-20 pet
        // is refused.
        if ((!m_isNor && m_pet.m_backSkillLevel >= m_pet.m_level) || (m_isNor && m_pet.m_norSkillLevel >= m_pet.m_level))
        {
            FailTipPublisher pub = FailTipPublisher.Instance();
            pub.NotifyFailTipFrom(-1604, SE.DES.ERR_53, -1);
            return;
        }

        // Rejects the upgrade when the next level's honor cost is more than the player has.
        if (m_pet.GetNextLevelHonor(m_isNor) > Globals.PPM.m_honor)
        {
            FailTipPublisher pub = FailTipPublisher.Instance();
            pub.NotifyFailTipFrom(-1004, SE.DES.ERR_54, -1);
            return;    
        }

        // The wait lock prevents sending a second enhance request while one is pending.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PetSkill))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        else
        {
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PetSkill);

            NetSender.Instance.SendEnhancePetSkill(m_pet.m_petID, m_isNor);
        }
    }

    /// <summary>
    /// Re-renders whichever tab is already on, so a pet change keeps the user's tab choice.
    /// </summary>
    public void SetData(PetInfo pet)
    {
        this.m_pet = pet;

        m_norIcon.SetIcon(pet.m_norSkill.m_icon);
        m_backIcon.SetIcon(pet.m_backSkill.m_icon);

        if (m_norBtn.Value == true)
        {
            SelectSkill(true);
        }
        else if (m_backBtn.Value == true)
        {
            SelectSkill(false);
        }
        else
        {
            // With neither tab on, only the normal tab is switched on here; no skill text is drawn
            // directly by this branch.
            m_norBtn.Value = true;
        }
    }
}
