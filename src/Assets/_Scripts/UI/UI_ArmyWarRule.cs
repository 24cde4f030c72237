/*
 * Shows the guild war rules page: seven fixed rule lines, plus buttons whose visibility and
 * enabled state depend on a war state copied from Globals.PPM. Awake finds the child controls by
 * path, fills in the rule labels, and wires up closing, both from the close button and from a
 * global close-all event. Start copies the state, sets default button states, wires the remaining
 * buttons, and then runs CheckButtonApply followed by CheckButtonEnter. Closing destroys the
 * page's GameObject, and OnDestroy drops the event subscription so the handler does not outlive
 * the page.
 */
using UnityEngine;

public class UI_ArmyWarRule : MWGUIPageMobile {

    /// <summary>
    /// Static, so it is shared by every instance; each Start overwrites it from Globals.PPM, and
    /// the check methods read this copy rather than PPM.
    /// </summary>
    public static int m_pvpState = 0;

    public GameObject m_applyPrefab;

    private UIButton m_btnApply; //报名按钮
    private UIButton m_btnLookApply; //查看报名按钮
    private UIButton m_btnClose; //关闭界面按钮
    private UIButton m_btnAgainstView; //查看对战按钮
    private UIButton m_btnEnter; //进入按钮
    private UIButton m_btnWarEnter; //公会战进入按钮

    private bool bApplyed = false; //是否已报名


    /// <summary>
    /// The array length sets how many info labels Awake looks up, so it must not exceed the seven
    /// slots in m_txt.
    /// </summary>
    private string[] m_texts = new string[7] { 
                                                "1、公会战每周日21:00开战，所有1级公会均有报名资格。", 
                                                "2、每周一至周日20:45为报名时间，由公会的会长和副会长进行报名。", 
                                                "3、报名公会中，当周累计贡献前16强的公会可以获得公会战参与资格。", 
                                                "4、公会战进行期间，参与比赛的公会无法进行加人、踢人等操作。", 
                                                "5、所有参加公会战的公会的每个成员均会根据比赛成绩获得一份奖励。", 
                                                "6、公会战期间在线并进入比赛场地的玩家会额外获得一份奖励。", 
                                                "7、所有参与公会战的公会会根据比赛成绩获得公会宝箱奖励，可由会长进行分配。"
                                            };
    private SpriteText[] m_txt = new SpriteText[7];

    private ISubscriber m_subClose;

    protected override void Awake()
    {
        base.Awake();
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, 100);

        m_btnApply = GetComp<UIButton>("contents/btn1");
        m_btnLookApply = GetComp<UIButton>("contents/btn2");
        m_btnClose = GetComp<UIButton>("closeBtn");
        m_btnClose.SetValueChangedDelegate((ui) =>
            {
                Close();
            }
        );

        m_btnAgainstView = GetComp<UIButton>("contents/btn3");
        m_btnEnter = GetComp<UIButton>("contents/btn4");
        m_btnWarEnter = GetComp<UIButton>("contents/btn5");

        for (int i = 0; i < m_texts.Length; i++)
        {
            // Label names start at info1 while the array index starts at 0.
            m_txt[i] = GetComp<SpriteText>("contents/info" + (i + 1));
            m_txt[i].Text = GUIColors.C1 + m_texts[i];
        }
        // A global close-all broadcast also tears this page down; the subscription is released in
        // OnDestroy.
        m_subClose = EventManager.Subscribe("gui:close_all_window");
        m_subClose.Handler = (args) =>
        {
            Close();
        };
    }


    protected override void Start() 
    {
        base.Start();

        // This copy must be taken before CheckButtonApply and CheckButtonEnter run, because both
        // read the static field.
        m_pvpState = Globals.PPM.m_pvpState;
        //初始化按钮状态
        m_btnApply.Hide(true);
        m_btnWarEnter.Hide(true);
        m_btnEnter.controlIsEnabled = false;

        m_btnAgainstView.SetValueChangedDelegate((ui) =>
            {
                Close();
                //查看对战按钮
                Globals.Instance.GUIManagerMobile.Create_ArmyLookBattle();
            }
        );

        m_btnLookApply.SetValueChangedDelegate((o) => 
            {
                Close();
                // Unity defers Destroy to the end of the frame, so m_applyPrefab can still be read
                // after Close; the spawned object is not kept.
                GameObject go = Instantiate(m_applyPrefab) as GameObject; 
            }
        );

        m_btnWarEnter.SetValueChangedDelegate((ui) =>
            {
                // This reads the live PPM state at click time rather than the cached copy, so the
                // request is sent only while that state is 5.
                if (Globals.PPM.m_pvpState == 5)
                {
                    NetSender.Instance.SendEnterArmyBattle(0);
                }
            }
        );

        m_btnEnter.SetValueChangedDelegate((ui) =>
            {
                Debug.LogWarning("进入按钮");
            }
        );

        CheckButtonApply();
        CheckButtonEnter();
    }
        
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subClose != null)
        {
            m_subClose.Unsubscribe();
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void Close() 
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 检查报名按钮
    /// </summary>
    private void CheckButtonApply() 
    {
        // In state 0, any title other than plain member sees an active apply button that sends the
        // request and closes the page; members get the apply button disabled instead.
        if (m_pvpState == 0)
        {
            if (Globals.PPM.m_armyTitle != ixtador.ArmyTitle.ARMY_TITLE_MEMBER)
            {
                CheckBtnApply(true);
                CheckBtnWarEnter(false);
                //立即报名按钮
                m_btnApply.SetValueChangedDelegate((ui) =>
                    {
                        // The first argument is 2, and the second is the state cached in Start.
                        NetSender.Instance.SendEnterArmyActivity(2,m_pvpState);
                        Close();
                    }
                );
            }
            else
            {
                CheckBtnWarEnter(false);
                m_btnApply.controlIsEnabled = false;
            }
        }
        else if (m_pvpState == 2 || m_pvpState == 5)
        {
            if (m_pvpState != 1)
            {
                CheckBtnApply(false);
                CheckBtnWarEnter(true);
            }
            else
            {
                CheckBtnApply(false);
                m_btnWarEnter.controlIsEnabled = false;
            }
        }
        else
        {
            // In any other state the war-enter button is shown but disabled, and the apply button
            // is hidden.
            CheckBtnApply(false);
            m_btnWarEnter.controlIsEnabled = false;
        }


    }


    /// <summary>
    /// 检查进入按钮
    /// </summary>
    private void CheckButtonEnter() 
    {
        if (m_pvpState == 5 && m_pvpState == 1)
        {
            m_btnEnter.controlIsEnabled = true;
        }
        else
        {
            m_btnEnter.controlIsEnabled = false;
        }
    }


    /// <summary>
    /// 控制报名按钮显示
    /// </summary>
    /// <param name="b"></param>
    private void CheckBtnApply(bool b) 
    {
        // With true, apply is shown and war-enter is hidden; with false, the reverse, so this
        // helper never leaves both buttons visible.
        if (b)
        {
            m_btnApply.Hide(false);
            m_btnWarEnter.Hide(true);
        }
        else
        {
            m_btnApply.Hide(true);
            m_btnWarEnter.Hide(false);
        }
    }


    /// <summary>
    /// 控制公会战进入按钮
    /// </summary>
    /// <param name="b"></param>
    private void CheckBtnWarEnter(bool b) 
    {
        // This mirrors CheckBtnApply: true shows war-enter and hides apply, and false does the
        // opposite.
        if (b)
        {
            m_btnApply.Hide(true);
            m_btnWarEnter.Hide(false);
        }
        else
        {
            m_btnApply.Hide(false);
            m_btnWarEnter.Hide(true);
        }
    }
}
