/*
 * Fetches a JSON server list over HTTP, turns it into ServerListData entries keyed by list
 * position, and then connects and logs in to one chosen server. The public login entry points
 * first try a cached server through TryCachedLogin. If that fails, they start a list download
 * through LoadServerList, and its callback logs in to the server picked by SelectServerId. DoLogin
 * connects through NetManager, sends either a named or a device login, and subscribes once to
 * "platform:login_return". That handler caches the connection in PlayerPrefs or deals with full
 * servers and frozen accounts. The flags m_isDownloadingWebserver, m_loadServerList and
 * m_useCachedLoginData carry the state between these coroutines and callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using ServerState = ServerDataListFromWeb.BaseServerData.ServerState;

public class HttpServerList : MonoBehaviour
{
    /// <summary>
    /// Set while a list request is running. LoadServerList refuses to start a second request while
    /// it is true, and DoLoadServerListFromWeb polls it each frame until RequestDone clears it.
    /// </summary>
    bool m_isDownloadingWebserver;

    Action<ServerListData> m_callback;
    public ServerListData m_serverListData;

    /// <summary>
    /// -1 means no server is chosen yet. RequestDone only creates keys from 0 upward, so a lookup
    /// with -1 finds nothing.
    /// </summary>
    int m_selectServerId = -1;
    public int SelectServerId
    {
        get
        {
            return m_selectServerId;
        }
        set
        {
            m_selectServerId = value;
        }
    }

    enum LoginState
    {
        NotConnect,
        Connected,
        Loginning,
        LoginOK,
        LoginFailed,
    }
    /// <summary>
    /// DoLogin sets this to Connected or NotConnect depending on the outcome of the socket connect.
    /// </summary>
    LoginState m_loginState;

    public string m_username;
    bool m_bUseDevice = false;
    private string m_deviceID;
    bool m_loadServerList = false;

    private string m_platformId;
    public string PlatformId
    {
        // In debuggable builds this returns the saved user name instead of the platform id.
        // DoLogin itself reads m_platformId directly, not this property.
        get { return Globals.Instance.isDebuggable() ? m_username : m_platformId; }
        set { m_platformId = value; }
    }

    private string m_platformSession;
    public string PlatformSession
    {
        // In debuggable builds the device identifier is returned in place of the session.
        get { return Globals.Instance.isDebuggable() ? m_deviceID : m_platformSession; }
        set { m_platformSession = value; }
    }
    // Use this for initialization
    void Awake()
    {
        m_isDownloadingWebserver = false;
        m_serverListData = new ServerListData();
        m_loginState = LoginState.NotConnect;
       
        m_loadServerList = false;
        m_useCachedLoginData = false;
    }

    void Start()
    {
        // Reads back the name that DoLogin stores under the same key after a named login.
        m_username = PlayerPrefs.GetString("tsz_UserName", string.Empty);
        m_deviceID = SystemInfo.deviceUniqueIdentifier;
    }

	// Update is called once per frame
    void Update()
    {
    }

    public void ReloadServerList(Action<ServerListData> callback)
    {
        if (m_bUseDevice)
        {
            LoadServerList(true, m_deviceID, callback);
        }
        else
        {
            LoadServerList(false, m_username, callback);
        }
    }

    /// <summary>
    /// Returns false and keeps the earlier callback when a download is already running. Otherwise
    /// it stores the callback, which DoLoadServerListFromWeb invokes once the request finishes.
    /// </summary>
    public bool LoadServerList(bool bDevice, string name, Action<ServerListData> callback)
    {
        Debug.Log("+++++++++++LoadServerList1");
        if (m_isDownloadingWebserver == true)
            return false;
        this.m_callback = callback;
        m_isDownloadingWebserver = true;
        StartCoroutine(DoLoadServerListFromWeb(bDevice, name));

        return true;
    }

    public void RequestDone(string jsonResult)
    {
        // Cleared before parsing, so the coroutine polling this flag moves on even if parsing
        // throws.
        m_isDownloadingWebserver = false;

        try
        {
            // The dictionary is emptied first, so a failed parse leaves an empty list.
            // DoLoadServerListFromWeb reports an empty list as "net:server_down".
            m_serverListData.m_serverDict.Clear(); 
            ServerDataListFromWeb serverData = JsonConvert.DeserializeObject<ServerDataListFromWeb>(jsonResult);

            for(int i =0; i < serverData.List.Length;++i)
            {
                var svrBase = serverData.List[i];
                ServerChareacterData cd = new ServerChareacterData();

                // The server id is the entry's position in the JSON array. For example, a list of
                // three servers produces keys and sids 0, 1 and 2.
                cd.sid = i;
                cd.url = svrBase.IP;
                try
                {
                    cd.port = int.Parse(svrBase.Port);
                }
                catch (System.Exception ex)
                {
                }
                cd.Name = svrBase.Name;
                cd.m_serverTag =  int.Parse (svrBase.State);
                // Of all the states, only the hot state changes the entry, by setting m_hot. Every
                // other state is kept only through m_serverTag.
                switch (cd.m_serverTag)
                {
                    case (int)ServerState.SS_IDLE:
                        break;
                    case (int)ServerState.SS_HALFFULL:
                        break;
                    case (int)ServerState.SS_FULL:
                        break;
                    case (int)ServerState.SS_HOT:
                        cd.m_hot = true;
                        break;
                    case (int)ServerState.SS_INMANTAIN:
                        break;
                    case (int)ServerState.SS_TOBEMANTAIN:
                        break;                            

                }
                m_serverListData.m_serverDict[i] = cd;
            }
        }
        catch (System.Exception exp)
        {
        }
        Debug.Log("----------------------jsonResult:" + m_serverListData.m_serverDict.Count);
    }

    System.Collections.IEnumerator doGetServerList()
    {
        Debug.Log("----------------------doGetServerList");
        string url = WebComm.m_serverListUrl;
        
        // RequestDone receives the response body, and it is the only place that clears
        // m_isDownloadingWebserver.
        HttpHelper.Instance.GET(url, RequestDone);

        yield return null;
    }

    IEnumerator DoLoadServerListFromWeb(bool bDevice, string name)
    {
        // Waiting one frame means the caller's LoadServerList has returned before the request
        // starts.
        yield return null;

        StartCoroutine( doGetServerList());

        while (m_isDownloadingWebserver == true)
        {
            yield return null;
        }

        // The callback runs even when the list is empty, before the server_down notification is
        // raised.
        if (m_callback != null)
            m_callback(m_serverListData);


        if (m_serverListData.m_serverDict.Count == 0)
        {
            EventManager.Notify("net:server_down", true);
        }

        yield return null;
    }


    void Login(string server, int port, bool bUseName, int serverID)
    {
        NetManager nm = Globals.Instance.NetManager;
        // When the connection is not idle, "system:reset" is raised first so that DoLogin starts
        // from a reset network state.
        if (nm.State != NetManager.ConnectionState.Idle)
        {
            EventManager.Notify("system:reset");
        }

        StartCoroutine(DoLogin(server, port, bUseName, serverID));
    }
    IEnumerator DoLogin(string host, int port, bool bUseName, int serverID)
    {
        Debug.Log("==trace==7");
        // The host and port are mapped back to a server id so that the maintenance state of that
        // entry can be checked before connecting.
        int sid = m_serverListData.GetServerID(host,port);
        if (m_serverListData.m_serverDict.ContainsKey(sid))
        {
            
            ServerChareacterData scd = m_serverListData.m_serverDict[sid];

            if (scd.IsMantain())
            {
                string message = string.Empty;
                bool bSure = false;
                if (string.IsNullOrEmpty(scd.matainString))
                {
                    message = "服务器维护中, 是否选择其他服务器";
                }
                else
                {
                    message = scd.matainString + ",是否选择其他服务器";
                }

                var msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(message, MessageBoxMobile.ButtonType.OKCancel);
                Vector3 msgBoxPos = msgBox.transform.position;
                msgBoxPos.z = 10;
                msgBox.transform.position = msgBoxPos;
                // Confirming lets the coroutine continue. Any other button quits the game, so the
                // wait loop below only ends through confirmation.
                msgBox.m_callback = (MessageBoxMobile.ActionType active, bool b) =>
                {
                    if (active == MessageBoxMobile.ActionType.Sure)
                    {
                        bSure = true;
                    }
                    else
                    {
                        LocalLogic.QuitGame();
                    }
                };
                while (!bSure)
                {
                    yield return null;
                }

                if (bSure)
                {
                    // Confirming opens the account and server screen in queue mode instead of
                    // connecting. The loop waits until that UI exists, then moves it to z = 30 and
                    // ends the login attempt.
                    UI_RoleAccount.s_bInQueue = true;
                    Globals.Instance.GUIManagerMobile.Create_RoleAccount();
                    while (Globals.Instance.GUIManagerMobile.GetUI<UI_RoleAccount>("UI_RoleAccount") == null)
                    {
                        yield return null;
                    }
                    Vector3 pos = Globals.Instance.GUIManagerMobile.GetUI<UI_RoleAccount>("UI_RoleAccount").transform.position;
                    pos.z = 30;
                    Globals.Instance.GUIManagerMobile.GetUI<UI_RoleAccount>("UI_RoleAccount").transform.position = pos;
                    yield break;
                }

            }
        }

        LoadingUIMobile.Instance.Visible = true;
        LoadingUIMobile.Instance.BgVisible = true;

        WebComm.SetServerAndPort(host, port);
        NetManager NetMgr = Globals.Instance.NetManager;
        NetMgr.BeginConnect(host, port);
      
        // Polls once per frame until the connect attempt leaves the Connecting state.
        while (NetMgr.State == NetManager.ConnectionState.Connecting)
            yield return 0;

        if (NetMgr.Connected)
            m_loginState = LoginState.Connected;
        else
        {
            m_loginState = LoginState.NotConnect;
            // A failed cached login goes to LoginAfterCacheFaild, which only logs. Any other
            // failure raises "net:disconnect".
            if (m_useCachedLoginData)
            {
                LoginAfterCacheFaild(bUseName);
            }
            else {
                EventManager.Notify("net:disconnect");
            }
            yield break;
        }
            
        PlayerDataCollector.Instance.AddGameState("start_login", true);

        if (bUseName)
        {
            // A named login also saves the platform id as the user name, both in PlayerPrefs and
            // in m_username.
            NetSender.Instance.LoginWithPlatformId(m_deviceID, m_platformId, m_platformSession, serverID);
            PlayerPrefs.SetString("tsz_UserName", m_platformId);
            m_username = m_platformId;
            WebComm.m_loginUsername = m_platformId;
        }
        else
        {
            NetSender.Instance.DeviceLogin(m_deviceID);
            WebComm.m_loginUsername = m_deviceID;
            PlayerPrefs.SetInt("useDevice", 1);
        }
        EventManager.Notify("net:login_start");

        // The coroutine ends after subscribing, and the server's answer is handled in this
        // handler. Results 1 and 2 cache the mode, the user name, the host, the port and the
        // server id for TryCachedLogin. Negative results are routed to the failure handlers, and
        // any other value does nothing.
        ISubscriber sub =EventManager.Subscribe("platform:login_return");
        sub.Handler = (object[] args) =>
        {
            int result = (int)args[0];
            if (result == 1 || result == 2)
            {
                PlayerPrefs.SetInt("useDevice", bUseName ? 0 : 1);
                PlayerPrefs.SetString("cachePlatFormID", m_username);
                PlayerPrefs.SetString("cacheHost", host);
                PlayerPrefs.SetInt("cachePort", port);
                PlayerPrefs.SetInt("cacheServerID", serverID);             
            }
            else if (result < 0)
            {
                if (m_useCachedLoginData)
                {
                    LoginAfterCacheFaild(bUseName);
                }
                else
                {
                    //服务器已满
                    if (result == (int)LoginErrorCode.SERVER_FULL_REQUEST_ENQUEUE)
                    {
                        NotifyServerFull();
                    }
                    else if (result == (int)LoginErrorCode.USER_IS_FROZEN)//账号被冻结
                    {
                        NotifyAccountBeFreezed();
                    }
                }
            }
            // The handler unsubscribes after the first reply, so each login attempt handles
            // exactly one "platform:login_return" event.
            sub.Unsubscribe();
        };


    }
    void NotifyServerFull()
    {
        // When m_jobServerID is negative, the method looks for the next server after the recent
        // one in m_newServerID that is not full. If the recent id is absent, IndexOf gives -1 and
        // the scan starts at 0. For example, with [4, 7, 9] and recent server 7, only 9 is tried.
        if (m_serverListData.m_jobServerID < 0)
        {
            int index = m_serverListData.m_newServerID.IndexOf(m_serverListData.m_recentServerID);
            for (int i = index + 1; i < m_serverListData.m_newServerID.Count; i++)
            {
                int svrid = m_serverListData.m_newServerID[i];
                if (!m_serverListData.m_serverDict[svrid].IsFull())
                {
                    m_serverListData.m_recentServerID = svrid;
                    Login(m_serverListData.m_serverDict[svrid], !m_bUseDevice);
                    return;
                }
            }
        }
        

        // Reached when no alternative server was found, or when m_jobServerID is not negative. The
        // method then disconnects and waits in the queue loop before retrying.
        Globals.Instance.NetManager.Disconnect();
        StartCoroutine(DoWaitQueue());
    }
    void NotifyAccountBeFreezed()
    {
        // Whichever button is pressed, the frozen-account box quits the game.
        var msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox("账号被冻结。", MessageBoxMobile.ButtonType.OK);
        Vector3 msgBoxPos = msgBox.transform.position;
        msgBoxPos.z = 10;
        msgBox.transform.position = msgBoxPos;
        msgBox.m_callback = (MessageBoxMobile.ActionType active, bool b) =>
        {
            LocalLogic.QuitGame();
        };
    }
    IEnumerator DoWaitQueue()
    {
        var msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox("服务器已满,正在等待进入.\n点击前往,选择其他服务器", MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, "QianWang", string.Empty);
        Vector3 msgBoxPos = msgBox.transform.position;
        msgBoxPos.z = 10;
        msgBox.transform.position = msgBoxPos;
        bool bTem = false;
        msgBox.m_callback = (MessageBoxMobile.ActionType active, bool b) =>
        {
            if (active == MessageBoxMobile.ActionType.Sure)
            {
                bTem = true;
            }
        };

        // Unity's integer Random.Range excludes the upper bound, so this waits for 5 to 9 seconds,
        // counted down in ticks of 0.1 seconds.
        float waitSeconds = UnityEngine.Random.Range(5, 10);
        string str = string.Empty;
        int m_cnt = 0;
        while (waitSeconds > 0)
        {
            waitSeconds -= 0.1f;
            m_cnt++;
            // Pressing the button leaves the queue and opens the server selection screen with the
            // queue flag set, and no retry happens.
            if (bTem)
            {
                UI_RoleAccount.s_bInQueue = true;
                Globals.Instance.GUIManagerMobile.Create_RoleAccount();
                yield break;
            }

            // The trailing dots cycle every ten ticks, roughly once a second. Ticks 1 to 9 show
            // one dot, 10 to 19 show two, 20 to 29 show three, and tick 30 starts again with one.
            if (m_cnt / 10 % 3 == 0)
            {
                str = "服务器已满,正在等待进入.\n点击前往,选择其他服务器";
            }
            else if (m_cnt / 10 % 3 == 1)
            {
                str = "服务器已满,正在等待进入..\n点击前往,选择其他服务器";
            }
            else if (m_cnt / 10 % 3 == 2)
            {
                str =  "服务器已满,正在等待进入...\n点击前往,选择其他服务器";
            }

            msgBox.Text = str;

            yield return new WaitForSeconds(0.1f);
        }

        // After the countdown, the same recent server is tried again. Login raises a reset first
        // if the connection is not idle.
        Login(m_serverListData.m_serverDict[m_serverListData.m_recentServerID], !m_bUseDevice);
        if (msgBox != null)
            msgBox.Close();
        yield return null;
    }

    void LoginAfterCacheFaild(bool bUseName)
    {
        Debug.Log("---------------------LoginAfterCacheFaild");
    }
    #region LUa function
    void LoadServerCallback(ServerListData data)
    {
        Debug.Log("==trace==5");
        // Clearing this flag lets the public login entry points run again.
        m_loadServerList = false;
        ServerChareacterData scd = new ServerChareacterData();
        // TryGetValue sets scd to null when the key is missing, so the allocation above is always
        // replaced. No login happens when nothing is selected.
        m_serverListData.m_serverDict.TryGetValue(SelectServerId, out scd);
        if (scd != null)
        {
            
            Debug.Log("==trace==6");
            Login(scd, !m_bUseDevice);
        }
    }

    void Login(ServerChareacterData scd, bool bUseName)
    {
        Login(scd.url,scd.port, bUseName,scd.sid);
        // Records the id of the last server tried, whether or not the login succeeds.
        PlayerPrefs.SetInt("recentServer", scd.sid);
    }
    public void LoginNoRegister()
    {
        // Ignored while a list load started by one of these entry points is still pending.
        if (m_loadServerList)
        {
            return;
        }

        m_bUseDevice = true;

        if (!TryCachedLogin())
        {
            // The flag stays set until LoadServerCallback runs.
            LoadServerList(true, m_deviceID, LoadServerCallback);
            m_loadServerList = true;
        }
    }
    public void LoginWithRegister(string username, string password)
    {
        if (m_loadServerList)
        {
            return;
        }

        m_bUseDevice = false;

        // These fields are what DoLogin sends with a named login.
        m_platformId = username;
        m_platformSession = password;

        if (!TryCachedLogin())
        {
            LoadServerList(false, m_platformId, LoadServerCallback);
            m_loadServerList = true;
        }
    }
    public void LoginWithPlatformId(string platformid, string session)
    {
		if (m_loadServerList)
		{
			return;
		}

		m_bUseDevice = false;

		m_platformId = platformid;
        m_platformSession = session;
		if (!TryCachedLogin())
		{
			LoadServerList(false, m_platformId, LoadServerCallback);
			m_loadServerList = true;
		}
    }
    bool m_useCachedLoginData = false;
    /// <summary>
    /// Succeeds only when the cached user id matches the current identity, which is the device id
    /// in device mode and the platform id otherwise. The selected server must also already be in
    /// the dictionary and have a non-empty host and a non-zero port.
    /// </summary>
    bool TryCachedLogin()
    {
        Debug.Log("+++++++++++TryCachedLogin1");
        string cacheuserid = PlayerPrefs.GetString("cachePlatFormID", string.Empty);
        if (m_bUseDevice)
        {
            if (cacheuserid != m_deviceID)
                return false;
        }
        else
        {
            if (cacheuserid != m_platformId)
                return false;
        }
        ServerChareacterData t = new ServerChareacterData();
        m_serverListData.m_serverDict.TryGetValue(SelectServerId, out t);
        if (t == null)
            return false;
        string host = t.url;
        int port = t.port;
        int serverID = t.sid;

        // The cached host, port and server id are cleared before connecting. Only a result of 1 or
        // 2 from "platform:login_return" writes them again.
        PlayerPrefs.SetString("cacheHost", string.Empty);
        PlayerPrefs.SetInt("cachePort", 0);
        PlayerPrefs.SetInt("cacheServerID", 0);
        Debug.Log("+++++++++++TryCachedLogin2" + port + "," + host);

        if (port == 0 || string.IsNullOrEmpty(host))
            return false;

        Login(host, port, !m_bUseDevice, serverID);
        // Marks this attempt as cached, so DoLogin's failure paths call LoginAfterCacheFaild
        // instead of raising the usual notifications.
        m_useCachedLoginData = true;

        return true;
    }
    #endregion

    public void SwitchServer(ServerChareacterData scd)
    {
        Debug.LogError("SwitchServer");
        // Logs in to the given server using the current device or named mode.
        Login(scd, !m_bUseDevice);
    }

    public int GetLoginServerID()
    {
        return m_serverListData.GetLoginServerID ();
    }
}
