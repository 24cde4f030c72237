/*
 * Fills one row of the flower-sending record list from a DiamondSendInfo: SetData builds one
 * formatted line whose colour depends on the amount, plus a relative send time, and the clipping
 * setter cuts the background and both labels to the list's visible area.
 */
using ixtador;

public class MWGridListItem_FlowerRecord : MWGridListItem
{
    public MWCommonPanel2 m_bg;
    public MWSuperLabel m_text;
    public MWSuperLabel m_textSendTime;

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
        DiamondSendInfo item = (DiamondSendInfo)data[0];
        string color = GUIColors.C1;
        // The amount picks the colour: 99 or more uses C15, 9 to 98 uses C6, and anything lower
        // stays C1, so num 50 gets C6.
        if (item.num >= 99)
        {
            color = GUIColors.C15;
        }
        else if (item.num >= 9)
        {
            color = GUIColors.C6;
        }
        m_text.Text = MultiLang.Format("`c5`{0}`c1`：赠送了[{1}{2}朵鲜花`c1`]",item.name,color,item.num);
        m_textSendTime.Text = GUIColors.C1 + MWGUIStringUtility.GetTimeSpan(item.time);
    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            Rect3D r = new Rect3D(value);
            // The background panel takes the plain Rect, while the labels take the Rect3D wrapper.
            m_bg.ClippingRect = value;
            m_text.ClippingRect = r;
            m_textSendTime.ClippingRect = r;
        }
    }
}
