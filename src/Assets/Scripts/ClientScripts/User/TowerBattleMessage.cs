using UnityEngine;

public class TowerBattleMessage
{
	/// <summary>
	/// 结晶
	/// </summary>
	public int m_crystal;
	/// <summary>
	/// 经验
	/// </summary>
	public int m_exp;
	/// <summary>
	/// 荣誉
	/// </summary>
	public int m_honor;
	/// <summary>
	/// 金币
	/// </summary>
	public int m_money;
	/// <summary>
	/// 钻石
	/// </summary>
	public int m_rmb;
	
	public TowerBattleMessage ()
	{
	}
	
}
