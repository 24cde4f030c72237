/*
 * Shows an item tooltip with a name, description, price, optional extra text and an icon.
 * SetContent writes the texts and places the price and extra text below the description, offset by
 * its wrapped line count. Size then sums line counts times character sizes plus fixed gaps. It
 * leaves out the extra text when that was given as an empty string.
 */
using System;
using UnityEngine;

public class TooltipContent_Item : TooltipContent {

	public GameObject m_iconPrefab;

	private SpriteText m_name;
	private SpriteText m_des;
	private SpriteText m_price;

	private GameObject m_icon; //图标
	private SpriteText m_text;

	/// <summary>
	/// -1 when the extra text (args[4]) is the empty string, -2 otherwise. It is 0 until SetContent
	/// runs, and 0 counts as the taller case that includes the extra text.
	/// </summary>
	private int m_type;

	void Awake() {

		m_name = transform.Find("name").GetComponent<SpriteText>();
		m_des = transform.Find("des").GetComponent<SpriteText>();
		m_price = transform.Find("price").GetComponent<SpriteText>();
		m_text = transform.Find("text").GetComponent<SpriteText>();

		m_icon = Instantiate(m_iconPrefab) as GameObject;
		m_icon.transform.parent = transform;
		m_icon.name = "icon";
		m_icon.transform.localPosition = new Vector3(124, -18, 0);

	}

	public override Vector2 Size {
		get {
			if (m_type == -1) {
				// Example: a name of 1 line at size 14, a description of 2 lines at size 12 and a
				// price of 1 line at size 14 give 14+10+26.6+8+14+10 = 82.6.
				return new Vector2(156, m_name.GetDisplayLineCount() * m_name.characterSize + 10 + m_des.GetDisplayLineCount() * (m_des.characterSize + 1.3f) + 8 + m_price.GetDisplayLineCount() * m_price.characterSize + 10);
			} else {
				return new Vector2(156, m_name.GetDisplayLineCount() * m_name.characterSize + 10 + m_des.GetDisplayLineCount() * (m_des.characterSize + 1.3f) + 8 + m_price.GetDisplayLineCount() * m_price.characterSize + m_text.GetDisplayLineCount() * m_text.characterSize + 10);
			}
		}
	}

	

	public override void SetContent(params object[] args) {
		if (args != null) {
			m_name.Text = (args[0]).ToString();
			if (args[1] == null) {
				m_des.Text = string.Empty;
				Debug.LogError("道具配表中此道具描述未配置");
			} else {
				m_des.Text = args[1].ToString();
			}
			if (args[2] == null) {
				m_price.Text = string.Empty;
				Debug.LogError("道具配表中此道具价格未配置");
			} else {
				m_price.Text = args[2].ToString();
			}
			// The price sits below the description by its wrapped height. With 2 description lines
			// at size 12 it lands at y -56.6, and the extra text lands 16 lower at -72.6.
			m_price.transform.localPosition = new Vector3(0, -30 - m_des.GetDisplayLineCount() * (m_des.characterSize + 1.3f), 0);

			m_icon.transform.Find("icon").GetComponent<PlayIconOfBtn>().SetIcon((string)args[3]);

			m_text.Text = (args[4]).ToString();
			m_text.transform.localPosition = new Vector3(0, -30 - m_des.GetDisplayLineCount() * (m_des.characterSize + 1.3f) - m_price.characterSize - 2, 0);

			if (string.Empty.Equals(args[4])) {
				m_type = -1;
			}else{
				m_type = -2;
			}
		}
		
	}

}
