/*
 * Fills one ranking row from a DiamondBoardSingle in data[0], showing its place, name and count as
 * C1-coloured text, and passes the list's clipping rectangle to all three labels so rows scrolled
 * out of view are cut off.
 */
using ixtador;

public class MWGridListItem_FlowerLadder : MWGridListItem
{
    public MWSuperLabel m_textPlace;
    public MWSuperLabel m_textName;
    public MWSuperLabel m_textNum;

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
        // Only data[0] is read, and the cast throws if the list puts another type there.
        DiamondBoardSingle item = (DiamondBoardSingle)data[0];
        m_textPlace.Text = GUIColors.C1 + item.place;
        m_textName.Text = GUIColors.C1 + item.name;
        m_textNum.Text = GUIColors.C1 + item.num;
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
            m_textPlace.ClippingRect = r;
            m_textName.ClippingRect = r;
            m_textNum.ClippingRect = r;
        }
    }
}
