/*
 * Skill tooltip. args[0] names the icon animation and args[1] to args[5] fill text1 to text5;
 * calls with any other argument count change nothing.
 */
using UnityEngine;

public class TooltipContent_Skill : TooltipContent {

	public PackedSprite m_iconPrefab;

	private PackedSprite m_icon; //图标
	private SpriteText[] m_texts = new SpriteText[5];

	void Awake() {
		for (int i = 0; i < m_texts.Length; i++) {
			m_texts[i] = transform.Find("text" + (i + 1)).GetComponent<SpriteText>();
		}
		m_icon = Instantiate(m_iconPrefab) as PackedSprite;
		m_icon.transform.parent = transform;
		m_icon.transform.localPosition = new Vector3(-62, 87, -0.1f);
		m_icon.name = "icon";
	}


	/// <summary>
	/// Height is the icon height plus the wrapped heights of text4 and text5 plus 20.
	/// </summary>
	public override Vector2 Size {
		get {
			return new Vector2(135, m_icon.height + m_texts[3].GetDisplayLineCount() * m_texts[3].characterSize + m_texts[4].GetDisplayLineCount() * m_texts[4].characterSize + 20);
		}
	}
	public override void SetContent(params object[] args) {
		if (args.Length != m_texts.Length + 1) {
			return;
		}
		for (int i = 0; i < m_texts.Length + 1; i++) {
			if (i == 0) {
				m_icon.PlayAnim((string)args[0]);
			}else{
				m_texts[i - 1].Text = (string)args[i];
			}
			if (i == 4) { //满足等级
				m_texts[i-1].transform.localPosition = new Vector3(-86, 60, 0);
			}else if (i == 5) { //激活
				m_texts[i-1].transform.localPosition = new Vector3(-86, 60-m_texts[3].GetDisplayLineCount() * m_texts[3].characterSize - 10, 0);
			}
		}
		
	}

}
