/*
 * Single-text tooltip whose size follows the rendered text, with 7 units of extra width. Null
 * arguments clear the text.
 */
using UnityEngine;

//简单提示信息
public class TooltipContent_Simple : TooltipContent {

	private SpriteText m_text;

	void Awake() {
		m_text = transform.Find("text").GetComponent<SpriteText>();
	}
	public override Vector2 Size {
		get {
			return new Vector2(m_text.PixelSize.x+7, m_text.PixelSize.y);
		}
	}

	public override void SetContent(params object[] args) {
		if (args == null) {
			m_text.Text = string.Empty;
			return;
		}
		m_text.Text = args[0].ToString();
	}
}
