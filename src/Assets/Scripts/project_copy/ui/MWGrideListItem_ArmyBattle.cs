/*
 * Shows one army battle result as a left and a right side, each with a name, an image and win or
 * fail markers, separated by a vs label. SetData takes an ArmyBattleResult and hands its win value
 * to SetArmyWin and both armies to SetArmyName.
 */
using UnityEngine;

public class MWGrideListItem_ArmyBattle : MWGridListItem
{
	private PackedSprite m_win0;

	private PackedSprite m_fail0;

	private PackedSprite m_img0;

	private SpriteText m_name0;

	private PackedSprite m_win1;

	private PackedSprite m_fail1;

	private PackedSprite m_img1;

	private SpriteText m_name1;

	private SpriteText m_vs;

	private ArmyBattleResult m_result;

	protected override void Awake()
	{
		base.Awake();
		this.m_win0 = base.transform.Find("win0").GetComponent<PackedSprite>();
		this.m_fail0 = base.transform.Find("fail0").GetComponent<PackedSprite>();
		this.m_img0 = base.transform.Find("img0").GetComponent<PackedSprite>();
		this.m_name0 = base.transform.Find("name0").GetComponent<SpriteText>();
		this.m_win1 = base.transform.Find("win1").GetComponent<PackedSprite>();
		this.m_fail1 = base.transform.Find("fail1").GetComponent<PackedSprite>();
		this.m_img1 = base.transform.Find("img1").GetComponent<PackedSprite>();
		this.m_name1 = base.transform.Find("name1").GetComponent<SpriteText>();
		this.m_vs = base.transform.Find("vs").GetComponent<SpriteText>();
	}

	protected override void Start()
	{
		base.Start();
		// The vs text is set once in Start; SetData never changes it.
		this.m_vs.Text = GUIColors.C5 + "vs";
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		this.m_result = (ArmyBattleResult)data[0];
		this.SetArmyWin(this.m_result.m_win);
		this.SetArmyName(this.m_result.m_left, true);
		this.SetArmyName(this.m_result.m_right, false);
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_win0.ClippingRect = clippingRect;
			this.m_fail0.ClippingRect = clippingRect;
			this.m_img0.ClippingRect = clippingRect;
			this.m_name0.ClippingRect = clippingRect;
			this.m_win1.ClippingRect = clippingRect;
			this.m_fail1.ClippingRect = clippingRect;
			this.m_img1.ClippingRect = clippingRect;
			this.m_name1.ClippingRect = clippingRect;
			this.m_vs.ClippingRect = clippingRect;
		}
	}

	/// <summary>
	/// Hides all four markers first. Then -1 marks the left side as winner and 1 the right side;
	/// any other value, such as 0, leaves all markers hidden.
	/// </summary>
	private void SetArmyWin(int win)
	{
		this.m_fail0.Hide(true);
		this.m_fail1.Hide(true);
		this.m_win0.Hide(true);
		this.m_win1.Hide(true);
		if (win == -1)
		{
			this.m_fail1.Hide(false);
			this.m_win0.Hide(false);
		}
		else if (win == 1)
		{
			this.m_fail0.Hide(false);
			this.m_win1.Hide(false);
		}
	}

	private void SetArmyName(ArmyBattleArmy army, bool bLeft)
	{
		// bLeft chooses the slot-0 sprites, and false chooses the slot-1 sprites.
		PackedSprite packedSprite = (!bLeft) ? this.m_img1 : this.m_img0;
		SpriteText spriteText = (!bLeft) ? this.m_name1 : this.m_name0;
		// A null army clears that side's name and hides its image, so a side can be empty.
		if (army == null)
		{
			spriteText.Text = string.Empty;
			packedSprite.Hide(true);
		}
		else
		{
			spriteText.Text = GUIColors.C1 + army.m_armyName;
			packedSprite.Hide(false);
		}
	}
}
