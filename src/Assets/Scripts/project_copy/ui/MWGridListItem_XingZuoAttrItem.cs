/*
 * Displays one attribute row from four strings and reports its slot index through the callback
 * when tapped, while selection only toggles the highlight sprite. Awake, Start and Update do not
 * call the base class.
 */
using System;
using UnityEngine;

public class MWGridListItem_XingZuoAttrItem : MWGridListItem
{
	public PackedSprite m_bg;

	public PackedSprite m_sel;

	public SpriteText m_name;

	public SpriteText m_value;

	public SpriteText m_num;

	public SpriteText m_type;

	private int m_slot;

	public Action<int> m_callBack;

	protected override void Awake()
	{
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
	}

	public override void SetData(object[] data)
	{
		// Layout of data: [0] slot index, [1] name (prefixed with color C1), [2] type, [3] value,
		// [4] num text, [5] Action<int> or null.
		this.m_slot = (int)data[0];
		this.m_name.Text = GUIColors.C1 + (string)data[1];
		this.m_type.Text = (string)data[2];
		this.m_value.Text = (string)data[3];
		this.m_num.Text = (string)data[4];
		this.m_callBack = (Action<int>)data[5];
		this.m_sel.Hide(true);
	}

	public override void OnTap()
	{
		// With a null callback a tap does nothing.
		if (this.m_callBack != null)
		{
			this.m_callBack(this.m_slot);
		}
	}

	public override void OnSelect()
	{
		this.m_sel.Hide(false);
	}

	public override void OnDeselect()
	{
		this.m_sel.Hide(true);
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_bg.ClippingRect = clippingRect;
			this.m_sel.ClippingRect = clippingRect;
			this.m_name.ClippingRect = clippingRect;
			this.m_value.ClippingRect = clippingRect;
			this.m_num.ClippingRect = clippingRect;
			this.m_type.ClippingRect = clippingRect;
		}
	}
}
