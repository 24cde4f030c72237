/*
 * Login tab of the account window: it binds its buttons and the username and password fields. A
 * click on login asks the shared HttpServerList to load the server list for the typed name. After
 * a successful LoadServerList call, m_isLogining blocks repeat clicks until ServerLoadCallBack
 * clears it. The DoLogin coroutine connects to the game server, sends the credentials and saves
 * them to PlayerPrefs under the keys the register tab reads.
 */
using UnityEngine;
using System.Collections;
using System;

public class TabAccountLogin : UI_TabContent
{
    //------------------GUI Widget------------------------
    private UIButton m_register;
    private UIButton m_binding;
    private UIButton m_login;

    private UITextField m_txtUsername;
    private UITextField m_txtPassword;


    ///------------------------------------------
    /// Public Member Field
    /// ------------------------------------------
    public Action m_clickRegisterCallBack;

    /// ------------------------------------------
    /// Private Member Field
    /// ------------------------------------------
    HttpServerList m_serverData;
    /// <summary>
    /// Connection progress is kept in m_loginState, and only NotConnect and Connected are assigned
    /// here.
    /// </summary>
    enum LoginState
    {
        NotConnect,                                     // 刚完成Idle，还未连接GateServer
        Connected,                                      // 刚连接GateServer，还未尝试登陆
        Loginning,                                      // 已连接GateServer，但未登陆
        LoginOK,                                        // 成功登陆
        LoginFailed                                     // 登陆失败
    }
    bool m_isLogining = false;
    private string m_username;
    private string m_password;

    LoginState m_loginState;

    protected override void Awake()
    {
        base.Awake();

        m_isLogining = false;
        m_serverData = Globals.Instance.HttpServerList;

        // 并绑定到 Widgets 上.
        m_register = GetComp<UIButton>("btnRegister");
        m_binding = GetComp<UIButton>("btnBinding");
        m_login = GetComp<UIButton>("btnLogin");

        m_txtUsername = GetComp<UITextField>("texUserName/txtUsername");
        m_txtPassword = GetComp<UITextField>("texPassword/txtPassword");
    }



    protected override void Start()
    {
        base.Start();

        // Both buttons start hidden, and ShowBinding(false) below shows register again while
        // keeping binding hidden.
        m_binding.Hide(true);
        m_register.Hide(true);


        m_loginState = LoginState.NotConnect;

        //--------------------------------------------------------
        m_txtUsername.Text = string.Empty;
        m_txtPassword.Text = string.Empty;
        //--------------------------------------------------------

        ShowBinding(false);

        //设置按钮响应函数
        m_register.SetValueChangedDelegate((IUIObject obj) =>
        {
            m_clickRegisterCallBack();
        });

        //设置按钮响应函数
        m_login.SetValueChangedDelegate((IUIObject obj) =>
        {
            // No request is made for an empty name, for the name HttpServerList already holds in
            // m_username, or while an earlier request is still pending.
            if (string.IsNullOrEmpty(m_txtUsername.Text) || m_txtUsername.Text == m_serverData.m_username || m_isLogining)
                return;

            bool success = m_serverData.LoadServerList(false, m_txtUsername.Text, ServerLoadCallBack);
            // The flag is set only when LoadServerList reports success, so a failed start leaves
            // the button usable.
            if (success)
            {
                m_isLogining = true;
            }
        });
        m_binding.SetValueChangedDelegate((IUIObject obj) =>
        {
        });
    }

    void ServerLoadCallBack(ServerListData data)
    {
        m_isLogining = false;
    }

    protected override void Update()
    {
        base.Update();
    }

    void DoLogin()
    {
        NetManager nm = Globals.Instance.NetManager;
        // A connection is started only from the Idle state, and any other state is left alone.
        if (nm.State == NetManager.ConnectionState.Idle)
            StartCoroutine(DoLogin(GameDefine.GetServer(), GameDefine.GetPort()));
        else
            return;

    }

    IEnumerator DoLogin(string host, int port)
    {
        LoadingUIMobile.Instance.Visible = true;
        LoadingUIMobile.Instance.BgVisible = true;

        NetManager nm = Globals.Instance.NetManager;
        nm.BeginConnect(host, port);
        // Yields one frame at a time until the NetManager leaves Connecting, then branches on
        // whether it ended up connected.
        while (nm.State == NetManager.ConnectionState.Connecting)
        {
            yield return 0;
        }

        if (nm.Connected)
        {
            m_loginState = LoginState.Connected;
        }
        else
        {
            m_loginState = LoginState.NotConnect;
            EventManager.Notify("net:disconnect");
            yield break;
        }

        // The login request goes out before the fields are saved, and the saved keys tsz_UserName
        // and Password are the ones TabAccountRegister loads into its fields.
        PlayerDataCollector.Instance.AddGameState("start_login", true);
        NetSender.Instance.Login(m_txtUsername.Text, m_txtPassword.Text);
        PlayerPrefs.SetString("tsz_UserName", m_txtUsername.Text);
        PlayerPrefs.SetString("Password", m_txtPassword.Text);

        WebComm.m_loginUsername = m_txtUsername.Text;
        // Moving the panel to y 100000 takes it out of view without destroying it.
        transform.position = new Vector3(0.0f, 100000.0f, 0.0f);
    }

    void ShowBinding(bool b)
    {
        if (b)
        {
            m_binding.Hide(false);
            m_register.Hide(true);
        }
        else
        {
            m_binding.Hide(true);
            m_register.Hide(false);
        }
    }
}
