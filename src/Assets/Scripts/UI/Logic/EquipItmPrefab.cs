/*
 * Grid cell for one equipment entry. SetData fills it from an object array of [isSelf flag,
 * EquipInfo or null, slot, click callback]. An empty worn slot shows the slot name with no icon
 * and no callback, which also makes the cell unselectable. Otherwise the icon child is created
 * from the prefab or shown again, and the name and level are set. Selecting the cell shows its
 * highlight and reports the slot and self flag through the stored callback.
 */
using System;
using UnityEngine;

public class EquipItmPrefab : MWGridListItem {
	public GameObject m_iconPrefab;

	private PackedSprite m_bagBg;
	private PackedSprite m_selfBg;
	private PackedSprite m_selectBg;

	private SpriteText m_nameText;
	private SpriteText m_lvText;
	private MWIconSprite m_icon;
	private PackedSprite m_textBg;

	/// <summary>
	/// Null while the cell shows an empty worn slot; both CanSelect and OnSelect depend on it.
	/// </summary>
	private Action<int,bool> m_clickCallBack;
	private int m_slot;
	private bool m_isSelf;

	// Use this for initialization
	protected override void Awake () {
		base.Awake ();
		
		m_bagBg = transform.Find("bagBg").GetComponent<PackedSprite>();
		m_selfBg = transform.Find("selfBg").GetComponent<PackedSprite>();
		m_selectBg = transform.Find("selectBg").GetComponent<PackedSprite>();
		m_nameText = transform.Find("name").GetComponent<SpriteText>();
		m_lvText = transform.Find("lv").GetComponent<SpriteText>();
		m_textBg = transform.Find("textBg").GetComponent<PackedSprite>();
	}
	
	protected override void Start () {
		base.Start();
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	public override void SetData (object[] data) 
	{
		m_isSelf = (bool)data[0];

		var equip_icon = transform.Find("icon");

		// In this branch data[3] is never read, so the caller may pass null for it.
		if (m_isSelf && data[1] == null) 
		{
			m_bagBg.Hide(true);
			m_selfBg.Hide(false);

			m_clickCallBack = null;

			if (equip_icon != null) {
				MWGUITools.HideGameObject(equip_icon.gameObject);
			}
			int slot = (int)data[2];
			m_nameText.Text = GUIColors.C1 + MWGUIStringUtility.GetEquipNameBySlot(slot);
			m_lvText.Text = string.Empty;
		} 
		else 
		{
			var equip = (EquipInfo)data[1];

			m_slot = (int)data[2];
			m_clickCallBack = (Action<int,bool>)data[3];

			if (m_isSelf) 
			{
				m_bagBg.Hide(true);
				m_selfBg.Hide(false);
			} 
			else 
			{
				m_bagBg.Hide(false);
				m_selfBg.Hide(true);
			}

			if (equip_icon == null) {
				// Created once per cell and named "icon", so later SetData calls find it by name
				// and reuse it.
				GameObject e = Instantiate(m_iconPrefab) as GameObject;
				e.transform.parent = transform;
				e.transform.localPosition = new Vector3(8,-9,-1);
				e.name = "icon";
				equip_icon = e.transform;
				m_icon = e.GetComponent<MWIconSprite>();
			} else {
				MWGUITools.ShowGameObject(equip_icon.gameObject,-1);
			}
			equip_icon.GetComponent<MWIconSprite>().SetIcon(equip.m_data.m_icon);
			m_nameText.Text = equip.m_data.m_name;
			m_lvText.Text = GUIColors.C1 + equip.Lv;
		}

		// Every refill leaves the highlight hidden.
		m_selectBg.Hide(true);
	}

	public override void OnSelect () 
	{
		base.OnSelect();

		if (m_clickCallBack != null)
		{
			m_selectBg.Hide(false);
			m_clickCallBack(m_slot,m_isSelf);
		}
	}

	public override void OnDeselect() 
	{
		base.OnDeselect();

		m_selectBg.Hide(true);
	}

	public override Rect ClippingRect 
	{
		set
		{
			// The sprites and texts take a Rect3D built from the rectangle, while the icon takes
			// the plain Rect.
			var clipRect = new Rect3D(value);
			m_bagBg.ClippingRect = clipRect;
			m_selfBg.ClippingRect = clipRect;
			m_selectBg.ClippingRect = clipRect;
			m_nameText.ClippingRect = clipRect;
			m_lvText.ClippingRect = clipRect;
			m_textBg.ClippingRect = clipRect;
			if (m_icon != null) {
				m_icon.ClippingRect = value;
			}
		}
	}

	public override bool CanSelect 
	{
		get 
		{
			return m_clickCallBack != null;
		}
	}

	public void SetSelectHide(bool hide) 
	{
		m_selectBg.Hide(hide);
	}
}
