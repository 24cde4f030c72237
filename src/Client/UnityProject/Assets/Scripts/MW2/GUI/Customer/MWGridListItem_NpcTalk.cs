/*
 * Shows one dialogue option as a button. SetData sets the label text and sets the button's
 * delegate to one that calls the given action. OnItemEnable and OnItemDisable switch whether the
 * button responds.
 */
using UnityEngine;
using System;
using ixtador;

public class MWGridListItem_NpcTalk : MWGridListItem {

	MWSuperLabel m_text;
	UIButton m_btn;

	protected override void Awake()
	{
		base.Awake();
		
		
		m_text = this.transform.Find("btn/text").GetComponent<MWSuperLabel>();
		m_btn = this.transform.Find("btn").GetComponent<UIButton>();
	}
	
	
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
	}
	
	public override void SetData (object[] data)
	{
		string text = (string)data[0];
        System.Action callbak = (System.Action)data[1];
		m_btn.SetValueChangedDelegate((o)=>{
			callbak();
		});
        // Re-enabled on every bind, so a row disabled earlier becomes clickable for its new
        // option.
        m_btn.controlIsEnabled = true;
		m_text.Text = text;
	}
	
	public override void OnSelect ()
	{
	}
	
	public override void OnDeselect ()
	{
	}
	
	public override void OnItemEnable ()
	{
		m_btn.controlIsEnabled = true;
	}
	
	public override void OnItemDisable ()
	{
		m_btn.controlIsEnabled = false;
	}
	
	/// <summary>
	/// The setter ignores the rectangle, so none of this row's children are clipped.
	/// </summary>
	public override Rect ClippingRect {
		set {
			
		}
	}



	
	
}
