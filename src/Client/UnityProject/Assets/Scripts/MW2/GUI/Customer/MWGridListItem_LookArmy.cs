/*
 * Displays one read-only member row from an ArmyMember: name, level, post, rank, total points and
 * a formatted m_logTime. Awake resolves the line sprite and six labels by child name and clears
 * each label, so a row that was never bound shows nothing. The selection and tap handlers do
 * nothing, although CanSelect still reports true.
 */
using UnityEngine;
using ixtador;

public class MWGridListItem_LookArmy : MWGridListItem
{
	PackedSprite m_line;
	MWSuperLabel m_text1;
	MWSuperLabel m_text2;
	MWSuperLabel m_text3;
	MWSuperLabel m_text4;
	MWSuperLabel m_text5;
	MWSuperLabel m_text6;
	
	protected override void Awake()
	{
		base.Awake();
		m_line = transform.Find("line").GetComponent<PackedSprite>();
		m_text1 = transform.Find("text1").GetComponent<MWSuperLabel>();
		m_text1.Text = string.Empty;
		m_text2 = transform.Find("text2").GetComponent<MWSuperLabel>();
		m_text2.Text = string.Empty;
		m_text3 = transform.Find("text3").GetComponent<MWSuperLabel>();
		m_text3.Text = string.Empty;
		m_text4 = transform.Find("text4").GetComponent<MWSuperLabel>();
		m_text4.Text = string.Empty;
		m_text5 = transform.Find("text5").GetComponent<MWSuperLabel>();
		m_text5.Text = string.Empty;
		m_text6 = transform.Find("text6").GetComponent<MWSuperLabel>();
		m_text6.Text = string.Empty;
	}
	
	
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
	}
	
	ArmyMember m_armyMember;
	public override void SetData (object[] data)
	{
		// Only data[0] is read. A null member throws NullReferenceException at the first field
		// access.
		m_armyMember = (ArmyMember)data[0];
		m_text1.Text = GUIColors.C1 + m_armyMember.m_name.ToString();
		m_text2.Text = GUIColors.C1 + m_armyMember.m_level;
		m_text3.Text = GUIColors.C1 + m_armyMember.m_post;
		m_text4.Text = GUIColors.C1 + m_armyMember.m_rank;
		m_text5.Text = GUIColors.C1 + m_armyMember.m_totalPoint;
		// Only this label formats its value through MWGUIStringUtility; the others append raw
		// fields after the colour prefix.
		m_text6.Text = GUIColors.C1 + MWGUIStringUtility.GetBeforeTimeDes(m_armyMember.m_logTime);
	}
	
	public override void OnTap ()
	{
	}
	
	public override void OnSelect ()
	{
	}
	
	public override void OnDeselect ()
	{
	}
	
	/// <summary>
	/// The line and all six labels share one Rect3D built from the incoming Rect.
	/// </summary>
	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			m_line.ClippingRect = clippingRect;
			m_text1.ClippingRect = clippingRect;
			m_text2.ClippingRect = clippingRect;
			m_text3.ClippingRect = clippingRect;
			m_text4.ClippingRect = clippingRect;
			m_text5.ClippingRect = clippingRect;
			m_text6.ClippingRect = clippingRect;
		}
	}
	
	public override bool CanSelect {
		get {
			return true;
		}
	}

	
	
}
