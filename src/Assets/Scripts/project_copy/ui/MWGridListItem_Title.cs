/*
 * Shows one title in a title list, with four background sprites chosen by whether the title is
 * unlocked and whether it is selected, plus a marker for titles not yet viewed. The marker reads a
 * shared dictionary in Globals.PPM keyed by title id. A tap sets the entry to false, so the marker
 * stays off when the list is redrawn. Selection passes the TitleInfo to the callback from SetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MWGridListItem_Title : MWGridListItem
{
	public PackedSprite m_bg;

	public PackedSprite m_sel;

	public PackedSprite m_bgGray;

	public PackedSprite m_selGray;

	public MWSuperLabel m_text;

	public PackedSprite m_new;

	private PackedSprite m_nowImg;

	private TitleInfo m_titleInfo;

	private Action<TitleInfo> m_callBack;

	protected override void Awake()
	{
		base.Awake();
		this.m_text.Text = string.Empty;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		// Layout of data: [0] TitleInfo, [1] Action<TitleInfo>. The displayed name comes from the
		// global title table, not from TitleInfo.
		this.m_titleInfo = (TitleInfo)data[0];
		this.m_callBack = (Action<TitleInfo>)data[1];
		this.m_text.Text = Globals.Instance.TitleTable.GetTitleName(this.m_titleInfo.m_titleId);
		this.ShowSelectBtn(false);
		Dictionary<int, bool> newTitle = Globals.PPM.m_newTitle;
		// A missing key counts as not new.
		if (newTitle.ContainsKey(this.m_titleInfo.m_titleId) && newTitle[this.m_titleInfo.m_titleId])
		{
			this.m_new.Hide(false);
		}
		else
		{
			this.m_new.Hide(true);
		}
	}

	public override void OnTap()
	{
		Dictionary<int, bool> newTitle = Globals.PPM.m_newTitle;
		if (newTitle.ContainsKey(this.m_titleInfo.m_titleId) && newTitle[this.m_titleInfo.m_titleId])
		{
			// The key is kept with the value false rather than removed.
			newTitle[this.m_titleInfo.m_titleId] = false;
			this.m_new.Hide(true);
		}
	}

	public override void OnSelect()
	{
		this.ShowSelectBtn(true);
		this.m_callBack(this.m_titleInfo);
	}

	public override void OnDeselect()
	{
		this.ShowSelectBtn(false);
	}

	private void ShowSelectBtn(bool bSelect)
	{
		// All four are hidden first, so exactly one is visible after the branch below.
		this.m_bg.Hide(true);
		this.m_bgGray.Hide(true);
		this.m_sel.Hide(true);
		this.m_selGray.Hide(true);
		if (this.m_titleInfo.m_bUnlock)
		{
			if (bSelect)
			{
				this.m_sel.Hide(false);
			}
			else
			{
				this.m_bg.Hide(false);
			}
		}
		else if (bSelect)
		{
			this.m_selGray.Hide(false);
		}
		else
		{
			this.m_bgGray.Hide(false);
		}
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_sel.ClippingRect = clippingRect;
			this.m_bgGray.ClippingRect = clippingRect;
			this.m_selGray.ClippingRect = clippingRect;
			this.m_bg.ClippingRect = clippingRect;
			this.m_text.ClippingRect = clippingRect;
			this.m_new.ClippingRect = clippingRect;
		}
	}
}
