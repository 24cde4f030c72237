/*
 * Shows one skill in a list with its name, level and icon, and four images whose visibility
 * depends on whether the skill's level is negative. Awake clones the icon and hides all the
 * images. SetData fills the row and chooses which image serves as the selection highlight, which
 * OnSelect and OnDeselect show and hide. Selecting also reports the skill to the callback, and a
 * tap runs the optional action from data[2].
 */
using System;
using UnityEngine;
using ixtador;

public class MWGridListItem_Skill : MWGridListItem
{
    public MWIconSprite m_iconPrefab;

    Action<SkillPlateInfo> m_callBack;
    private PackedSprite m_img0;
    private PackedSprite m_img1;
    private PackedSprite m_img2;
    private PackedSprite m_img3;

    private SpriteText m_text;

    private MWIconSprite m_icon;
    private PackedSprite m_nowImg;
    private SkillPlateInfo m_skill;

    private Action m_onTap;

    protected override void Awake()
    {
        base.Awake();
        m_img0 = transform.Find("img0").GetComponent<PackedSprite>();
        m_img1 = transform.Find("img1").GetComponent<PackedSprite>();
        m_img2 = transform.Find("img2").GetComponent<PackedSprite>();
        m_img3 = transform.Find("img3").GetComponent<PackedSprite>();

        m_text = transform.Find("text").GetComponent<SpriteText>();

        // The icon is created once in Awake at a fixed offset and reused by every SetData.
        m_icon = Instantiate(m_iconPrefab) as MWIconSprite;
        m_icon.transform.parent = transform;
        m_icon.transform.localPosition = new Vector3(16, -15, -1);

        m_img0.Hide(true);
        m_img1.Hide(true);
        m_img2.Hide(true);
        m_img3.Hide(true);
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
        // A null skill leaves the row as it was and does not show it.
        if (data[0] == null)
            return;
        MWGUITools.ShowGameObject(gameObject, -0.1f);

        m_skill = (SkillPlateInfo)data[0];
        m_callBack = (Action<SkillPlateInfo>)data[1];

        // SetImgShowOrHide below sets the same images again, so for a level of 0 or more only img0
        // stays visible, and for a negative level only img2 does.
        ShowLiangBtn(m_skill.m_level >= 0);
        // Levels of 0 or below are shown as 1. For example, -1 displays "LV1".
        int lv = m_skill.m_level > 0 ? m_skill.m_level : 1;
        m_text.Text = string.Format("{0}{1}    LV{2}级", GUIColors.C1, m_skill.m_skill.m_name, lv);
        m_icon.SetIcon(m_skill.m_skill.m_icon);

        SetImgShowOrHide();
        // May be null, in which case OnTap does nothing.
        m_onTap = (Action)data[2];
    }

    public override void OnSelect()
    {
        base.OnSelect();
        // m_nowImg is chosen by SetData, so selecting before any data is set throws.
        m_nowImg.Hide(false);
        m_callBack(m_skill);
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        m_nowImg.Hide(true);
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clip = new Rect3D(value);
            m_img0.ClippingRect = clip;
            m_img1.ClippingRect = clip;
            m_img2.ClippingRect = clip;
            m_img3.ClippingRect = clip;
            m_text.ClippingRect = clip;
            if (m_icon != null)
                m_icon.ClippingRect = value;
        }
    }

    private void ShowLiangBtn(bool show)
    {
        m_img0.Hide(!show);
        m_img2.Hide(show);
    }

    private void SetImgShowOrHide()
    {
        // A negative level uses img3 as the highlight, and any other level uses img1. Both
        // highlights start hidden.
        if (m_skill.m_level < 0)
        {
            m_img2.Hide(false);
            m_nowImg = m_img3;
            m_img3.Hide(true);
            m_img0.Hide(true);
            m_img1.Hide(true);
        }
        else
        {
            m_img0.Hide(false); 
            m_nowImg = m_img1;
            m_img1.Hide(true);
            m_img2.Hide(true);
            m_img3.Hide(true);
        }
    }

    public override void OnTap()
    {
        if (m_onTap != null)
            m_onTap();
    }
}
