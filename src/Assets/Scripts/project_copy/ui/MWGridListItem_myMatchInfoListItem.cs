/*
 * Turns one DanceRecord into a single colored sentence: the formatted time, whether the player won
 * or lost, the opponent name, and a mention of how many players were involved when there was more
 * than one.
 */
using UnityEngine;

public class MWGridListItem_myMatchInfoListItem : MWGridListItem
{
	private SpriteText m_info;

	protected override void Awake()
	{
		base.Awake();
		this.m_info = this.GetComp<SpriteText>("info");
		this.m_info.Text = string.Empty;
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void SetData(object[] data)
	{
		DanceRecord danceRecord = (DanceRecord)data[0];
		string text = string.Empty;
		// A count of 1 only ends the sentence; otherwise the count is inserted, so a count of 3
		// adds a phrase naming 3 players.
		if (danceRecord.m_count == 1)
		{
			text = " 。";
		}
		else
		{
			text = " 等" + danceRecord.m_count + "名玩家。";
		}
		string text2 = string.Empty;
		if (danceRecord.m_isWin)
		{
			text2 = "战胜了 ";
		}
		else
		{
			text2 = "败给了 ";
		}
		this.m_info.Text = GUIColors.C1 + danceRecord.GetTime(danceRecord.m_time) + " 你 " + text2 + danceRecord.m_name + text;
	}

	protected override void Update()
	{
		base.Update();
	}

	public override Rect ClippingRect
	{
		set
		{
			Rect3D clippingRect = new Rect3D(value);
			this.m_info.ClippingRect = clippingRect;
		}
	}
}
