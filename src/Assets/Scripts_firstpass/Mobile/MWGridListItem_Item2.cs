/*
 * Shows one required material with its icon, name and an owned/needed count, and on selection
 * reports whether enough is owned. Awake clones the icon from m_itmPrefab right away, so that
 * prefab must be assigned before the object wakes. When data[0] is null, SetData hides the whole
 * item. Otherwise it stores the item, the needed count and the callback, and compares the item
 * total from ItemTable with the need.
 */
using System;
using UnityEngine;

public class MWGridListItem_Item2 : MWGridListItem
{
    public GameObject m_itmPrefab;

    private ItemData m_itm;
    private int m_needCount;
    private bool m_countOk;
    private Action<ItemData,bool> m_callBack;

    //================控件

    private PackedSprite m_bgIcon;
    private PackedSprite m_selectIcon;

    private SpriteText m_countText;

    private SpriteText m_nameT;

    private MWIconSprite m_icon;

    protected override void Awake()
    {
        base.Awake();
        m_bgIcon = base.transform.Find("bg").GetComponent<PackedSprite>();
        m_selectIcon = base.transform.Find("select").GetComponent<PackedSprite>();
        m_countText = base.transform.Find("count").GetComponent<SpriteText>();
        m_nameT = base.transform.Find("name").GetComponent<SpriteText>();
        //=========icon
        var trans = GameObject.Instantiate(m_itmPrefab) as GameObject;

        trans.transform.parent = base.transform;
        trans.name = "icon";
        trans.transform.localPosition = new Vector3(3,-3,-0.1f);
        m_icon = trans.GetComponent<MWIconSprite>();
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
            MWGUITools.HideGameObject(gameObject);
            m_selectIcon.Hide(true);
            return;
        }
        MWGUITools.ShowGameObject(gameObject, -0.1f);
        m_itm = (ItemData)data[0];
        // Layout: 0 is the ItemData, 1 the needed count, and 2 a callback that takes the item and
        // whether the count is met.
        m_needCount = (int)data[1];
        m_callBack = (Action<ItemData,bool>)data[2];

        m_icon.SetIcon(m_itm.m_icon);
        m_nameT.Text = m_itm.m_name;
        var p = Globals.Instance.ItemTable.GetItemSum(m_itm.m_id);
        m_countOk = p >= m_needCount;
        // When enough is owned, both sides show the need, so holding 7 with 5 needed reads 5/5 in
        // C4; holding 3 with 5 needed reads 3/5 in C9.
        if(m_countOk)
        {
            m_countText.Text = string.Format("{0}{1}/{2}", GUIColors.C4, m_needCount, m_needCount);
        }
        else
        {
            m_countText.Text = string.Format("{0}{1}/{2}", GUIColors.C9, p, m_needCount);
        }
        m_selectIcon.Hide(true);
    }

    public override void OnSelect()
    {
        base.OnSelect();
        m_selectIcon.Hide(false);
        if (m_callBack != null)
        {
            // m_countOk is the value worked out in the last SetData; it is not checked again when
            // the item is selected.
            m_callBack(m_itm,m_countOk);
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
            if (m_icon != null)
            {
                m_icon.ClippingRect = new Rect3D(value).GetRect();
            }

        }
    }
}
