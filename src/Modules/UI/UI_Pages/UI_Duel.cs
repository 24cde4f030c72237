/*
 * Builds the duel page: it anchors itself at the top-left of the standard screen, adds an
 * RmbPrefab and a StarPrefab with text shown, asks the server for duel data and shows it in one of
 * two tab views picked by radio buttons. Replies arrive through the duel:update event and are
 * parsed into one shared DuelInfo. That data goes to whichever tab view exists and is reused when
 * a tab opens later. Both subscriptions are released in OnDestroy.
 */
using UnityEngine;
using ixtador;

public class UI_Duel : MWGUIPageMobile
{
    public RmbPrefab m_rmbPrefab;
    public StarPrefab m_starPrefab;
    public DuelPrefab m_duelPrefab;
    public DuelUpPrefab m_duelUpPrefab;
    public UIRadioBtn m_rbt0;
    public UIRadioBtn m_rbt1;
    public UIButton m_closeBtn;
    /// <summary>
    /// View of the first tab, created when m_rbt0 is selected and destroyed when it is deselected.
    /// </summary>
    DuelPrefab m_duel;
    DuelUpPrefab m_duelUp;
    /// <summary>
    /// Created on the first duel:update and re-parsed on each later one; null until the server has
    /// answered.
    /// </summary>
    DuelInfo m_info;

    ISubscriber m_updataSub;
    ISubscriber m_closeAll;
    protected override void Awake()
    {
        base.Awake();

        // The x and y come from the standard half screen size; the z depth comes from m_guiz_Duel.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
                                                MWGUIManagerMobile.StandardHalfScreenSize.y,
                                                MWGUIManagerMobile.m_guiz_Duel);

        RmbPrefab duelPrefab = Instantiate(m_rmbPrefab) as RmbPrefab;
        duelPrefab.transform.parent = GetComp<Transform>("contents");
        duelPrefab.transform.localPosition = new Vector3(320, -34, -0.1f);
        duelPrefab.ShowText(true);

        StarPrefab starPrefab = Instantiate(m_starPrefab) as StarPrefab;
        starPrefab.transform.parent = GetComp<Transform>("contents");
        starPrefab.transform.localPosition = new Vector3(490, -34, -0.1f);
        starPrefab.ShowText(true);

        // The answer comes back later through the duel:update handler, so a tab view can exist
        // before any data does.
        NetSender.Instance.SendGetDualInfo();


        m_updataSub = EventManager.Subscribe("duel:update");
        m_updataSub.Handler = (object[] args) =>
        {
            var info = (S2C_DualInfo)args[0];
            if (m_info == null)
            {
                m_info = new DuelInfo();
            }
            m_info.Parse(info);
            // Only the live tab view is updated here; a tab opened afterwards picks up m_info in
            // its own toggle handler.
            if (m_duel != null)
            {
                m_duel.UpdateData(m_info);	
            }
            else
            {
                m_duelUp.UpdateData(m_info);
            }
        };

        m_closeAll = EventManager.Subscribe("gui:close_all_window");
        m_closeAll.Handler = delegate(object[] args)
        {
            Close();
        };
    }
    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            Close();
        });

        m_rbt0.SetValueChangedDelegate(delegate(IUIObject UI)
        {
            if (m_rbt0.Value)
            {
                m_duel = Instantiate(m_duelPrefab) as DuelPrefab;
                m_duel.transform.parent = transform;
                m_duel.transform.localPosition = new Vector3(0, 0, -1);
                if (m_info != null)
                {
                    m_duel.UpdateData(m_info);
                }
            }
            else
            {
                // Deselecting a tab destroys its view, so only the selected tab keeps one.
                Destroy(m_duel.gameObject);
            }
        });

        m_rbt1.SetValueChangedDelegate(delegate(IUIObject UI)
        {
            if (m_rbt1.Value)
            {
                m_duelUp = Instantiate(m_duelUpPrefab) as DuelUpPrefab;
                m_duelUp.transform.parent = transform;
                m_duelUp.transform.localPosition = new Vector3(0, 0, -1);
                if (m_info != null)
                {
                    m_duelUp.UpdateData(m_info);
                }
            }
            else
            {
                Destroy(m_duelUp.gameObject);
            }
        });

        // Set only after both delegates are registered, so selecting the first tab runs its
        // handler and builds the initial view.
        m_rbt0.Value = true;
    }
    protected override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Unsubscribing keeps the handlers from touching this page's fields once it is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_updataSub != null)
        {
            m_updataSub.Unsubscribe();
        }
        if (m_closeAll != null)
        {
            m_closeAll.Unsubscribe();
        }
    }
}
