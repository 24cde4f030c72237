/*
 * A text input field for the EZ-style keyboard focus system, drawn through an MWSuperLabel with an
 * optional caret sprite. Typed text arrives through SetInputText, from the focus manager or the
 * Text setter. It is validated and its line breaks are handled before it is stored in m_text and
 * the label. Then the caret is placed from the insertion index, and the change callback runs. The
 * caret index lives in m_caretPos and is mirrored into UIManager.instance.InsertionPoint. In
 * chat-box mode, a hidden ghost label is used to measure positions so the visible label can scroll
 * sideways. Focus changes show or hide the caret and clip the label to the collider's bounds. The
 * drag-drop and delegate-registration members do nothing.
 */
using System;
using System.Linq;
using UnityEngine;

[AddComponentMenu("M/GUI/MWTextField")]
public class MWTextField : MonoBehaviour, IUIObject, IKeyFocusable, IEZDragDrop
{
    public MWSuperLabel m_textLabel;
    public MWSimpleSprite m_caret;
    public bool m_multiLine;
    public bool m_chatBox;
    /// <summary>
    /// Index of the caret within the text, between 0 and the text length once SetInputText has
    /// clamped it.
    /// </summary>
    int m_caretPos;
    bool m_hasFocus;
    EZKeyboardCommitDelegate m_commitDelegate;
    public Action<string> m_changedCallback;
    public Func<string, bool> m_validateCallback;
    public Action m_goupCallback;
    public Action m_godownCallback;
    public Action<bool> m_getFocusCallback;

    /// <summary>
    /// Hidden, unclipped copy of the label, created lazily by GetGhost and used only in chat-box
    /// mode to measure positions without the scroll offset.
    /// </summary>
    MWSuperLabel m_ghostLabel;

    string m_dispText;
    string m_text;
    int m_dispStart;
    int m_dispLen;

    void Awake()
    {
        ShowCaret(false);
    }

    void Start()
    {
        if (collider != null)
        {
            // Only the world x/y of the collider bounds are used, so the clip rectangle ignores
            // depth.
            Bounds bnd = collider.bounds;
            Rect bndRect = new Rect();
            bndRect.xMin = bnd.min.x;
            bndRect.xMax = bnd.max.x;
            bndRect.yMin = bnd.min.y;
            bndRect.yMax = bnd.max.y;
            m_textLabel.ClippingRect = new Rect3D(bndRect);
        }
        else
        {
            // Without a collider there is no area to clip to, so the label's width limit is set to
            // 0.
            m_textLabel.maxWidth = 0;
        }
    }

    void ShowCaret(bool show)
    {
        if (m_caret == null) 
            return;

        // The position is refreshed before the caret becomes visible, so it does not appear at a
        // stale spot.
        if (show)
        {
            SetCaretPos(m_caretPos);
        }

        m_caret.Visible = show;
    }

    void SetCaretPos(int i)
    {
        // The manager's insertion point is updated first, even when the label or font is missing
        // and positioning is skipped.
        UIManager.instance.InsertionPoint = i;

        if (m_textLabel == null || m_textLabel.Font == null)
            return;

        Vector3 pos = m_textLabel.GetInsertionPointPos(i);
        // The caret is raised by one line height and placed 0.2 units lower in z than the field.
        pos.y += m_textLabel.Font.LineHeight;
        pos.z = transform.position.z - 0.2f;
        m_caret.transform.position = pos;

        CheckDispWindow();
    }

    void CheckDispWindow()
    {
        // Only chat boxes scroll. W is the collider's full world width, twice its x extent.
        if (m_chatBox)
        {
            float W = collider.bounds.extents.x * 2;
            // The ghost keeps the label's unscrolled local position, so this gives where the next
            // caret would sit without scrolling, in the field's local space.
            Vector3 nextCaretPos = transform.worldToLocalMatrix.MultiplyPoint(GetGhost().GetInsertionPointPos(m_caretPos + 1));
            Vector3 p = m_textLabel.transform.localPosition;
            
            // Scroll left so that the next caret lands at the right edge. For example, with W=100,
            // next x=130 and p.x=0, the check 130>100 is true and p.x becomes -30.
            if (nextCaretPos.x + p.x > W)
            {
                p.x = W - nextCaretPos.x;
                m_textLabel.transform.localPosition = p;
                SetClip();
            }
            else
            {
                Vector3 currentCaretPos = m_textLabel.GetInsertionPointPos(m_caretPos);
                // The caret is left of the unscrolled start, so scroll right by 36 but never past
                // 0. For example, -30+36=6 is capped to 0.
                if (currentCaretPos.x < GetGhost().transform.position.x)
                {
                    p.x += 36f;
                    p.x = Mathf.Min(0f, p.x);
                    m_textLabel.transform.localPosition = p;
                    SetClip();
                }
            }
        }
    }

    void SetCaretPos(Vector3 pos)
    {
        int caretPos = m_caretPos;
        // The label finds the insertion index nearest the world point, starting from the current
        // caret index.
        m_textLabel.GetNearestInsertionPointPos(pos, ref caretPos);
        SetCaretPos(caretPos);
    }
    #region IKeyFocusable Members


    public void LostFocus()
    {
        ShowCaret(false);
        m_hasFocus = false;

        if (m_getFocusCallback != null)
        {
            m_getFocusCallback(false);
        }
    }
    #endregion

    #region IKeyFocusable Members


    public string SetInputText(string inputText, ref int insertPt)
    {
        if (m_validateCallback != null)
        {
            // A rejected input leaves everything unchanged and hands back the label's current
            // text.
            if (!m_validateCallback(inputText))
            {
                return m_textLabel.text;
            }
        }

        if (inputText.Contains("\r") || inputText.Contains("\n"))
        {
            if (m_multiLine)
            {
                // In multi-line mode, \r becomes \n, so "\r\n" ends up as two newlines.
                inputText = inputText.Replace("\r", "\n");
            }
            else
            {
                // Single-line mode treats a line break as Enter. It strips the breaks, drops focus
                // and commits. Commit runs before m_text is set, and the label is not updated on
                // this path, so Text read during commit still gives the label's earlier text.
                inputText = inputText.Replace("\r", string.Empty).Replace("\n", string.Empty);
                UIManager.instance.FocusObject = null;
                Commit();
                m_text = inputText;
                return inputText;
            }
        }

        m_text = inputText;
        m_textLabel.Text = inputText;
        if (m_chatBox)
        {
            // The ghost gets the same text so its measurements match the visible label.
            GetGhost().Text = inputText;
        }
        

        m_caretPos = insertPt;
        SetCaretPos(m_caretPos);

        // The clamp changes only the stored index. The caret has already been placed at insertPt.
        m_caretPos = Mathf.Clamp(m_caretPos, 0, m_text.Length);

        if (m_changedCallback != null)
        {
            m_changedCallback(inputText);
        }

        return inputText;
    }

    MWSuperLabel GetGhost()
    {
        // Outside play mode no ghost is created, and callers get null.
        if (!Application.isPlaying)
            return null;
        if (m_ghostLabel == null)
        {
            GameObject go = new GameObject("ghost");
            m_ghostLabel = go.AddComponent<MWSuperLabel>();
            // The font comes from the manager's default font; size and material are copied from
            // the visible label. Renderer off and clipping ignored keep the ghost invisible but
            // measurable.
            m_ghostLabel.font = UIManager.instance.defaultFont;
            m_ghostLabel.renderer.material = m_textLabel.renderer.material;
            m_ghostLabel.SetCharacterSize(m_textLabel.characterSize);
            m_ghostLabel.transform.parent = transform;
            m_ghostLabel.transform.localPosition = m_textLabel.transform.localPosition;
            m_ghostLabel.renderer.enabled = false;
            m_ghostLabel.ignoreClipping = true;
            m_ghostLabel.parseColorTags = false;
            
        }
        return m_ghostLabel;
    }

    public string GetInputText(ref KEYBOARD_INFO info)
    {
        // Reports the caret index to the keyboard system alongside the label text.
        info.insert = m_caretPos;
        return m_textLabel.Text;
    }

    public void Commit()
    {
        if (m_commitDelegate != null)
        {
            m_commitDelegate(this);
        }
    }
    #endregion

    public string Content
    {
        get { return m_textLabel.Text; }
    }

    #region IKeyFocusable Members


    public void SetCommitDelegate(EZKeyboardCommitDelegate del)
    {
        m_commitDelegate = del;
    }

    #endregion

    #region IKeyFocusable Members


    public void GoUp()
    {
        if (m_goupCallback != null)
        {
            m_goupCallback();
        }
    }

    public void GoDown()
    {
        if (m_godownCallback != null)
        {
            m_godownCallback();
        }
    }
    #endregion

    #region IUIObject Members

    public bool controlIsEnabled { get; set; }

    public bool DetargetOnDisable { get; set; }

    public IUIObject GetControl(ref POINTER_INFO ptr)
    {
        // The whole field is its own control, and it refuses to join any container.
        return this;
    }

    public IUIContainer Container { get; set; }

    public bool RequestContainership(IUIContainer cont)
    {
        return false;
    }
    #endregion

    #region IKeyFocusable Members


    /// <summary>
    /// Focus shows and positions the caret, reapplies the clip, notifies the listener, and always
    /// accepts focus.
    /// </summary>
    public bool GotFocus()
    {
        ShowCaret(true);
        m_hasFocus = true;

        SetClip();

        if (m_getFocusCallback != null)
        {
            m_getFocusCallback(true);
        }
        return true;
    }

    void SetClip()
    {
        // Example: centre (5,2) with extents (50,10) gives a rect at x -45, y -8, 100 wide and 20
        // high.
        Vector3 center = collider.bounds.center;
        Vector3 extents = collider.bounds.extents;

        Rect r = new Rect();
        r.x = center.x - extents.x;
        r.y = center.y - extents.y;
        r.width = extents.x * 2;
        r.height = extents.y * 2;

        m_textLabel.ClippingRect = new Rect3D(r);
    }

    #endregion

    #region IUIObject Members


    public void OnInput(POINTER_INFO ptr)
    {
        // Clicks move the caret only while focused, on a press, when a caret exists and the ray
        // hits this collider within rayDepth.
        if (m_hasFocus)
        {
            RaycastHit hitInfo;
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && m_caret != null && collider.Raycast(ptr.ray, out hitInfo, ptr.rayDepth))
            {
                SetCaretPos(hitInfo.point);
                SetClip();
            }
        }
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

    public object Data { get; set; }
    #endregion

    #region IEZDragDrop Members

    public bool IsDraggable
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public LayerMask DropMask { get; set; }

    public bool IsDragging
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public GameObject DropTarget { get; set; }

    public bool DropHandled { get; set; }

    public float DragOffset { get; set; }

    public EZAnimation.EASING_TYPE CancelDragEasing { get; set; }

    public float CancelDragDuration { get; set; }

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

    #endregion

    public string Text
    {
        get
        {
            return m_textLabel.Text;
        }
        set
        {
            // The current caret index is passed by ref, so the caret keeps its place when text is
            // set from code.
            SetInputText(value, ref m_caretPos);
        }
    }

    public string DisplayText
    {
        get
        {
            return m_textLabel.DisplayString;
        }
    }

    #region IUIObject Members

    GameObject IUIObject.gameObject
    {
        get { return gameObject; }
    }

    #endregion

    #region IUIObject Members

    Transform IUIObject.transform
    {
        get { return transform; }
    }

    #endregion

    #region IUIObject Members


    string IUIObject.name
    {
        get { return name; }
    }

    #endregion
}
