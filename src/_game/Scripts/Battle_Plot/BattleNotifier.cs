/*
 * Publishes battle events under the publisher name "battle". Each method passes its arguments to
 * Notify as an object array under its own event key, so subscribers read the values in that order.
 */
using UnityEngine;

public class BattleNotifier : EventManager.Publisher
{
	public override string Name
	{
		get
		{
			return "battle";
		}
	}

	public void NotifyGetItem(Vector3 pos, int id)
	{
		this.Notify("getitem", new object[]
		{
			pos,
			id
		});
	}

	public void NotifySkillStart(Actor a, int skillId)
	{
		this.Notify("skillstart", new object[]
		{
			a,
			skillId
		});
	}

	public void NotifyTargetChanged(Actor newTarget)
	{
		this.Notify("targetChanged", new object[]
		{
			newTarget
		});
	}

	public void NotifyStart(Actor[] actors)
	{
		this.Notify("start", new object[]
		{
			actors
		});
	}

	public void NotifyBattleEnd()
	{
		// Events that carry no data pass an empty array, not null.
		this.Notify("end", new object[0]);
	}

	public void NotifyStageFinished()
	{
		this.Notify("stageFinished", new object[0]);
	}
}
