/*
 * Collects a reward bundle of currencies, experience and items, with each item mapped to a count
 * and a success flag. Parse overwrites the totals from a server reward list, while ParseAdd
 * accumulates them across several lists.
 */
using System.Collections.Generic;
using ixtador;

public class RewardData
{
	public int money;
	public int honor;
	public int exp;
	
	public int rmb;
	public int fame;
	public int stamina;
	public Dictionary<int, int> items;
	public Dictionary<int, bool> itemStatus;
	
	public RewardData()
	{
		money = 0;
		honor = 0;
		exp = 0;
		items = new Dictionary<int, int>();
		itemStatus = new Dictionary<int, bool>();
		fame = 0;
		stamina = 0;
	}

	/// <summary>
	/// Each listed item gets count 1 and success true; a repeated ID collapses into one entry.
	/// </summary>
	public RewardData(int mo, int ho, int rm, int ex, int fa, int st, List<int> its) 
	{
		money = mo;
		honor = ho;
		exp = ex;
		fame = fa;
		stamina = st;
		rmb = rm;

		items = new Dictionary<int, int>();
		itemStatus = new Dictionary<int, bool>();
		foreach (var id in its) 
		{
			items[id] = 1;
			itemStatus[id] = true;
		}
	}

	/// <summary>
	/// Reward types other than gold, honor, exp, rmb and item are ignored, so fame and stamina keep
	/// their previous values; when there are two gold entries, the last count wins.
	/// </summary>
	public void Parse(List<Reward> rds)
	{
		foreach (var reward in rds) 
		{
			switch (reward.type) 
			{
			case Reward.RewardType.RewardGold:
				money = reward.count;
				break;
			case Reward.RewardType.RewardHonor:
				honor = reward.count;
				break;
			case Reward.RewardType.RewardExp:
				exp = reward.count;
				break;
			case Reward.RewardType.RewardRmb:
				rmb = reward.count;
				break;
			case Reward.RewardType.RewardItem:
				items[reward.id] = reward.count;
				itemStatus[reward.id] = reward.bSucc;
				break;
			}
		}
	}

	public void ParseAdd(List<Reward> rds)
	{
		foreach (var reward in rds) 
		{
			switch (reward.type) 
			{
			case Reward.RewardType.RewardGold:
				money += reward.count;
				break;
			case Reward.RewardType.RewardHonor:
				honor += reward.count;
				break;
			case Reward.RewardType.RewardExp:
				exp += reward.count;
				break;
			case Reward.RewardType.RewardRmb:
				rmb += reward.count;
				break;
			case Reward.RewardType.RewardItem:
				// A new item ID starts at its count; the success flag always takes the latest
				// entry's value.
				if(items.ContainsKey(reward.id)) items[reward.id] += reward.count; else items[reward.id] = reward.count;
				itemStatus[reward.id] = reward.bSucc;
				break;
			}
		}
	}
}
