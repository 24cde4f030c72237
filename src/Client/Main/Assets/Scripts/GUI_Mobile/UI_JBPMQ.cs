/*
 * Hosts a five-tab character page in which only one tab's content prefab exists at a time. Start
 * runs DoRun, which picks the first tab from static OPEN_* flags and hides tabs whose features are
 * locked. Selecting a radio button calls SetTab. SetTab saves the old content's data through
 * LoadPreData and destroys it, then instantiates the new prefab and hands it any saved data for
 * that tab index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_JBPMQ : MWGUIPageMobile
{
    /// <summary>
    /// One-shot requests for the first tab, checked in DoRun and taken in order, so the first set
    /// flag wins. OPEN_WAREHOUSE and OPEN_TALENT both pick tab index 1. Every flag except
    /// OPEN_WAREHOUSE is cleared once used.
    /// </summary>
    public static bool OPEN_WAREHOUSE = false;
    public static bool OPEN_STRENGTHEN = false;
    public static bool OPEN_DRUG = false;
    public static bool OPEN_FOSTER = false;
    public static bool OPEN_TALENT = false;
	public enum TabType { JueSe = 0, Talent=1, PeiYang = 2, MoYao = 3, QiangHua = 4, }

    //五个tab页的prefab
	public UI_TabContent[] m_tabPrefabs;

	UIButton m_closeBtn;
	UIRadioBtn[] m_tabBtns = new UIRadioBtn[5];
	UI_TabContent m_currentContent;
	Transform m_contentContainer;
	/// <summary>
	/// Saved data per tab index, kept for the page's lifetime so that returning to a tab restores
	/// its state.
	/// </summary>
	Dictionary<int, object[]> m_preDatas;
	/// <summary>
	/// While this is false, changes to a tab button do not call SetTab.
	/// </summary>
	bool m_callbackOnTabChange;
    
	protected override void Awake()
	{
		base.Awake();
        m_preDatas = new Dictionary<int, object[]>();
        
		transform.localPosition = new Vector3
		(
			-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
			MWGUIManagerMobile.m_guiz_JBPMQ
		);
        //关闭页面
		m_closeBtn = this.GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
		{
			Close();
		});
        //页面上的5个tab按钮
		for (int i = 0; i < m_tabBtns.Length; ++i)
		{
			m_tabBtns[i] = this.GetComp<UIRadioBtn>("tabs/tab" + (i + 1));
			int ii = i;
			m_tabBtns[i].SetValueChangedDelegate(delegate(IUIObject o)
			{
				// Only a button becoming selected counts, so the change on the deselected button
				// does nothing.
				if (m_callbackOnTabChange && (o as UIRadioBtn).Value)
				{
                    SetTab((TabType)ii);
				}
			});
		}
        
		m_contentContainer = this.GetComp<Transform>("contents");
		m_callbackOnTabChange = true;


	}

	protected override void Start()
	{
		base.Start();
		StartCoroutine(DoRun());
	}

	IEnumerator DoRun()
	{
        if (OPEN_WAREHOUSE)
        {
            m_tabBtns[1].Value = true;
        }
        else if (OPEN_TALENT)
        {
        	m_tabBtns[1].Value = true;
        	OPEN_TALENT = false;
        }
        else if (OPEN_DRUG)
        {
        	m_tabBtns[3].Value = true;
        	OPEN_DRUG = false;
        }
        else if (OPEN_FOSTER)
        {
        	m_tabBtns[2].Value = true;
        	OPEN_FOSTER = false;
        }
		else if (OPEN_STRENGTHEN)
		{
			m_tabBtns[4].Value = true;
			OPEN_STRENGTHEN = false;
		}
        else
        {
            m_tabBtns[0].Value = true;
        }
        SetTabState();

		yield return null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Destroys the whole page object, including the current tab content under the contents
	/// container.
	/// </summary>
	public override void Close()
	{
		Destroy(this.gameObject);
	}

	public void SetTab(UI_JBPMQ.TabType t)
	{
		int tabIndex = (int)t;
		if (m_currentContent != null)
		{
			m_preDatas[m_currentContent.TabType] = m_currentContent.LoadPreData();
			Destroy(m_currentContent.gameObject);
		}
		
		m_currentContent = Instantiate(m_tabPrefabs[tabIndex]) as UI_TabContent;
		m_currentContent.transform.parent = m_contentContainer;
		m_currentContent.transform.localPosition = Vector3.zero;
		m_currentContent.TabType = tabIndex;
		if (m_preDatas.ContainsKey(tabIndex))
			m_currentContent.StartPreData(m_preDatas[tabIndex]);
		// The flag is lowered so that, if setting Value fires the button's handler, SetTab is not
		// re-entered.
		m_callbackOnTabChange = false;
		m_tabBtns[(int)t].Value = true;
		m_callbackOnTabChange = true;
	}

	public UI_TabContent CurrentTab { get { return m_currentContent; } }

    /// <summary>
    /// Tabs 1 to 4 are hidden unless their matching UILockType is unlocked. Tab 0 is never hidden
    /// here.
    /// </summary>
    void SetTabState()
    {
        m_tabBtns[1].Hide(!Globals.PPM.checkUnlocked(UILockType.WAIHUAN));
        m_tabBtns[2].Hide(!Globals.PPM.checkUnlocked(UILockType.ZHUANJIU));
        m_tabBtns[3].Hide(!Globals.PPM.checkUnlocked(UILockType.SHIDE));
		m_tabBtns[4].Hide(!Globals.PPM.checkUnlocked(UILockType.DIANHUA));
    }


}
