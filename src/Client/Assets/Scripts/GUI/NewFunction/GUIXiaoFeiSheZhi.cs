/*
 * Lets the player turn spending prompts on or off for each pay system, or for all of them at once.
 * Awake reads the player's m_systems settings and the pay-system list and draws one row per
 * system. Each row's callback writes its value into m_systems and redraws the list. The one-key
 * buttons set every pay system to 1 or 0 and flip m_oneKeyState. The settings are sent to the
 * server only in OnDestroy, which Close reaches by destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_XiaoFeiSheZhi : MWGUIPageMobile
{
    public UIButton m_btnEnable;
    public UIButton m_btnDisable;
    public MWSuperLabel m_text;
    public MWGridList m_list;
    private UIButton m_closeBtn;

    private Dictionary<int, int> m_systems = new Dictionary<int, int>();
    private List<SystemData> m_paySystems;
    private bool m_oneKeyState;

    protected override void Awake()
    {
        base.Awake();

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_System - 10);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });

        m_systems = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_systems;
        m_paySystems = Globals.Instance.SystemTable.GetPayList();
        m_list.AddPage();
        RefreshList();
    }

    protected override void Start()
    {
        base.Start();
        
        // The panel starts in the enable-all state only when key 30001 is present with value 0.
        if (m_systems.ContainsKey(30001) && m_systems[30001] == 0)
        {
            m_oneKeyState = true;
        }
        UpdateOneKeyState();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetSender.Instance.SendUpdateSetting(m_systems);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Close()
    {
        // Destroying the object directly is what triggers OnDestroy, and with it the settings
        // upload.
        Destroy(gameObject);
    }

    private void UpdateOneKeyState()
    {
        if(m_oneKeyState)
        {
            m_text.Text = GUIColors.C1 + "开启所有消费提示";
            m_btnEnable.Hide(false);
            m_btnDisable.Hide(true);
            // Writes 1 for each pay system, rebuilds the list, then flips the state so the
            // opposite button appears.
            m_btnEnable.SetValueChangedDelegate(delegate(IUIObject o)
            {
                foreach(var item in m_paySystems)
                {
                    m_systems[item.m_id] = 1;
                }
                RefreshList();
                m_oneKeyState = false;
                UpdateOneKeyState();
            });
        }
        else
        {
            m_text.Text = GUIColors.C1 + "关闭所有消费提示";
            m_btnEnable.Hide(true);
            m_btnDisable.Hide(false);
            m_btnDisable.SetValueChangedDelegate(delegate(IUIObject o)
            {
                foreach(var item in m_paySystems)
                {
                    m_systems[item.m_id] = 0;
                }
                RefreshList();
                m_oneKeyState = true;
                UpdateOneKeyState();
            });
        }
    }

    private void RefreshList()
    {
        // The scroll position is saved and restored so that rebuilding the rows after a toggle
        // does not move the list.
        int scrollIndex = m_list.GetScroll(0);

        m_list.ClearPage(0);
        for (int i = 0; i < m_paySystems.Count; ++i )
        {
            var system = m_paySystems[i];
            // Systems missing from m_systems are shown with value 1.
            int stat = 1;
            if(m_systems.ContainsKey(system.m_id))
            {
                stat = m_systems[system.m_id];
            }

            Action<SystemData, int> act = delegate(SystemData sd1, int val1)
            {
                m_systems[sd1.m_id] = val1;
                RefreshList();
            };

            m_list.AddItem(0, system, stat, act);
        }

        m_list.SetScroll(0, scrollIndex);
    }
}
