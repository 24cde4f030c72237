/*
 * Turns a marked-up string into the plain string a SpriteText draws, and maps positions in that
 * string to world points. Setting Text stores the raw string, and Parse rebuilds m_displayString
 * and m_links from it. Lines wraps the display string using maxWidth and characterSize, and the
 * size, insertion-point and tap code all measure through those lines. A tap becomes a
 * display-string index by intersecting the pointer ray with the label's plane and taking the
 * nearest insertion point; a link covering that index is passed to m_callback. Apart from
 * GetControl and the forwarding properties, the IUIObject members only store values, do nothing or
 * return fixed results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The game's text label: a SpriteText that understands colour tags "[#rrggbb]" and links "<#(link)text>"
// (a tap on a link calls m_callback with the link), anchored and aligned. A line is characterSize high and
// a character half as wide; lines wrap at maxWidth.
[RequireComponent(typeof(MeshRenderer))]
public class MWSuperLabel : SpriteText, IUIObject
{
    /// <summary>
    /// Where the local origin sits relative to the text block: Upper_Left puts it at the top-left
    /// corner, UP centres the block horizontally with the origin at its top, and Middle_Center
    /// centres the block on it both ways (see GetInsertionPointPos).
    /// </summary>
    public enum Anchor_Pos
    {
        Upper_Left,
        UP,
        Middle_Center,
    }

    /// <summary>
    /// Center shifts each line right by half the difference between its width and the widest line's
    /// width; Left starts every line at x = 0.
    /// </summary>
    public enum Alignment_Type
    {
        Left,
        Center,
    }

    /// <summary>
    /// A link found by Parse: m_link is the text between "&lt;#(" and ")", and m_start/m_end bound
    /// its shown text in m_displayString, with the end exclusive.
    /// </summary>
    private class Link
    {
        public string m_link;
        public int m_start;
        public int m_end;
    }

    // the label that shows the emote characters, and the colours of a link under the mouse
    public static PackedSprite m_emotLib;
    /// <summary>
    /// Shared by all labels; AddMouseOverColor replaces any existing entry for the same colour.
    /// </summary>
    private static Dictionary<string, string> ms_mouseOverColors = new Dictionary<string, string>();

    /// <summary>
    /// Receives this label and the link string when a tap lands on a link; while it is null,
    /// OnInput ignores taps.
    /// </summary>
    public Action<MWSuperLabel, string> m_callback;
    public bool ignoreClipping;
    /// <summary>
    /// Read only inside Parse, so a change takes effect the next time Text is set.
    /// </summary>
    public bool parseColorTags = true;

    private Font m_font;
    private Anchor_Pos m_anchor;
    private Alignment_Type m_alignment;
    private Rect3D m_clippingRect;
    /// <summary>
    /// Text with its markup removed; link ranges, lines and insertion indices all refer to this
    /// string, never to Text.
    /// </summary>
    private string m_displayString = string.Empty;
    private List<Link> m_links = new List<Link>();

    public static void AddMouseOverColor(string color, string mouseOverColor)
    {
        ms_mouseOverColors[color] = mouseOverColor;
    }

    public override string Text
    {
        get { return base.Text; }
        set
        {
            // Every assignment re-parses, so m_displayString and m_links always match the latest
            // Text.
            base.Text = value;
            Parse();
        }
    }

    public string text
    {
        get { return Text; }
        set { Text = value; }
    }

    public string DisplayString
    {
        get { return m_displayString; }
    }

    public Font font
    {
        get { return m_font; }
        set { m_font = value; }
    }

    public SpriteFont Font
    {
        // A new SpriteFont is built on every read from the current font and characterSize.
        get { return m_font == null ? null : new SpriteFont(m_font, characterSize); }
    }

    public Anchor_Pos Anchor
    {
        get { return m_anchor; }
        set { m_anchor = value; }
    }

    public void SetAlignment(Alignment_Type alignment)
    {
        m_alignment = alignment;
    }

    public void SetCharacterSize(float size)
    {
        characterSize = size;
    }

    public new Rect3D ClippingRect
    {
        get { return m_clippingRect; }
        set { m_clippingRect = value; }
    }

    /// <summary>
    /// Width is the longest line's character count times CharWidth, and height is one characterSize
    /// per line. With characterSize 2 and lines of 5 and 3 characters this gives (5, 4); an empty
    /// string still counts as one empty line, giving (0, characterSize).
    /// </summary>
    public new Vector2 UnClipedSize
    {
        get
        {
            float width = 0f;
            List<int[]> lines = Lines();
            foreach (int[] l in lines)
            {
                width = Mathf.Max(width, l[1] * CharWidth);
            }
            return new Vector2(width, lines.Count * characterSize);
        }
    }

    public new Vector2 PixelSize
    {
        get { return UnClipedSize; }
    }

    public float TotalWidth
    {
        get { return UnClipedSize.x; }
    }

    // A name may not hold control characters nor the characters of the label's and the string table's markup.
    public bool HasInvalidChar(string str)
    {
        // Returns at the first offending character; an empty string gives false.
        foreach (char c in str)
        {
            if (char.IsControl(c) || "[]<>`".IndexOf(c) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    // The point at the foot of the line before the character at index of the displayed string.
    public Vector3 GetInsertionPointPos(int index)
    {
        List<int[]> lines = Lines();
        // Out-of-range indices are clamped to the ends of the display string.
        index = Mathf.Clamp(index, 0, m_displayString.Length);
        int line = lines.Count - 1;
        // An index equal to a line's end (start + length) belongs to that line, so the point after
        // a wrapped line's last character stays at that line's end rather than at the start of the
        // next line.
        for (int i = 0; i < lines.Count; i++)
        {
            if (index <= lines[i][0] + lines[i][1])
            {
                line = i;
                break;
            }
        }
        Vector2 size = UnClipedSize;
        float x = (index - lines[line][0]) * CharWidth;
        if (m_alignment == Alignment_Type.Center)
        {
            x += (size.x - lines[line][1] * CharWidth) * 0.5f;
        }
        float y = -(line + 1) * characterSize;
        // UP and Middle_Center both centre the block horizontally on the origin; only
        // Middle_Center also centres it vertically.
        if (m_anchor != Anchor_Pos.Upper_Left)
        {
            x -= size.x * 0.5f;
        }
        if (m_anchor == Anchor_Pos.Middle_Center)
        {
            y += size.y * 0.5f;
        }
        // The result is in world space, so callers compare it with world positions.
        return transform.TransformPoint(new Vector3(x, y, 0f));
    }

    // The insertion point nearest to pos; index is set to its index in the displayed string.
    public Vector3 GetNearestInsertionPointPos(Vector3 pos, ref int index)
    {
        // Tries every index from 0 to the length inclusive; when distances are equal, the lower
        // index wins because the comparison is strict.
        Vector3 nearest = GetInsertionPointPos(0);
        index = 0;
        for (int i = 1; i <= m_displayString.Length; i++)
        {
            Vector3 p = GetInsertionPointPos(i);
            if ((p - pos).sqrMagnitude < (nearest - pos).sqrMagnitude)
            {
                nearest = p;
                index = i;
            }
        }
        return nearest;
    }

    private float CharWidth
    {
        // Every character is taken to be half as wide as a line is high, and all measuring relies
        // on this fixed width.
        get { return characterSize * 0.5f; }
    }

    // The lines of the displayed string: {start, length}.
    private List<int[]> Lines()
    {
        List<int[]> lines = new List<int[]>();
        // perLine is how many characters fit in maxWidth, with a minimum of 1; a maxWidth of 0 or
        // less means no wrapping.
        int perLine = maxWidth > 0f ? Math.Max(1, (int)(maxWidth / CharWidth)) : int.MaxValue;
        int start = 0;
        // Each '\n'-separated paragraph is cut into chunks of perLine characters. The newline
        // itself belongs to no line, which is why start advances by raw.Length + 1: with perLine
        // 5, "abcdefgh\nxy" gives {0,5}, {5,3}, {9,2}.
        foreach (string raw in m_displayString.Split('\n'))
        {
            int rest = raw.Length;
            int s = start;
            while (rest > perLine)
            {
                lines.Add(new int[] { s, perLine });
                s += perLine;
                rest -= perLine;
            }
            lines.Add(new int[] { s, rest });
            start += raw.Length + 1;
        }
        return lines;
    }

    private void Parse()
    {
        string t = base.Text;
        StringBuilder sb = new StringBuilder();
        m_links = new List<Link>();
        Link link = null;
        // Trace: "a<#(go)Go>b" yields m_displayString "aGob" and one link "go" with m_start 1 and
        // m_end 3.
        int i = 0;
        while (i < t.Length)
        {
            // A colour tag is dropped whole, even inside a link, so it adds nothing to the display
            // string or to link ranges.
            if (parseColorTags && IsColorTag(t, i))
            {
                i += 9;
            }
            else if (link == null && string.CompareOrdinal(t, i, "<#(", 0, 3) == 0 && t.IndexOf(')', i) > 0)
            {
                int close = t.IndexOf(')', i);
                link = new Link();
                link.m_link = t.Substring(i + 3, close - i - 3);
                link.m_start = sb.Length;
                i = close + 1;
            }
            else if (link != null && t[i] == '>')
            {
                link.m_end = sb.Length;
                m_links.Add(link);
                link = null;
                i++;
            }
            else
            {
                sb.Append(t[i]);
                i++;
            }
        }
        m_displayString = sb.ToString();
    }

    private static bool IsColorTag(string t, int i)
    {
        // A tag is exactly nine characters: '[', '#', six hex digits, ']'; a shorter remainder of
        // the string is never a tag.
        if (i + 9 > t.Length || t[i] != '[' || t[i + 1] != '#' || t[i + 8] != ']')
        {
            return false;
        }
        for (int k = i + 2; k < i + 8; k++)
        {
            // Uri.IsHexDigit accepts 0-9, a-f and A-F.
            if (!Uri.IsHexDigit(t[k]))
            {
                return false;
            }
        }
        return true;
    }

    // A tap on the label: the link under the pointer is handed to m_callback.
    public void OnInput(POINTER_INFO ptr)
    {
        // Only taps are handled, and only with a callback set, a shown label, and a ray not
        // parallel to the label's z plane, since the division below needs a nonzero z direction.
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || m_callback == null || IsHidden() || ptr.ray.direction.z == 0f)
        {
            return;
        }
        // d is the distance along the ray at which it reaches the world z of the label's
        // transform.
        float d = (transform.position.z - ptr.ray.origin.z) / ptr.ray.direction.z;
        Vector3 hit = ptr.ray.GetPoint(d);
        // Insertion points sit at line feet, so moving the hit down half a line brings a tap in
        // the middle of a line level with that line's foot; the nearest point is then taken from
        // the tapped line.
        hit.y -= characterSize * 0.5f;
        int index = 0;
        GetNearestInsertionPointPos(hit, ref index);
        // The first link whose [m_start, m_end) holds the index gets the callback; taps elsewhere
        // do nothing.
        foreach (Link l in m_links)
        {
            if (index >= l.m_start && index < l.m_end)
            {
                m_callback(this, l.m_link);
                return;
            }
        }
    }

    #region IUIObject Members

    public bool controlIsEnabled { get; set; }
    public bool DetargetOnDisable { get; set; }
    public IUIContainer Container { get; set; }
    public object Data { get; set; }
    public bool IsDraggable { get; set; }
    public LayerMask DropMask { get; set; }
    public bool IsDragging { get; set; }
    public GameObject DropTarget { get; set; }
    public bool DropHandled { get; set; }
    public float DragOffset { get; set; }
    public EZAnimation.EASING_TYPE CancelDragEasing { get; set; }
    public float CancelDragDuration { get; set; }

    public IUIObject GetControl(ref POINTER_INFO ptr)
    {
        // Returning this makes the label itself the control that receives pointer input such as
        // OnInput.
        return this;
    }

    public bool RequestContainership(IUIContainer cont)
    {
        // The label never joins a container, and the delegate and drag-drop methods below keep
        // nothing they are given.
        return false;
    }

    public bool GotFocus()
    {
        return false;
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    public void DragUpdatePosition(POINTER_INFO ptr)
    {
    }

    public void CancelDrag()
    {
    }

    public void OnEZDragDrop_Internal(EZDragDropParams parms)
    {
    }

    public void AddDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void RemoveDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void SetDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void SetDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public void AddDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public void RemoveDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate()
    {
        return null;
    }

    GameObject IUIObject.gameObject
    {
        get { return gameObject; }
    }

    Transform IUIObject.transform
    {
        get { return transform; }
    }

    string IUIObject.name
    {
        get { return name; }
    }

    #endregion
}
