/*
 * Pet page. Awake instantiates four sub-panels under the page: attributes, skills, list and
 * foster. The list's callback pushes the selected pet into the other three panels. Two radio tabs
 * switch between the attribute and skill panels and the foster panel. The pet count in the BAG,
 * BATTLE and EXPLORE states decides whether a "no partner" message replaces all panels and
 * disables the tabs. This check runs again on every "pet:change" event until OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class UI_Pet : MWGUIPageMobile
{
    #region const
    #endregion

    #region unitys
    public GameObject m_petAttrPrefab;//属性
    public GameObject m_petSkillPrefab;//技能
    public GameObject m_petListPrefab;//宠物列表
    public GameObject m_petFosterPrefab;//培养
    #endregion

    #region fields
    private PetAttrPrefab m_petAttrT;
    private PetSkillPrefab m_petSkillT;
    private PetListPrefab m_petListT;
    private PetFosterPrefab m_petFosterT;
    private UIRadioBtn m_petBtn;
    private UIRadioBtn m_fosterBtn;
    private UIButton m_closeBtn;
    private SpriteText m_text;
    private ISubscriber m_subChange;
    #endregion

    #region init
    protected override void Awake()
    {
        base.Awake();
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Pet);

        this.m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            this.Close();
        });
        // tab0 controls the attribute and skill panels, and tab1 controls the foster panel.
        m_petBtn = GetComp<UIRadioBtn>("contents/tab0");
        m_fosterBtn = GetComp<UIRadioBtn>("contents/tab1");
        m_text = GetComp<SpriteText>("contents/text");

        //属性
        GameObject attrGo = Object.Instantiate(m_petAttrPrefab) as GameObject;
        attrGo.transform.parent = transform;
        // Each sub-panel gets a fixed local offset with z -0.1, the same depth ShowGameObject is
        // given below.
        attrGo.transform.localPosition = new Vector3(-137, 41, -0.1f);
        m_petAttrT = attrGo.GetComponent<PetAttrPrefab>();
        
        //技能
        GameObject skillGo = Object.Instantiate(m_petSkillPrefab) as GameObject;
        skillGo.transform.parent = transform;
        skillGo.transform.localPosition = new Vector3(610, 0, -0.1f);
        m_petSkillT = skillGo.GetComponent<PetSkillPrefab>();
        
        //宠物列表
        GameObject listGo = Object.Instantiate(m_petListPrefab) as GameObject;
        listGo.transform.parent = transform;
        listGo.transform.localPosition = new Vector3(19, -73, -0.1f);
        m_petListT = listGo.GetComponent<PetListPrefab>();
        // A selection in the list flows through SelectPetItem to the other three panels.
        m_petListT.m_callBack = SelectPetItem;
        
        //培养
        GameObject fosterGo = Object.Instantiate(m_petFosterPrefab) as GameObject;
        fosterGo.transform.parent = transform;
        fosterGo.transform.localPosition = new Vector3(129, -67, -0.1f);
        m_petFosterT = fosterGo.GetComponent<PetFosterPrefab>();

        m_petBtn.SetValueChangedDelegate(ClickPetBtn);
        m_fosterBtn.SetValueChangedDelegate(ClickFosterBtn);
        // Starts on the pet tab. ShowNoPetMess reads this Value to decide which panel group to
        // restore.
        m_petBtn.Value = true;

        //判断是否携带宠物
        int petCount = CheckPetCount();
        // A count of 0 shows the message and disables both tabs.
        ShowNoPetMess(petCount == 0);
        
        m_subChange = EventManager.Subscribe("pet:change");
        // Counts again on each change event, so the panels reappear or hide as pets join or leave
        // the counted states.
        m_subChange.Handler = delegate (object[] args) 
        {
            int petCount2 = CheckPetCount();
            ShowNoPetMess(petCount2 == 0);
        };
    }
    
    protected override void Start()
    {
        base.Start();
    }
    #endregion

    #region unity virtual
    protected override void Update()
    {
        base.Update();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing keeps the handler from running against this destroyed page.
        if (m_subChange != null)
        {
            m_subChange.Unsubscribe();
        }
    }
    #endregion

    #region implements
    #endregion

    #region private
    /// <summary>
    /// Acts only when this button is turned on. Each tab shows its own panels and hides the other
    /// tab's panels.
    /// </summary>
    private void ClickPetBtn(IUIObject ui)
    {
        if (m_petBtn.Value)
        {
            ShowPetMess(true);
            ShowFosterMess(false);
        }
    }
    
    private void ClickFosterBtn(IUIObject ui)
    {
        if (m_fosterBtn.Value)
        {
            ShowFosterMess(true);
            ShowPetMess(false);
        }
    }
    
    /// <summary>
    /// The same PetInfo goes to all three detail panels, whichever tab is visible.
    /// </summary>
    private void SelectPetItem(PetInfo pet)
    {
        m_petAttrT.SetData(pet);
        m_petSkillT.SetData(pet);
        m_petFosterT.SetData(pet);
    }
    
    private void ShowPetMess(bool show)
    {
        if (show)
        {
            MWGUITools.ShowGameObject(m_petAttrT.gameObject, -0.1f);
            MWGUITools.ShowGameObject(m_petSkillT.gameObject, -0.1f);
        }
        else
        {
            MWGUITools.HideGameObject(m_petAttrT.gameObject);
            MWGUITools.HideGameObject(m_petSkillT.gameObject);
        }
    }
    
    private void ShowFosterMess(bool show)
    {
        if (show)
        {
            MWGUITools.ShowGameObject(m_petFosterT.gameObject, -0.1f);
        }
        else
        {
            MWGUITools.HideGameObject(m_petFosterT.gameObject);
        }
    }

    /// <summary>
    /// 显示宠物列表
    /// </summary>
    private void ShowListMess(bool show)
    {
        if (show)
        {
            MWGUITools.ShowGameObject(m_petListT.gameObject, -0.1f);
        }
        else
        {
            MWGUITools.HideGameObject(m_petListT.gameObject);
        }
    }

    /// <summary>
    /// 显示当前没有携带宠物
    /// </summary>
    private void ShowNoPetMess(bool show)
    {
        if (show)
        {
            // Hides every panel, including the list, and disables both tabs, so nothing can be
            // brought back until the pets return.
            m_text.Text = GUIColors.C1 + "目前未携带伙伴，请前往酒店老板处招募。";
            ShowPetMess(false);
            ShowFosterMess(false);
            ShowListMess(false);
            m_petBtn.controlIsEnabled = false;
            m_fosterBtn.controlIsEnabled = false;
        }
        else
        {
            m_text.Text = string.Empty;
            // Restores only the panel group of the selected tab, while the list is always shown
            // again.
            if (m_petBtn.Value)
            {
                ShowPetMess(true);
            }

            if (m_fosterBtn.Value)
            {
                ShowFosterMess(true);
            }

            ShowListMess(true);
            m_petBtn.controlIsEnabled = true;
            m_fosterBtn.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// 检验背包是否还有宠物
    /// </summary>
    private int CheckPetCount()
    {
        int count = 0;
        // Counts only pets in BAG, BATTLE or EXPLORE state. For example, three pets with one in
        // any other state gives 2.
        foreach (var pair in Globals.PPM.m_pets)
        {
            if (pair.Value.m_state == PetState.BAG || pair.Value.m_state == PetState.BATTLE || pair.Value.m_state == PetState.EXPLORE)
            {
                count++;
            }
        }
        return count;
    }
    #endregion
}
