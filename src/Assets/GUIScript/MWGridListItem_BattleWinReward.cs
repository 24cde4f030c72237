/*
 * Shows one reward line with a name, a value and an optional RMB icon, all taken from SetData
 * slots 0 to 2. Selection is overridden to do nothing, and clipping is applied only to the icon.
 */
using UnityEngine;

/// <summary>
/// 战斗胜利奖励item
/// </summary>
public class MWGridListItem_BattleWinReward : MWGridListItem {

	private MWSuperLabel	m_name;
	private MWSuperLabel	m_value;
	private PackedSprite	m_rmbIcon;

	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();

		m_name		= transform.Find("name").GetComponent<MWSuperLabel>();
		m_value		= transform.Find("value").GetComponent<MWSuperLabel>();
		m_rmbIcon	= transform.Find("rmbIcon").GetComponent<PackedSprite>();
		
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}

	public override void SetData (object[] data)
	{
		m_name.Text		= (string)data[0];
		m_value.Text	= (string)data[1];
		bool isShowRmb	= (bool)data[2];
		
		m_rmbIcon.Hide(!isShowRmb);
	}

	/// <summary>
	/// Left empty without calling base, so selecting the row has no effect.
	/// </summary>
	public override void OnSelect ()
	{

	}
	public override void OnDeselect()
	{
		
	}

	public override Rect ClippingRect {
		set{
			m_rmbIcon.ClippingRect = new Rect3D(value);
		}
	}
}
