/*
 * Army page with two radio tabs. Selecting a tab destroys the current content and instantiates
 * that tab's prefab from m_tabPrefabs under "contents", and Start turns on the first tab.
 */
using UnityEngine;

public class UI_JunTuan : MWGUIPageMobile 
{

	/// <summary>
	/// Enum values are used as indices into m_tabPrefabs and m_tabRadioBtns, so their order must
	/// match both.
	/// </summary>
	public enum TabType {
		ArmyList = 0,
		CreateArmy,
	}

	public UI_TabContent[] m_tabPrefabs;
	
	UI_TabContent m_currentContent;
	
	Transform m_contentContainer;
	
	private UIButton m_closeBtn;
	
	UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[2];
	
	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_JunTuan);	
		
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((IUIObject obj) => { this.Close(); });

		
		for (int i = 0; i < m_tabRadioBtns.Length; ++i) {
			m_tabRadioBtns[i] = GetComp<UIRadioBtn>("tabs/tab"+(i+1));
			// The for-loop variable is shared by all iterations, so each lambda needs its own
			// copy; without it every tab would call SetTab with 2.
			int ii = i;
			// Only a button turning on calls SetTab, and the deselect event of the other tab is
			// ignored.
			m_tabRadioBtns[i].SetValueChangedDelegate((IUIObject iObj)=> { if ((iObj as UIRadioBtn).Value) { SetTab((TabType)ii); } });
		}
		
		m_contentContainer = GetComp<Transform>("contents");
	}
	
	public void SetTab(TabType t)
	{
		int tabIndex = (int)t;
		if (m_currentContent != null)
		{
			Destroy(m_currentContent.gameObject);
		}
		m_currentContent = Instantiate(m_tabPrefabs[tabIndex]) as UI_TabContent;
		m_currentContent.transform.parent = m_contentContainer;
		m_currentContent.transform.localPosition = Vector3.zero;
		m_currentContent.TabType = tabIndex;
	}
	
	protected override void Start()
	{
		base.Start();
		m_tabRadioBtns[0].Value = true;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}
	
	public override void Close()
	{
		Destroy(gameObject);
	}
}
