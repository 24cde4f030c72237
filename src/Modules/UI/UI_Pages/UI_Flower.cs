/*
 * Hosts three tabs, each backed by a UI_TabContent prefab. A tab's content is instantiated under
 * the contents node when its radio button becomes selected, and the previous content is closed.
 * Start selects the first tab through SetTab. A Socialist target given to SetTarget is stored,
 * passed to the current content, and passed again to every content created afterwards.
 */
using ixtador;

public class UI_Flower : MWGUIPageMobile
{
	public enum TabType
	{
		SendFlower,
		MyFlower,
		Ladder
	}

	/// <summary>
	/// Indexed by tab: 0 for m_tabSendFlower, 1 for m_tabMyFlower, 2 for m_tabLadder, so it needs
	/// at least three entries.
	/// </summary>
	public UI_TabContent[] m_tabContentPrefab;

	UIButton m_closeBtn;
	UIRadioBtn m_tabSendFlower;
	UIRadioBtn m_tabMyFlower;
	UIRadioBtn m_tabLadder;

	UI_TabContent m_currentContent = null;

	/// <summary>
	/// Kept across tab switches so each newly created content receives the same target.
	/// </summary>
	Socialist m_target;

	protected override void Awake()
	{
		base.Awake();
		
		transform.localPosition = new UnityEngine.Vector3(
			-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
			MWGUIManagerMobile.m_guiz_Social);

		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
		{
			Close();
		});

		m_tabSendFlower = GetComp<UIRadioBtn>("tabs/tabSendFlower");
		m_tabMyFlower = GetComp<UIRadioBtn>("tabs/tabMyFlower");
		m_tabLadder = GetComp<UIRadioBtn>("tabs/tabLadder");

		m_tabSendFlower.SetValueChangedDelegate(OnTabChanged);
		m_tabMyFlower.SetValueChangedDelegate(OnTabChanged);
		m_tabLadder.SetValueChangedDelegate(OnTabChanged);
	}

	protected override void Start()
	{
		base.Start();
		SetTab(TabType.SendFlower);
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
	/// Overrides the base Close and destroys the page object directly.
	/// </summary>
	public override void Close()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public void SetTab(TabType t)
	{
		switch (t)
		{
		case TabType.SendFlower:
			m_tabSendFlower.Value = true;
			break;
		case TabType.MyFlower:
			m_tabMyFlower.Value = true;
			break;
		case TabType.Ladder:
			m_tabLadder.Value = true;
			break;
		}
	}

	void OnTabChanged(IUIObject o)
	{
		UIRadioBtn r = (UIRadioBtn)o;
		// All three tabs share this handler and it also fires on deselection; returning here lets
		// only the newly selected button replace the content.
		if (!r.Value) return;

		if (m_currentContent != null)
		{
			m_currentContent.Close();
		}

		var parent = transform.Find("contents");

		if (o == m_tabSendFlower)
		{
			m_currentContent = UnityEngine.Object.Instantiate(m_tabContentPrefab[0]) as UI_TabContent;
		}
		else if (o == m_tabMyFlower)
		{
			m_currentContent = UnityEngine.Object.Instantiate(m_tabContentPrefab[1]) as UI_TabContent;
		}
		else if( o == m_tabLadder)
		{
			m_currentContent = UnityEngine.Object.Instantiate(m_tabContentPrefab[2]) as UI_TabContent;
		}

		// The new content is parented under contents and placed at its origin.
		m_currentContent.transform.parent = parent;
		m_currentContent.transform.localPosition = UnityEngine.Vector3.zero;

		if (m_target != null)
		{
            (m_currentContent as IFlowerTabContent).SetTarget(m_target);
		}
	}

	public void SetTarget(Socialist s)
	{
		m_target = s;
		// The target may arrive before any tab content exists; OnTabChanged applies it to each
		// content it creates.
		if (m_currentContent != null)
		{
            (m_currentContent as IFlowerTabContent).SetTarget(m_target);
		}
	}


}
