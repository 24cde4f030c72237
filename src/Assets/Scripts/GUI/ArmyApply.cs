/*
 * Copies one ixtador.ArmyApply message into public fields when Parse is called.
 */
using ixtador;

public class ArmyApply
{
    public int		m_level;
    public string	m_name;
    public int		m_rank;
    public int		m_time;
	public int		m_uID;  // 角色UID

    public ArmyApply()
    {
    }

    public void Parse(ixtador.ArmyApply apply)
    {
        m_level = apply.level;
        m_name = apply.name;
        m_rank = apply.rank;
        // The float from SD.TFloat is cast to int, which drops any fraction.
        m_time = (int)SD.TFloat(apply.time);
		m_uID = apply.uid;
    }
}
