/*
 * Renders one row of an army-list grid from an ArmyListInfo, a callback and a row index passed in
 * through SetData. A null info turns the row into a placeholder that shows only a fixed prompt in
 * the third label. Selecting swaps the bg sprite for the sel sprite and reports the stored info
 * and index to the callback; deselecting swaps them back. Awake must run before SetData, because
 * it resolves the child sprites and labels by name.
 */
using UnityEngine;
using System;
using ixtador;

public class MWGridListItem_JunTuan : MWGridListItem
{
	/// <summary>
	/// Normal background, shown whenever the row is not selected.
	/// </summary>
	PackedSprite m_bg;
	/// <summary>
	/// Highlight sprite, shown only between OnSelect and OnDeselect.
	/// </summary>
	PackedSprite m_select;
	MWSuperLabel m_text1;
	MWSuperLabel m_text2;
	MWSuperLabel m_text3;
	MWSuperLabel m_text4;
	MWSuperLabel m_text5;
	
	

	protected override void Awake()
	{
		base.Awake();
		
		m_bg = transform.Find("bg").GetComponent<PackedSprite>();
		m_select = transform.Find("sel").GetComponent<PackedSprite>();
		m_text1 = transform.Find("text1").GetComponent<MWSuperLabel>();
        m_text2 = transform.Find("text2").GetComponent<MWSuperLabel>();
        m_text3 = transform.Find("text3").GetComponent<MWSuperLabel>();
        m_text4 = transform.Find("text4").GetComponent<MWSuperLabel>();
        m_text5 = transform.Find("text5").GetComponent<MWSuperLabel>();
		
		// Start unhighlighted so only a selected row shows the sel sprite.
		m_select.renderer.enabled = false;
		m_bg.renderer.enabled = true;
	}
	
	
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
	}
	
	System.Action<ArmyListInfo, int> m_callback;
	ArmyListInfo m_info;
	int m_index;
	/// <summary>
	/// Expects data as [info, callback, index]. A wrong type in any slot throws
	/// InvalidCastException, and fewer than three entries throw IndexOutOfRangeException.
	/// </summary>
	public override void SetData (object[] data)
	{
        m_info = (ArmyListInfo)data[0];
		m_callback = (System.Action<ArmyListInfo, int>)data[1];
		m_index = (int)data[2];
		if(m_info == null){
			m_text1.Text = string.Empty;
			m_text2.Text = string.Empty;
			m_text3.Text = GUIColors.C1 + "  点击查看更多公会...";
			m_text4.Text = string.Empty;
			m_text5.Text = string.Empty;
		}else{
			m_text1.Text = GUIColors.C1 + m_info.m_rank.ToString();
			m_text2.Text = GUIColors.C1 + m_info.m_name.ToString();
			m_text3.Text = GUIColors.C1 + m_info.m_leaderName.ToString();
			m_text4.Text = GUIColors.C1 + m_info.m_level;
			m_text5.Text = GUIColors.C1 + m_info.m_playerNum;
		}
		// Reset the highlight on every bind, so a row that was selected before getting new data
		// shows as unselected.
		m_select.renderer.enabled = false;
		m_bg.renderer.enabled = true;
	}
	
	public override void OnTap ()
	{
	}
	
	public override void OnSelect ()
	{
		m_bg.renderer.enabled = false;
		m_select.renderer.enabled = true;
		// Passes the info as stored, so the placeholder row reports null together with its index.
		m_callback(m_info, m_index);
	}
	
	public override void OnDeselect ()
	{
		m_bg.renderer.enabled = true;
		m_select.renderer.enabled = false;
	}
	
	/// <summary>
	/// Every child visual gets the same Rect3D, so the whole row is clipped to one rectangle
	/// together.
	/// </summary>
	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			m_bg.ClippingRect = clippingRect;
			m_select.ClippingRect = clippingRect;
			m_text1.ClippingRect = clippingRect;
            m_text2.ClippingRect = clippingRect;
            m_text3.ClippingRect = clippingRect;
            m_text4.ClippingRect = clippingRect;
            m_text5.ClippingRect = clippingRect;
		}
	}
	
	public override bool CanSelect {
		get {
			return true;
		}
	}

	
	
}
