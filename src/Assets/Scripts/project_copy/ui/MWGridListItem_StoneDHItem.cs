/*
 * Renders one stone entry in a grid list. SetData receives an id and a callback, looks the stone
 * up in the global stone table, and fills in the name, the required-fragment count and the icon.
 * An id of -1 marks a placeholder cell that only clears its highlight. Selection only toggles the
 * highlight sprite, while a tap passes the stone id back to the list owner through the stored
 * callback.
 */
using System;
using UnityEngine;

public class MWGridListItem_StoneDHItem : MWGridListItem
{
	public PackedSprite m_iconPrefab;

	private SpriteText m_countT;

	private SpriteText m_nameT;

	private PackedSprite m_selectT;

	private PackedSprite m_bgT;

	private PackedSprite m_iconT;

	private Action<int> m_callback;

	private int m_id;

	protected override void Awake()
	{
		base.Awake();
		this.m_countT = base.transform.Find("count").GetComponent<SpriteText>();
		this.m_nameT = base.transform.Find("name").GetComponent<SpriteText>();
		this.m_selectT = base.transform.Find("select").GetComponent<PackedSprite>();
		this.m_bgT = base.transform.Find("bg").GetComponent<PackedSprite>();
		// The icon is a fresh instance of the prefab, parented under this item so it moves with
		// the cell and is clipped with it below.
		this.m_iconT = (UnityEngine.Object.Instantiate(this.m_iconPrefab) as PackedSprite);
		this.m_iconT.transform.parent = base.transform;
		this.m_iconT.transform.localPosition = new Vector3(44f, -44f, -0.1f);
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
		// Layout of data: [0] is a boxed int stone id and [1] is an Action<int> invoked on tap.
		// For id -1 only the highlight is hidden; the texts, icon and callback keep whatever an
		// earlier SetData left.
		this.m_id = (int)data[0];
		if (this.m_id == -1)
		{
			this.m_selectT.Hide(true);
			return;
		}
		this.m_callback = (Action<int>)data[1];
		StoneData stoneDataById = Globals.Instance.StoneTable.GetStoneDataById(this.m_id);
		this.m_nameT.Text = MWGUIStringUtility.GetColorByStoneQuality(stoneDataById.m_quality) + stoneDataById.m_name;
		// The count line is the label text followed by the stone's m_needClip value, colored with
		// C1.
		this.m_countT.Text = string.Format("{0}需求碎片：{1}", new object[]
		{
			GUIColors.C1,
			stoneDataById.m_needClip
		});
		this.m_iconT.PlayAnim(stoneDataById.m_icon);
		this.m_selectT.Hide(true);
	}

	public override void OnSelect()
	{
		base.OnSelect();
		this.m_selectT.Hide(false);
	}

	public override void OnTap()
	{
		base.OnTap();
		// The id check matches SetData, which stores no callback for -1 cells.
		if (this.m_id != -1)
		{
			this.m_callback(this.m_id);
		}
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		this.m_selectT.Hide(true);
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_countT.ClippingRect = clippingRect;
			this.m_nameT.ClippingRect = clippingRect;
			this.m_selectT.ClippingRect = clippingRect;
			this.m_bgT.ClippingRect = clippingRect;
			if (this.m_iconT != null)
			{
				this.m_iconT.ClippingRect = clippingRect;
			}
		}
	}
}
