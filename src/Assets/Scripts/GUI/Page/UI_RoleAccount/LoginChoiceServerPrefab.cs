/*
 * Builds a server-choice panel. Awake caches the child widgets, clones m_iconPrefab under "mess"
 * and asks the shared HttpServerList to reload. Its answer reaches LoadServerCallback1, which
 * fills list page 0 and preselects the row whose id matches the login server id. Picking a row
 * runs ChoiceServer, which stores the id in HttpServerList.SelectServerId, shows the server's name
 * and passes its data to OnServerSelectedCallback. ChoiceServer then shows either the "create"
 * group or the "mess" group, depending on whether the server has a character. Either button then
 * runs ChangeServer, which switches only to a server that differs from the login one and is not
 * under maintenance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginChoiceServerPrefab : MWGUIPageMobile
{
    /// <summary>
    /// Awake clones this once, so it must be set before Awake runs; only the clone is moved, shown
    /// and hidden afterwards.
    /// </summary>
    public PackedSprite m_iconPrefab;
    SpriteText m_serverName;
    MWGridList m_list;
    UIButton m_createBtn;
    UIButton m_playerBtn;
    SpriteText m_lv;
    PackedSprite m_icon;
    /// <summary>
    /// Starts as the login server id and is replaced by each successful ChoiceServer; ChangeServer
    /// uses it as the dictionary key.
    /// </summary>
    int m_serverID;
    /// <summary>
    /// Holds ids in row order, so that SelectServer can turn a server id into a list index.
    /// </summary>
    List<int> m_serverIds;
    HttpServerList m_serverData;
    PackedSprite m_image;
    PackedSprite m_imageXuanZe;
    /// <summary>
    /// ChoiceServer invokes this after setting the name label; if the id lookup failed, reading the
    /// name of the null server throws first and the call is skipped.
    /// </summary>
    Action<ServerChareacterData> m_onServerSelectedCallback;
    public Action<ServerChareacterData> OnServerSelectedCallback
    {
        get { return m_onServerSelectedCallback; }
        set { m_onServerSelectedCallback = value; }
    }
    protected override void Awake()
    {
        base.Awake();
        m_serverData = Globals.Instance.HttpServerList;
        m_serverIds = new List<int>();
        m_serverName = this.GetComp<SpriteText>("serverName");
        m_serverName.Text = string.Empty;
        m_list = this.GetComp<MWGridList>("list");
        m_createBtn = this.GetComp<UIButton>("create/btn");
        m_playerBtn = this.GetComp<UIButton>("mess/btn");
        m_playerBtn.Text = string.Empty;
        m_lv = this.GetComp<SpriteText>("mess/lv");
        m_lv.Text = string.Empty;
        m_icon = GameObject.Instantiate(m_iconPrefab) as PackedSprite;
        // The parent is set before localPosition, so the fixed offset is measured from the "mess"
        // group.
        m_icon.transform.parent = this.GetComp<Transform>("mess");
        m_icon.transform.localPosition = new Vector3(479, -237, -0.1f);
        m_image = this.GetComp<PackedSprite>("img");
        m_imageXuanZe = this.GetComp<PackedSprite>("imgXuanZe");
        // Page 0 must exist before the callback runs ClearPage(0) and AddItem(0, ...).
        m_list.AddPage();
        // The list stays empty until the reload answer arrives in LoadServerCallback1.
        m_serverData.ReloadServerList(LoadServerCallback1);
    }
    protected override void Start()
    {
        base.Start();
        m_createBtn.SetValueChangedDelegate(ChangeServer);
        m_playerBtn.SetValueChangedDelegate(ChangeServer);
        m_image.Hide(true);
        m_imageXuanZe.Hide(true);
        // Both images were just hidden; the queue flag decides which one to show again.
        if (UI_RoleAccount.s_bInQueue)
        {
            this.SetVisableXuanZe(true);
        }
        else
        {
            this.SetVisableXuanZe(false);
        }
    }
    /// <summary>
    /// Exactly one image is visible afterwards: m_imageXuanZe when true, m_image when false.
    /// </summary>
    void SetVisableXuanZe(bool bXuanZe)
    {
        if (bXuanZe)
        {
            m_image.Hide(true);
            m_imageXuanZe.Hide(false);
        }
        else
        {
            m_image.Hide(false);
            m_imageXuanZe.Hide(true);
        }
    }
    protected override void Update()
    {
        base.Update();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// The loop uses i from 0 to Count-1 as the dictionary key. With keys 0, 1 and 2, all three
    /// rows are added. An i that is not a key throws KeyNotFoundException, and the empty catch
    /// skips that row.
    /// </summary>
    void LoadServerCallback1(ServerListData data)
    {
        Debug.Log("===============LoadServerCallback");
        // A negative id, or an id missing from the dictionary, leaves the name label blank.
        m_serverID = m_serverData.GetLoginServerID();
        if (m_serverID < 0)
        {
            Debug.Log("===============LoadServerCallback11");
            m_serverName.Text = string.Empty;
        }
        else if (m_serverData.m_serverListData.m_serverDict.ContainsKey(m_serverID))
        {
            Debug.Log("===============LoadServerCallback22");
            m_serverName.Text = m_serverData.m_serverListData.m_serverDict[m_serverID].m_serverName;
        }
        else
        {
            Debug.Log("===============LoadServerCallback33");
            m_serverName.Text = string.Empty;
        }
        // Clearing first stops rows from piling up when a later reload calls back again.
        m_list.ClearPage(0);
        // Stays -1 when no row matches the login id, and then the selection is left alone.
        int selIndex = -1;
        Debug.Log(":::::::::Count:" + m_serverData.m_serverListData.m_serverDict.Count);
        for (int i = 0; i < m_serverData.m_serverListData.m_serverDict.Count; i++)
        {
            try
            {
                ServerChareacterData serverChareacterData = m_serverData.m_serverListData.m_serverDict[i];
                // The first suggest slot is true only for row 0; the later one comes from the
                // server's own IsSuggest.
                m_list.AddItem(
                    0,
                    serverChareacterData.sid, //serverId
                    new Action<int>(ChoiceServer), //callback
                    serverChareacterData.IsFull(), //full
                    i == 0, //suggest
                    serverChareacterData.IsMantain(), //mantain
                    serverChareacterData.IsHot(), //hot
                    serverChareacterData.IsSuggest(), //suggest
                    serverChareacterData.m_serverName//serverName
                );
                Debug.Log(":::::::::2");
                if (m_serverID == serverChareacterData.sid)
                {
                    selIndex = i;
                }
            }
            catch (Exception)
            {
            }

        }
        if (selIndex >= 0)
        {
            m_list.SelectItem(0, selIndex);
            m_list.ForceLayoutList();
        }
    }

    /// <summary>
    /// Works like LoadServerCallback1, but the row order follows the id list m_newServerID, and
    /// each id is looked up in m_serverDict. For example, with m_newServerID [7, 3] and login id 3,
    /// selIndex ends as 1. An id missing from the dictionary throws inside the try, and its row is
    /// skipped.
    /// </summary>
    void LoadServerCallback(ServerListData data)
    {
        m_serverID = m_serverData.GetLoginServerID();
        if (m_serverID < 0)
        {
            m_serverName.Text = string.Empty;
        }
        else if (m_serverData.m_serverListData.m_serverDict.ContainsKey(m_serverID))
        {
            m_serverName.Text = m_serverData.m_serverListData.m_serverDict[m_serverID].m_serverName;
        }
        else
        {
            m_serverName.Text = string.Empty;
        }
        m_list.ClearPage(0);

        int selIndex = -1;
        Debug.Log(":::::::::Count:" + m_serverData.m_serverListData.m_newServerID.Count);
        for (int i = 0; i < m_serverData.m_serverListData.m_newServerID.Count; i++)
        {
            try
            {
                int currServerID = m_serverData.m_serverListData.m_newServerID[i];
                Debug.Log(":::::::::" + currServerID);
                ServerChareacterData serverChareacterData = m_serverData.m_serverListData.m_serverDict[currServerID];
                Debug.Log(":::::::::1");
                m_list.AddItem(
                    0,
                    currServerID, //serverId
                    new Action<int>(ChoiceServer), //callback
                    serverChareacterData.IsFull(), //full
                    i == 0, //suggest
                    serverChareacterData.IsMantain(), //mantain
                    serverChareacterData.IsHot(), //hot
                    serverChareacterData.IsSuggest(), //suggest
                    serverChareacterData.m_serverName//serverName
                );
                Debug.Log(":::::::::2");
                if (m_serverID == currServerID)
                {
                    selIndex = i;
                }
            }
            catch (Exception)
            {
            }

        }
        if (selIndex >= 0)
        {
            m_list.SelectItem(0, selIndex);
            m_list.ForceLayoutList();
        }
    }

    /// <summary>
    /// SelectServerId is written before the lookup, so it keeps the id even when the lookup fails.
    /// In that case server stays null, reading its name throws, and the outer catch swallows the
    /// exception. The label, the callback, m_serverID and the button groups then all keep their
    /// earlier state.
    /// </summary>
    void ChoiceServer(int serverId)
    {
        try
        {
            ServerChareacterData server = null;
            try
            {
                m_serverData.SelectServerId = serverId;
                server = m_serverData.m_serverListData.m_serverDict[serverId];
            }
            catch (Exception ex)
            {

            }


            m_serverName.Text = server.m_serverName;
            if (OnServerSelectedCallback != null)
            {
                OnServerSelectedCallback(server);
            }
            // ChangeServer reads this, so it only moves to ids whose data was found.
            m_serverID = serverId;
            // With no character, the "create" group is shown with a create-character label and the
            // icon is hidden. Otherwise the "mess" group shows the character's name and level, and
            // the icon is shown.
            if (!server.HasCharacter())
            {
                this.HideCreate(false);
                m_createBtn.Text = GUIColors.C1 + "创建角色";
                m_icon.Hide(true);
            }
            else
            {
                this.HideCreate(true);
                m_playerBtn.Text = GUIColors.C1 + server.Name;
                m_lv.Text = GUIColors.C1 + server.level;
                m_icon.Hide(false);
            }

        }
        catch (System.Exception ex)
        {

        }
        Debug.Log("ChoiceServer==================11");
    }

    /// <summary>
    /// Both buttons share this handler, and the ui argument is ignored. Before any pick, m_serverID
    /// still equals the login id, so the first check returns at once. Otherwise m_serverDict is
    /// indexed directly, so an id that is not a key throws here.
    /// </summary>
    void ChangeServer(IUIObject ui)
    {


        if (m_serverID == m_serverData.GetLoginServerID())
        {
            return;
        }
        if (m_serverData.m_serverListData.m_serverDict[m_serverID].IsMantain())
        {
            return;
        }
        m_serverData.SwitchServer(m_serverData.m_serverListData.m_serverDict[m_serverID]);
    }

    /// <summary>
    /// true shows "mess" and hides "create", and false does the reverse; the children are looked up
    /// again on each call.
    /// </summary>
    void HideCreate(bool hide)
    {
        if (hide)
        {
            MWGUITools.HideGameObject(this.GetComp<Transform>("create").gameObject);
            MWGUITools.ShowGameObject(this.GetComp<Transform>("mess").gameObject);
        }
        else
        {
            MWGUITools.HideGameObject(this.GetComp<Transform>("mess").gameObject);
            MWGUITools.ShowGameObject(this.GetComp<Transform>("create").gameObject);
        }
    }

    /// <summary>
    /// Finds the row index of serverId in m_serverIds and selects that row, or selects row 0 when
    /// the id is not there.
    /// </summary>
    void SelectServer(int serverId)
    {

        Debug.Log("SelectServer==================11");
        int index = m_serverIds.FindIndex(id => {
            return id == serverId;
        });

        if (index == -1)
        {
            m_list.SelectItem(0, 0);
        }
        else
        {
            m_list.SelectItem(0, index);
        }
    }
}

/// <summary>
/// Holds a page name, a loading flag and the page instance.
/// </summary>
class UILoaingInfo
{
    public string m_name;
    public bool m_isLoading;
    public MWGUIPageMobile m_ui;
}
