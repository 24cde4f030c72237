/*
 * Shows one stage entry with a background state, a name, an icon, a cleared-stage mark and an
 * optional hint bubble. SetData reads four positional values and checks the player's cleared-stage
 * list to decide whether to show the mark. OnTap passes the stage to the stored callback only when
 * the stage is unlocked. Selection switches the background between highlight and normal, and
 * CanSelect is false while the stage is locked.
 */
using System;
using UnityEngine;

public class MWGridListItem_InstanceJ : MWGridListItem
{
    private MWSuperLabel m_text;
    private PackedSprite m_bg;
    private MWIconSprite m_ico;
    private HinttipMobile m_hint;
    private PackedSprite m_yijisha;

    private Action<StageData> m_callback;

    private StageData m_data;
    private bool m_locked;

    protected override void Awake()
    {
        base.Awake();
        m_text = base.transform.Find("text").GetComponent<MWSuperLabel>();
        m_bg = base.transform.Find("bg").GetComponent<PackedSprite>();
        m_ico = base.transform.Find("ico").GetComponent<MWIconSprite>();
        m_yijisha = base.transform.Find("yijisha").GetComponent<PackedSprite>();
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // Layout: 0 is the StageData, 1 the locked flag, 2 the tap callback or null, and 3 the
        // flag that shows the hint.
        m_data = (StageData)data[0];
        m_locked = (bool)data[1];
        m_callback = (Action<StageData>)data[2];
        bool showHint = (bool)data[3];
        m_text.Text = GUIColors.C9 + m_data.m_name;
        if(m_locked)
        {
            // A locked stage shows the "noIcon" icon instead of the stage's m_backTex.
            m_ico.IconName = "noIcon";
            m_bg.PlayAnim("locked");
        }
        else
        {
            m_bg.PlayAnim("normal");
            m_ico.IconName = m_data.m_backTex;
        }
        PlayerPropertyMain p = Globals.PPM;
        // The mark shows only when the stage id is in the player's m_clearStages list; Hide(false)
        // is what makes it visible.
        int i = p.m_clearStages.IndexOf(m_data.m_id);
        if (i >= 0)
        {
            m_yijisha.Hide(false);
        }
        else
        {
            m_yijisha.Hide(true); 
        }
        if(showHint)
        {
            if(m_hint == null)
            {
                m_hint = Globals.Instance.GUIManagerMobile.ShowHinttip("目标副本", gameObject, new Vector3(154, -8, -MWGUIManagerMobile.m_guiz_Hinttip + MWGUIManagerMobile.m_guiz_Instance - 5),
                    () => { return this == null || !gameObject.active; });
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
        if (m_callback != null&&!m_locked)
        {
            m_callback(m_data);
        }
    }
    public override void OnSelect()
    {
        m_bg.PlayAnim("highlight");
    }

    public override void OnDeselect()
    {
        m_bg.PlayAnim("normal");
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            Rect3D r = new Rect3D(value);
            m_text.ClippingRect = r;
            m_bg.ClippingRect = r;
            m_ico.ClippingRect = value;
            m_yijisha.ClippingRect = r;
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
