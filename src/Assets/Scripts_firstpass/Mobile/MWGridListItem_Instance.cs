/*
 * Shows one stage entry with a locked or normal background, a name, an icon, an optional sweep
 * button and an optional hint bubble. SetData takes seven positional values and stores two
 * callbacks. It shows or hides widgets by moving them between the GUI and InvisibleGUI layers.
 * OnTap passes the stage to the tap callback, and the sweep button passes it to the sweep
 * callback. CanSelect is false while the stage is locked, so a locked stage can't be selected.
 */
using System;
using UnityEngine;

public class MWGridListItem_Instance : MWGridListItem
{
    private UIButton m_btnSaoDang;
    private MWSuperLabel m_text;
    private PackedSprite m_bg;
    private MWIconSprite m_ico;
    private HinttipMobile m_hint;

    private Action<StageData> m_callback;
    private Action<StageData> m_saoDangCallback;

    private StageData m_data;

    private bool m_locked;
    protected override void Awake()
    {
        base.Awake();
        m_btnSaoDang = base.transform.Find("btn").GetComponent<UIButton>();
        m_text = base.transform.Find("text").GetComponent<MWSuperLabel>();
        m_bg = base.transform.Find("bg").GetComponent<PackedSprite>();
        m_ico = base.transform.Find("ico").GetComponent<MWIconSprite>();
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // Layout: 0 is the StageData, 1 the tap callback, 2 the sweep callback, 3 the locked flag,
        // 4 the icon name, 5 the flag that shows the sweep button, and 6 the flag that shows the
        // hint.
        m_data = (StageData)data[0];
        m_callback = (Action<StageData>)data[1];
        m_saoDangCallback = (Action<StageData>)data[2];
        m_locked = (bool)data[3];
        
        string icoName = (string)data[4];
        bool showSaoDang = (bool)data[5];
        bool showHint = (bool)data[6];
        //========锁住显示
        //==正常显示
        m_bg.PlayAnim(m_locked?"locked":"normal");
        //======扫荡按钮
        if(showSaoDang)
	        m_btnSaoDang.gameObject.layer = MWLayers.GUI;
		else
			m_btnSaoDang.gameObject.layer = MWLayers.InvisibleGUI;
        // A locked stage clears its name and hides its icon by moving it to the invisible layer;
        // the icon name is left as it was.
        if (!m_locked)
        {
            m_text.Text = GUIColors.C1+m_data.m_name;
            m_ico.IconName = icoName;
			m_ico.gameObject.layer = MWLayers.GUI;
        }
        else
        {
            m_text.Text = string.Empty;
            m_ico.gameObject.layer = MWLayers.InvisibleGUI;
        }
		// The delegate is set again on every SetData and reads m_saoDangCallback and m_data only
		// when clicked, so it always acts on the latest data.
		m_btnSaoDang.SetValueChangedDelegate((IUIObject obj)=>{
			if(m_saoDangCallback != null)
			{
				m_saoDangCallback(m_data);
			}
		});
        if(showHint)
        {
            // The hint is created only once and kept through later SetData calls while showHint
            // stays true. The lambda returns true once this component has been destroyed, which
            // relies on Unity's equality for destroyed objects.
            if(m_hint == null)
            {
                m_hint = Globals.Instance.GUIManagerMobile.ShowHinttip("目标副本",gameObject,new Vector3(154,-8,-MWGUIManagerMobile.m_guiz_Hinttip+MWGUIManagerMobile.m_guiz_Instance-5), ()=>{
                    return this == null;
                });
                m_hint.m_xOffset = 0;
                m_hint.m_moveDis = 0;
                m_hint.ShowArrow = false;
            }
        }
        else if(m_hint!=null)
        {
            GameObject.Destroy(m_hint.gameObject);
        }
    }

    public override void OnTap()
    {
        m_callback(m_data);
    }
    public override void OnSelect()
    {
        m_bg.PlayAnim("highlight");
    }

    public override void OnDeselect()
    {
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            Rect3D r = new Rect3D(value);
            m_btnSaoDang.ClippingRect = r;
            m_text.ClippingRect = r;
            m_bg.ClippingRect = r;
            m_ico.ClippingRect = value;
        }
    }

    public override bool CanSelect
    {
        get
        {
            return !m_locked;
        }
    }
}
