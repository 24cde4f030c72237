/*
 * Shows one item that is either unlocked, drawn as an icon, or locked, drawn as text. CanSelect
 * and OnTap both depend on m_unlock, so a locked item can neither be selected nor call back with
 * its id.
 */
using System;
using UnityEngine;

public class MWGridListItem_XingZuoItem : MWGridListItem
{
	public PackedSprite m_iconPrefab;

	public PackedSprite m_bg;

	public PackedSprite m_sel;

	public SpriteText m_text;

	private PackedSprite m_icon;

	private int m_id;

	private bool m_unlock;

	public Action<int> m_callBack;

	protected override void Awake()
	{
		// Awake does not call base.Awake; it only creates the icon instance under this item.
		this.m_icon = (UnityEngine.Object.Instantiate(this.m_iconPrefab) as PackedSprite);
		this.m_icon.transform.parent = base.transform;
		this.m_icon.transform.localPosition = new Vector3(72.5f, -72.5f, -2f);
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
	}

	public override void SetData(object[] data)
	{
		// Layout of data: [0] unlocked flag, [1] the icon animation name when unlocked or the
		// label text when locked, [2] id, [3] Action<int>.
		this.m_unlock = (bool)data[0];
		string text = (string)data[1];
		this.m_id = (int)data[2];
		this.m_callBack = (Action<int>)data[3];
		if (this.m_unlock)
		{
			this.m_icon.Hide(false);
			this.m_icon.PlayAnim(text);
			this.m_text.Text = string.Empty;
		}
		else
		{
			this.m_text.Text = text;
			this.m_icon.Hide(true);
		}
		this.m_callBack = (Action<int>)data[3];
		this.m_sel.Hide(true);
	}

	public override void OnTap()
	{
		// A locked item ignores taps even though its callback is stored.
		if (this.m_unlock)
		{
			this.m_callBack(this.m_id);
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
			this.m_text.ClippingRect = clippingRect;
			if (this.m_icon != null)
			{
				this.m_icon.ClippingRect = clippingRect;
			}
		}
	}

	public override bool CanSelect
	{
		get
		{
			return this.m_unlock;
		}
	}
}
