/*
 * Holds one talent-recast price row, the purchase count and its price, which Parse copies from a
 * PayTalentConfig.
 */
using UnityEngine;
using ixtador;

/// <summary>
/// 充值重铸数据结构
/// </summary>
public class PayTalentData
{
    public int m_count;
    public int m_rmb;

    public PayTalentData()
    {

    }

    public void Parse(PayTalentConfig data)
    {
        m_count = data.count;
        m_rmb = data.rmb;
    }
}
