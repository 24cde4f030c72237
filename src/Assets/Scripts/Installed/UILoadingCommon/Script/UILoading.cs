/*
 * Loading screen page. Event handlers store the name, phase and progress and set m_dirty, and
 * Update copies the progress into the bar once per change. Visible shows or hides the page by
 * moving its local z, and BgVisible switches the background renderers and moves the page's local
 * y. Tips are refreshed from the loading tip table at most every 5 seconds while visible.
 */
using UnityEngine;

[AddComponentMenu("M/GUI/Loading")]
public class LoadingUIMobile : MWGUIPageMobile
{
    /// <summary>
    /// Set in Awake, so the most recently awakened page is the one Instance returns.
    /// </summary>
    static LoadingUIMobile ms_instance;

    UIProgressBar m_prog;
    SpriteText m_progText;
    bool m_visible;
	bool m_dirty;

	ISubscriber m_subName;
	ISubscriber m_subPhase;
	ISubscriber m_subProgress;

	string m_loadingName;
    int m_phaseCurrent;
    int m_phaseTotal;
    float m_progress;

    MWSimpleSprite m_bg;

    SpriteText m_tipsText;
    float m_tipsTime = 0f;

    bool m_bgVisible;

    public static LoadingUIMobile Instance
    {
        get
        {
            return ms_instance;
        }
    }

    protected override void Awake()
    {		
		ms_instance = this;
        base.Awake();

		m_subName = EventManager.Subscribe("loading:name");
		m_subPhase = EventManager.Subscribe("loading:phase");
		m_subProgress = EventManager.Subscribe("loading:progress");


        m_prog = this.GetComponent<UIProgressBar>();
        m_progText = this.transform.Find("prog_text").GetComponent<SpriteText>();

        Visible = false;
        m_progText.Text = string.Empty;

        m_tipsText = this.transform.Find("bg/tips").GetComponent<SpriteText>();
        m_tipsText.Text = string.Empty;
        m_bg = this.GetComp<MWSimpleSprite>("bg");
        BgVisible = false;

        // Handlers only store values and mark dirty; the UI is updated later in Update. The casts
        // throw if an event carries arguments of another type.
        m_subName.Handler = (args) =>
		{
			m_loadingName = args[0].ToString();
			m_dirty = true;
		};

        m_subPhase.Handler = (args) =>
        {
            m_phaseCurrent = (int)args[0];
            m_phaseTotal = (int)args[1];
            m_dirty = true;
        };
		
		m_subProgress.Handler = (args) =>
		{
            m_progress = (float)args[0];
			m_dirty = true;
		};
    }

    protected override void Start()
    {
        base.Start();
    }
    
    protected override void Update()
    {
        base.Update();

        UpdateTips();

        // Applies the latest progress once per change; the text stays fixed at "Loading..".
        if(m_dirty)
        {
            m_dirty = false;

            m_prog.Value = m_progress;

            m_progText.Text = "Loading..";
        }
    }

    public bool Visible
    {
        get
        {
            return m_visible;
        }
        set
        {
            m_visible = value;
            Vector3 p = this.transform.localPosition;

            // Shown at z 50 and hidden at z -10000; showing also gives UpdateTips a chance to pick
            // a fresh tip.
            if(value)
            {
                p.z = 50f;
                UpdateTips();
            }
            else
            {
                p.z = -10000f;
            }

            this.transform.localPosition = p;
        }
    }



    public bool BgVisible
    {
        set
        {
            // Toggles every renderer under the background, and shows the page at y -245 with the
            // background or at y 0 without it.
            Renderer[] rens = m_bg.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rens)
            { 
                r.enabled = value;
            }

            Vector3 p = this.transform.localPosition;
            if(value)
            {
                p.y = -245f;
            }
            else
            { 
                p.y = 0f;
            }
            this.transform.localPosition = p;

            m_bgVisible = value;
        }

        get
        {
            return m_bgVisible;
        }
    }

    public void UpdateTips()
    {
        // More than 5 seconds of real time must pass between tip changes. The timer resets even
        // while hidden, so showing the page can leave the old tip for up to 5 seconds.
        if((Time.realtimeSinceStartup - m_tipsTime) > 5)
        {
            if (Visible)
            {
                m_tipsText.Text = Globals.Instance.LoadingTipTable.GetLoadingTip();
            }
            m_tipsTime = Time.realtimeSinceStartup;
        }

    }
}
