/// <summary>
/// Copies cakeLevel, name and uid from an ixtador.CakeLog message when Parse is called.
/// </summary>
public class CakeLog
{
    public int m_cakeLevel;
    public string m_uName;
    public int m_uId;
    public CakeLog()
    {
    }

    public void Parse(ixtador.CakeLog log)
    {
        m_cakeLevel = log.cakeLevel;
        m_uName = log.name;
        m_uId = log.uid;
    }
}
