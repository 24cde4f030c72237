/*
 * Shows one row of the review list from an ArmyApply, a callback and an index. A null ArmyApply
 * turns the row into a placeholder that shows a padded prompt in the second label. Here the
 * callback fires on tap, while select and deselect only swap the bg and sel sprites. Awake
 * resolves every child by name and must run before SetData.
 */
using UnityEngine;
using System;
using ixtador;

public class MWGridListItem_MyArmyAudit : MWGridListItem {

    PackedSprite m_bg;
	PackedSprite m_sel;
	MWSuperLabel m_text1;
    MWSuperLabel m_text2;
    MWSuperLabel m_text3;
    MWSuperLabel m_text4;
	
	

	protected override void Awake()
	{
		base.Awake();
		
		m_bg = transform.Find("bg").GetComponent<PackedSprite>();
		m_sel = transform.Find("sel").GetComponent<PackedSprite>();
		m_text1 = transform.Find("text1").GetComponent<MWSuperLabel>();
        m_text2 = transform.Find("text2").GetComponent<MWSuperLabel>();
        m_text3 = transform.Find("text3").GetComponent<MWSuperLabel>();
        m_text4 = transform.Find("text4").GetComponent<MWSuperLabel>();
		
		m_sel.renderer.enabled = false;
		m_bg.renderer.enabled = true;
	}
	
	
	protected override void Start()
	{
		base.Start();
	}
	
	ArmyApply m_armyApply;
    System.Action<ArmyApply, int> m_callback;
    int m_index;
	/// <summary>
	/// Expects data as [ArmyApply, Action&lt;ArmyApply,int&gt;, int]. The index is stored only so
	/// it can be handed back to the callback.
	/// </summary>
	public override void SetData (object[] data)
	{
		m_armyApply = (ArmyApply)data[0];
        m_callback = (System.Action<ArmyApply, int>)data[1];
        m_index = (int)data[2];
		if(m_armyApply == null){
			m_text1.Text = string.Empty;
			// The leading spaces shift the prompt along the row, since the other three labels are
			// blank.
			m_text2.Text = GUIColors.C1 + "                               点击查看更多审核列表...";
			m_text3.Text = string.Empty;
			m_text4.Text = string.Empty;
		}else{
			m_text1.Text = GUIColors.C1 + m_armyApply.m_name.ToString();
			m_text2.Text = GUIColors.C1 + m_armyApply.m_level;
			m_text3.Text = GUIColors.C1 + m_armyApply.m_rank;
			m_text4.Text = GUIColors.C1 + MWGUIStringUtility.GetBeforeTimeDes(m_armyApply.m_time);
		}
		// Reset the highlight on every bind, so newly bound data never appears selected.
		m_sel.renderer.enabled = false;
		m_bg.renderer.enabled = true;
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public override void OnSelect ()
	{
		m_bg.renderer.enabled = false;
		m_sel.renderer.enabled = true;
	}

    public override void OnTap()
    {
        // Tapping the placeholder passes null with its index, so the callback must handle a null
        // ArmyApply.
        m_callback(m_armyApply, m_index);
    }
	
	public override void OnDeselect ()
	{
		m_bg.renderer.enabled = true;
		m_sel.renderer.enabled = false;
	}
	
	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			m_bg.ClippingRect = clippingRect;
			m_sel.ClippingRect = clippingRect;
			m_text1.ClippingRect = clippingRect;
            m_text2.ClippingRect = clippingRect;
            m_text3.ClippingRect = clippingRect;
            m_text4.ClippingRect = clippingRect;
		}
	}
	
	public override bool CanSelect {
		get {
			return true;
		}
	}

	
	
}
