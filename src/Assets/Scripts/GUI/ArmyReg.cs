/// <summary>
/// Copies armyID, armyName, level and weekPoint from an ixtador.ArmyRegInfo message when Parse is
/// called; armyName must not be null, because ToString is called on it.
/// </summary>
public class ArmyReg
{
	public int		m_armyID;
    public string	m_armyName;
    public int		m_level;
    public int		m_weekPoint;

    public ArmyReg()
    {
    }

    public void Parse(ixtador.ArmyRegInfo info)
    {
		m_armyID = info.armyID;
        m_armyName = info.armyName.ToString();
        m_level = info.level;
        m_weekPoint = info.weekPoint;
    }
}
