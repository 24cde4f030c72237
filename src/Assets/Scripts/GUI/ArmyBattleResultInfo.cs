/// <summary>
/// Copies armyID, armyName and slot from an ixtador.ArmyBattleResultInfo message when Parse is
/// called.
/// </summary>
public class ArmyBattleResultInfo
{
    public int m_armyID;
    public string m_armyName;
    public int m_slot;

    public ArmyBattleResultInfo()
    {
    }

    public void Parse(ixtador.ArmyBattleResultInfo info)
    {
        m_armyID = info.armyID;
        m_armyName = info.armyName;
        m_slot = info.slot;
    }
}
