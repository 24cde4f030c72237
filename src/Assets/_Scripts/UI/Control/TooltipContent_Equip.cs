/*
 * Builds an equipment tooltip. Awake finds four child texts named text1 to text4 and instantiates
 * an icon under this object. Each SetContent call then fills the icon and texts and lays out a
 * variable list of property rows beneath them. The rows go into a child container named self,
 * which is replaced on every call. The running height is kept in m_size, so Size reports the grown
 * tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TooltipContent_Equip : TooltipContent {

	public MWCommonPanel m_linePrefab;
	public SpriteText m_textPrefab;

	/// <summary>
	/// Local y of the next property row; each SetContent resets it to -78, and every added row
	/// moves it down.
	/// </summary>
	private float high;
	private Vector2 m_size = new Vector2(201, 88f);
	private SpriteText[] m_texts = new SpriteText[4];

	private GameObject m_icon; //图标
	public GameObject m_iconPrefab;

	private void Awake() {

		for (int i = 0; i < m_texts.Length; i++) {
			m_texts[i] = transform.Find("text" + (i + 1)).GetComponent<SpriteText>();
		}
		m_icon = Instantiate(m_iconPrefab) as GameObject;
		m_icon.transform.parent = transform;
		m_icon.name = "icon";
		m_icon.transform.localPosition = new Vector3(40, -30, 0);
	}


	public override Vector2 Size {
		get {
			return m_size;
		}
	}
	public override void SetContent(params object[] args) {

		Transform contentTF = transform.Find("self");
		if (contentTF != null) {
			Destroy(contentTF.gameObject);
		}
		GameObject content = new GameObject();
		content.transform.parent = transform;
		content.transform.localPosition = new Vector3(0, 0, 0);
		content.name = "self";
		// Arguments: 0 is the icon name, 1 to 3 are texts, and 4 is a list of property strings in
		// which the entry "line" adds a separator panel. Example: a separator 2 tall followed by a
		// text 14 tall are placed at y -78 and -85, leaving m_size.y at 88+7+19 = 114. When args
		// is null the container is still rebuilt, but m_size keeps its previous value.
		if (args != null) {
			m_size.y = 88f;
			high = -78f;
			string text1 = (string)args[0];
			string text2 = (string)args[1];
			string text3 = (string)args[2];
			string text4 = (string)args[3];
			List<string> property = (List<string>)args[4];

			m_icon.transform.Find("icon").GetComponent<PlayIconOfBtn>().SetIcon((string)args[0]);

			m_texts[0].Text = string.Empty;
			m_texts[1].Text = text2;
			m_texts[2].Text = text3;
			m_texts[3].Text = text4;

			for (int i = 0; i < property.Count; i++) {
				if ("line".Equals(property[i])) {
					MWCommonPanel line = Instantiate(m_linePrefab) as MWCommonPanel;
					line.transform.parent = content.transform;
					line.transform.localPosition = new Vector3(0, high, -0.1f);
					float h = line.m_size.y + 5;
					high -= h;
					m_size.y += h;
				}
				else {
					SpriteText text = Instantiate(m_textPrefab) as SpriteText;
					text.transform.parent = content.transform;
					text.transform.localPosition = new Vector3(0, high, -0.1f);
					text.Text = property[i];
					float h = text.PixelSize.y + 5;
					high -= h;
					m_size.y += h;
				}
			}
		}
	}
}
