/*
 * A modal message box page with a text label, an optional icon, an optional check box and one or
 * two buttons built from prefabs. Awake builds a static name-to-prefab map once and centers the
 * page on its frame. SetData then creates the buttons and destroys unused parts. A button click
 * passes the action and the check box state to m_callback, then closes the box.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageBoxMobile : MWGUIPageMobile
{
    /// <summary>
    /// Flags let values be combined, though only None is tested here.
    /// </summary>
    [System.Flags]
    public enum OptionType
    {
        None = 0,
        Option1 = 0x01,
    };

    public enum ButtonType
    {
        OK,
        OKCancel,
    };

    public enum IconType
    {
        None,
        Icon1,
    };

    public enum ActionType
    {
        Ok,
        Cancel,
        /// <summary>
        /// These aliases share Ok's value, so OK, Sure and YES all compare equal to Ok.
        /// </summary>
        OK = Ok,
        Sure = Ok,
        YES = Ok,
    };

    public UIButton[] m_btnPrefabs;
    /// <summary>
    /// Static, so the first box to run Awake builds it and every later box reuses it. Keys are
    /// prefab names with their first nine characters removed.
    /// </summary>
    static Dictionary<string, UIButton> m_btnPrefabMap;

    Transform m_btns;
    PackedSprite m_icon;
    MWSuperLabel m_info;
    UIStateToggleBtn m_chkOption;
    Vector2 m_size;

    UIButton m_btnOk;
    UIButton m_btnCancel;

    MWCommonPanel2 m_frame;

    string m_okBtnName;
    string m_cancelBtnName;
    public System.Action<ActionType, bool> m_callback;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Setup is skipped outside play mode.
        if (!Application.isPlaying)
            return;
        if (m_btnPrefabMap == null)
        {
            m_btnPrefabMap = new Dictionary<string, UIButton>();
            foreach (UIButton btn in m_btnPrefabs)
            {
                // A name shorter than nine characters throws here, and a repeated key keeps the
                // last prefab.
                m_btnPrefabMap[btn.name.Substring(9)] = btn;
            }
        }

        m_frame = GetComp<MWCommonPanel2>("frame");
        m_btns = GetComp<Transform>("btns");
        m_icon = GetComp<PackedSprite>("icon");
        m_info = GetComp<MWSuperLabel>("info");
        m_chkOption = GetComp<UIStateToggleBtn>("chkOption");

        // Shifts the page left and up by half the frame size so the frame is centred on the parent
        // origin.
        transform.localPosition = new Vector3(-m_frame.m_size.x * 0.5f, m_frame.m_size.y * 0.5f);
    }


    private void OnAction(IUIObject obj)
    {
        if (m_callback != null)
            m_callback((obj == m_btnOk) ? ActionType.Ok : ActionType.Cancel, m_chkOption.StateNum == 0);
        Close();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MWGUIManagerMobile.m_guiz_MsgBox += 10f;
    }

    // data
    public void SetData(ButtonType bt, OptionType ot, IconType it, string okBtn, string cancelBtn, string text)
    {
        // Existing buttons are destroyed first so SetData can be called again.
        if (m_btnOk != null)
        {
            Destroy(m_btnOk.gameObject);
        }
        if (m_btnCancel != null)
        {
            Destroy(m_btnCancel.gameObject);
        }

        if (bt == ButtonType.OK)
        {
            // okBtn and cancelBtn are map keys; an unknown key throws KeyNotFoundException.
            m_btnOk = Instantiate(m_btnPrefabMap[okBtn]) as UIButton;
            m_btnOk.transform.parent = m_btns;
            m_btnOk.transform.localPosition = new Vector3(m_frame.m_size.x * 0.5f, 0, -1);
        }
        if (bt == ButtonType.OKCancel)
        {
            m_btnOk = Instantiate(m_btnPrefabMap[okBtn]) as UIButton;
            m_btnOk.transform.parent = m_btns;
            m_btnCancel = Instantiate(m_btnPrefabMap[cancelBtn]) as UIButton;
            m_btnCancel.transform.parent = m_btns;
            // The two buttons sit either side of centre. For example, a 400-wide frame with a
            // 120-wide OK button places OK at x 120 and Cancel at x 280.
            m_btnOk.transform.localPosition = new Vector3(m_frame.m_size.x * 0.5f - m_btnOk.width * 0.5f-20, 0, -1);
            m_btnCancel.transform.localPosition = new Vector3(m_frame.m_size.x * 0.5f + m_btnOk.width * 0.5f+20, 0, -1);
        }

        if (m_btnOk != null)
        {
            m_btnOk.SetValueChangedDelegate(OnAction);
        }
        if (m_btnCancel != null)
        {
            m_btnCancel.SetValueChangedDelegate(OnAction);
        }

        // The unused check box and icon are destroyed, not hidden.
        if (ot == OptionType.None)
        {
            Destroy(m_chkOption.gameObject);
        }

        if (it == IconType.None)
        {
            Destroy(m_icon.gameObject);
        }
        else if (it == IconType.Icon1)
        {
            m_icon.PlayAnim("icon1");
        }

        m_info.Text = text;
    } // end of SetData()
    public string Text
    {
        get { return m_info.Text; }
        set { m_info.Text = value; }
    }
} // end of class MessageBoxMobile
