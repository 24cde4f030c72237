/*
 * Row showing one army battle member taken from data[0]: name, the job name looked up in the
 * character table by job id, level, and a status text chosen by battle state. Every row is 28
 * high, and one clipping rectangle is shared by all four labels.
 */
using UnityEngine;

public class MWListMobileItem_ArmyMemberStatus : MWListMobileItem
{
    public MWSuperLabel m_name;
    public MWSuperLabel m_job;
    public MWSuperLabel m_lv;
    public MWSuperLabel m_status;

	// Use this for initialization
	protected override void Awake () {
        base.Awake();
	}

    protected override void Start()
    {
	
    }

    protected override void Update()
    {
	
    }

    public override void SetData(object[] data)
    {
        ixtador.ArmyBattleMember member = (ixtador.ArmyBattleMember)data[0];

        m_name.Text = GUIColors.C16+member.name;
        m_job.Text = GUIColors.C16+Globals.Instance.CharacterTable.GetCharacter(member.jobID).m_jobName;
        m_lv.Text = GUIColors.C16+member.level.ToString();
        
        // Only these three states have text; any other state leaves the status label as it was.
        if(member.state == ixtador.ArmyBattleState.AFTER_BATTLE)
        {
            m_status.Text = GUIColors.C16+"结束出战";
        }
        else if(member.state == ixtador.ArmyBattleState.IN_BATTLE)
        {
             m_status.Text = GUIColors.C16+"正在出战";
        }
        else if(member.state == ixtador.ArmyBattleState.WAITING)
        {
             m_status.Text = GUIColors.C16+"等待出战";
        }
    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D rect = new Rect3D(value);
            m_name.ClippingRect = rect;
            m_job.ClippingRect = rect;
            m_lv.ClippingRect = rect;
            m_status.ClippingRect = rect;
        }
    }

    public override int Height
    {
        get
        {
            return 28;
        }
    }
}
