/*
 * Shows one row of four values passed by position in SetData, with no selection behaviour.
 */
using UnityEngine;
using ixtador;

public class MWGridListItem_LookArmyApply : MWGridListItem
{
	SpriteText m_text0;
	SpriteText m_text1;
	SpriteText m_text2;
	SpriteText m_text3;
	PackedSprite m_line;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_text0 = transform.Find("text0").GetComponent<SpriteText>();
		m_text1 = transform.Find("text1").GetComponent<SpriteText>();
		m_text2 = transform.Find("text2").GetComponent<SpriteText>();
		m_text3 = transform.Find("text3").GetComponent<SpriteText>();
		m_line = transform.Find("line").GetComponent<PackedSprite>();
	}
	
	
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
	}
	
	public override void SetData (object[] data)
	{
		// The data order differs from the label order. Slot 0 goes to text3, the string in slot 1
		// goes to text0, and slots 2 and 3 go to text1 and text2. Each int slot must hold a boxed
		// int, because unboxing any other numeric type throws.
		m_text3.Text = GUIColors.C1 + (int)data[0];
		m_text0.Text = GUIColors.C1 + (string)data[1];
		m_text1.Text = GUIColors.C1 + (int)data[2];
		m_text2.Text = GUIColors.C1 + (int)data[3];
	}
	
	public override void OnSelect ()
	{
	}
	
	public override void OnDeselect ()
	{
	}
	
	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			m_text0.ClippingRect = clippingRect;
			m_text1.ClippingRect = clippingRect;
			m_text2.ClippingRect = clippingRect;
			m_text3.ClippingRect = clippingRect;
			m_line.ClippingRect = clippingRect;
		}
	}


	
	
}
