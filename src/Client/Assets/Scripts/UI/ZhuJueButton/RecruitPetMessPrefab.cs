/*
 * Shows one pet offered by an NPC for recruiting: name, type, level, fame and money costs, two
 * skills with icons and four attack values, and sends the hire request. Awake binds the texts and
 * creates the pet and skill icons. SetData fills every field from a PetInfo and stores the pet and
 * NPC id for the buttons. At most one button is visible: recruit for a NEW pet, which checks fame
 * and money first, or call-back for a CALL_BACK pet, which skips them and lists both costs as 0.
 * Both send SendHirePet under the WAITTYPE_HirePet lock.
 */
using UnityEngine;

public class RecruitPetMessPrefab : MWGUIPageMobile
{

    public GameObject m_petIconPrefab;

    public GameObject m_petSkillIconPrefab;

    /// <summary>
    /// Label texts attr0 to attr3, each with a child attr text for its value; filled in the order
    /// WULIGJ, WULILEN, MOFAGJ, MOFALEN.
    /// </summary>
    private SpriteText[] m_attrTs = new SpriteText[4];

    private SpriteText m_nameT;

    private SpriteText m_lvT;

    private SpriteText m_typeT;

    private SpriteText m_needFameT;

    private SpriteText m_needMoneyT;

    private SpriteText m_needTextT;

    private SpriteText m_skill1NameT;
    private SpriteText m_skill1DesT;
    private SpriteText m_skill2NameT;
    private SpriteText m_skill2DesT;

    private UIButton m_btn;
    private UIButton m_callBackBtn;

    private MWIconSprite m_petIcon;
    private MWIconSprite m_skill1Icon;
    private MWIconSprite m_skill2Icon;

    /// <summary>
    /// Set by SetData and read by both button handlers, so SetData must run before either button is
    /// pressed.
    /// </summary>
    private PetInfo m_pet;
    private int m_npcId;

    /// <summary>
    /// The icon objects are created once here, and each SetData only changes their images.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_attrTs.Length; i++)
        {
            m_attrTs[i] = GetComp<SpriteText>("attr" + i);
        }
        m_btn = GetComp<UIButton>("btn");
        m_callBackBtn = GetComp<UIButton>("btn1");
        m_lvT = GetComp<SpriteText>("lv");
        m_typeT = GetComp<SpriteText>("type");
        m_nameT = GetComp<SpriteText>("name");
        m_needFameT = GetComp<SpriteText>("needFame");
        m_needMoneyT = GetComp<SpriteText>("needMoney");
        m_needTextT = GetComp<SpriteText>("needText");
        m_skill1DesT = GetComp<SpriteText>("skill0/des");
        m_skill1NameT = GetComp<SpriteText>("skill0/name");
        m_skill2NameT = GetComp<SpriteText>("skill1/name");
        m_skill2DesT = GetComp<SpriteText>("skill1/des");
        GameObject petRes = Instantiate(m_petIconPrefab) as GameObject;
        petRes.transform.parent = transform;
        petRes.transform.localPosition = new Vector3(287f, -58f, -0.1f);
        m_petIcon = petRes.GetComponent<MWIconSprite>();
        GameObject skill1Res = Instantiate(m_petSkillIconPrefab) as GameObject;
        // Both skill icons sit under their own skill0 or skill1 node at the same local offset.
        skill1Res.transform.parent = transform.Find("skill0");
        skill1Res.transform.localPosition = new Vector3(43f, -11f, -0.1f);
        m_skill1Icon = skill1Res.GetComponent<MWIconSprite>();
        GameObject skill2Res = Instantiate(m_petSkillIconPrefab) as GameObject;
        skill2Res.transform.parent = transform.Find("skill1");
        skill2Res.transform.localPosition = new Vector3(43f, -11f, -0.1f);
        m_skill2Icon = skill2Res.GetComponent<MWIconSprite>();
    }

    protected override void Start()
    {
        base.Start();
        m_btn.SetValueChangedDelegate(RecruitPet);
        m_callBackBtn.SetValueChangedDelegate(CallBackPet);
        m_needTextT.Text = GUIColors.C1 + "邀请条件：";
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Fills every field from the pet; pi and its two skills must be non-null, since they are read
    /// without checks.
    /// </summary>
    public void SetData(PetInfo pi, int npcId)
    {
        m_pet = pi;
        m_npcId = npcId;
        m_nameT.Text = GUIColors.C1 + pi.m_data.m_name;
        m_typeT.Text = pi.m_data.GetTypeDes();
        m_lvT.Text = string.Format("{0}LV {1}级", GUIColors.C1, pi.m_level);
        if (pi.m_state != ixtador.Pet.PetState.CALL_BACK)
        {
            // Each cost uses color C4 when the player has enough and C9 when not, e.g. a fame cost
            // of 500 with 300 held uses C9.
            string color = pi.m_data.m_needFame <= Globals.PPM.m_fame ? GUIColors.C4 : GUIColors.C9;
            string color1 = pi.m_data.m_needMoney <= Globals.PPM.m_money ? GUIColors.C4 : GUIColors.C9;
            m_needFameT.Text = string.Format("{0}声望    {1}", color, pi.m_data.m_needFame);
            m_needMoneyT.Text = string.Format("{0}银币    {1}", color1, pi.m_data.m_needMoney);
        }
        else
        {
            // A recalled pet is shown with both costs as 0.
            m_needFameT.Text = string.Format("{0}声望    {1}", GUIColors.C4, 0);
            m_needMoneyT.Text = string.Format("{0}银币    {1}", GUIColors.C4, 0);
        }
        m_skill1DesT.Text = string.Format("{0}{1}", GUIColors.C1, pi.m_norSkill.GetDescripion(pi.m_norSkillLevel, pi.WuLiGongJi, pi.MoFaGongJi, 0));
        m_skill1NameT.Text = string.Format("{0}{1} LV{2}", GUIColors.C1, pi.m_norSkill.m_name, pi.m_norSkillLevel);
        m_skill2NameT.Text = string.Format("{0}{1} LV{2}", GUIColors.C1, pi.m_backSkill.m_name, pi.m_backSkillLevel);
        m_skill2DesT.Text = string.Format("{0}{1}", GUIColors.C1, pi.m_backSkill.GetDescripion(pi.m_backSkillLevel, pi.WuLiGongJi, pi.MoFaGongJi, 0));
        m_attrTs[0].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[(int)GUIText.WULIGJ_T];
        m_attrTs[0].transform.Find("attr").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetValueOfType((int)GUIText.WULIGJ, pi.m_data.m_patk);
        // The ratio is scaled by 1000 and rounded half up, e.g. 0.0256 gives 25.6 + 0.5 = 26.1,
        // stored as 26.
        int num1 = (int)(pi.m_data.m_patkt * 1000 + 0.5);
        m_attrTs[1].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[(int)GUIText.WULILEN];
        m_attrTs[1].transform.Find("attr").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetValueOfType((int)GUIText.WULILEN, num1);
        m_attrTs[2].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[(int)GUIText.MOFAGJ_T];
        m_attrTs[2].transform.Find("attr").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetValueOfType((int)GUIText.MOFAGJ, pi.m_data.m_matk);
        int num2 = (int)(pi.m_data.m_matkt * 1000 + 0.5);
        m_attrTs[3].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[(int)GUIText.MOFALEN];
        m_attrTs[3].transform.Find("attr").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetValueOfType((int)GUIText.MOFALEN, num2);

        m_petIcon.SetIcon(pi.m_data.m_icon);
        m_skill1Icon.SetIcon(pi.m_norSkill.m_icon);
        m_skill2Icon.SetIcon(pi.m_backSkill.m_icon);
        ShowBtn(pi);
    }

    /// <summary>
    /// Checks fame, then money, then the pending lock; the first failure returns without sending
    /// anything.
    /// </summary>
    private void RecruitPet(IUIObject ui)
    {
        int cur_money = Globals.PPM.m_money;
        int cur_fame = Globals.PPM.m_fame;
        if (cur_fame < m_pet.m_data.m_needFame)
        {
            FailTipPublisher.Instance().NotifyFailTipFrom(-1005, SE.DES.ERR_51, -1);
            return;
        }
        if (cur_money < m_pet.m_data.m_needMoney)
        {
            FailTipPublisher.Instance().NotifyFailTipFrom(-1003, SE.DES.ERR_52, -1);
            return;
        }
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_HirePet))
        {
            ErrorHint.AddNoDisplay();
            return;
        }
        // The lock is taken before sending, so presses made while it is held send nothing.
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_HirePet);
        NetSender.Instance.SendHirePet(m_pet.m_petID, m_npcId);
    }

    /// <summary>
    /// Sends the same hire request as recruiting, but only for a CALL_BACK pet and without cost
    /// checks.
    /// </summary>
    private void CallBackPet(IUIObject ui)
    {
        if (m_pet.m_state == PetState.CALL_BACK)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_HirePet))
            {
                ErrorHint.AddNoDisplay();
                return;
            }
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_HirePet);
            NetSender.Instance.SendHirePet(m_pet.m_petID, m_npcId);
        }
    }

    /// <summary>
    /// NEW shows only the recruit button, CALL_BACK only the call-back button, and any other state
    /// hides both.
    /// </summary>
    private void ShowBtn(PetInfo pet)
    {
        m_callBackBtn.Hide(pet.m_state != PetState.CALL_BACK);
        m_btn.Hide(pet.m_state != PetState.NEW);
    }
}
