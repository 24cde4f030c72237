/*
 * Shows the settings page. Start loads the main player's m_systems dictionary, sets the
 * hide-others toggle and the BGM and sound-effect sliders from it, and each change writes back
 * into that dictionary while applying the value at once. The dictionary is sent to the server only
 * in OnDestroy, so every close path saves the settings. The page also shows BGM download state
 * through a three-state switch.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// 系统设置
/// </summary>
public class UI_SystemSetting : MWGUIPageMobile
{
    UIButton m_closeBtn = null;
    /// <summary>
    /// Filled in Start; the handlers write into it and OnDestroy sends it, so it must be set before
    /// the page is destroyed.
    /// </summary>
    private Dictionary<int, int> m_systems = null;

    public MWSuperLabel m_txtBgm = null;
    public UISlider m_sliderBgm = null;

    public MWSuperLabel m_txtSe = null;
    public UISlider m_sliderSe = null;

    public MWSuperLabel m_txtHideOthers = null;
    public UIStateToggleBtn m_checkHideOthers = null;

    public MWSuperLabel m_txtMusic= null;
    public MWSuperLabel m_txtMusicDown = null;
    public UIButton m_btnMusic = null;

    /// <summary>
    /// Display states for the music row; SetMusicDownloadState maps each state to button visibility
    /// and label text.
    /// </summary>
    private enum DownLoadType
    {
        NoDownload,
        Downloading,
        Downloaded,
    }

    protected override void Awake()
    {
        base.Awake();

        // Uses the system menu's depth minus 10, so this page sits at a different z from
        // UI_System.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_System - 10);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });

        m_txtBgm.Text = GUIColors.C1 + "背景音乐";
        m_txtSe.Text = GUIColors.C1 + "游戏音效";

        m_txtHideOthers.Text = GUIColors.C1 + "隐藏玩家";
        m_checkHideOthers.Text = GUIColors.C1 + "（可以隐藏城镇和BOSS战地图中的玩家）";

        m_txtMusic.Text = GUIColors.C1 + "下载游戏背景音乐";
        m_txtMusicDown.Text = string.Empty;
    }

    protected override void Start()
    {
        base.Start();
        m_systems = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_systems;

        bool state = false;
        // True only when the 10004 entry exists and equals 1; a missing entry counts as not
        // hidden.
        if (m_systems.ContainsKey(10004) && m_systems[10004] == 1)
        {
            state = true;
        }
        // The toggle's mapping is inverted: state 0 means hidden, which matches the handler's
        // StateNum == 0 check.
        m_checkHideOthers.SetToggleState(state ? 0 : 1);
        m_checkHideOthers.SetValueChangedDelegate(delegate(IUIObject o)
        {
            LocalLogic.HideOthers = (m_checkHideOthers.StateNum == 0);
            m_systems[10004] = LocalLogic.HideOthers ? 1 : 0;
        });

        // A missing entry defaults to 100. A stored 40 becomes 40 / 100.0f = 0.4 on the slider.
        int val = 100;
        if (m_systems.ContainsKey(10002))
        {
            val = m_systems[10002];
        }
        Debug.Log("bgm vol: " + val);
        m_sliderBgm.defaultValue = val / 100.0f;
        m_sliderBgm.Value = m_sliderBgm.defaultValue;
        m_sliderBgm.SetValueChangedDelegate(delegate(IUIObject o)
        {
            // The cast truncates, so slider value 0.756 is stored as 75.
            m_systems[10002] = (int)(m_sliderBgm.Value * 100);
            Globals.Instance.SoundManager.BGMVolume = m_sliderBgm.Value;
        });

        val = 100;
        if (m_systems.ContainsKey(10003))
        {
            val = m_systems[10003];
        }
        Debug.Log("se vol: " + val);
        m_sliderSe.defaultValue = val / 100.0f;
        m_sliderSe.Value = m_sliderSe.defaultValue;
        m_sliderSe.SetValueChangedDelegate(delegate(IUIObject o)
        {
            m_systems[10003] = (int)(m_sliderSe.Value * 100);
            Globals.Instance.SoundManager.SEVolume = m_sliderSe.Value;
        });

        m_btnMusic.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // The PlayerPrefs key is set before the download starts.
            PlayerPrefs.SetInt("MusicTip", 1);
            Downloader.m_instance.DownloadAllBgm();
            // The label switches to downloading at once, without waiting for the download to
            // report progress.
            SetMusicDownloadState(DownLoadType.Downloading);
        });

        bool isDownloading = Downloader.m_instance.IsDownloadingBGM;
        bool bgmIsDownload = Downloader.m_instance.CheckBgmDownloaded();
        // A finished download takes priority over the in-progress flag when both are true.
        if (bgmIsDownload)
        {
            SetMusicDownloadState(DownLoadType.Downloaded);
        }
        else if (isDownloading)
        {
            SetMusicDownloadState(DownLoadType.Downloading);
        }
        else
        {
            SetMusicDownloadState(DownLoadType.NoDownload);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Sends the edited dictionary whenever the page is destroyed, whether or not anything
        // changed.
        NetSender.Instance.SendUpdateSetting(m_systems);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Close()
    {
        MonoBehaviour.Destroy(this.gameObject);
    }

    //设置音乐下载状态
    private void SetMusicDownloadState(DownLoadType type)
    {
        // Only NoDownload shows the button; the other two states hide it and show a status text.
        switch(type)
        {
            case DownLoadType.NoDownload:
                m_btnMusic.Hide(false);
                m_txtMusicDown.Text = string.Empty;
                break;
            case DownLoadType.Downloading:
                m_btnMusic.Hide(true);
                m_txtMusicDown.Text = GUIColors.C1 + "下载中";
                break;
            case DownLoadType.Downloaded:
                m_btnMusic.Hide(true);
                m_txtMusicDown.Text = GUIColors.C1 + "已完成下载";
                break;
        }
    }
}
