/*
 * Pet recruitment page. Awake places the money and fame displays. Start, only in play mode, runs
 * DoRun, which positions the page, wires the close button, builds the list and info panels under
 * "contents", writes the partner count and keeps the info panel hidden until a pet is chosen. A
 * "pet:getpets" event refreshes the count. Choosing a pet shows the info panel with that pet and
 * m_npcId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_PetRecruit : MWGUIPageMobile
{
    #region const
    /// <summary>
    /// Used only as the denominator of the count text. Nothing here stops the count going above it.
    /// </summary>
    private const int PET_MAX_COUNT = 9;
    #endregion

    #region unitys
    public GameObject m_petMessPrefab;//宠物信息
    public GameObject m_petListPrefab;//宠物列表
    public FamePrefab m_famePrefab;
    public MoneyPrefab m_moneyPrefab;
    /// <summary>
    /// Passed to the info panel together with the selected pet.
    /// </summary>
    public int m_npcId;
    #endregion

    #region fields
    private SpriteText m_petCountText;
    private RecruitPetMessPrefab m_petMessT;
    private UIButton m_closeBtn;
    private ISubscriber m_subGetPets;
    #endregion

    #region init
    protected override void Awake()
    {
        base.Awake();

        this.m_petCountText = GetComp<SpriteText>("contents/petCount");
        this.m_closeBtn = GetComp<UIButton>("closeBtn");
        
        //金钱
        MoneyPrefab money = Object.Instantiate(m_moneyPrefab) as MoneyPrefab;
        money.transform.parent = transform;
        money.transform.localPosition = new Vector3(29, -34, -1);
        money.ShowText(true);
        
        //声望
        FamePrefab fame = Object.Instantiate(m_famePrefab) as FamePrefab;
        fame.transform.parent = transform;
        fame.transform.localPosition = new Vector3(251, -34, -1);
        fame.ShowText(true);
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
        if (this.m_subGetPets != null)
        {
            this.m_subGetPets.Unsubscribe();
        }
    }
    #endregion

    #region implements
    protected override void Start()
    {
        base.Start();

        // Outside play mode the setup coroutine is not started.
        if (!Application.isPlaying)
        {
            return;
        }

        StartCoroutine(DoRun());
    }
    #endregion

    #region private
    /// <summary>
    /// All setup before the yield runs synchronously inside the StartCoroutine call during Start.
    /// The single yield then ends the coroutine on the next frame.
    /// </summary>
    IEnumerator DoRun()
    {
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Shop);
        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            this.Close();
        });

        //宠物列表
        GameObject listGo = Object.Instantiate(m_petListPrefab) as GameObject;
        // Both panels are parented to the "contents" child, not to the page root.
        listGo.transform.parent = transform.Find("contents");
        listGo.transform.localPosition = new Vector3(6.7f, -74, -0.1f);
        // List selections arrive in SelectItem, including null for no selection.
        listGo.GetComponent<PetRecruitListPrefab>().m_callBack = SelectItem;
        
        //宠物信息
        GameObject messGo = Object.Instantiate(m_petMessPrefab) as GameObject;
        messGo.transform.parent = transform.Find("contents");
       messGo.transform.localPosition = new Vector3(64, -39, -0.1f);
        m_petMessT = messGo.GetComponent<RecruitPetMessPrefab>();
        
        SetTitle();
        // The info panel starts hidden because no pet is selected yet.
        SetPetNullState(true);
        
        // Recounts partners when pets are obtained. OnDestroy releases this subscription.
        m_subGetPets = EventManager.Subscribe("pet:getpets");
        m_subGetPets.Handler = delegate (object[] args) 
        {
            SetTitle();
        };
        
        yield return null;
    }
    
    /// <summary>
    /// 选择宠物
    /// </summary>
    private void SelectItem(PetInfo pi)
    {
        // A null selection hides the info panel rather than showing stale data.
        if (pi != null)
        {
            SetPetNullState(false);
            m_petMessT.SetData(pi, m_npcId);
        }
        else
        {
            SetPetNullState(true);
        }
    }

    /// <summary>
    /// 伙伴数量
    /// </summary>
    private void SetTitle()
    {
        int count = 0;
        foreach (var pair in Globals.PPM.m_pets)
        {
            // Uses the same state filter as the pet page's count.
            if (pair.Value.m_state == PetState.BAG || pair.Value.m_state == PetState.BATTLE || pair.Value.m_state == PetState.EXPLORE)
            {
                count++;
            }
        }
        // For example, 4 counted pets gives the C1 color code followed by "伙伴数    4/9".
        this.m_petCountText.Text = string.Format("{0}伙伴数    {1}/{2}", GUIColors.C1, count, PET_MAX_COUNT);
    }

    /// <summary>
    /// 是否显示宠物信息
    /// </summary>
    private void SetPetNullState(bool isNull)
    {
        if (isNull)
        {
            MWGUITools.HideGameObject(m_petMessT.gameObject);
        }
        else
        {
            MWGUITools.ShowGameObject(m_petMessT.gameObject, -0.1f);
        }
    }
    #endregion
}
