/*
 * Shows one line saying that a named player bought an item. SetData takes a SecretBuyData from
 * data[0] and looks up the item's name by its id, and Start hooks the label's link callback.
 */
using UnityEngine;
using ixtador;

public class MWGridListItem_ShopText : MWGridListItem
{
    private MWSuperLabel m_linkT;
    private SecretBuyData m_data;
    protected override void Awake()
    {
        base.Awake();
        m_linkT = transform.Find("text").GetComponent<MWSuperLabel>();
    }

    protected override void Start()
    {
        base.Start();
        m_linkT.m_callback = delegate(MWSuperLabel l, string link)
        {
            // The main player's id is compared with the buyer's uid. A "user" link on someone
            // else's purchase returns at once.
            int id = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.iId;
            if (link.Equals("user") && m_data.uid != id)
            {
                return;
            }

            if (link.Equals("item"))
            {

            }
        };
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetData(object[] data)
    {
        m_data = ((SecretBuyData)data[0]);
        ItemData itemD = Globals.Instance.ItemTable.GetItem(m_data.itemID);
        // Throws if the item id is not in the item table, because itemD is used without a check.
        m_linkT.Text = string.Format("{0}[{1}]刚购买了[{2}]", GUIColors.C1, m_data.name, itemD.m_name);
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clip = new Rect3D(value);
            m_linkT.ClippingRect = clip;
        }
    }

}
