using UnityEngine;

// A bitmap font as the labels measure their text with it: a line of text is LineHeight high.
public class SpriteFont
{
    readonly Font m_font;
    readonly float m_lineHeight;

    public SpriteFont(Font font, float lineHeight)
    {
        m_font = font;
        m_lineHeight = lineHeight;
    }

    public float LineHeight { get { return m_lineHeight; } }

    // The emoticons are characters of their own, from U+E000 on; a label draws them from its emoticon sprite.
    public static char GetEmotChar(int index)
    {
        return (char)(0xE000 + index);
    }
}
