/*
 * Enhancement tooltip of fixed size 201 by 120. It copies exactly five string arguments into
 * children text0 to text4; calls with another count change nothing.
 */
using UnityEngine;

/// <summary>
/// 强化提示
/// </summary>
public class TooltipContent_Strengthen : TooltipContent {

    private SpriteText[] m_texts = new SpriteText[5];

    void Awake() {
        for (int i = 0; i < m_texts.Length; i++) {
            m_texts[i] = transform.Find("text" + i).GetComponent<SpriteText>();
        }
    }

    public override Vector2 Size {
        get {
            return new Vector2(201, 120);
        }
    }

    public override void SetContent(params object[] args) {
        if (args.Length != 5) {
            return;
        }
        for (int i = 0; i < args.Length; i++) {
            m_texts[i].Text = (string)args[i]; 
        }
    }

}
