/*
 * Draws one talent cell in one of two shapes: talents with a skill id use the circle background
 * under bg1, and the rest use the square one under bg0. Each background has four images: img0
 * normal, img2 grayed, img1 selected and img3 selected-grayed. ShowCircle, ShowSquare and
 * ShowSelect pick among them using m_bCircle and m_bGray, which SetData sets, and m_bSelect
 * survives SetData so a reused selected cell redraws its highlight. Selection calls back with the
 * talent id, while a tap only reaches a separate callback that square talents supply.
 */
using System;
using UnityEngine;

public class MWGridListItem_Talent : MWGridListItem
{
	public PackedSprite m_iconPrefab;

	private PackedSprite m_circleImg0;

	private PackedSprite m_circleImg1;

	private PackedSprite m_circleImg2;

	private PackedSprite m_circleImg3;

	private PackedSprite m_squareImg0;

	private PackedSprite m_squareImg1;

	private PackedSprite m_squareImg2;

	private PackedSprite m_squareImg3;

	private SpriteText m_textT;

	private PackedSprite m_icon;

	private Action<int> m_callBack;

	private int m_talentID;

	private bool m_bCircle;

	private bool m_bGray;

	private bool m_bSelect;

	private Action m_onTapCallback;

	protected override void Awake()
	{
		base.Awake();
		this.m_bSelect = false;
		this.m_circleImg0 = this.GetComp<PackedSprite>("bg1/img0");
		this.m_circleImg1 = this.GetComp<PackedSprite>("bg1/img1");
		this.m_circleImg2 = this.GetComp<PackedSprite>("bg1/img2");
		this.m_circleImg3 = this.GetComp<PackedSprite>("bg1/img3");
		this.m_squareImg0 = this.GetComp<PackedSprite>("bg0/img0");
		this.m_squareImg1 = this.GetComp<PackedSprite>("bg0/img1");
		this.m_squareImg2 = this.GetComp<PackedSprite>("bg0/img2");
		this.m_squareImg3 = this.GetComp<PackedSprite>("bg0/img3");
		this.m_textT = this.GetComp<SpriteText>("text");
		this.m_icon = (UnityEngine.Object.Instantiate(this.m_iconPrefab) as PackedSprite);
		this.m_icon.transform.parent = base.transform;
		this.m_icon.transform.localPosition = new Vector3(30f, -16f, -0.5f);
		// The two selected images start hidden; ShowSelect is what reveals them.
		this.m_circleImg1.Hide(true);
		this.m_circleImg3.Hide(true);
		this.m_squareImg1.Hide(true);
		this.m_squareImg3.Hide(true);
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
		// Cleared first, so only a square talent, which sets it again below, keeps a tap callback.
		this.m_onTapCallback = null;
		this.m_talentID = (int)data[0];
		// An id of 0 or below is an empty cell: every image is hidden, and with no callback
		// CanSelect becomes false.
		if (this.m_talentID <= 0)
		{
			this.HideAll(true);
			this.m_callBack = null;
			this.m_bCircle = false;
			this.m_bGray = false;
			return;
		}
		// For a real talent: [1] Action<int> for selection, [2] TalentInfo, [3] true if active,
		// and for square talents only, [4] an Action for taps.
		this.m_callBack = (Action<int>)data[1];
		TalentInfo talentInfo = (TalentInfo)data[2];
		bool flag = (bool)data[3];
		this.m_bGray = !flag;
		this.m_icon.Hide(false);
		this.m_textT.Hide(false);
		// An inactive talent plays the icon animation whose name has the _h suffix, and its frame
		// uses the grayed images via m_bGray.
		this.m_icon.PlayAnim((!flag) ? (talentInfo.m_data.m_icon + "_h") : talentInfo.m_data.m_icon);
		if (talentInfo.m_data.m_skillID > 0)
		{
			this.m_bCircle = true;
			this.ShowCircle(this.m_bGray);
			if (flag)
			{
				this.m_textT.Text = GUIColors.C1 + "已激活";
			}
			else
			{
				this.m_textT.Text = GUIColors.C1 + " 未激活";
			}
		}
		else
		{
			this.m_onTapCallback = (Action)data[4];
			this.m_bCircle = false;
			this.ShowSquare(this.m_bGray);
			// Square talents show level over maximum points, e.g. 3/5.
			this.m_textT.Text = string.Format("{0}{1}/{2}", GUIColors.C1, talentInfo.m_lv, talentInfo.m_data.m_maxPoint);
		}
		// Redraws the highlight for the new shape and gray state when the cell was already
		// selected.
		if (this.m_bSelect)
		{
			this.ShowSelect(true);
		}
	}

	public override bool CanSelect
	{
		get
		{
			return this.m_callBack != null;
		}
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_circleImg0.ClippingRect = clippingRect;
			this.m_circleImg1.ClippingRect = clippingRect;
			this.m_circleImg2.ClippingRect = clippingRect;
			this.m_circleImg3.ClippingRect = clippingRect;
			this.m_squareImg0.ClippingRect = clippingRect;
			this.m_squareImg1.ClippingRect = clippingRect;
			this.m_squareImg2.ClippingRect = clippingRect;
			this.m_squareImg3.ClippingRect = clippingRect;
			this.m_textT.ClippingRect = clippingRect;
			this.m_icon.ClippingRect = clippingRect;
		}
	}

	public override void OnSelect()
	{
		base.OnSelect();
		this.ShowSelect(true);
		if (this.m_callBack != null)
		{
			this.m_callBack(this.m_talentID);
		}
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		this.ShowSelect(false);
	}

	private void HideAll(bool hide)
	{
		this.m_circleImg0.Hide(hide);
		this.m_circleImg1.Hide(hide);
		this.m_circleImg2.Hide(hide);
		this.m_circleImg3.Hide(hide);
		this.m_squareImg0.Hide(hide);
		this.m_squareImg1.Hide(hide);
		this.m_squareImg2.Hide(hide);
		this.m_squareImg3.Hide(hide);
		this.m_textT.Hide(hide);
		this.m_icon.Hide(hide);
	}

	private void ShowSelect(bool bShow)
	{
		// Hides the selected images of both shapes first, so a change of shape or gray state
		// leaves no stale highlight.
		this.m_bSelect = bShow;
		this.m_circleImg3.Hide(true);
		this.m_circleImg1.Hide(true);
		this.m_squareImg3.Hide(true);
		this.m_squareImg1.Hide(true);
		if (bShow)
		{
			if (this.m_bCircle)
			{
				if (this.m_bGray)
				{
					this.m_circleImg3.Hide(false);
				}
				else
				{
					this.m_circleImg1.Hide(false);
				}
			}
			else if (this.m_bGray)
			{
				this.m_squareImg3.Hide(false);
			}
			else
			{
				this.m_squareImg1.Hide(false);
			}
		}
	}

	private void ShowCircle(bool isGray)
	{
		// isGray switches between img0 and img2, and every square image is hidden so only one
		// shape shows.
		this.m_circleImg0.Hide(isGray);
		this.m_circleImg2.Hide(!isGray);
		this.m_squareImg0.Hide(true);
		this.m_squareImg1.Hide(true);
		this.m_squareImg2.Hide(true);
		this.m_squareImg3.Hide(true);
	}

	private void ShowSquare(bool isGray)
	{
		this.m_squareImg0.Hide(isGray);
		this.m_squareImg2.Hide(!isGray);
		this.m_circleImg0.Hide(true);
		this.m_circleImg1.Hide(true);
		this.m_circleImg2.Hide(true);
		this.m_circleImg3.Hide(true);
	}

	public override void OnTap()
	{
		// OnTap does not call base.OnTap; it logs the tap callback and runs it only when SetData
		// supplied one.
		UnityEngine.Debug.Log(this.m_onTapCallback);
		if (this.m_onTapCallback != null)
		{
			this.m_onTapCallback();
		}
	}
}
