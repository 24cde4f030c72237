/*
 * Shows one stone slot of an equip page, where the slot is empty and locked, empty and open, or
 * holding a stone. SetData works out which case applies from its arguments and stores a callback
 * only for stones the bag says can be eaten. CanSelect reads that callback, so only those cells
 * can be selected, and OnSelect reports the stone, page, slot and equip index back. ShowLockIcon
 * and ShowNoIcon keep the lock and the no-marker from showing together.
 */
using System;
using UnityEngine;

public class MWGridListItem_StoneEquip : MWGridListItem
{
	public PackedSprite m_iconPrefab;

	private PackedSprite m_bgIcon;

	private PackedSprite m_icon;

	private PackedSprite m_lock;

	private SpriteText m_nameT;

	private PackedSprite m_selectIcon;

	private PackedSprite m_imgNo;

	private int m_page;

	private StoneInfo m_stone;

	private Action<StoneInfo, int, int, int> m_callBack;

	private int m_equipIndex;

	private int m_slot;

	protected override void Awake()
	{
		base.Awake();
		this.m_bgIcon = base.transform.Find("bg").GetComponent<PackedSprite>();
		this.m_lock = base.transform.Find("lock").GetComponent<PackedSprite>();
		this.m_nameT = base.transform.Find("name").GetComponent<SpriteText>();
		this.m_selectIcon = base.transform.Find("select").GetComponent<PackedSprite>();
		this.m_imgNo = base.transform.Find("imgNo").GetComponent<PackedSprite>();
		this.m_icon = (UnityEngine.Object.Instantiate(this.m_iconPrefab) as PackedSprite);
		this.m_icon.transform.parent = base.transform;
		this.m_icon.transform.localPosition = new Vector3(41.5f, -41.5f, -0.1f);
		this.m_icon.SetSize(70f, 70f);
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Layout of data: [0] page, [1] slot index, [2] a level value, [3] a callback, or null for an
	/// empty slot. A filled slot also has [4] StoneInfo, [5] equip index and [6] the owning
	/// UI_StoneBag.
	/// </summary>
	public override void SetData(object[] data)
	{
		this.m_page = (int)data[0];
		int num = (int)data[1];
		int num2 = (int)data[2];
		if (data[3] == null)
		{
			this.m_callBack = null;
			// Integer division sets how many slots are open. With data[2] = 25, 25/10 - 1 = 1, so
			// slots 0 and 1 stay open and slot 2 is locked, showing (2 + 1) * 10 = 30 plus the
			// level-unlock label.
			if (num2 / 10 - 1 < num)
			{
				this.ShowLockIcon(true);
				this.ShowNoIcon(false);
				this.m_nameT.Text = string.Format("{0}{1}{2}", GUIColors.C1, (num + 1) * 10, "级解锁");
			}
			else
			{
				this.ShowLockIcon(false);
				this.ShowNoIcon(false);
				this.m_nameT.Text = string.Empty;
			}
			MWGUITools.HideGameObject(this.m_icon.gameObject);
		}
		else
		{
			this.m_stone = (StoneInfo)data[4];
			this.m_equipIndex = (int)data[5];
			UI_StoneBag uI_StoneBag = (UI_StoneBag)data[6];
			// m_slot is only assigned for filled slots; empty ones never call back, so they do not
			// need it.
			this.m_slot = num;
			this.m_icon.PlayAnim(this.m_stone.m_data.m_icon);
			this.m_nameT.Text = string.Format("{0}{1}", MWGUIStringUtility.GetColorByStoneQuality(this.m_stone.m_data.m_quality), this.m_stone.m_data.m_name);
			MWGUITools.ShowGameObject(this.m_icon.gameObject, -0.1f);
			this.ShowLockIcon(false);
			// Stones the bag rejects get the no-marker and no callback, which also makes CanSelect
			// false for them.
			if (uI_StoneBag.CantBeEaten(this.m_stone))
			{
				this.m_callBack = null;
				this.ShowNoIcon(true);
			}
			else
			{
				this.ShowNoIcon(false);
				this.m_callBack = (Action<StoneInfo, int, int, int>)data[3];
			}
		}
		// Every path ends unhighlighted; OnSelect shows the highlight again.
		this.m_selectIcon.Hide(true);
	}

	public override void OnSelect()
	{
		base.OnSelect();
		this.m_selectIcon.Hide(false);
		if (this.m_callBack != null)
		{
			// The callback only exists for filled slots, so m_stone, m_slot and m_equipIndex are
			// the values from the latest filled SetData.
			this.m_callBack(this.m_stone, this.m_page, this.m_slot, this.m_equipIndex);
		}
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		this.m_selectIcon.Hide(true);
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
			this.m_bgIcon.ClippingRect = new Rect3D(value);
			this.m_selectIcon.ClippingRect = new Rect3D(value);
			this.m_lock.ClippingRect = new Rect3D(value);
			this.m_imgNo.ClippingRect = new Rect3D(value);
			this.m_nameT.ClippingRect = new Rect3D(value);
			if (this.m_icon != null)
			{
				this.m_icon.ClippingRect = new Rect3D(value);
			}
		}
	}

	private void ShowLockIcon(bool bShow)
	{
		// Showing one marker hides the other, but hiding one leaves the other as it was.
		this.m_lock.Hide(!bShow);
		if (bShow)
		{
			this.m_imgNo.Hide(true);
		}
	}

	private void ShowNoIcon(bool bShow)
	{
		this.m_imgNo.Hide(!bShow);
		if (bShow)
		{
			this.m_lock.Hide(true);
		}
	}
}
