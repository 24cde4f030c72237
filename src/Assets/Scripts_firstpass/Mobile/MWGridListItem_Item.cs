/*
 * Shows one inventory slot: an icon cloned from m_itmPrefab on first use, a selection marker and a
 * count. When data[0] is null, SetData empties the slot and drops its callback. Otherwise it
 * stores the item and the callback, creates or reshows the "icon" child, and sets the icon and the
 * count. CanSelect depends on a callback being present, and OnSelect shows the marker and passes
 * the slot info to that callback.
 */
using System;
using UnityEngine;

public class MWGridListItem_Item : MWGridListItem
{
    public GameObject m_itmPrefab;

    private ItemSlotInfo m_itm;
    private Action<ItemSlotInfo> m_callBack;

    //================控件

    private PackedSprite m_bgIcon;
    private PackedSprite m_selectIcon;

    private SpriteText m_countText;

    private MWIconSprite m_icon;

    protected override void Awake()
    {
        base.Awake();
        m_bgIcon = base.transform.Find("bg").GetComponent<PackedSprite>();
        m_selectIcon = base.transform.Find("select").GetComponent<PackedSprite>();
        m_countText = base.transform.Find("count").GetComponent<SpriteText>();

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
        if(data[0] == null)
        {
            m_callBack = null;
            m_selectIcon.Hide(true);
            m_countText.Text = string.Empty;
            m_itm = null;

            // The icon child is found by name, so both this hide step and the lookup below depend
            // on it being called "icon".
            var itm = base.transform.Find("icon");
            if (itm != null)
            {
                MWGUITools.HideGameObject(itm.gameObject);
            }

            return;
        }

        m_itm = (ItemSlotInfo)data[0];
        m_callBack = (Action<ItemSlotInfo>)data[1];

        var icon = base.transform.Find("icon");
        if (icon == null)
        {
            // On the first fill the icon is cloned, named "icon" so later calls can find it, and
            // cached in m_icon for clipping.
            var trans = GameObject.Instantiate(m_itmPrefab) as GameObject;
            trans.transform.parent = base.transform;
            trans.name = "icon";
            trans.transform.localPosition = new Vector3(4,-4.5f,-1);
            icon = trans.transform;

            m_icon = trans.GetComponent<MWIconSprite>();
        }
        else
        {
            MWGUITools.ShowGameObject(icon.gameObject, -1f);
        }

        icon.GetComponent<MWIconSprite>().SetIcon(m_itm.itemData.m_icon);
        string countStr = string.Empty;
        if (!m_itm.itemData.IsEquip())
        {
            // Equipment never shows a count. Other items show nothing for a count of 1 and the
            // number otherwise, so a count of 5 shows "5".
            countStr = m_itm.count == 1 ? string.Empty : m_itm.count.ToString();
        }
        m_countText.Text = GUIColors.C1 + countStr;
        m_selectIcon.Hide(true);
    }

    public override void OnSelect()
    {
        base.OnSelect();
        m_selectIcon.Hide(false);
        if (m_callBack != null)
        {
            m_callBack(m_itm);
        }
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        m_selectIcon.Hide(true);
    }

    public override bool CanSelect
    {
        get
        {
            // Empty slots have a null callback, so they can't be selected.
            return m_callBack != null;
        }
    }
    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            m_bgIcon.ClippingRect = new Rect3D(value);
            m_selectIcon.ClippingRect = new Rect3D(value);
            m_countText.ClippingRect = new Rect3D(value);
            // m_icon stays null until the first non-empty SetData creates the icon.
            if (m_icon != null)
            {
                m_icon.ClippingRect = new Rect3D(value).GetRect();
            }
        }
    }
}
