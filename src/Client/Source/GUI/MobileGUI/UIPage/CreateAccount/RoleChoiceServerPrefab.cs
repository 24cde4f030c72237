/*
 * Shows the server picker used while choosing a role. Awake looks up the child widgets and asks
 * the shared HttpServerList to reload, and LoadServerCallback then fills page 0 of the grid with
 * the new-server IDs and selects the current login server. Clicking a list entry runs
 * ChoiceServer, which stores the chosen ID in m_serverID and shows either the create button or the
 * existing character's name, level and job icon. Both buttons route to ChangeServer, which
 * switches only when the stored ID differs from the login server and that server is not in
 * maintenance. m_showWait is raised in Start and lowered at the end of the load callback, so it
 * must be assigned before either runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleChoiceServerPrefab : MWGUIPageMobile
{
    public PackedSprite m_iconPrefab;


    private SpriteText m_serverName;//服务器名字
    private MWGridList m_list;//表格
    private UIButton m_createBtn;//创建角色按钮
    private UIButton m_playerBtn;//玩家按钮
    private SpriteText m_lv;//等级
    private PackedSprite m_icon;//icon

    private int m_serverID;
    private List<int> m_serverIds = null;

    public Action<bool>  m_showWait;
    private HttpServerList m_serverData;
    private PackedSprite m_image;
    private PackedSprite m_imageXuanZe;
    protected override void Awake()
    {
        base.Awake();

        m_serverData = Globals.Instance.HttpServerList;//httpserver


        m_serverIds = new List<int>();

        m_serverName = GetComp<SpriteText>("serverName");
        m_serverName.Text = string.Empty;
        m_list = GetComp<MWGridList>("list");
        m_createBtn = GetComp<UIButton>("create/btn");
        m_playerBtn = GetComp<UIButton>("mess/btn");
        m_playerBtn.Text = string.Empty;
        m_lv = GetComp<SpriteText>("mess/lv");
        m_lv.Text = String.Empty;
        // The icon is cloned from the prefab and parented under "mess" at a fixed local position,
        // so it shows and hides with that group as well as through its own Hide calls.
        m_icon = Instantiate(m_iconPrefab) as PackedSprite;
        m_icon.transform.parent = GetComp<Transform>("mess");
        m_icon.transform.localPosition = new Vector3(479, -237, -0.1f);
        m_image = GetComp<PackedSprite>("img");
        m_imageXuanZe = GetComp<PackedSprite>("imgXuanZe");

        // Page 0 must exist before the load callback runs, because the callback clears and refills
        // page 0.
        m_list.AddPage();
        m_serverData.ReloadServerList(LoadServerCallback);
    }

    protected override void Start()
    {
        base.Start();
        m_createBtn.SetValueChangedDelegate(ChangeServer);
        m_playerBtn.SetValueChangedDelegate(ChangeServer);
        // Both images are hidden first, then SetVisableXuanZe shows exactly one of them again
        // according to the queue flag.
        m_image.Hide(true);
        m_imageXuanZe.Hide(true);
        if(UI_RoleAccount.s_bInQueue)
        {
            SetVisableXuanZe(true);
        }
        else
        {
            SetVisableXuanZe(false);
        }
        
        m_showWait(true);
    }
    private void SetVisableXuanZe(bool bXuanZe)
    {
        // true shows "imgXuanZe" and hides "img"; false does the reverse.
        if(bXuanZe)//选择
        {
            m_image.Hide(true);
            m_imageXuanZe.Hide(false);
        }
        else//排队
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
    /// 加载服务器列表回调
    /// </summary>
    /// <param name="data"></param>
    private void LoadServerCallback(ServerListData data)
    {
        // The data argument is not read; everything comes from m_serverData.m_serverListData.
        // m_serverID starts out as the login server, so ChangeServer does nothing until another
        // entry is picked.
        m_serverID = m_serverData.GetLoginServerID(); 
        // A negative ID, or one missing from m_serverDict, leaves the name label empty.
        if (m_serverID < 0)
        {
            m_serverName.Text = String.Empty;
        }
        else if (m_serverData.m_serverListData.m_serverDict.ContainsKey(m_serverID))
        {
            m_serverName.Text = m_serverData.m_serverListData.m_serverDict[m_serverID].m_serverName;
        }
        else
        {
            m_serverName.Text = String.Empty;
        }

        m_list.ClearPage(0);//刷新了重新加载第一页
        // Stays -1 unless the login server appears in the new-server list; e.g. IDs [7, 3, 5] with
        // login server 3 give curSelect 1.
        int curSelect = -1;
        for (int i = 0; i < m_serverData.m_serverListData.m_newServerID.Count; i++)
        {
            int serverID = m_serverData.m_serverListData.m_newServerID[i];
  

            // The indexer throws if an ID in m_newServerID has no entry in m_serverDict.
            ServerChareacterData serverData = m_serverData.m_serverListData.m_serverDict[serverID];

            // The i == 0 argument flags only the first entry; the other flags come from the
            // server's full, maintenance, hot and suggested states.
            m_list.AddItem(0, serverID, new Action<int>(ChoiceServer), serverData.IsFull(), i == 0, serverData.IsMantain(), serverData.IsHot(), serverData.IsSuggest(), serverData.m_serverName);
            if (m_serverID == serverID)
            {
                curSelect = i;
            }
        }
        // With no match, nothing is selected and the list is not forced to lay out.
        if (curSelect >= 0)
        {
            m_list.SelectItem(0, curSelect);
            m_list.ForceLayoutList();//展开
        }
        m_showWait(false);
    }

    /// <summary>
    /// 选择服务器
    /// </summary>
    /// <param name="serverId"></param>
    private void ChoiceServer(int serverId)
    {

        // m_serverID is updated before the UI so that a later button press in ChangeServer acts on
        // this server.
        ServerChareacterData serverData = m_serverData.m_serverListData.m_serverDict[serverId];
        m_serverID = serverId;
        // With no character, the "create" group is shown and the job icon hidden; otherwise the
        // "mess" group shows the name, the level and the icon animation for the character's job.
        if (!serverData.HasCharacter())
        {

            HideCreate(false);
            m_createBtn.Text = GUIColors.C1 + "创建角色";
            m_icon.Hide(true);
        }
        else
        {
            HideCreate(true);
            m_playerBtn.Text = GUIColors.C1 + serverData.Name;
            m_lv.Text = GUIColors.C1 + serverData.level;
            m_icon.Hide(false);
            CharacterData character = Globals.Instance.CharacterTable.GetCharacter(serverData.job);
            m_icon.PlayAnim(character.m_icon);
        }
    }

    /// <summary>
    /// 切换服务器
    /// </summary>
    /// <param name="ui"></param>
    private void ChangeServer(IUIObject ui)
    {
        //维护点击改变服务器还在
        if (m_serverID == m_serverData.GetLoginServerID())
        {
            // Picking the server already logged into does nothing.
            return;
        }

        //进入新服
        if (m_serverData.m_serverListData.m_serverDict[m_serverID].IsMantain())
        {
            // A server in maintenance is never switched to; otherwise its data is handed to
            // SwitchServer below.
            return;
        }
        //直接调用http serverlist client
        m_serverData.SwitchServer(m_serverData.m_serverListData.m_serverDict[m_serverID]);
    }


    /// <summary>
    /// 隐藏创建
    /// </summary>
    /// <param name="hide"></param>
    private void HideCreate(bool hide)
    {
        // true hides the "create" group and shows "mess"; false does the reverse, so one of the
        // two is visible after each call.
        if (hide)
        {
            MWGUITools.HideGameObject(GetComp<Transform>("create").gameObject);
            MWGUITools.ShowGameObject(GetComp<Transform>("mess").gameObject, -1);
        }
        else
        {
            MWGUITools.HideGameObject(GetComp<Transform>("mess").gameObject);
            MWGUITools.ShowGameObject(GetComp<Transform>("create").gameObject, -1);
        }
    }

    /// <summary>
    /// 选择服务器
    /// </summary>
    /// <param name="serverId"></param>
    private void SelectServer(int serverId)
    {
        // When serverId is not in m_serverIds, FindIndex gives -1 and the first row of page 0 is
        // selected instead.
        int idx = m_serverIds.FindIndex(id => id == serverId);
        if (idx == -1)
        {
            m_list.SelectItem(0, 0);
        }
        else
        {
            m_list.SelectItem(0, idx);
        }
    }
}
