/*
 * Builds the system menu page. Awake wires each button either to open another page or to call a
 * platform agent, then hides buttons based on platform type and Android callback config values.
 * Most handlers close the menu by destroying its GameObject; the account-switch and
 * personal-center handlers leave it open.
 */
using UnityEngine;

using ixtador;

public class UI_System : MWGUIPageMobile
{
    public UI_SystemSetting m_settingPrefab = null;
    public UI_BugReport m_bugReportPrefab = null;

    public UI_XiaoFeiSheZhi m_xiaoFeiSheZhiPrefab = null;

    public UIButton m_btnJueSe = null;
    public UIButton m_btnXiTong = null;
    public UIButton m_btnXiaoFei = null;
    public UIButton m_btnBug = null;
    public UIButton m_btnZhanHaoQieHuan = null;
    public UIButton m_btnSheQu = null;

    public UIButton m_btnBBS = null;
	public UIButton m_btnUcSheQu = null;
    public UIButton m_btnGeRenZhongXin = null;
    UIButton m_closeBtn = null;
    /// <summary>
    /// Holds the settings page created by m_btnXiTong; this menu is destroyed right after, so the
    /// reference is held only briefly.
    /// </summary>
    UI_SystemSetting m_setting = null;

    #region IGUIPage
    protected override void Awake()
    {
        base.Awake();

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_System);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });

        //切换角色
        m_btnJueSe.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            Close();
            // Resets the static queue flag on UI_RoleAccount before creating the role account
            // page.
            UI_RoleAccount.s_bInQueue = false;
            Globals.Instance.GUIManagerMobile.Create_RoleAccount();
        });

        //系统设置
        m_btnXiTong.SetValueChangedDelegate(delegate(IUIObject o)
        {
            // Instantiate without a parent creates a root object, so the new page survives this
            // menu's Close.
            m_setting = Instantiate(m_settingPrefab) as UI_SystemSetting;

            Close();
        });

        m_btnBug.SetValueChangedDelegate(delegate(IUIObject o)
        {
            Instantiate(m_bugReportPrefab);
            Close();
        });

        //消费设置
        m_btnXiaoFei.SetValueChangedDelegate(delegate(IUIObject o)
        {
            Instantiate(m_xiaoFeiSheZhiPrefab);
            Close();
        });
		
        m_btnUcSheQu.SetValueChangedDelegate(delegate(IUIObject o)
        {
            MWAndroidAgent.ChangeAccount();
            Close();
        });

        //账号切换
        m_btnZhanHaoQieHuan.SetValueChangedDelegate(delegate(IUIObject o)
        {
            Debug.Log("==m_btnZhanHaoQieHuan.Click==");
            Globals.Instance.AndroidJoy7Manager.doSwitchAccount();
        });

        //社区
        m_btnSheQu.SetValueChangedDelegate(delegate(IUIObject o)
        {
            MWIOSAgent.EnterCommunity();
            Close();
        });

        //进入BBS
        m_btnBBS.SetValueChangedDelegate(delegate(IUIObject o)
        {
            MWIOSAgent.EnterBBS();
            Close();
        });

        //个人中心
        m_btnGeRenZhongXin.SetValueChangedDelegate(delegate(IUIObject o)
        {
            Debug.Log("==m_btnGeRenZhongXin.Click==");
            Globals.Instance.AndroidJoy7Manager.doEnterUserAccount();
        });

        //控制按钮显示or隐藏-个人中心
        if (AndroidCallbackMessage.configUserAccount == 1)//0显示，１为隐藏
        {
            // Values other than 0 or 1 leave the button as the prefab set it.
            m_btnGeRenZhongXin.Hide(true);
        }
        else if (AndroidCallbackMessage.configUserAccount == 0)
        {
            m_btnGeRenZhongXin.Hide(false);
        }

        //控制按钮显示or隐藏-账号切换
        if(GameDefine.PlatformType == PlatformUser.PlatformType.PlatformUserTypeAndriodNewYxd 
            || AndroidCallbackMessage.configSwitch == 1)//0显示，１为隐藏
        {
            // There is no else branch, so otherwise the button keeps the prefab's visibility.
            m_btnZhanHaoQieHuan.Hide(true);
        }

        if(GameDefine.PlatformType == PlatformUser.PlatformType.PlatformUserTypeAndroidOppo)
        {
            // On this platform type the switch button is hidden; on every other type m_btnUcSheQu
            // is hidden, so at most one of the two stays visible.
            m_btnZhanHaoQieHuan.Hide(true);
        }
        else
        {
            m_btnUcSheQu.Hide(true);
        }

        //控制按钮显示or隐藏-社区 and BBS
        if(GameDefine.PlatformType != PlatformUser.PlatformType.PlatformUserTypeIos)
        {
            // The community and BBS buttons stay only on iOS, matching their MWIOSAgent handlers.
            m_btnSheQu.Hide(true);
            m_btnBBS.Hide(true);
        }

        //角色账号-隐藏
        m_btnJueSe.Hide(true);

    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }
    #endregion

    public override void Close()
    {
        // Destroying the GameObject triggers OnDestroy; there is no hide-and-reuse path.
        MonoBehaviour.Destroy(this.gameObject);
    }
}
