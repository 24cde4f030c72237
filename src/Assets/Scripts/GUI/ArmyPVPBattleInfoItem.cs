/*
 * A 200 by 20 list row that shows one ArmyBattleMember in four labels: the name, the job name from
 * the character table, the level, and a text for the battle state. The ClippingRect setter passes
 * the same rectangle to all four labels.
 */
using UnityEngine;
using ixtador;
public class ArmyPVPBattleInfoItem : MWListItem
{
	private MWSuperLabel	m_t1;
	private MWSuperLabel	m_t2;
	private MWSuperLabel	m_t3;
	private MWSuperLabel	m_t4;
	
	// Use this for initialization
	void Awake()
	{
		m_t1 = transform.Find("t1").GetComponent<MWSuperLabel>();
		m_t2 = transform.Find("t2").GetComponent<MWSuperLabel>();
		m_t3 = transform.Find("t3").GetComponent<MWSuperLabel>();
		m_t4 = transform.Find("t4").GetComponent<MWSuperLabel>();
	}

	public override void SetData (params object[] args)
	{
		// args[0] must be an ArmyBattleMember, because the cast throws for any other type.
		ArmyBattleMember abm = (ArmyBattleMember)args[0];
		m_t1.Text = abm.name;
		m_t2.Text = Globals.Instance.CharacterTable.GetCharacter(abm.jobID).m_jobName; 
		m_t3.Text = abm.level.ToString();
		// A state other than the three handled here leaves m_t4 showing whatever text it had
		// before.
		if (abm.state == ArmyBattleState.ABS_DEAD)
		{
            m_t4.Text = "结束参战";
		}
		else if (abm.state == ArmyBattleState.ABS_NORMAL)
		{
		    m_t4.Text = "正在参战";
		}
		else if (abm.state == ArmyBattleState.ABS_WAIT)
		{
			m_t4.Text = "等待参战";
		}
	}
	
	#region implemented abstract members of MWListItem
	
	public override Vector2 Size 
	{
		get { return new Vector2(200, 20); }
	}
	
	public override Rect ClippingRect
	{
		set 
		{
			var rc = new Rect3D(value);
			m_t1.ClippingRect = rc;
			m_t2.ClippingRect = rc;
			m_t3.ClippingRect = rc;
			m_t4.ClippingRect = rc;
		}
	}
	
	public override void OnMouseOver ()
	{
		
	}
	
	public override void OnMouseLeave ()
	{
	}
	
	public override void OnSelected ()
	{
	}
	
	public override void OnDeselected ()
	{
	}
	
	#endregion
}
