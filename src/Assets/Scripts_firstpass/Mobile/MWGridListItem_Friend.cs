/*
 * Shows one friend entry with a name, a group name, an online state and a head icon, and reports
 * selection. Awake looks up the child widgets by path and hides the selection marker. SetData
 * fills the widgets from a positional array and stores a callback, and OnSelect shows the marker
 * and runs that callback. SetData and OnDeselect both hide the marker again, so a reused row never
 * keeps an old highlight.
 */
using System;
using UnityEngine;

public class MWGridListItem_Friend : MWGridListItem
{
    private MWSuperLabel m_txtName;

    private MWSuperLabel m_txtJunTuanName;

    private MWSuperLabel m_txtOnline;

    private PackedSprite m_icoBg;

    private PackedSprite m_icoSel;
    private MWIconSprite m_headIcon;

    private Action m_selectCallback;
    protected override void Awake()
    {
        base.Awake();
        m_txtName = GetComp<MWSuperLabel>("name");
        m_txtJunTuanName = GetComp<MWSuperLabel>("juntuanName");
        m_txtOnline = GetComp<MWSuperLabel>("online");
        m_icoBg = GetComp<PackedSprite>("icoBg");
        m_icoSel = GetComp<PackedSprite>("icoSel");
        m_headIcon = GetComp<MWIconSprite>("icoBg/img");
        m_icoSel.renderer.enabled = false;
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // Expected layout: data[1] is the name string, data[2] the group name string, data[3] the
        // online bool, data[4] an Action or null, and data[5] the character id for the head icon.
        string junTuanName = (string)data[2];                
        bool isOnline = (bool)data[3];
        m_txtName.Text = GUIColors.C1+(string)data[1];
        m_txtJunTuanName.Text = GUIColors.C1+junTuanName;
        
        m_txtOnline.Text = isOnline ? GUIColors.C4 + "在线" : GUIColors.C9 + "离线";
        m_icoSel.renderer.enabled = false;
        
        m_selectCallback = (System.Action)data[4];
        int sceneid = (int)data[5];
        // The id from data[5] is looked up and its m_icon is used directly, so the id must exist
        // in the character table.
        CharacterData sceneData = Globals.Instance.CharacterTable.GetCharacter(sceneid);
        m_headIcon.SetIcon(sceneData.m_icon);
    }

    public override void OnSelect()
    {
        m_icoSel.renderer.enabled = true;
        if(m_selectCallback != null)
        {
            m_selectCallback();
        }
    }

    public override void OnDeselect()
    {
        m_icoSel.renderer.enabled = false;
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            Rect3D r ;
            r = new Rect3D(value);
            m_txtJunTuanName.ClippingRect =  r;
            m_txtName.ClippingRect =  r;
            m_txtOnline.ClippingRect =  r;
            m_icoSel.ClippingRect =  r;
            m_icoBg.ClippingRect = r;
            // The head icon takes the plain Rect, while the labels and sprites take the Rect3D
            // form.
            m_headIcon.ClippingRect = value;
        }
    }
}
