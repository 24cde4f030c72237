/*
 * Holds one adventure block's table row, copied by Parse from an AdventureBlock record with its
 * four coefficients converted to float, and computes rewards that grow linearly with player level.
 */
using ixtador;

public class AdventureBlockData
{
    public int m_blockId;
    public int m_mapId;
    public string m_name;
    public int m_point;
    public int m_cooldown;
    public string m_des;

    public float m_expK;
    public float m_expB;
    public float m_moneyK;
    public float m_moneyB;

    public void Parse(AdventureBlock data)
    {
        m_blockId = data.blockID;
        m_point = data.point;
        m_cooldown = data.cooldown;
        m_name = data.name;
        m_des = data.des;
        m_mapId = data.mapID;
        m_expK = data.expK.ToFloat();
        m_expB = data.expB.ToFloat();
        m_moneyB = data.moneyB.ToFloat();
        m_moneyK = data.moneyK.ToFloat();
    }

    public int GetExp(int playerLv)
    {
        // K is the fixed part and B the per-level part: with expK 10, expB 2.5 and level 4 this
        // gives 10 + 10 = 20, and the cast drops any fraction toward zero. GetMoney follows the
        // same rule.
        return (int)(m_expK + playerLv * m_expB);
    }

    public int GetMoney(int playerLv)
    {
        return (int)(m_moneyK + playerLv * m_moneyB);
    }
}
