/*
 * Pet tooltip of fixed size 150 by 140. Awake binds children text0 to text3 and sets a colored
 * caption once. SetContent copies exactly four string arguments into the texts and ignores any
 * other count.
 */
using UnityEngine;

public class TooltipContent_Pet : TooltipContent {
	
	private SpriteText m_wenzi;
	private SpriteText[] m_texts = new SpriteText[4];

	void Awake() {
		for (int i = 0; i < m_texts.Length; i++) {
			m_texts[i] = transform.Find("text" + i).GetComponent<SpriteText>();
		}
		m_wenzi = transform.Find("wenzi").GetComponent<SpriteText>();
		m_wenzi.Text = GUIColors.C1 + "升级需求";
	}

	public override Vector2 Size {
		get {
			return new Vector2(150, 140);
		}
	}

	public override void SetContent(params object[] args) {
		if (args.Length != 4) {
			return;
		}
		for (int i = 0; i < m_texts.Length; i++) {
			m_texts[i].Text = (string)args[i];
		}
	}

}
