using UnityEngine;

/// <summary>
/// 新活动提示item
/// </summary>
public class MWGridListItem_BattleSchedulePrefab : MWGridListItem {


	private SpriteText 	m_txt;
	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();

		m_txt = this.GetComp<SpriteText>("text");

	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();

	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();


	}


	/// <summary>
	/// data[0] is shown in C1. Awake does not clear the text, so the prefab's own text shows until
	/// this runs.
	/// </summary>
	public override void SetData (object[] data)
	{
		string pData = (string)data[0];

		m_txt.Text = GUIColors.C1 + pData;
	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			
			m_txt.ClippingRect			= rect;
			
		}
		
	}
}
