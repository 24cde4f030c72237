/*
 * Shows the result of one match: a header with both names and the overall score, and one row per
 * game in m_list. A replay button plays the game selected by m_whichWatch. Start builds the rows
 * and gives each row a reference to this page. Update enables the replay button whenever
 * m_isVisLookBtn is set. Pressing the button plays the record and arms a one-shot handler that
 * reopens the bracket view on return to town.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class BattleLookInfoPrefab : MWGUIPageMobile
{
    private UIButton m_btnClose;
    private UIButton m_btnCancle;
    private UIButton m_btnLook;
    private SpriteText m_nameVSname;
    public itemBattleLookInfoPrefab itemBattleLookInfoPrefab;
    [HideInInspector]
    public BattleAgainstViewtPrefab m_againstViewObject;

    private ISubscriber m_subClose;

    private itemBattleLookInfoPrefab[] m_itemBattleInfo = new itemBattleLookInfoPrefab[5];
    public int leftScore;
    public int rightScore;

    public string leftName;
    public string rightName;
    /// <summary>
    /// One-based game number. The replay handler reads m_list[m_whichWatch - 1], so the value must
    /// lie between 1 and m_list.Count when the button is pressed.
    /// </summary>
    public int m_whichWatch;

    public bool m_isVisLookBtn;
    /// <summary>
    /// Holds per-game results. A value above zero marks a left win, and zero or below marks a right
    /// win.
    /// </summary>
    public List<int> m_list = new List<int>();
    public int m_state;
    public int m_leftID;
    public int m_rightID;

    protected override void Awake()
    {
        base.Awake();
        m_btnClose = GetComp<UIButton>("closeBtn");
        m_btnCancle = GetComp<UIButton>("contents/btn");
        m_nameVSname = GetComp<SpriteText>("contents/text0");
        m_nameVSname.Text = string.Empty;
        m_btnLook = GetComp<UIButton>("contents/btnLook");

        m_subClose = EventManager.Subscribe("gui:close_all_window");
        m_subClose.Handler = (args) =>
        {
            Close();
        };
    }
    protected override void Start()
    {
        base.Start();
        m_btnLook.controlIsEnabled = false;
        m_nameVSname.Text = GUIColors.C1 + leftName + "  " + leftScore + " : " + rightScore + "  " + rightName;

        m_btnClose.SetValueChangedDelegate((ui) =>
        {
            Close();
        });

        m_btnCancle.SetValueChangedDelegate((io) =>
        {
            Close();
        });

        for (int i = 0; i < m_list.Count; i++)
        {
            m_itemBattleInfo[i] = Instantiate(itemBattleLookInfoPrefab) as itemBattleLookInfoPrefab;
            m_itemBattleInfo[i].transform.parent = transform.Find("contents");
            // Rows stack upward from y = -205 in 70-unit steps, with the last entry on top. For
            // three games, i = 0, 1 and 2 sit at -345, -275 and -205.
            m_itemBattleInfo[i].transform.localPosition = new Vector3(225, -205 - (m_list.Count - i - 1) * 70, -2);
            int index = i;
            m_itemBattleInfo[i].m_whichWatch = index+1;
            if (m_list[i] > 0)
            {
                m_itemBattleInfo[i].m_winName = leftName;
            }
            else
            {
                m_itemBattleInfo[i].m_winName = rightName;
            }
            m_itemBattleInfo[i].m_BattleLookInfo = this;
        }

        m_btnLook.SetValueChangedDelegate((io) =>
        {
            Debug.LogWarning("第几局：" + m_whichWatch + "  winFail  " + m_list[m_whichWatch-1] + "  state  " + m_state + "  m_leftID  " + m_leftID + "  m_rightID  " + m_rightID);
            LocalLogic.PlayGodBattleRecord(m_leftID,m_rightID,m_state,m_whichWatch);

            LookBattle();
        });
    }

    protected override void Update()
    {
        base.Update();
        // This runs every frame, so the flag alone controls the button. The disable in Start lasts
        // only until the first Update.
        if (m_isVisLookBtn)
        {
            m_btnLook.controlIsEnabled = true;
        }
        else
        {
            m_btnLook.controlIsEnabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subClose != null)
        {
            m_subClose.Unsubscribe();
        }
    }

    public void LookBattle()
    {
        ISubscriber sub = EventManager.Subscribe("scene:back_town");
        // Runs on the next back-to-town event and rebuilds the bracket view from the state, god
        // flag, tab and page saved in Globals.PPM. It then unsubscribes itself so it fires once.
        sub.Handler = (args) =>
        {
            BattleAgainstViewtPrefab bp = Globals.Instance.GUIManagerMobile.Create_BattleAgainstViewtPrefab(
            Globals.PPM.m_serverState, Globals.PPM.m_serverIsGod);
            bp.SetPage(Globals.PPM.m_serverTab, Globals.PPM.m_serverPage);
            sub.Unsubscribe();
        };
         
    }
}
