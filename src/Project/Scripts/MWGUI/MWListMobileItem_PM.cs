/*
 * Private message row built from the PMData in data[0]: a header with sender name and time, then
 * the indented message. The name is colored C5 when the sender id matches the id in
 * Globals.PPM.m_parentPro and C4 otherwise; height follows the label's text.
 */
using UnityEngine;

public class MWListMobileItem_PM : MWListMobileItem
{
    public MWSuperLabel m_text;
    
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        PMData d = (PMData)data[0];

        string nameColor = d.m_senderUid == Globals.PPM.m_parentPro.iId ? GUIColors.C5 : GUIColors.C4;

        m_text.Text = string.Format("{0}{1} {2}：\n{3}    {4}",
            nameColor, d.m_senderName, d.m_time, GUIColors.C1, d.m_message);
    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override Rect ClippingRect
    {
        set
        {
            m_text.ClippingRect = new Rect3D(value);
        }
    }

    public override int Height
    {
        get
        {
            return (int)(m_text.UnClipedSize.y);
        }
    }
}
