/*
 * Shows one battle-failure reason, read from slot 0 as a lock type. Selecting the row passes that
 * type to the callback from slot 1.
 */
using UnityEngine;
using System;

/// <summary>
/// 失败原因Item
/// </summary>
public class MWGridListItem_FailItem : MWGridListItem {
	
	private SpriteText 	m_textT;
	
	private Action<UILockType> 			m_callBack;
	private UILockType					m_type;
	
	// Use this for initialization
	protected override void Awake () {
		base.Awake ();
		m_textT = this.GetComp<SpriteText> ("text");
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();


	}
	
	public override void SetData (object[] data)
	{
		m_type = (UILockType)((int)data[0]);
		
		m_textT.Text = GUIColors.C1 + MWGUIStringUtility.GetBattleFailDesByType(m_type);
		
		m_callBack 		= (Action<UILockType>)data[1];

	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			
			m_textT.ClippingRect					= rect;
		}
	}
	public override void OnSelect ()
	{
		base.OnSelect ();

		m_callBack(m_type);
	}
	
	public override void OnDeselect()
	{
		base.OnDeselect ();
		
	}
}
