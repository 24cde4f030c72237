/*
 * Shows one help entry: a text line plus an optional action button chosen by type. SetData reads a
 * UIHelpData and asks GetButton for the prefab that matches its button type. It then removes any
 * button spawned for earlier data, clones the prefab under this item at a fixed offset and wires
 * its click to ButtonClick, which runs the data's action. The clipping setter passes the list's
 * visible area to both lines, the text and the spawned button when one exists.
 */
using UnityEngine;

public class MWGridListItem_HelpItem : MWGridListItem
{
    /// <summary>
    /// These button prefabs are assigned in the Inspector, and GetButton picks one per ButtonType;
    /// a field left unassigned means that type gets no button.
    /// </summary>
    public UIButton m_GouMaiBtnPrefab;
    public UIButton m_JiaLiaoBtnPrefab;
    public UIButton m_JingJiBtnPrefab;
    public UIButton m_JuanZengBtnPrefab;
    public UIButton m_LingQuBtnPrefab;
    public UIButton m_SaoDangBtnPrefab;
    public UIButton m_ShiYongBtnPrefab;
    public UIButton m_SongHuaBtnPrefab;
    public UIButton m_WaKuangBtnPrefab;
    public UIButton m_ZhaoHuiBtnPrefab;
    public UIButton m_FuBenBtnPrefab;
    public UIButton m_ChaKanPrefab;
    public UIButton m_QianWangPrefab;
    private PackedSprite m_line0;
    private PackedSprite m_line1;
    private SpriteText m_text;

    private UIHelpData m_helpData;

    /// <summary>
    /// Holds the clone attached to this item, or null when the current data has no button; SetData
    /// owns it and replaces it.
    /// </summary>
    private UIButton m_button;
    protected override void Awake()
    {
        base.Awake();
        m_line0 = base.transform.Find("line0").GetComponent<PackedSprite>();
        m_line1 = base.transform.Find("line1").GetComponent<PackedSprite>();
        m_text = base.transform.Find("text").GetComponent<SpriteText>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetData(object[] data)
    {
        m_helpData = (UIHelpData)data[0];
        UIButton btn = GetButton(m_helpData.m_button);
        // A reused item must drop its old clone first, or each SetData would add another button;
        // Unity's Destroy takes effect at the end of the frame.
        if (m_button != null)
        {
            GameObject.Destroy(m_button.gameObject);
            m_button = null;
        }
        if (btn != null)
        {
            m_button = GameObject.Instantiate(btn) as UIButton;
            m_button.transform.parent = base.transform;
            m_button.transform.localPosition = new Vector3(777, 6.5f, -0.1f);
            m_button.SetValueChangedDelegate(ButtonClick);
        }
        this.m_text.Text = m_helpData.m_text;
    }

    void ButtonClick(IUIObject obj)
    {
        // m_helpData is read when the click happens, so the action comes from the latest SetData,
        // and a null action makes the click do nothing.
        if (m_helpData.m_btnAct != null)
        {
            m_helpData.m_btnAct();
        }
    }
    private UIButton GetButton(UIHelpData.ButtonType bt)
    {
        switch (bt)
        {
            case UIHelpData.ButtonType.BT_GouMai:
                return this.m_GouMaiBtnPrefab;
            case UIHelpData.ButtonType.BT_JiaLiao:
                return this.m_JiaLiaoBtnPrefab;
            case UIHelpData.ButtonType.BT_JinJi:
                return this.m_JingJiBtnPrefab;
            case UIHelpData.ButtonType.BT_JuanZen:
                return this.m_JuanZengBtnPrefab;
            case UIHelpData.ButtonType.BT_LinQu:
                return this.m_LingQuBtnPrefab;
            case UIHelpData.ButtonType.BT_SaoDang:
                return this.m_SaoDangBtnPrefab;
            case UIHelpData.ButtonType.BT_ShiYong:
                return this.m_ShiYongBtnPrefab;
            case UIHelpData.ButtonType.BT_SongHua:
                return this.m_SongHuaBtnPrefab;
            case UIHelpData.ButtonType.BT_WaKuang:
                return this.m_WaKuangBtnPrefab;
            case UIHelpData.ButtonType.BT_ZhaoHui:
                return this.m_ZhaoHuiBtnPrefab;
            case UIHelpData.ButtonType.BT_FUBEN:
                return m_FuBenBtnPrefab;
            case UIHelpData.ButtonType.BT_ChaKan:
                return m_ChaKanPrefab;
            // Both of these types share the same prefab.
            case UIHelpData.ButtonType.BT_AdventureMap:
            case UIHelpData.ButtonType.BT_AthleticsDraw:
                return m_QianWangPrefab;
            // BT_None and any value not listed here return null, so SetData spawns no button.
            case UIHelpData.ButtonType.BT_None:
            default:
                return null;
        }
    }
    public override void OnSelect()
    {
        base.OnSelect();
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D r = new Rect3D(value);
            m_line0.ClippingRect = r;
            m_line1.ClippingRect = r;
            m_text.ClippingRect = r;
            // No clone exists when the data's type had no prefab.
            if (m_button != null)
            {
                m_button.ClippingRect = r;
            }
        }
    }
}
