/*
 * Shows the main player's m_starCount on a label, polling every frame. The first value is written
 * directly; later changes animate from the old count to the new one, using C4 when the count rises
 * and C9 when it falls. m_showText toggles the caption label.
 */
using System;
using UnityEngine;
public class StarPrefab : MonoBehaviour
{
	public bool m_showText;
	private SpriteText m_text;
	private SpriteText m_value;
	/// <summary>
	/// -1 means nothing has been shown yet, so the first real count appears without animation.
	/// </summary>
	private int m_currentStar = -1;
	private void Awake()
	{
		this.m_text = base.transform.Find("text").GetComponent<SpriteText>();
		this.m_value = base.transform.Find("value").GetComponent<SpriteText>();
		this.m_text.Text = string.Empty;
		this.m_value.Text = string.Empty;
		this.m_currentStar = -1;
	}
	private void Start()
	{
		this.ShowText(this.m_showText);
	}
	private void Update()
	{
		if (Globals.PPM != null)
		{
			PlayerPropertyMain ppm = Globals.PPM;
			if (this.m_currentStar != ppm.m_starCount)
			{
				if (this.m_currentStar < 0)
				{
					this.m_value.Text = string.Format("{0}{1}", GUIColors.C6, MWGUIStringUtility.GetMoneyI32(ppm.m_starCount));
				}
				else
				{
					NumValueUIEffect.StartEffect(this.m_value.gameObject, this.m_currentStar, ppm.m_starCount, GUIColors.C6, (this.m_currentStar <= ppm.m_starCount) ? GUIColors.C4 : GUIColors.C9, 1f, new Func<int, string>(MWGUIStringUtility.GetMoneyI32));
				}
				this.m_currentStar = ppm.m_starCount;
			}
		}
	}
	public void ShowText(bool show)
	{
		this.m_showText = show;
		if (show)
		{
			this.m_text.Text = GUIColors.C6 + "守护币";
		}
		else
		{
			this.m_text.Text = string.Empty;
		}
	}
}
