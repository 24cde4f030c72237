/*
 * Shows a panel with three currency displays and two tabs, and builds each tab's content from a
 * prefab. When a tab is selected, its prefab is instantiated as a child of the page; when the tab
 * is deselected, the object stored in m_currentContent is destroyed. That one field is the only
 * state the two tab handlers share.
 */
using UnityEngine;

public class UI_Star : MWGUIPageMobile
{
	public RmbPrefab m_rmbPrefab;
	public MoneyPrefab m_moneyPrefab;
	public StarPrefab m_starPrefab;
	
	public GameObject m_xingXiangPrefab;
	public GameObject m_xingZuoPrefab;
	public UIRadioBtn m_tab0;
	public UIRadioBtn m_tab1;
	public UIButton m_closeBtn;

	/// <summary>
	/// Content object of the most recently selected tab. A tab's select handler writes it and its
	/// deselect handler destroys it.
	/// </summary>
	GameObject m_currentContent;
	protected virtual void Awake()
	{
		base.Awake();
		// Puts the page origin at the top-left of the standard screen: x is minus half the width,
		// y is plus half the height, and z is the page's own GUI layer.
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Star);
		
		RmbPrefab rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
		rmb.transform.parent = GetComp<Transform>("contents");
		// The three displays sit in one row 180 units apart (x = 320, 500, 680), each at z -0.1 so
		// it is drawn slightly in front of "contents".
		rmb.transform.localPosition = new Vector3(320, -34, -.1f);
		rmb.ShowText(true);
		
		MoneyPrefab money = Instantiate(m_moneyPrefab) as MoneyPrefab;
		money.transform.parent = GetComp<Transform>("contents");
		money.transform.localPosition = new Vector3(500, -34, -.1f);
		money.ShowText(true);
		
		StarPrefab star = Instantiate(m_starPrefab) as StarPrefab;
		star.transform.parent = GetComp<Transform>("contents");
		star.transform.localPosition = new Vector3(680, -34, -.1f);
		star.ShowText(true);
	}

	protected virtual void Start()
	{
		base.Start();
		m_closeBtn.SetValueChangedDelegate(ui=>{
			Close();
		});
		m_tab0.SetValueChangedDelegate(ui=>{
			if (m_tab0.Value)
			{
				m_currentContent = Instantiate(m_xingXiangPrefab) as GameObject;
				m_currentContent.transform.parent = transform;
				m_currentContent.transform.localPosition = new Vector3(0, 0, -1);
			}
			else
			{
				Destroy(m_currentContent.gameObject);
			}
		});
		m_tab1.SetValueChangedDelegate(ui=>{
			if (m_tab1.Value)
			{
				m_currentContent = Instantiate(m_xingZuoPrefab) as GameObject;
				m_currentContent.transform.parent = transform;
				m_currentContent.transform.localPosition = new Vector3(0, 0, -1);
			}
			else
			{
				Destroy(m_currentContent.gameObject);
			}
		});
		// Runs after both tab delegates are attached, so if setting Value raises the value-changed
		// delegate, the first tab's content gets created.
		m_tab0.Value = true;
	}

	protected virtual void Update()
	{
		base.Update();
	}
	
	protected virtual void OnDestroy()
	{
		base.OnDestroy();
	}
}
