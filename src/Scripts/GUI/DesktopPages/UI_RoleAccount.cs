/*
 * Account page that swaps among three runtime-created panels (role choice, login and registration)
 * and a waiting message that replaces them while the role-choice panel waits. Two radio tabs
 * choose role choice or login, the login panel's register callback brings in registration, and the
 * role-choice panel turns the waiting state on and off through ShowWait, which Update then
 * animates. The static s_bInQueue, read in Start and by the close button, keeps the tabs and
 * cancel button hidden and makes closing quit the game instead of closing the page.
 */
using UnityEngine;

public class UI_RoleAccount : MWGUIPageMobile 
{
    public enum TabType
    {
        RoleManage,
        AccountCenter
    }
    public TabAccountLogin m_loginPrefab;
    public TabAccountRegister m_registerPrefab;
    public RoleChoiceServerPrefab m_roleChoicePrefab;

    private TabAccountLogin m_loginT;
    private TabAccountRegister m_registerT;
    private RoleChoiceServerPrefab m_roleChoiceT;

    private UIButton m_closeBtn;
    private SpriteText m_wait;

    private UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[2];

    private UIButton m_cancelBtn;

	protected override void Awake()
	{
		base.Awake();
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_RoleAccount);

        m_closeBtn = GetComp<UIButton>("closeBtn");

        // All three panels share the "contents" parent at z -1 and overlap, so only one is shown
        // at a time; hiding "contents" hides all of them at once.
        m_loginT = Instantiate(m_loginPrefab) as TabAccountLogin;
        m_loginT.transform.parent = GetComp<Transform>("contents");
        m_loginT.transform.localPosition = new Vector3(0, 0, -1f);
        m_loginT.m_clickRegisterCallBack = EnterRegister;

        m_registerT = Instantiate(m_registerPrefab) as TabAccountRegister;
        m_registerT.transform.parent = GetComp<Transform>("contents");
        m_registerT.transform.localPosition = new Vector3(0, 0, -1f);

        m_roleChoiceT = Instantiate(m_roleChoicePrefab) as RoleChoiceServerPrefab;
        m_roleChoiceT.transform.parent = GetComp<Transform>("contents");
        m_roleChoiceT.transform.localPosition = new Vector3(0, 0, -1f);
        m_roleChoiceT.m_showWait = ShowWait;

        m_tabRadioBtns[0] = GetComp<UIRadioBtn>("tabs/tab1");
        m_tabRadioBtns[1] = GetComp<UIRadioBtn>("tabs/tab2");

        m_wait = GetComp<SpriteText>("wait");
        m_wait.Text = "";
        m_cancelBtn = GetComp<UIButton>("cancelBtn");
    }

    protected override void Start()
    {
        base.Start();

        // The cancel button and both tabs start hidden and are shown again only outside the queue,
        // so a queued player cannot switch panels or log out from this page.
        m_cancelBtn.Hide(true);
        m_tabRadioBtns[0].Hide(true);
        m_tabRadioBtns[1].Hide(true);
        if (!s_bInQueue)
        {
            m_cancelBtn.Hide(false);
            m_tabRadioBtns[0].Hide(false);
            m_tabRadioBtns[1].Hide(false);
        }

        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            if (s_bInQueue)
            {
                LocalLogic.QuitGame();
            }
            else
            {
                Close();
            }
        });

        m_tabRadioBtns[0].SetValueChangedDelegate((IUIObject ui) =>
        {
            if (m_tabRadioBtns[0].Value)
            {
                HideLogin(true);
            }
        });

        m_tabRadioBtns[1].SetValueChangedDelegate((IUIObject ui) =>
        {
            if (m_tabRadioBtns[1].Value)
            {
                HideLogin(false);
            }
        });

        m_cancelBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            LocalLogic.Logout();
        });

        // Registration starts hidden; tab 0 is selected after its delegate is attached, which
        // makes role choice the starting panel.
        MWGUITools.HideGameObject(m_registerT.gameObject);
        m_tabRadioBtns[0].Value = true;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Read only in Start and in the close handler, so changing it later does not show or hide the
    /// tabs or the cancel button.
    /// </summary>
    public static bool s_bInQueue = false;

    private float m_time;
    private bool m_start = false;

    protected override void Update()
    {
        base.Update();

        if (m_start)
        {
            m_time += Time.deltaTime;
            // Dots are added once per second: past 1s one dot, past 2s two, past 3s three, and
            // then the timer resets. For example, at 3.02s three dots show and the timer restarts,
            // and one dot returns about 1s later. ShowWait does not reset m_time.
            if (m_time > 3.0f)
            {
                m_wait.Text = GUIColors.C1 + "等待中...";
                m_time = 0.0f;
            }
            else if (m_time > 2.0f)
            {
                m_wait.Text = GUIColors.C1 + "等待中..";
            }
            else if (m_time > 1.0f)
            {
                m_wait.Text = GUIColors.C1 + "等待中.";
            }
        }
    }

    /// <summary>
    /// The role-choice panel calls this. Showing the wait starts the animation and hides
    /// "contents"; hiding the wait stops it and shows "contents" again.
    /// </summary>
    private void ShowWait(bool show)
    {
        m_start = show;
        HideWait(!show);
    }

    /// <summary>
    /// true shows role choice and false shows login. Registration is hidden in both cases, so
    /// returning to the login tab lands on login, not registration.
    /// </summary>
    private void HideLogin(bool hide)
    {
        if (hide)
        {
            MWGUITools.HideGameObject(m_loginT.gameObject);
            MWGUITools.HideGameObject(m_registerT.gameObject);
            MWGUITools.ShowGameObject(m_roleChoiceT.gameObject, -1);
        }
        else
        {
            MWGUITools.ShowGameObject(m_loginT.gameObject, -1);
            MWGUITools.HideGameObject(m_roleChoiceT.gameObject);
            MWGUITools.HideGameObject(m_registerT.gameObject);
        }
    }

    private void EnterRegister()
    {
        MWGUITools.HideGameObject(m_loginT.gameObject);
        MWGUITools.ShowGameObject(m_registerT.gameObject, -1);
    }

    private void HideWait(bool hide)
    {
        m_wait.Hide(hide);

        if (hide)
        {
            MWGUITools.ShowGameObject(GetComp<Transform>("contents").gameObject, -1);
        }
        else
        {
            MWGUITools.HideGameObject(GetComp<Transform>("contents").gameObject);
        }
    }
}
