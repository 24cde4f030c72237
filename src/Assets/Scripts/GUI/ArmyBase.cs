/*
 * Mirrors an S2C_ArmyBase message in public fields; Parse overwrites every field, and until then a
 * new instance holds null strings and zeros.
 */
using ixtador;

public class ArmyBase
{
    public string	m_board;
    public int		m_exp;
    public int		m_level;
    public string	m_name;
    public int		m_playerMax;
    public int		m_playerNum;
    public int		m_qq;
    public int		m_rank;

    public ArmyBase()
    {
    }

    public void Parse(S2C_ArmyBase army)
    {
 		m_board = army.board;
        m_exp = army.exp;
        m_level = army.level;
        m_name = army.name;
        m_playerMax = army.playerMax;
        m_playerNum = army.playerNum;
        m_qq = army.qq;
        m_rank = army.rank;
    }
}
