/*
 * Shows one reward row. SetData looks up the reward's item id in the global item table and fills
 * the icon, the name with its count, and the description from that entry. Selecting swaps bg for
 * sel and reports the reward and its index to the callback; deselecting swaps them back.
 */
using UnityEngine;
using System;
using ixtador;

public class MWGridListItem_MyArmyRewardLeft : MWGridListItem {

    PackedSprite m_bg;
    PackedSprite m_sel;
    MWIconSprite m_texIcon;
    MWSuperLabel m_textName;
    MWSuperLabel m_textNum;
    MWSuperLabel m_textDes;

    protected override void Awake()
    {
        base.Awake();

        m_bg = GetComp<PackedSprite>("bg");
        m_sel = GetComp<PackedSprite>("sel");
        m_textName = GetComp<MWSuperLabel>("text1");
        m_textNum = GetComp<MWSuperLabel>("text2");
        m_textDes = GetComp<MWSuperLabel>("text3");
        m_texIcon = GetComp<MWIconSprite>("tex");

        m_bg.renderer.enabled = true;
        m_sel.renderer.enabled = false;
    }


    protected override void Start()
    {
        base.Start();
    }

    ArmyReward m_armyReward;
    System.Action<ArmyReward, int> m_callback;
    int m_index;
    public override void SetData(object[] data)
    {
        m_armyReward = (ArmyReward)data[0];
        m_callback = (System.Action<ArmyReward, int>)data[1];
        m_index = (int)data[2];
        // Name, icon and description all come from the table entry; only the count comes from the
        // reward itself.
        ItemData item = Globals.Instance.ItemTable.GetItem(m_armyReward.m_itemId);
        m_texIcon.SetIcon(item.m_icon);
        // The item name comes before the colour prefix, so it keeps any colour codes in m_name; "
        // xN" follows in C1. For example, a count of 3 gives name + C1 + " x3".
        m_textName.Text = item.m_name + GUIColors.C1 + " x" + m_armyReward.m_itemCount.ToString();
        // This row leaves the second label blank.
        m_textNum.Text = string.Empty;
        m_textDes.Text = GUIColors.C1 + item.m_desString;
        m_sel.renderer.enabled = false;
        m_bg.renderer.enabled = true;
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OnSelect()
    {
        m_bg.renderer.enabled = false;
        m_sel.renderer.enabled = true;
        // Reports the reward together with the index received in SetData.
        m_callback(m_armyReward, m_index);
    }

    public override void OnDeselect()
    {
        m_bg.renderer.enabled = true;
        m_sel.renderer.enabled = false;
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clippingRect = new Rect3D(value);
            m_bg.ClippingRect = clippingRect;
            m_sel.ClippingRect = clippingRect;
            // The icon takes the raw Rect, while every other child gets the Rect3D built from it.
            m_texIcon.ClippingRect = value;
            m_textName.ClippingRect = clippingRect;
            m_textNum.ClippingRect = clippingRect;
            m_textDes.ClippingRect = clippingRect;
        }
    }

    public override bool CanSelect
    {
        get
        {
            return true;
        }
    }
}
