/// <summary>
/// Copies an item id and a count from an ixtador.ArmyReward message when Parse is called.
/// </summary>
public class ArmyReward
{
    public int m_itemCount;
    public int m_itemId;

    public ArmyReward()
    {
    }

    public void Parse(ixtador.ArmyReward info)
    {
        m_itemCount = info.itemCount;
        m_itemId = info.itemID;
    }
}
