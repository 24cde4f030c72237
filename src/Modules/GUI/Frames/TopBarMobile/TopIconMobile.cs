/*
 * Base behaviour for a top-bar icon. Clicking it closes all open GUI pages and opens its own page
 * prefab, and a close-all-window event closes that page again. Each frame it shows a numeric badge
 * when GetCount is positive and the icon is visible. Subclasses override GetCount, Highlight,
 * UpdateUnlockInfo and UpdateByDailyInfo, whose base versions do nothing or return false or zero.
 */
using System;
using UnityEngine;
using static GameDefine;

public class TopIconMobile : MonoBehaviour
{
    [NonSerialized]
    [HideInInspector]
    public TopBarMobile m_bar;

    protected UIButton m_btn;
    public MWGUIPageMobile m_pagePrefab;

    public PackedSprite m_hint;
    public MWSuperLabel m_hintText;

    /// <summary>
    /// Last page opened by this icon; only that page is closed on the close-all event.
    /// </summary>
    private MWGUIPageMobile m_currentGuiPage;

    private ISubscriber m_subCloseAllWindow;

    //-----------------------------------------------
    protected virtual void Awake()
    {
        m_btn = GetComponent<UIButton>();
        m_btn.SetValueChangedDelegate((o) =>
        {
            Globals.Instance.GUIManagerMobile.CloseAll();
            m_currentGuiPage = Instantiate(m_pagePrefab) as MWGUIPageMobile;
        });

        m_subCloseAllWindow = EventManager.Subscribe("gui:close_all_window");
        m_subCloseAllWindow.Handler = new System.Action<object[]>((args) =>
        {
            if (m_currentGuiPage != null)
            {
                m_currentGuiPage.Close();
            }
        });
    }
    //-----------------------------------------------
    protected virtual void Update()
    {
        // GetCount runs every frame, so the badge follows current player data without any explicit
        // refresh.
        int cnt = GetCount();

        if (cnt > 0 && Visible)
        {
            m_hint.gameObject.SetActiveRecursively(true);
            m_hintText.Text = GUIColors.C16 + cnt.ToString();
        }
        else
        {
            m_hint.gameObject.SetActiveRecursively(false);
        }
    }
    //-----------------------------------------------
    public bool Visible
    {
        get { return !m_btn.IsHidden(); }
        // GetComponentsInChildren without arguments skips inactive children, so a badge that is
        // currently inactive is not toggled here.
        set
        {
            m_btn.Hide(!value);
            Renderer[] rs = GetComponentsInChildren<Renderer>();
            Array.ForEach(rs, r => r.enabled = value);
        }
    }
    //-----------------------------------------------
    public virtual void UpdateUnlockInfo()
    {

    }
    //-----------------------------------------------
    public virtual void UpdateByDailyInfo(DailyItem di)
    {
    }
    //-----------------------------------------------
    public virtual bool Highlight
    {
        get { return false; }
    }
    //-----------------------------------------------
    public virtual int GetCount()
    {
        return 0;
    }
}
