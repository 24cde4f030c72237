using UnityEngine;

public class MWGridListItem_LoginItem : MWGridListItem {

	public SpriteText m_text;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// data[0] must be a string; it is shown after the C1 color prefix.
	/// </summary>
	public override void SetData (object[] data)
	{
		m_text.Text = GUIColors.C1 + (string)data[0];
	}

	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			m_text.ClippingRect = clippingRect;
		}
	}
}
