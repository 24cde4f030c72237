// Stand-in for the EZ GUI / SpriteManager 2 UI library (global namespace, as the game uses it). Nothing is drawn:
// sprites and controls keep their state (text, value, state, hidden, enabled) and call their delegates as the
// library does; a tap on a button, radio button or toggle calls its value-changed delegate.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

// The game's own addition to the library: an input delegate that can take the input (true) before the control does.
public delegate bool EZInputDelegate2(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);
public delegate string PathFromGUIDDelegate(string guid);
public delegate UnityEngine.Object LoadAssetDelegate(string path, Type type);
public delegate string GUIDFromPathDelegate(string path);

public enum EZDragDropEvent { Begin, Update, Dragged, DragEnter, DragExit, Dropped, Cancelled, CancelDone, DROP = Dropped }

public struct EZDragDropParams
{
    public EZDragDropEvent evt;
    public IUIObject dragObj;
    public POINTER_INFO ptr;
}

public static class EZDragDropHelper
{
    public delegate void DragDrop_InternalDelegate(ref POINTER_INFO ptr);
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG, RELEASE_OUTSIDE, RELEASE_OUTSIDE_OFF }

    public INPUT_EVENT evt;
    public Vector3 devicePos;
    public Vector3 origPos;
    public Vector3 inputDelta;
    public Ray ray;
    public float rayDepth;
    public int m_mouseButton;
    public IUIObject targetObj;
}

public struct KEYBOARD_INFO
{
    public int insert;

    public KEYBOARD_INFO(int insert) { this.insert = insert; }
}

public interface IEZDragDrop
{
    GameObject gameObject { get; }
    Transform transform { get; }
    string name { get; }
    object Data { get; set; }
    bool IsDraggable { get; set; }
    LayerMask DropMask { get; set; }
    bool IsDragging { get; set; }
    GameObject DropTarget { get; set; }
    bool DropHandled { get; set; }
    float DragOffset { get; set; }
    EZAnimation.EASING_TYPE CancelDragEasing { get; set; }
    float CancelDragDuration { get; set; }
    void DragUpdatePosition(POINTER_INFO ptr);
    void CancelDrag();
    void OnEZDragDrop_Internal(EZDragDropParams parms);
    void AddDragDropDelegate(EZDragDropDelegate del);
    void RemoveDragDropDelegate(EZDragDropDelegate del);
    void SetDragDropDelegate(EZDragDropDelegate del);
    void SetDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del);
    void AddDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del);
    void RemoveDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del);
    EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate();
}

public interface IUIContainer { }

public interface IUIObject : IEZDragDrop
{
    bool controlIsEnabled { get; set; }
    bool DetargetOnDisable { get; set; }
    IUIObject GetControl(ref POINTER_INFO ptr);
    IUIContainer Container { get; set; }
    bool RequestContainership(IUIContainer cont);
    new GameObject gameObject { get; }
    new Transform transform { get; }
    new string name { get; }
    bool GotFocus();
    void OnInput(POINTER_INFO ptr);
    void SetInputDelegate(EZInputDelegate del);
    void AddInputDelegate(EZInputDelegate del);
    void RemoveInputDelegate(EZInputDelegate del);
    void SetValueChangedDelegate(EZValueChangedDelegate del);
    void AddValueChangedDelegate(EZValueChangedDelegate del);
    void RemoveValueChangedDelegate(EZValueChangedDelegate del);
}

public interface IKeyFocusable
{
    void LostFocus();
    string SetInputText(string inputText, ref int insertPt);
    string GetInputText(ref KEYBOARD_INFO info);
    void Commit();
    void SetCommitDelegate(EZKeyboardCommitDelegate del);
    void GoUp();
    void GoDown();
    string Content { get; }
}

public interface IUseCamera
{
    Camera RenderCamera { get; set; }
    void SetCamera(Camera c);
}

public interface ISpriteAggregator
{
    void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
    Texture2D[] SourceTextures { get; }
    CSpriteFrame[] SpriteFrames { get; }
    Material GetPackedMaterial(out string errString);
    CSpriteFrame DefaultFrame { get; }
    void SetUVs(Rect uvs);
    bool DoNotTrimImages { get; set; }
    GameObject gameObject { get; }
}

public class EZAnimation
{
    public enum EASING_TYPE
    {
        Default, Linear, QuadraticIn, QuadraticOut, QuadraticInOut, CubicIn, CubicOut, QuarticIn, QuarticOut,
        QuinticIn, QuinticOut, QuinticInOut, SinusoidalIn, SinusoidalOut, SineEaseInOut, CircularIn, CircularOut,
        BounceEaseOut
    }

    public delegate float Interpolator(float time, float start, float delta, float duration);

    // The easing curves: value at time t of a change of delta from start over duration.
    public static Interpolator GetInterpolator(EASING_TYPE type)
    {
        switch (type)
        {
            case EASING_TYPE.QuadraticIn: return (t, b, c, d) => c * (t /= d) * t + b;
            case EASING_TYPE.QuarticOut: return (t, b, c, d) => { t = t / d - 1; return -c * (t * t * t * t - 1) + b; };
            case EASING_TYPE.QuinticIn: return (t, b, c, d) => c * (t /= d) * t * t * t * t + b;
            case EASING_TYPE.QuinticOut: return (t, b, c, d) => { t = t / d - 1; return c * (t * t * t * t * t + 1) + b; };
            case EASING_TYPE.QuinticInOut:
                return (t, b, c, d) =>
                {
                    if ((t /= d / 2) < 1) return c / 2 * t * t * t * t * t + b;
                    t -= 2;
                    return c / 2 * (t * t * t * t * t + 2) + b;
                };
            case EASING_TYPE.SinusoidalOut: return (t, b, c, d) => c * Mathf.Sin(t / d * (Mathf.PI / 2)) + b;
            case EASING_TYPE.SineEaseInOut: return (t, b, c, d) => -c / 2 * ((float)Math.Cos(Mathf.PI * t / d) - 1) + b;
            case EASING_TYPE.CircularIn: return (t, b, c, d) => -c * (Mathf.Sqrt(1 - (t /= d) * t) - 1) + b;
            case EASING_TYPE.CircularOut: return (t, b, c, d) => { t = t / d - 1; return c * Mathf.Sqrt(1 - t * t) + b; };
            case EASING_TYPE.BounceEaseOut:
                return (t, b, c, d) =>
                {
                    if ((t /= d) < 1 / 2.75f) return c * (7.5625f * t * t) + b;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + .75f) + b; }
                    if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + .9375f) + b; }
                    t -= 2.625f / 2.75f;
                    return c * (7.5625f * t * t + .984375f) + b;
                };
            default: return (t, b, c, d) => c * t / d + b;
        }
    }
}

public struct SPRITE_FRAME
{
    public Rect uvs;
}

public class CSpriteFrame
{
    public Rect uvs;

    public CSpriteFrame() { }
    public CSpriteFrame(SPRITE_FRAME f) { uvs = f.uvs; }
}

public class UVAnimation
{
    public string name;
    public readonly List<SPRITE_FRAME> m_frames = new List<SPRITE_FRAME>();

    public int GetFrameCount() { return m_frames.Count; }
    public SPRITE_FRAME GetFrame(int index) { return m_frames[index]; }
}

// A rectangle in 3D: four corners, as the clipping rects are passed around.
public struct Rect3D
{
    Vector3 m_topLeft, m_topRight, m_bottomLeft, m_bottomRight;

    public Rect3D(Rect r)
    {
        m_topLeft = new Vector3(r.xMin, r.yMax, 0f);
        m_topRight = new Vector3(r.xMax, r.yMax, 0f);
        m_bottomLeft = new Vector3(r.xMin, r.yMin, 0f);
        m_bottomRight = new Vector3(r.xMax, r.yMin, 0f);
    }

    public Rect3D(Vector3 tl, Vector3 tr, Vector3 bl)
    {
        m_topLeft = tl;
        m_topRight = tr;
        m_bottomLeft = bl;
        m_bottomRight = tr + (bl - tl);
    }

    public Rect GetRect()
    {
        float xMin = Mathf.Min(Mathf.Min(m_topLeft.x, m_topRight.x), Mathf.Min(m_bottomLeft.x, m_bottomRight.x));
        float xMax = Mathf.Max(Mathf.Max(m_topLeft.x, m_topRight.x), Mathf.Max(m_bottomLeft.x, m_bottomRight.x));
        float yMin = Mathf.Min(Mathf.Min(m_topLeft.y, m_topRight.y), Mathf.Min(m_bottomLeft.y, m_bottomRight.y));
        float yMax = Mathf.Max(Mathf.Max(m_topLeft.y, m_topRight.y), Mathf.Max(m_bottomLeft.y, m_bottomRight.y));
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }

    public static Rect3D MultFast(Rect3D rect, Matrix4x4 matrix)
    {
        return new Rect3D(matrix.MultiplyPoint(rect.m_topLeft), matrix.MultiplyPoint(rect.m_topRight), matrix.MultiplyPoint(rect.m_bottomLeft));
    }
}

// Sprites: a size, an anchor, a clipping rect and whether they are hidden.
public class SpriteRoot : MonoBehaviour
{
    public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, TEXTURE_OFFSET }

    public float width;
    public float height;
    public ANCHOR_METHOD anchor = ANCHOR_METHOD.TEXTURE_OFFSET;
    protected bool m_hidden;
    Rect3D m_clippingRect;

    public Transform tf { get { return transform; } }

    public virtual void Hide(bool tf)
    {
        m_hidden = tf;
        Renderer r = gameObject.GetComponents<Renderer>().Length > 0 ? renderer : null;
        if (r != null) r.enabled = !tf;
    }

    public bool IsHidden() { return m_hidden; }

    public virtual void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public virtual Rect3D ClippingRect
    {
        get { return m_clippingRect; }
        set { m_clippingRect = value; }
    }
}

// Sprites with named animations; the one playing is kept.
public class AutoSpriteBase : SpriteRoot
{
    public string CurrentAnim { get; private set; }
    readonly Dictionary<string, UVAnimation> m_anims = new Dictionary<string, UVAnimation>();

    public void PlayAnim(string name)
    {
        CurrentAnim = name;
        GetAnim(name);
    }

    public void PlayAnim(int index) { PlayAnim(index.ToString()); }

    public void StopAnim() { CurrentAnim = null; }

    public UVAnimation GetAnim(string name)
    {
        UVAnimation a;
        if (!m_anims.TryGetValue(name, out a)) m_anims[name] = a = new UVAnimation { name = name };
        return a;
    }
}

public class PackedSprite : AutoSpriteBase { }

public class Sprite : AutoSpriteBase { }

// Text that lays itself out: a line is characterSize high, a character half as wide; lines wrap at maxWidth.
public class SpriteText : MonoBehaviour
{
    string m_text = string.Empty;
    bool m_hidden;
    Rect3D m_clippingRect;

    public float characterSize = 20f;
    public float maxWidth;

    public virtual string Text
    {
        get { return m_text; }
        set { m_text = value ?? string.Empty; }
    }

    public Transform tf { get { return transform; } }

    public virtual void Hide(bool tf) { m_hidden = tf; }

    public bool IsHidden() { return m_hidden; }

    public virtual Rect3D ClippingRect
    {
        get { return m_clippingRect; }
        set { m_clippingRect = value; }
    }

    List<string> Lines()
    {
        List<string> lines = new List<string>();
        float charWidth = characterSize * 0.5f;
        // This stub gives every character the same width, half of characterSize, and breaks lines
        // by character count without looking for word breaks, unlike EZ GUI's SpriteText, which
        // measures each character with its font; for example, characterSize 20 and maxWidth 95
        // give 10 per character and 9 characters a line.
        int perLine = maxWidth > 0f ? Math.Max(1, (int)(maxWidth / charWidth)) : int.MaxValue;
        foreach (string raw in m_text.Split('\n'))
        {
            string s = raw;
            while (s.Length > perLine)
            {
                lines.Add(s.Substring(0, perLine));
                s = s.Substring(perLine);
            }
            lines.Add(s);
        }
        return lines;
    }

    public int GetDisplayLineCount() { return Lines().Count; }

    public Vector2 UnClipedSize
    {
        get
        {
            List<string> lines = Lines();
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * characterSize * 0.5f, lines.Count * characterSize);
        }
    }

    public Vector2 PixelSize { get { return UnClipedSize; } }
}

// Controls: text, enabled, delegates; the control state and what a tap does belong to each kind.
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    protected EZValueChangedDelegate changeDelegate;
    protected EZInputDelegate inputDelegate;
    string m_text = string.Empty;
    bool m_enabled = true;

    public SpriteText spriteText
    {
        get { return transform.Find("text") != null ? transform.Find("text").GetComponent<SpriteText>() : null; }
    }

    public virtual string Text
    {
        get { return spriteText != null ? spriteText.Text : m_text; }
        set
        {
            m_text = value ?? string.Empty;
            if (spriteText != null) spriteText.Text = m_text;
        }
    }

    public virtual bool controlIsEnabled
    {
        get { return m_enabled; }
        set { m_enabled = value; }
    }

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

    public IUIObject GetControl(ref POINTER_INFO ptr) { return this; }
    public bool RequestContainership(IUIContainer cont) { Container = cont; return true; }
    public bool GotFocus() { return false; }

    public virtual void OnInput(POINTER_INFO ptr)
    {
        if (!m_enabled || m_hidden) return;
        if (inputDelegate != null) inputDelegate(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnTap();
    }

    // What a tap does to the control before its value-changed delegate is called.
    protected virtual void OnTap()
    {
        if (changeDelegate != null) changeDelegate(this);
    }

    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
    public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
    public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }
    public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
    public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }
    public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate -= del; }

    /// <summary>
    /// Drag and drop does nothing in this stub: these bodies are empty and
    /// GetDragDropInternalDelegate gives null, so no drag event reaches any delegate, whereas EZ
    /// GUI moves dragged controls and raises its drag-and-drop events.
    /// </summary>
    public void DragUpdatePosition(POINTER_INFO ptr) { }
    public void CancelDrag() { }
    public void OnEZDragDrop_Internal(EZDragDropParams parms) { }
    public void AddDragDropDelegate(EZDragDropDelegate del) { }
    public void RemoveDragDropDelegate(EZDragDropDelegate del) { }
    public void SetDragDropDelegate(EZDragDropDelegate del) { }
    public void SetDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) { }
    public void AddDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) { }
    public void RemoveDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) { }
    public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate() { return null; }

    GameObject IUIObject.gameObject { get { return gameObject; } }
    Transform IUIObject.transform { get { return transform; } }
    string IUIObject.name { get { return name; } }
}

public class UIButton : AutoSpriteControlBase
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    public EZInputDelegate2 inputDelegate2;
    CONTROL_STATE m_state = CONTROL_STATE.NORMAL;


    public override bool controlIsEnabled
    {
        get { return base.controlIsEnabled; }
        set
        {
            base.controlIsEnabled = value;
            m_state = value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED;
        }
    }

    public void SetControlState(CONTROL_STATE s)
    {
        m_state = s;
        base.controlIsEnabled = s != CONTROL_STATE.DISABLED;
    }

    public void SetState(int s) { SetControlState((CONTROL_STATE)s); }

    public override void OnInput(POINTER_INFO ptr)
    {
        if (controlIsEnabled && !m_hidden && inputDelegate2 != null && inputDelegate2(ref ptr)) return;
        base.OnInput(ptr);
    }
}

// Radio buttons: a tap turns this one on and the others of its group (its siblings, or the group set) off.
public class UIRadioBtn : AutoSpriteControlBase
{
    bool m_value;
    object m_group;

    // Setting the value calls the value-changed delegate when it changes, as EZ GUI does.
    public bool Value
    {
        get { return m_value; }
        set
        {
            bool prev = m_value;
            m_value = value;
            if (value)
                foreach (UIRadioBtn other in Group())
                    if (other != this && other.m_value) other.Value = false;
            if (prev != value && changeDelegate != null) changeDelegate(this);
        }
    }

    public void SetGroup(int groupID) { m_group = groupID; }

    List<UIRadioBtn> Group()
    {
        List<UIRadioBtn> list = new List<UIRadioBtn>();
        Transform scope = m_group == null ? transform.parent : transform.root;
        if (scope == null) return list;
        foreach (UIRadioBtn r in scope.gameObject.GetComponentsInChildren<UIRadioBtn>(true))
            if (Equals(r.m_group, m_group) && (m_group != null || r.transform.parent == transform.parent)) list.Add(r);
        return list;
    }

    protected override void OnTap()
    {
        Value = true;
    }
}

// Toggles through named states; a tap moves to the next.
public class UIStateToggleBtn : AutoSpriteControlBase
{
    public string[] states = { "0", "1" };
    public int defaultState;
    int m_state;

    void Awake()
    {
        m_state = defaultState;
    }

    public int StateNum { get { return m_state; } }

    public string StateName { get { return states[m_state]; } }

    public void SetToggleState(int s) { m_state = Mathf.Clamp(s, 0, states.Length - 1); }

    public void SetToggleState(string stateName)
    {
        int i = Array.IndexOf(states, stateName);
        if (i >= 0) m_state = i;
    }

    protected override void OnTap()
    {
        m_state = (m_state + 1) % states.Length;
        base.OnTap();
    }
}

public class UIProgressBar : AutoSpriteControlBase
{
    float m_value;

    public float Value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}

public class UISlider : AutoSpriteControlBase
{
    float m_value;
    public float defaultValue;
    public Vector2 knobSize;

    public float Value
    {
        get { return m_value; }
        set
        {
            m_value = Mathf.Clamp01(value);
            if (changeDelegate != null) changeDelegate(this);
        }
    }
}

public class UITextField : AutoSpriteControlBase { }

public class UIPanel : MonoBehaviour, IUIContainer { }

public class EZScreenPlacement : MonoBehaviour
{
    public Vector3 screenPos;
    public Camera renderCamera;

    public void SetCamera(Camera c) { renderCamera = c; }
}

// The UI manager: focus, the insertion point of the focused text field and what the pointer hit.
public class UIManager : MonoBehaviour
{
    static UIManager ms_instance;

    public static Vector2 s_ScreenScale = Vector2.one;

    public float dragThreshold = 8f;
    public float m_touchRadius = 0.5f;
    public Font defaultFont;
    public int InsertionPoint;
    public bool PointerHitUI;
    IKeyFocusable m_focus;

    public static UIManager instance
    {
        get
        {
            if (ms_instance == null) ms_instance = new GameObject("UIManager").AddComponent<UIManager>();
            return ms_instance;
        }
    }

    public object FocusObject
    {
        get { return m_focus; }
        set { m_focus = value as IKeyFocusable; }
    }

    public bool DidAnyPointerHitUI() { return PointerHitUI; }
}
