using UnityEngine;

/// <summary>
/// 斗剑排行单个item
/// </summary>
public class MWGridListItem_AthleticsDrawItem : MWGridListItem {

	private SpriteText 	m_text;

	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();

		m_text 		= this.GetComp<SpriteText>("text");
		m_text.Text = string.Empty;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();

	}

	/// <summary>
	/// data is three strings, gang, nickname and prize, joined with two spaces.
	/// </summary>
	public override void SetData (object[] data)
	{
		string pGang	= (string)data[0];
		string pNick	= (string)data[1];
		string pWin		= (string)data[2];

		m_text.Text = GUIColors.C1 + pGang + "  " + pNick + "  抽中了 " + pWin ;
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			
			m_text.ClippingRect	= rect;
		}

	}

}
