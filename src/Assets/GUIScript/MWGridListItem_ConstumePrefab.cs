/*
 * Shows one costume tile with an icon, a cost and a selection highlight. The icon is cloned from
 * m_icoPrefab in Awake, so the prefab must be assigned first. SetData supplies the costume and a
 * callback, and tapping passes the costume ID to that callback.
 */
using UnityEngine;
using System;

public class MWGridListItem_ConstumePrefab : MWGridListItem {
	
	public MWIconSprite	m_icoPrefab;

	private SpriteText	m_cost;
	private PackedSprite	m_select;
	private PackedSprite	m_bgIcon;

	private MWIconSprite	m_icon;

	private Action<int> m_callBack;
	private	int			m_id;

	#region override_methods
	protected override void Awake ()
	{
		base.Awake ();
		m_cost = GetComp<SpriteText> ("cost");
		m_select = GetComp<PackedSprite> ("select");
		m_bgIcon = GetComp<PackedSprite> ("bgIcon");

		//动态添加icon
		m_icon = Instantiate (m_icoPrefab) as MWIconSprite;
		m_icon.transform.parent = transform;
		m_icon.transform.localPosition = new Vector3 (16f,-12f,-2f);
	}
	protected override void Start ()
	{
		base.Start ();

	}
	
	public override void SetData (object[] data)
	{
		CostumeData costumeData = (CostumeData)data [0];
		// The callback may be null; OnTap then does nothing.
		m_callBack = (Action<int>)data [1];
		//图片icon

		m_icon.SetIcon(costumeData.m_icon);
		
		//费用
		m_cost.Text = costumeData.GetCostDes();

		//时装id
		m_id = costumeData.m_id;
		
		//当前是否选中的状态
		m_select.Hide (true);
	}
	
	public override void OnSelect ()
	{
		base.OnSelect ();
		m_select.Hide (false);
	}
	
	public override void OnTap ()
	{
		base.OnTap ();
		if (m_callBack != null) {
			m_callBack (m_id);
		}
	}
	
	public override void OnDeselect ()
	{
		base.OnDeselect ();
		m_select.Hide (true);
	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			// The icon takes a plain Rect rebuilt from the Rect3D, while the other widgets take
			// the Rect3D.
			m_icon.ClippingRect  = rect.GetRect();
			m_select.ClippingRect  = rect;
			m_bgIcon.ClippingRect = rect;
			m_cost.ClippingRect = rect;
		}
	}
	
	
	protected override void Update ()
	{
		base.Update ();
	}
	#endregion
	
}
