/*
 * Shows a member name on a selectable row. Selecting swaps bg for sel and passes the ArmyMember
 * from SetData to its callback; deselecting swaps them back.
 */
using UnityEngine;
using System;
using ixtador;

public class MWGridListItem_MyArmyRewardRight : MWGridListItem {

    PackedSprite m_bg;
    PackedSprite m_sel;
    MWSuperLabel m_text;

    protected override void Awake()
    {
        base.Awake();

        m_bg = GetComp<PackedSprite>("bg");
        m_sel = GetComp<PackedSprite>("sel");
        m_text = GetComp<MWSuperLabel>("text");

        m_bg.renderer.enabled = true;
        m_sel.renderer.enabled = false;
    }


    protected override void Start()
    {
        base.Start();
    }
    
    ArmyMember m_armyMember;
    System.Action<ArmyMember> m_callback;
    /// <summary>
    /// Expects data as [ArmyMember, Action&lt;ArmyMember&gt;]. Only m_name is displayed.
    /// </summary>
    public override void SetData(object[] data)
    {
        m_armyMember = (ArmyMember)data[0];
        m_callback = (System.Action<ArmyMember>)data[1];
        m_text.Text = GUIColors.C1 + m_armyMember.m_name.ToString();
        // Reset the highlight on every bind, so new data never appears selected.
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
        // Invoked after the sprite swap; SetData must have run first, or m_callback is null.
        m_callback(m_armyMember);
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
            m_text.ClippingRect = clippingRect;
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
