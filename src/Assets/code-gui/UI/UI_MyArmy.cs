/*
 * Army page with two tabs. Each radio button loads its tab through SetTab, which destroys the
 * current content and instantiates the prefab indexed by the tab's enum value under "contents".
 * Start turns on the first radio button, so the page opens on the MyArmy tab through the handler
 * attached in Awake.
 */
using UnityEngine;

public class UI_MyArmy : MWGUIPageMobile
{

    public UI_TabContent[] m_tabPrefabs;

    #region const
    public enum TabType
    {
        MyArmy = 0,
        ArmyList
    }
    #endregion

    #region unitys

    #endregion

    #region fields
    private UI_TabContent m_currentContent = null;
    private Transform m_contentContainer;
    private UIButton m_closeBtn;
    #endregion

    #region init
    /// <summary>
    /// The length of 2 matches the two TabType values and the child names tabs/tab1 and tabs/tab2
    /// looked up in Awake.
    /// </summary>
    private UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[2];
    protected override void Awake()
    {
        base.Awake();
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_MyArmy);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            this.Close();
        });

        for (int i = 0; i < m_tabRadioBtns.Length; i ++)
        {
			m_tabRadioBtns[i] = GetComp<UIRadioBtn>("tabs/tab" + (i+1));
            // Copies the loop index so each closure keeps its own value. A captured i would hold 2
            // for every handler by the time any button fires.
            int temI = i;
            m_tabRadioBtns[i].SetValueChangedDelegate(delegate (IUIObject iObj) {
                // Reacts only when the button turns on, so the value change on the button being
                // turned off does not reload content.
                if (((UIRadioBtn)iObj).Value)
                    SetTab((TabType)temI);
            });
        }

        m_contentContainer = GetComp<Transform>("contents");
    }

    public void SetTab(TabType t)
    {
        int tInt = (int)t;

        if (m_currentContent != null)
        {
            GameObject.Destroy(m_currentContent.gameObject);
        }
        // Uses the enum value as an index, so m_tabPrefabs needs an entry for each TabType in the
        // same order. The old content is destroyed first so only one tab's content exists at a
        // time.
        m_currentContent = Object.Instantiate(m_tabPrefabs[tInt]) as UI_TabContent;
        m_currentContent.transform.parent = m_contentContainer;
        m_currentContent.transform.localPosition = Vector3.zero;

        // The tab content receives the integer form of the tab it was created for.
        m_currentContent.TabType = tInt;
    }

    protected override void Start()
    {
        base.Start();
        // Turns on the first tab, so its handler from Awake loads the MyArmy content.
        m_tabRadioBtns[0].Value = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion

    #region unity virtual

    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region implements
    public override void Close()
    {
        Object.Destroy(this.gameObject);
    }
    #endregion

    #region private
    #endregion
}
