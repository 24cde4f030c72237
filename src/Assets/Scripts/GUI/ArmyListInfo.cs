/// <summary>
/// Copies every field of an ixtador.ArmyListInfo message, including armyID, into public fields when
/// Parse is called.
/// </summary>
public class ArmyListInfo
{
    public bool m_bApply;
    public string m_leaderName;
    public int m_level;
    public string m_name;
    public int m_playerMax;
    public int m_playerNum;
    public int m_rank;
	public int m_armyID;

    public ArmyListInfo()
    {
    }

    public void Parse(ixtador.ArmyListInfo info)
    {
        m_bApply = info.bApply;
        // info.leaderName must not be null here, because ToString is called on it.
        m_leaderName = info.leaderName.ToString();
        m_level = info.level;
        m_name = info.name;
        m_playerMax = info.playerMax;
        m_playerNum = info.playerNum;
        m_rank = info.rank;
		m_armyID = info.armyID;
    }
}
