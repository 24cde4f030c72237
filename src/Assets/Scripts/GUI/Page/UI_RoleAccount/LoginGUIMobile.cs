/*
 * Drives the login page. Awake places the page, caches its controls, subscribes to
 * "net:login_start" and hooks the embedded server chooser so that a pick sets m_CanLogin; it also
 * calls doLogin on the login manager in Globals. Start hides the "contents" group and wires the
 * buttons: both no-register buttons call LoginNoRegister, the registered button reveals the form,
 * and the login button insists on a picked server before logging in. The login-start event moves
 * the page out of view instead of destroying it, and OnDestroy drops the subscription.
 */
using System;
using UnityEngine;

public class LoginGUIMobile : MWGUIPageMobile
{
    UITextField m_txtUsername;
    UITextField m_txtPassword;
    UIButton m_btnLoginRegistered;
    UIButton m_btnLoginRegisterNo;
    UIButton m_btnLogin;
    UIButton m_btnRegisterNo;
    SpriteText m_text;
    UIStateToggleBtn m_toggleBtn;
    Transform tran;
    HttpServerList m_serverData;

    ISubscriber m_subLoginStart;
    /// <summary>
    /// Stays false until OnSelectServer receives a non-null server, and the login button checks it.
    /// </summary>
    bool m_CanLogin = false;
    LoginChoiceServerPrefab m_ChoiceServerPrefab;
    int count;
    protected override void Awake()
    {
        base.Awake();
        // Moves the page origin to minus half the standard width on x and plus half the height on
        // y, at the login depth.
        base.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Login);
        m_txtUsername = this.GetComp<UITextField>("contents/txtUsername");
        m_txtPassword = this.GetComp<UITextField>("contents/txtPassword");
        m_btnLogin = this.GetComp<UIButton>("contents/btnLogin");
        m_btnRegisterNo = this.GetComp<UIButton>("contents/btnRegisterNo");
        m_btnLoginRegistered = this.GetComp<UIButton>("btnLoginRegistered");
        m_btnLoginRegisterNo = this.GetComp<UIButton>("btnLoginRegisterNo");

        m_text = this.GetComp<SpriteText>("contents/box/text");
        m_toggleBtn = this.GetComp<UIStateToggleBtn>("contents/box");
        m_text.Text = GUIColors.C1 + "记住密码";
        tran = this.GetComp<Transform>("contents");

        // The subscription is kept so that OnDestroy can unsubscribe it.
        m_subLoginStart = EventManager.Subscribe("net:login_start");
        m_subLoginStart.Handler = OnLoginStart;
        m_ChoiceServerPrefab = this.GetComp<LoginChoiceServerPrefab>("ServerList/ChoiceServerPrefab");
        Debug.Log("::::::::::::::m_ChoiceServerPrefab:" + (m_ChoiceServerPrefab == null).ToString());
        // If the chooser child is missing, m_CanLogin never turns true and the login button always
        // shows the choose-a-server message.
        if (m_ChoiceServerPrefab != null)
        {
            m_ChoiceServerPrefab.OnServerSelectedCallback = OnSelectServer;
        }
        m_serverData = Globals.Instance.HttpServerList;
        Globals.Instance.AndroidJoy7Manager.doLogin();
    }

    /// <summary>
    /// Any non-null server enables login, and null disables it.
    /// </summary>
    public void OnSelectServer(ServerChareacterData server)
    {
        Debug.Log("++++++++++++++++OnSelectServer");
        if (server == null)
        {
            m_CanLogin = false;
        }
        else
        {
            m_CanLogin = true;
        }
    }

    void hideAll()
    {
        if (m_txtUsername != null)
        {
            m_txtUsername.Hide(true);
        }
        if (m_txtPassword != null)
        {
            m_txtPassword.Hide(true);
        }
        if (m_btnLoginRegistered != null)
        {
            m_btnLoginRegistered.Hide(true);
        }
        if (m_btnLoginRegisterNo != null)
        {
            m_btnLoginRegisterNo.Hide(true);
        }
        if (m_btnLogin != null)
        {
            m_btnLogin.Hide(true);
        }
        if (m_btnRegisterNo != null)
        {
            m_btnRegisterNo.Hide(true);
        }
        if (m_text != null)
        {
            m_text.Hide(true);
        }
        if (m_toggleBtn != null)
        {
            m_toggleBtn.Hide(true);
        }
    }

    protected override void Start()
    {
        base.Start();
        // The group is hidden here and shown again near the end of Start, once the handlers are
        // attached.
        MWGUITools.HideGameObject(tran.gameObject);
        m_txtUsername.Text = string.Empty;
        m_txtPassword.Text = string.Empty;
        // Both no-register buttons start hidden, and nothing in Start shows them again.
        m_btnLoginRegisterNo.Hide(true);
        m_btnRegisterNo.Hide(true);

        m_btnLoginRegisterNo.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                m_serverData.LoginNoRegister();
            }
        );
        m_btnLoginRegistered.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                m_btnLoginRegisterNo.Hide(true);
                m_btnLoginRegistered.Hide(true);
                MWGUITools.ShowGameObject(tran.gameObject, 0f);
            }
        );
        m_btnRegisterNo.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                m_serverData.LoginNoRegister();
            }
        );
        MWGUITools.ShowGameObject(tran.gameObject, 0f);
        m_btnLogin.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                if (m_CanLogin == false)
                {
                    MessageBoxMobile mBox = Globals.Instance.GUIManagerMobile.ShowMessageBox("请选择一个服务器!", MessageBoxMobile.ButtonType.OK);
                    // Only the world z is changed, to 10; x and y stay as the manager placed them.
                    Vector3 pos = mBox.transform.position;
                    pos.z = 10;
                    mBox.transform.position = pos;
                    return;
                }
                string psw = m_txtPassword.Text;
                // When the manager is not logged in, doLogin is called again and the typed fields
                // go unused. Otherwise username and password go to OnLogin as a two-element array.
                if (Globals.Instance.AndroidJoy7Manager.IsLogined == false)
                {
                    Globals.Instance.AndroidJoy7Manager.doLogin();
                }
                else
                {
                    Globals.Instance.AndroidJoy7Manager.OnLogin(new string[] { m_txtUsername.Text, psw });
                }
            }
        );

        m_toggleBtn.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {

            }
        );
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_subLoginStart != null)
        {
            m_subLoginStart.Unsubscribe();
        }
    }

    /// <summary>
    /// Moves the page to y 100000 to take it out of view while keeping it alive with its state and
    /// subscription.
    /// </summary>
    private void OnLoginStart(object[] args)
    {
        transform.position = new Vector3(0, 100000, 0);
    }
}
