/*
 * Shows one cutscene dialogue box. Awake sizes the text width and parks the box at z -10000. The
 * caller sets Direction, TalkText, NameText, m_npcPicName and m_onClick, then calls Run. Run
 * starts Proc, which loads the optional NPC picture from the "NPCPics" bundle, moves the box to
 * its dialogue depth and wires the button. A click invokes m_onClick and destroys the box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_CutSceneTalk : MWGUIPageMobile
{

	public SpriteText m_talkText;
	public SpriteText m_nameText;
	public UIButton m_btn;
	public PackedSprite m_frame;
	public MWSimpleSprite m_bg;
	public Transform m_clickSign;
	public Transform m_pic;
	public Transform m_text;
	
	/// <summary>
	/// Stays at the default char until Direction is set; the layout is applied only by the setter.
	/// </summary>
	char m_dir;
	public Action m_onClick;
	
	public string m_npcPicName;
	
	protected override void Awake()
	{
		base.Awake();
		// Leaves room for the portrait frame plus a 20-unit margin; for example, a screen width of
		// 960 and a frame width of 200 give 740.
		m_talkText.maxWidth = MWGUIManagerMobile.ScreenSize.x - m_frame.width - 20f;
		// The box stays at this depth until Proc finishes loading.
		transform.localPosition = new Vector3(0f, 0f, -10000f);
	}
	
	protected override void Start ()
	{
		base.Start ();

	}
	
	protected override void Update ()
	{
		base.Update ();
	}
	
	IEnumerator Proc()
	{
		bool picOk = false;
		if(!string.IsNullOrEmpty(m_npcPicName))
		{
			// picOk is set even when the loaded object is null, so the wait below ends and the box
			// shows without a picture.
			var ie = Globals.Instance.BundleManager.GetLoader("NPCPics", m_npcPicName, true, (UnityEngine.Object obj)=>{
				if(obj == null)
				{
					picOk = true;
					return;
				}
				GameObject go = Instantiate(obj) as GameObject;
				
				SpriteRoot sr = go.GetComponent<SpriteRoot>();
				
				go.transform.parent = m_pic.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				picOk = true;
			});
			// Advances the loader one step per frame.
			while(ie.MoveNext())
				yield return null;
		}
		else
			picOk = true;
		
		// Keeps waiting in case the callback has not run by the time the loader finishes.
		while(!picOk)
			yield return null;
		
		transform.localPosition = new Vector3(0f, 0f, MWGUIManagerMobile.m_guiz_CutsceneTalk);
		m_bg.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y + m_bg.m_size.y, 0f);
		// The button is wired only after loading, so clicks before that do nothing.
		m_btn.SetValueChangedDelegate((obj)=>{
			if(m_onClick != null)
				m_onClick();
			// Destroys the whole box after the callback, so each box handles a single click.
			Destroy(gameObject);
		});
	}
	
	public void Run()
	{
		StartCoroutine(Proc());
	}
	
	/// <summary>
	///   l - to left *DEFAULT*
	///   r - to right
	/// </summary>
	public char Direction
	{
		get { return m_dir; }
		set
		{
			// Only 'l' selects the left layout; any other value uses the right layout.
			if(value =='l')
			{
				m_text.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x+m_frame.width, -MWGUIManagerMobile.ScreenHalfSize.y + m_bg.m_size.y, -1f);
				m_clickSign.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 20f, -MWGUIManagerMobile.ScreenHalfSize.y+20f, -1f);
				m_frame.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + m_frame.width, -MWGUIManagerMobile.ScreenHalfSize.y, -1f);
				m_pic.localPosition = new Vector3(-244f, 326f, -1f);
				// The -1 x scale mirrors the portrait horizontally.
				m_pic.localScale = new Vector3(-1f, 1f, 1f);
			}
			else
			{
				m_text.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y + m_bg.m_size.y, -1f);
				m_clickSign.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x-m_frame.width - 20f, -MWGUIManagerMobile.ScreenHalfSize.y+20f, -1f);
				m_frame.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y, -1f);
				m_pic.localPosition = new Vector3(-6f, 326f, -1f);
				m_pic.localScale = new Vector3(1f, 1f, 1f);
			}
			m_dir = value;
		}
	}

	/// <summary>
	///   Set <c>TalkText</c> to change the text in the talk box
	/// </summary>
	public string TalkText
	{
		set
		{
			// Each assignment prefixes the C1 color code before the text.
			m_talkText.Text = GUIColors.C1 + value;
		}
	}
	
	/// <summary>
	///   Set <c>NameText</c> to change the displayed name
	/// </summary>
	public string NameText
	{
		set
		{
			m_nameText.Text = GUIColors.C1 + value;
		}
	}
	
}
