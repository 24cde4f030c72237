/*
 * Holds one discount's type, timing, percent and open flag, and derives discounted prices and
 * labels from the percent.
 */
using UnityEngine;

public class DiscountInfo {
	public DiscountType m_disCountType;
	public int	m_startTime;
	public int	m_duration;
	public int	m_percent;
	public bool	m_isOpen;
	public string m_name;

	public  DiscountInfo (DiscountType type, int startTime, int duration, int percent, bool isOpen)
	{
		m_disCountType = type;
		m_startTime = startTime;
		m_duration = duration;
		m_percent = percent;
		m_isOpen = isOpen;
		m_name = MWGUIStringUtility.GetDiscountNameByType(type);
	}
	
	public bool CheckIsDiscount()
	{
		return m_isOpen;
	}
	
	public int GetValueOfDiscount(int value)
	{
		// Truncates, then floors at 1: 15 at 80% gives 12, and 1 at 50% gives 0.5, then 0, then 1.
		int num = (int)(value * (m_percent / 100f));
		num = Mathf.Max(num, 1);
		return num;
	}
	
	public string GetDiscountDes()
	{
		// Shows the percent as tenths with one decimal: 80 gives "8" and 85 gives "8.5".
		int num = m_percent / 10;
		int num2 = m_percent % 10;
		if (num2 == 0)
		{
			return num.ToString();
		}
		return num + "." + num2;
	}
}
