/*
 * Register tab of the account window: it binds the register and binding buttons and three text
 * fields. It fills the fields from PlayerPrefs, using the same username and password keys the
 * login tab writes. The register button checks only that the two password entries match, and on a
 * mismatch it shows a message and clears the confirmation field. The binding button has an empty
 * handler.
 */
using UnityEngine;

public class TabAccountRegister : UI_TabContent
{
    //------------------GUI Widget------------------------
    private UIButton m_register;
    private UIButton m_binding;

    private UITextField m_txtUsername;
    private UITextField m_txtPassword;
    private UITextField m_txtPasswordSure;

    /// ------------------------------------------
    /// Private Member Field
    /// ------------------------------------------

    enum LoginState
    {
        NotConnect,                                     // 刚完成Idle，还未连接GateServer
        Connected,                                      // 刚连接GateServer，还未尝试登陆
        Loginning,                                      // 已连接GateServer，但未登陆
        LoginOK,                                        // 成功登陆
        LoginFailed                                     // 登陆失败
    }

    private string m_username;
    private string m_password;
    private string m_passwordSure;

    LoginState m_loginState;



    protected override void Awake()
    {
        base.Awake();

        // 并绑定到 Widgets 上.
        m_register = GetComp<UIButton>("btnRegister");
        m_binding = GetComp<UIButton>("btnBinding");

        m_txtUsername = GetComp<UITextField>("texUserName/txtUsername");
        m_txtPassword = GetComp<UITextField>("texPassword/txtPassword");
        m_txtPasswordSure = GetComp<UITextField>("texPasswordSure/txtPasswordSure");
    }

    protected override void Start()
    {
        base.Start();

        // Both buttons start hidden, and ShowBinding(false) then shows register alone.
        m_binding.Hide(true);
        m_register.Hide(true);


        // Missing keys default to an empty string, so the fields start blank when nothing has been
        // saved.
        m_username = PlayerPrefs.GetString("tsz_UserName", string.Empty);
        m_password = PlayerPrefs.GetString("Password", string.Empty);
        m_passwordSure = PlayerPrefs.GetString("PasswordSure", string.Empty);

        m_loginState = LoginState.NotConnect;

        //--------------------------------------------------------
        m_txtUsername.Text = m_username;
        m_txtPassword.Text = m_password;
        m_txtPasswordSure.Text = m_passwordSure;
        //--------------------------------------------------------

        ShowBinding(false);

        //设置按钮响应函数
        m_register.SetValueChangedDelegate((IUIObject obj) =>
        {
            Debug.LogWarning(m_txtUsername.Text);

            // The comparison is exact string equality, so a trailing space counts as a mismatch.
            // Only the confirmation field is cleared, which keeps the first password.
            if (m_txtPassword.Text != m_txtPasswordSure.Text)
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "两次输入密码不一致，请重新输入", MessageBoxMobile.ButtonType.OK);
                m_txtPasswordSure.Text = string.Empty;
                return;
            }
        });


        m_binding.SetValueChangedDelegate((IUIObject obj) =>
        {
        });
    }


    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// The two buttons are shown one at a time: true shows binding and hides register, and false
    /// does the reverse.
    /// </summary>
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
