/*
 * Shows a defeat panel that suggests ways to grow stronger. Start gives each unlocked feature type
 * its own page in a paged grid list, keeps a page monitor in step and opens on a random page.
 * Picking an item records its type through ChocieType. The Go button opens the window for the
 * recorded type, runs m_okCallback and closes the panel; the close button only runs the callback
 * and closes.
 */
using UnityEngine;
using System;

public class BattleFailMobile : MWGUIPageMobile
{

    public Action m_okCallback; //完成操作的callback

    MWSimpleSprite m_frame;
    UIButton m_btnClose;
    UIButton m_btnGo;
    MWGridList m_list;
    PageMonitor m_pageMonitor;
    SpriteText m_text;

    /// <summary>
    /// The type last chosen in the list; EnterUI opens the window for it.
    /// </summary>
    ixtador.Enums.UILockType m_type;

    /// <summary>
    /// Candidate types in display order; only the unlocked ones get a page.
    /// </summary>
    ixtador.Enums.UILockType[] m_allTypes;

    protected override void Awake()
    {
        base.Awake();

        m_frame = GetComp<MWSimpleSprite>("frame");
        m_btnClose = GetComp<UIButton>("contents/btnClose");
        m_btnGo = GetComp<UIButton>("contents/btnGo");
        m_list = GetComp<MWGridList>("contents/list");
        m_pageMonitor = GetComp<PageMonitor>("contents/pageMonitor");
        m_text = GetComp<SpriteText>("contents/text");

        // Closing also runs m_okCallback, just as the Go button does.
        m_btnClose.SetValueChangedDelegate((obj) => {
            if(m_okCallback != null)
            {
                m_okCallback();
            }
            Close();
        });

        m_text.Text = GUIColors.C1 + "您可以通过以下方式提升实力";


        // Offsets the window by half the frame's size on each axis so the frame is centred on its
        // parent.
        transform.localPosition = new Vector3(-m_frame.m_size.x * 0.5f, m_frame.m_size.y * 0.5f,
            MWGUIManagerMobile.m_guiz_BattleWin);

        m_allTypes = new ixtador.Enums.UILockType[] {
                ixtador.Enums.UILockType.UILockType_InnerTrain,
                ixtador.Enums.UILockType.UILockType_DrugStore,
                ixtador.Enums.UILockType.UILockType_Foster,
                ixtador.Enums.UILockType.UILockType_Pet,
                ixtador.Enums.UILockType.UILockType_Skill,
                ixtador.Enums.UILockType.UILockType_Talent,
                ixtador.Enums.UILockType.UILockType_StoneBag,
                ixtador.Enums.UILockType.UILockType_SignIn,
            };
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        m_btnGo.SetValueChangedDelegate((ui) =>
        {
            // EnterUI runs before the callback and Close, so the chosen feature's window is
            // created first.
            EnterUI();
            if (m_okCallback != null)
            {
                m_okCallback();
            }
            Close();
        });

        m_list.m_changePageCallback = (int from, int to) =>
        {
            // Paging keeps the page monitor in step and selects the single item on the new page.
            m_list.SelectItem(to, 0);
            m_pageMonitor.SetPage(to);
        };

        int num = 0;
        for (int i = 0; i < m_allTypes.Length; ++i)
        {
            if (Globals.PPM.checkUnlocked(m_allTypes[i]))
            {
                // Each unlocked type gets its own page holding one item whose callback is
                // ChocieType.
                m_list.AddItem(m_list.AddPage(), m_allTypes[i], new Action<ixtador.Enums.UILockType>(ChocieType));
                ++num;
            }
        }
        m_pageMonitor.SetPageCount(num);

        // Random.Range with int arguments excludes the upper bound, so index runs from 0 to num-1.
        int index = UnityEngine.Random.Range(0, num);

        m_pageMonitor.SetPage(index);
        m_list.SetPage(index);
        m_list.SelectItem(index, 0);


    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    void ChocieType(ixtador.Enums.UILockType type)
    {
        m_type = type;
    }

    void EnterUI()
    {
        // The types that share UI_JBPMQ create that window and then set the static flag for their
        // section; the other types each create their own window.
        switch (m_type)
        {
            case ixtador.Enums.UILockType.UILockType_InnerTrain:
                Globals.Instance.GUIManagerMobile.Create_JBPMQ();
                UI_JBPMQ.OPEN_STRENGTHEN = true;
                break;
            case ixtador.Enums.UILockType.UILockType_DrugStore:
                Globals.Instance.GUIManagerMobile.Create_JBPMQ();
                UI_JBPMQ.OPEN_DRUG = true;
                break;
            case ixtador.Enums.UILockType.UILockType_Foster:
                Globals.Instance.GUIManagerMobile.Create_JBPMQ();
                UI_JBPMQ.OPEN_FOSTER = true;
                break;
            case ixtador.Enums.UILockType.UILockType_Pet:
                Globals.Instance.GUIManagerMobile.Create_Pet();
                break;
            case ixtador.Enums.UILockType.UILockType_Skill:
                Globals.Instance.GUIManagerMobile.Create_Skill();
                break;
            case ixtador.Enums.UILockType.UILockType_Talent:
                Globals.Instance.GUIManagerMobile.Create_JBPMQ();
                UI_JBPMQ.OPEN_TALENT = true;
                break;
            case ixtador.Enums.UILockType.UILockType_StoneBag:
                Globals.Instance.GUIManagerMobile.Create_StoneBag();
                break;
            case ixtador.Enums.UILockType.UILockType_SignIn:
                Globals.Instance.GUIManagerMobile.Create_Sign();
                break;
        }
    }
}
