/*
 * Shows the login message text, split on '$', as list entries, and keeps a toggle in PlayerPrefs
 * under "tsz_LoginMessageCheck". Both buttons save the toggle state and then close the page.
 */
using UnityEngine;

public class UI_LoginMessage : MWGUIPageMobile 
{

	public MWGridList m_list;
	public UIButton m_closeBtn;
	public UIButton m_okBtn;
	public UIStateToggleBtn m_togBtn;
	string m_message;
	
	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_LoginMessage);	
	}

	protected override void Start()
	{
		base.Start();
		m_closeBtn.SetValueChangedDelegate(
			ui=> { SetClose();});

		m_okBtn.SetValueChangedDelegate(
			ui=> { SetClose();});

		m_togBtn.Text = GUIColors.C1 + "相同内容不再提示";
		m_list.AddPage();
		// If the key is missing, the toggle falls back to state 1.
		m_togBtn.SetToggleState(PlayerPrefs.GetInt("tsz_LoginMessageCheck",1));
		// Each '$' starts a new entry, so "a$b" gives two rows.
		string[] strings = LocalLogic.m_loginString.Split('$');
		SetDatas(strings);

	}

	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SetDatas(string[] list)
	{
		for (int i = 0; i < list.Length; i++) 
		{
			string s = list[i];
			m_list.AddItem(0,s);
		}
	}

	void SetClose()
	{
		// Saved here so the next opening restores the same toggle state.
		PlayerPrefs.SetInt("tsz_LoginMessageCheck",m_togBtn.StateNum);
		Close();
	}
}
