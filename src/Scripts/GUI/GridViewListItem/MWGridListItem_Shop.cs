/*
 * Shows one item in a shop grid, in buy or sell mode. A null data[0] hides the row. Otherwise
 * SetData stores the item, the mode flag, the callback and the index, fills the name and price
 * texts, and creates the item icon on first use. In buy mode, one price fills the first name/money
 * pair and two prices fill a second set of texts, with ShowTowPrice blanking whichever set is
 * unused. OnSelect highlights the row and passes the item, the mode and the index to the callback.
 */
using UnityEngine;
using ixtador;
using System.Collections.Generic;
using System;

public class MWGridListItem_Shop : MWGridListItem
{
    public GameObject m_itmIconPrefab;
    private PackedSprite m_bgIcon;
    private PackedSprite m_selectIcon;
    private SpriteText m_countText;

    private MWIconSprite m_icon;
    private SpriteText m_nameT;
    private SpriteText m_moneyT;

    private SpriteText m_nameT2;
    private SpriteText m_priceT1;
    private SpriteText m_priceT2;

    public Action<ItemSlotInfo, bool, int> m_callback;
    private ItemSlotInfo m_item;
    private bool m_isBuy;
    private int m_itemIndex;

    protected override void Awake()
    {
        base.Awake();
        m_nameT = transform.Find("name").GetComponent<SpriteText>();
        m_moneyT = transform.Find("money").GetComponent<SpriteText>();

        m_bgIcon = transform.Find("bg").GetComponent<PackedSprite>();
        m_selectIcon = transform.Find("select").GetComponent<PackedSprite>();
        m_countText = transform.Find("count").GetComponent<SpriteText>();

        m_nameT2 = transform.Find("text0").GetComponent<SpriteText>();
        m_priceT1 = transform.Find("text1").GetComponent<SpriteText>();
        m_priceT2 = transform.Find("text2").GetComponent<SpriteText>();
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
        if (data[0] == null)
        {
            HideAll(true);
            return;
        }
        HideAll(false);

        // Expected layout: [0] ItemSlotInfo, [1] buy flag, [2] select callback, [3] row index.
        m_item = (ItemSlotInfo)data[0];
        m_isBuy = (bool)data[1];
        m_callback = (Action<ItemSlotInfo, bool, int>)data[2];
        m_itemIndex = (int)data[3];

        m_nameT.Text = m_item.itemData.m_name;
        if (m_isBuy)
        {
            // Buy mode shows the configured price list and no stack count.
            List<string> price = m_item.itemData.GetPriceList();
            SetNameAndPrice(price);
            m_countText.Text = string.Empty;
        }
        else
        {
            m_moneyT.Text = string.Format("{0}银币：{1}",GUIColors.C1, m_item.itemData.m_sellPrice);
            // A stack of 1 shows no number, while a stack of 5 shows "5".
            string count = m_item.count == 1 ? string.Empty : m_item.count.ToString();
            m_countText.Text = GUIColors.C1 + count;
            ShowTowPrice(false);
        }

        // The icon is created once per row at a fixed local offset and reused on later SetData
        // calls.
        if (m_icon == null)
        {
            GameObject go = Instantiate(m_itmIconPrefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(8, -7, -1);
            m_icon = go.GetComponent<MWIconSprite>();
        }
        m_icon.SetIcon(m_item.itemData.m_icon);
        m_selectIcon.Hide(true);
    }

    private void SetNameAndPrice(List<string> price)
    {
        if (price.Count == 1)
        {
            m_nameT.Text = m_item.itemData.m_name;
            m_moneyT.Text = price[0];
            ShowTowPrice(false);
        }
        else if (price.Count == 2)
        {
            m_nameT2.Text = m_item.itemData.m_name;
            m_priceT1.Text = price[0];
            m_priceT2.Text = price[1];
            ShowTowPrice(true);
        }
        else
        {
            // Any count other than 1 or 2 is logged, and both ShowTowPrice calls then blank both
            // text sets, so the row shows neither a name nor a price.
            Debug.LogError("itemConfig error  count == " + price.Count);
            ShowTowPrice(false);
            ShowTowPrice(true);
        }
    }

    /// <summary>
    /// true blanks the single-price pair so the two-price texts stand alone, and false blanks the
    /// two-price set.
    /// </summary>
    private void ShowTowPrice(bool show)
    {
        if(show)
        {
            m_nameT.Text = string.Empty;
            m_moneyT.Text = string.Empty;
            
        }
        else
        {
            m_nameT2.Text = string.Empty;
            m_priceT1.Text = string.Empty;
            m_priceT2.Text = string.Empty;
        }
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clip = new Rect3D(value);
            m_nameT.ClippingRect = clip;
            m_moneyT.ClippingRect = clip;
            m_bgIcon.ClippingRect = clip;
            m_selectIcon.ClippingRect = clip;
            m_countText.ClippingRect = clip;
            // The icon takes a plain Rect, so the Rect3D is converted back.
            if (m_icon != null)
                m_icon.ClippingRect = clip.GetRect();

            m_nameT2.ClippingRect = clip;
            m_priceT1.ClippingRect = clip;
            m_priceT2.ClippingRect = clip;
        }
    }

    public override void OnSelect()
    {
        base.OnSelect();
        m_selectIcon.Hide(false);
        // Stays quiet when no callback was supplied.
        if (m_callback != null)
            m_callback(m_item, m_isBuy, m_itemIndex);
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        m_selectIcon.Hide(true);
    }

    /// <summary>
    /// The icon is only handled after it exists. An empty row reached before any item was shown has
    /// no icon to hide.
    /// </summary>
    private void HideAll(bool hide)
    {
        m_nameT.Hide(hide);
        m_moneyT.Hide(hide);
        m_bgIcon.Hide(hide);
        m_selectIcon.Hide(hide);
        m_countText.Hide(hide);
        if (m_icon != null)
        {
            if (hide)
                MWGUITools.HideGameObject(m_icon.gameObject);
            else
                MWGUITools.ShowGameObject(m_icon.gameObject, -0.2f);
        }
    }
}
