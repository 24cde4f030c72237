/*
 * Displays one row of a player's tournament record: a stage label, the opponent name, a
 * wins:losses score and one radio-button circle per game. The stage label comes from m_State, and
 * m_bFirst picks between the two lists. Selecting a circle asks the parent MyBattleResultPrefab to
 * show the look/report buttons for that round and the two player ids. All public fields must be
 * set before Start.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class itemMyBattleResultPrefab : MWGUIPageMobile {

    [HideInInspector]
    public MyBattleResultPrefab m_MyBatRltPrefab;
    UIRadioBtn[] m_WinFail = new UIRadioBtn[5];

    public UIRadioBtn WinUIRadioBtn;
    public UIRadioBtn FailUIRadioBtn;

    SpriteText m_name;
    SpriteText m_round;
    SpriteText m_score;

    public int m_subRound;
    public string m_Name;
    public int m_State;
    public bool m_bFirst;
    public int m_oppUid;
    public int m_ownUid;
    public List<int> m_List;

    private bool m_bRadioBtn = false;
    /// <summary>
    /// Stays 0 unless SetRoundText reaches a selection-stage branch.
    /// </summary>
    private int m_selRound;

    protected override void Awake() {
        base.Awake();
        m_round = GetComp<SpriteText>("round");
        m_round.Text = string.Empty;
        m_name = GetComp<SpriteText>("name");
        m_name.Text = string.Empty;
        m_score = GetComp<SpriteText>("score");
        m_score.Text = string.Empty;
    }
    void SetRoundText() {
        // State 17 is caught here, so the later 17–18 branch is reached only by 18.
        if (m_State == 4 || m_State == 17) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜选拔第" + m_subRound + "轮";
            }
            else {
                // Second-list selection rounds start at 1000; for example, m_subRound 1003 is
                // shown as round 4.
                m_round.Text = GUIColors.C1 + "地煞榜选拔第" + (m_subRound - 1000 + 1) + "轮";
            }
            m_selRound = m_subRound;
        }
        else if (6 <= m_State && m_State <= 7 || 19 <= m_State && m_State <= 20) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜32进16";
            }
            else {
                m_round.Text = GUIColors.C1 + "地煞榜32进16";
            }
        }
        else if (8 <= m_State && m_State <= 9 || 21 <= m_State && m_State <= 22) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜16进8";
            }
            else {
                m_round.Text = GUIColors.C1 + "地煞榜16进8";
            }
        }
        else if (10 <= m_State && m_State <= 11 || 23 <= m_State && m_State <= 24) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜8进4";
            }
            else {
                m_round.Text = GUIColors.C1 + "地煞榜8进4";
            }
        }
        else if (12 <= m_State && m_State <= 13 || 25 <= m_State && m_State <= 26) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜半决赛";
            }
            else {
                m_round.Text = GUIColors.C1 + "地煞榜半决赛";
            }
        }
        else if (14 <= m_State && m_State <= 16 || 27 <= m_State && m_State <= 28) {
            if (m_bFirst) {
                m_round.Text = GUIColors.C1 + "天神榜决赛";
            }
            else {
                m_round.Text = GUIColors.C1 + "地煞榜决赛";
            }
        }
        else if (17 <= m_State && m_State <= 18) {
            m_round.Text = GUIColors.C1 + "跨服选拔赛第" + m_subRound + "轮";
            m_selRound = m_subRound;
        }
    }

    // Use this for initialization
    protected override void Start() {
        base.Start();

        SetRoundText();

        m_name.Text = GUIColors.C1 + m_Name;

        // An entry of 1 counts as a win and 0 as a loss; any other value is counted in neither and
        // gets no circle.
        List<int> winNm = new List<int>();
        List<int> failNm = new List<int>();
        winNm.Clear();
        failNm.Clear();
        for (int i = 0; i < m_List.Count; i++) {
            if (m_List[i] == 1) {
                winNm.Add(m_List[i]);
            }
            if (m_List[i] == 0) {
                failNm.Add(m_List[i]);
            }
        }
        m_score.Text = GUIColors.C1 + winNm.Count + ":" + failNm.Count;
        // 生成圆圈图片
        for (int i = 0; i < m_List.Count; i++) {
            if (m_List[i] == 1) {
                m_WinFail[i] = (UIRadioBtn)Instantiate(this.WinUIRadioBtn);
                m_WinFail[i].transform.parent = this.transform;
                // Circles are spaced 95 units apart starting at x = 515, so the third circle (i =
                // 2) sits at x = 705.
                m_WinFail[i].transform.localPosition = new Vector3(515 + i * 95, 0, 0);
            }
            else if (m_List[i] == 0) {
                m_WinFail[i] = (UIRadioBtn)Instantiate(this.FailUIRadioBtn);
                m_WinFail[i].transform.parent = this.transform;
                m_WinFail[i].transform.localPosition = new Vector3(515 + i * 95, 0, 0);
            }
        }
        //控制按钮的显示
        ClickRadioBtn();
    }
    protected override void Update() {
        base.Update();
    }
    protected override void OnDestroy() {
        base.OnDestroy();
        m_bRadioBtn = false;
    }
    public void ClickRadioBtn() {
        for (int i = 0; i < m_List.Count; i++) {
            // A per-iteration copy, so each delegate keeps its own index; the shared loop variable
            // would leave every delegate with the final count.
            int iTem = i;
            UIRadioBtn btn = m_WinFail[iTem];
            btn.SetValueChangedDelegate(delegate(IUIObject io) {
                if (btn.Value) {
                    m_bRadioBtn = true;
                    //既可以看打架信息，也可以看战报
                    if (4 <= m_State && m_State <= 5 || 17 <= m_State && m_State <= 18) {
                        Debug.LogWarning("m_State  " + m_State + "  m_selRound  " + m_selRound);
                        m_MyBatRltPrefab.LookAndShowBtnShow(m_State, m_selRound, m_oppUid, m_ownUid);
                    }
                    else//只显示战报信息
                    {
                        Debug.LogWarning("iTem+1  " + (iTem + 1) + "  m_State  " + m_State);
                        m_MyBatRltPrefab.LookAndShowBtnShow(m_State, iTem + 1, m_oppUid, m_ownUid);
                    }
                }
                else {
                    m_bRadioBtn = false;
                }
            });
        }
        //判断按钮是否被选中，如果没有选中则看战报按钮隐藏
        if (!m_bRadioBtn) {
            m_MyBatRltPrefab.LookAndShowBtnHide();
        }
    }
}
