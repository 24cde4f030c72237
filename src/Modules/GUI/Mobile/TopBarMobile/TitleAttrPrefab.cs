/*
 * Panel that describes one title: its name, up to five attribute bonuses, unlock condition,
 * completion progress and whether it can be used. Awake blanks every label and collects the five
 * attribute labels in order, and Start hides everything, so the panel shows nothing until SetData
 * is called. SetData with a title fills and shows the labels; with null it blanks them and shows
 * only a note that no title is in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TitleAttrPrefab : MWGUIPageMobile
{
    public SpriteText m_text0;
    public SpriteText m_text1;
    public SpriteText m_text2;
    public SpriteText m_text3;
    public SpriteText m_text4;

    public SpriteText m_name;
    public SpriteText m_attr0;
    public SpriteText m_attr1;
    public SpriteText m_attr2;
    public SpriteText m_attr3;
    public SpriteText m_attr4;
    public SpriteText m_unlockT;
    public SpriteText m_useT;
    public SpriteText m_finishText;
    /// <summary>
    /// The five attribute labels in index order; SetData writes attribute n into entry n.
    /// </summary>
    public List<SpriteText> m_attrList;

    //-----------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // Labels are blanked before any SetData call so prefab text never shows.
        SetTextNULL();
        m_attrList = new List<SpriteText>();
        m_attrList.Add(m_attr0);
        m_attrList.Add(m_attr1);
        m_attrList.Add(m_attr2);
        m_attrList.Add(m_attr3);
        m_attrList.Add(m_attr4);
    }
    //-----------------------------------------------
    protected override void Start()
    {
        base.Start();
        m_text4.Hide(true);
        m_finishText.Hide(true);
        // Hides the heading and value labels; m_text4, m_finishText and m_unlockT are hidden by
        // their own calls because SetHideVisMes does not cover them.
        SetHideVisMes(true);
        m_unlockT.Hide(true);
    }
    //-----------------------------------------------
    void SetHideVisMes(bool bShow)
    {
        m_text0.Hide(bShow);
        m_text1.Hide(bShow);
        m_text2.Hide(bShow);
        m_text3.Hide(bShow);

        m_name.Hide(bShow);
        m_attr0.Hide(bShow);
        m_attr1.Hide(bShow);
        m_attr2.Hide(bShow);
        m_attr3.Hide(bShow);
        m_attr4.Hide(bShow);
        m_useT.Hide(bShow);
    }
    //-----------------------------------------------
    void SetTextNULL()
    {
        m_text0.Text = string.Empty;
        m_text1.Text = string.Empty;
        m_text2.Text = string.Empty;
        m_text3.Text = string.Empty;
        m_text4.Text = string.Empty;
        
        m_name.Text = string.Empty;
        m_attr0.Text = string.Empty;
        m_attr1.Text = string.Empty;
        m_attr2.Text = string.Empty;
        m_attr3.Text = string.Empty;
        m_attr4.Text = string.Empty;
        m_unlockT.Text = string.Empty;
        m_useT.Text = string.Empty;
        m_finishText.Text = string.Empty;
    }
    //-----------------------------------------------
    public void SetData(TitleInfo titleInfo, Boolean bRight)
    {
        if (titleInfo != null)
        {
            SetHideVisMes(false);
            m_unlockT.Hide(false);
            // With a title, the unlock text sits at x 0; the null case moves it to x 40.
            m_unlockT.transform.localPosition = new Vector3(0, -25, 0);

            // bRight picks the first heading: "current title" when true, "title name" otherwise.
            if (bRight)
            {
                m_text0.Text = GUIColors.C5 + "当前称号：";
            }
            else
            {
                m_text0.Text = GUIColors.C5 + "称号名称：";
            }

            m_text1.Text = GUIColors.C5 + "附加属性：";
            m_text2.Text = GUIColors.C5 + "解锁条件";
            m_text3.Text = GUIColors.C5 + "是否可用";
            m_text4.Text = GUIColors.C5 + "完成进度：";

            TitleData titleData = titleInfo.titleData;
            m_name.Text = titleData.GetColoredName();
            // The first attribute shows "none" unless the loop below overwrites it; the other four
            // are cleared.
            m_attr0.Text = GUIColors.C1 + "无";
            m_attr1.Text = string.Empty;
            m_attr2.Text = string.Empty;
            m_attr3.Text = string.Empty;
            m_attr4.Text = string.Empty;

            for (int nIndex = 0; nIndex < titleData.m_attrs.Count; nIndex++)
            {
                // Attributes beyond the five labels are dropped. With two attributes, entries 0
                // and 1 get description+value and entries 2 to 4 stay empty.
                if(nIndex < m_attrList.Count)
                {
                    m_attrList[nIndex].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[titleData.m_attrs[nIndex].extType] + "+" + 
                        MWGUIStringUtility.GetValueOfType(titleData.m_attrs[nIndex].extType, titleData.m_attrs[nIndex].value);
                }
            }
            m_unlockT.Text =  GUIColors.C1 + titleData.m_des;

            // The progress row appears only when the title reports it should, shown as
            // current/max, for example 3/10.
            if (!titleInfo.IsShowFinish())
            {
                m_finishText.Hide(true);
                m_text4.Hide(true);
            }
            else
            {
                m_finishText.Hide(false);
                m_text4.Hide(false);
                m_finishText.Text = GUIColors.C1 + titleInfo.m_currCount + "/" + titleInfo.m_achiveMax;
            }

            if (titleInfo.m_bUnlock)
            {
                // The GetExpiredTime result picks the message: -1 means unlocked for good, 1 means
                // usable until the date from GetExpiredDateTime, and any other value means
                // currently unusable.
                int expTime = titleInfo.GetExpiredTime();
                Debug.LogWarning("expTime  " + expTime);
                if (expTime == -1)
                {
                    m_useT.Text = GUIColors.C1 + "该称号已解锁";
                }
                else if (expTime == 1)
                {
                    m_useT.Text = GUIColors.C1 + titleInfo.GetExpiredDateTime() + " 前可使用该称号";
                }
                else
                {
                    m_useT.Text = GUIColors.C1 + "该称号目前不可用";
                }
            }
            else
            {
                m_useT.Text = GUIColors.C1 + "该称号尚未解锁";
            }
        }
        else
        {
            // With no title, every label is blanked and only the unlock label gets text: a note
            // that no title is in use.
            SetTextNULL();
            m_unlockT.Hide(false);
            m_unlockT.transform.localPosition = new Vector3(40, -25, 0);
            m_unlockT.Text = GUIColors.C5 + "你当前还未使用任何称号。";
        }
    }
    //-----------------------------------------------
    protected override void Update()
    {
        base.Update();
    }
    //-----------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
