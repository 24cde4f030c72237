/*
 * Computes duel rewards for a rank and grade. DualRewardInfo takes the base star, money and honor
 * amounts for the rank from DualRewardTable and the per-reward coefficients from DualTable. It
 * then grows each base once for every grade above the first. A separate overload scales a reward
 * by the season coefficient.
 */
using UnityEngine;
using ixtador;

public class DualRewardInfo
{
    public int m_rank;
    public int m_grade;
    public DualRewardData m_data;
    private DualTable m_dualTable;

    public DualRewardInfo(int rank,int grade)
    {
        m_rank = rank;
        m_grade = grade;
        m_data = Globals.Instance.DualRewardTable.GetData(rank);
        m_dualTable = Globals.Instance.DualTable;

	}

    /// <summary>
    /// Applies temp = (temp + b) * k, grade - 1 times. For grade 3, value 100, k 1.5 and b 10: 110
    /// * 1.5 = 165, then 175 * 1.5 = 262.5, truncated to 262. A grade of 1 or below returns the
    /// value unchanged.
    /// </summary>
    private int GetValue(int value, float k, float b)
    {
        float temp = 0f;
        temp = value;
        for (int i = 0; i < m_grade - 1; ++i)
        {
            temp = (temp + b) * k;
        }

        return (int)temp;
    }

    public int GetMoney()
    {
        float k= m_dualTable.GetMoneyK();
        float b = m_dualTable.GetMoneyB();
        return GetValue(m_data.m_money, k, b);
    }

    public int GetHonor()
    {
        float k = m_dualTable.GetHonorK();
        float b = m_dualTable.GetHonorB();
        return GetValue(m_data.m_honor, k, b);
    }

    public int GetStar()
    {
        float k = m_dualTable.GetStarK();
        float b = m_dualTable.GetStarB();
        return GetValue(m_data.m_star, k, b);
    }

    /// <summary>
    /// Truncates reward * season k toward zero, reading DualTable through Globals rather than the
    /// cached field.
    /// </summary>
    public int GetValue(int reward)
    {
        float k = Globals.Instance.DualTable.GetSeasonK();
        return (int)(reward *k);
    }
}

//DualRewardConfig
public class DualRewardData
{
    public int m_rank;
    public int m_star;
    public int m_money;
    public int m_honor;
    public DualRewardData()
    {
        m_star = 0;
        m_money = 0;
        m_honor = 0;
    }
    public void Parse(DualRewardConfig data)
    {
        m_rank = data.rank;
        m_star = data.star;
        m_money = data.money;
        m_honor = data.honor;
    }
}
