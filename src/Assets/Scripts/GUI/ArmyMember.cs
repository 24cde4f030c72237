/*
 * Copies one ixtador.ArmyMember message into public fields. Parse keeps the raw title and also
 * derives the display post text from it through MWGUIStringUtility.GetArmyPostByTitle.
 */
using ixtador;

public class ArmyMember
{
    public int		m_level;
    public string	m_name;
    public int		m_rank;
    public string	m_post;
    public int		m_totalPoint;
    public int		m_weekPoint;
    public int		m_logTime;
	public int      m_uID;
    public ArmyTitle m_title;

    public ArmyMember()
    {
    }

    public void Parse(ixtador.ArmyMember army)
    {
        m_level = army.level;
        m_name = army.name;
        m_rank = army.rank;
        m_post = MWGUIStringUtility.GetArmyPostByTitle(army.title);
        m_totalPoint = army.totalPoint;
        m_weekPoint = army.weekPoint;
        m_logTime = army.logTime;
        m_title = army.title;
		m_uID = army.uid;
    }
}
