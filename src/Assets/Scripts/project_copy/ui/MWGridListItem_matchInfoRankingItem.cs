/*
 * Shows one ranking row with four text columns. SetData stores the rank from the first column, a
 * flag for the player's own row and a callback. Selection swaps the normal and selected
 * backgrounds by toggling their renderers and sends the rank and flag to the callback. CanSelect
 * is always true, and a tap does nothing.
 */
using System;
using UnityEngine;

public class MWGridListItem_matchInfoRankingItem : MWGridListItem
{
	private PackedSprite m_bg;

	private PackedSprite m_sel;

	private SpriteText m_text1;

	private SpriteText m_text2;

	private SpriteText m_text3;

	private SpriteText m_text4;

	private Action<int, bool> m_callback;

	private int m_rank;

	private bool m_bMe;

	protected override void Awake()
	{
		base.Awake();
		this.m_bg = this.GetComp<PackedSprite>("bg");
		this.m_sel = this.GetComp<PackedSprite>("bgSelect");
		this.m_text1 = this.GetComp<SpriteText>("text0");
		this.m_text1.Text = string.Empty;
		this.m_text2 = this.GetComp<SpriteText>("text1");
		this.m_text2.Text = string.Empty;
		this.m_text3 = this.GetComp<SpriteText>("text2");
		this.m_text3.Text = string.Empty;
		this.m_text4 = this.GetComp<SpriteText>("text3");
		this.m_text4.Text = string.Empty;
		// Starts in the unselected look: only the normal background renders.
		this.m_sel.renderer.enabled = false;
		this.m_bg.renderer.enabled = true;
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void SetData(object[] data)
	{
		// Layout of data: [0]-[3] column values, [4] bool for the player's own row, [5]
		// Action<int, bool>. data[0] is also unboxed as the rank, so it must be a boxed int.
		this.m_callback = (Action<int, bool>)data[5];
		this.m_text1.Text = GUIColors.C1 + data[0];
		this.m_text2.Text = GUIColors.C1 + data[1];
		this.m_text3.Text = GUIColors.C1 + data[2];
		this.m_text4.Text = GUIColors.C1 + data[3];
		this.m_rank = (int)data[0];
		this.m_bMe = (bool)data[4];
		// A cell filled again starts unselected.
		this.m_sel.renderer.enabled = false;
		this.m_bg.renderer.enabled = true;
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void OnTap()
	{
	}

	public override void OnSelect()
	{
		this.m_bg.renderer.enabled = false;
		this.m_sel.renderer.enabled = true;
		this.m_callback(this.m_rank, this.m_bMe);
	}

	public override void OnDeselect()
	{
		this.m_bg.renderer.enabled = true;
		this.m_sel.renderer.enabled = false;
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_bg.ClippingRect = clippingRect;
			this.m_sel.ClippingRect = clippingRect;
			this.m_text1.ClippingRect = clippingRect;
			this.m_text2.ClippingRect = clippingRect;
			this.m_text3.ClippingRect = clippingRect;
			this.m_text4.ClippingRect = clippingRect;
		}
	}

	public override bool CanSelect
	{
		get
		{
			return true;
		}
	}
}
