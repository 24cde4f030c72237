/*
 * Lets the player set up and launch a sweep of one or more stages. Awake wires the page to its
 * prefab children, fills the labels and keeps only one subtree: the normal one, with a round count
 * and plus, minus and max buttons, or the elite one, with a fixed cost per stage. The other
 * subtree is destroyed. Awake reads the static stage list, elite flag and town id, so a caller
 * must assign them before the page is created. The start button can check bag space first;
 * StartAutoBattle then sends the request, closes this page and closes any open UI_Instance page.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;
using Object = UnityEngine.Object;

public class AutoBattleMobile : MWGUIPageMobile
{
    /// <summary>
    /// Awake reads this to build the monster text and, in elite mode, the cost; the normal path
    /// sends only the first entry's id.
    /// </summary>
    public static List<StageData> m_stages;
    public static bool m_isElite;
    public static int m_townId;

    /// <summary>
    /// Invoked only on the elite path of StartAutoBattle, after the request has been sent.
    /// </summary>
    public System.Action m_startCallback;
    
    private UIButton m_closeBtn;
    private MWSuperLabel m_textTili;
    private MWSuperLabel m_textHint;
    
    private UIButton m_btnPlus;
    private UIButton m_btnMinus;
    private UIButton m_btnMax;
    private UIButton m_btnBack;
    private UIButton m_btnStart;

    private MWSuperLabel m_inputRoundText;
    private MWSuperLabel m_monsterInfo;
    private UIStateToggleBtn m_chkAutoSell;
    private MWSuperLabel m_xiaoHaoTili;

    private Transform m_tElite;
    private Transform m_tNormal;

    private MWSuperLabel m_txtMonsterInfo_Elite;
    private MWSuperLabel m_txtSaoDangDuiXiang_Elite;
    private MWSuperLabel m_txtXiaoHaoTiLi_Elite;


    private int m_currentRound;
    /// <summary>
    /// Last power value shown. Update compares against it so the label is rewritten only on change,
    /// and the -1 start makes the first frame write it for any non-negative power.
    /// </summary>
    private int m_currentTili = -1;
    
    public AutoBattleMobile()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        
        // Places the page at negative half width and positive half height of the standard screen
        // size, at the depth reserved for this page.
        transform.localPosition = new Vector3(
            -MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y,
            MWGUIManagerMobile.m_guiz_AutoBattle);
        //close
        m_closeBtn = this.GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });
        
        m_tNormal = transform.Find("contents/inner/normal");
        m_tElite = transform.Find("contents/inner/elite");
        m_textTili = this.GetComp<MWSuperLabel>("contents/textTili");
        m_textHint = this.GetComp<MWSuperLabel>("contents/hint");
        m_textHint.Text = MultiLang.Format("`autobattle/hint`");
        
        m_btnPlus = this.GetComp<UIButton>("contents/inner/normal/btnPlus");
        m_btnMinus = this.GetComp<UIButton>("contents/inner/normal/btnMinus");
        m_btnMax = this.GetComp<UIButton>("contents/inner/normal/btnMax");
        m_btnBack = this.GetComp<UIButton>("contents/inner/btnBack");
        m_btnStart = this.GetComp<UIButton>("contents/inner/btnStart");
        
        m_inputRoundText = this.GetComp<MWSuperLabel>("contents/inner/normal/input/text");
        m_monsterInfo = this.GetComp<MWSuperLabel>("contents/inner/normal/monsterInfo");
        m_chkAutoSell = this.GetComp<UIStateToggleBtn>("contents/inner/chkAutoSell");
        m_xiaoHaoTili = this.GetComp<MWSuperLabel>("contents/inner/normal/xiaoHaoTili");


        {
            var txt = this.GetComp<MWSuperLabel>("contents/inner/normal/saoDangLunShu");
            txt.Text = GUIColors.C1 + MultiLang.Format("`autobattle/saodanglunshu`");
        }
        
        m_chkAutoSell.Text = MultiLang.Format("`autobattle/autosell`");
        m_monsterInfo.Text = GUIColors.C1 + MWGUIStringUtility.GetMonstersInfoString(m_stages);
        
        // init controls
        m_btnMax.SetValueChangedDelegate(o =>
        {
            // The maximum round count is power divided by five with integer division: power 23
            // gives 4, and power under 5 sets 0 rounds.
            var max = Globals.PPM.m_power / 5;
            SetRound(max);
        });
        m_btnMinus.SetValueChangedDelegate(o =>
        {
            --m_currentRound;
            // The lower bound is one round.
            if (m_currentRound < 1) m_currentRound = 1;
            SetRound(m_currentRound);
        });
        m_btnPlus.SetValueChangedDelegate(o =>
        {
            ++m_currentRound;
            // The cap is recomputed from current power on each press, so it follows power changes
            // while the page is open.
            var max = Globals.PPM.m_power / 5;
            m_currentRound = Mathf.Min(max, m_currentRound);
            SetRound(m_currentRound);
        });

        var r = Globals.PPM.m_power / 5;
        // The default is five rounds or what power allows, whichever is smaller: power 17 gives 3
        // and power 40 gives 5.
        var c = Mathf.Min(5, r); 
        SetRound(c);
        
        this.m_btnBack.SetValueChangedDelegate(o => Close());
        m_btnStart.SetValueChangedDelegate(o =>
        {
            // A nonzero toggle state turns on the bag-space checks; Start sets it to 1, so they
            // run by default.
            if (m_chkAutoSell.StateNum != 0)
            {
                int space = Globals.PPM.GetBagFreeSpace();
                // With no free slot, a message is shown and the sweep does not start.
                if (space == 0)
                {
                    Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "背包空间不足，无法扫荡。",
                        MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.None);
                    return;
                }
                // With one to five free slots, the player must confirm, and the sweep starts only
                // on OK; six or more slots start it directly.
                if (space < 6)
                {
                    MessageBoxMobile box;
                    box = Globals.Instance.GUIManagerMobile.ShowMessageBox(
                        GUIColors.C1 + "背包剩余空间较少，是否继续？", MessageBoxMobile.ButtonType.OKCancel,
                        MessageBoxMobile.IconType.Icon1);
                    box.m_callback = (action, boo) =>
                    {
                        if (action == MessageBoxMobile.ActionType.OK)
                        {
                            StartAutoBattle();
                        }
                    };
                    return;
                }
            }
            StartAutoBattle();
        });
        
        // Only one subtree survives, so the elite-only label lookups happen only in this branch,
        // after the normal subtree is queued for destruction.
        if (m_isElite)
        {
            UnityEngine.Object.Destroy(m_tNormal.gameObject);
            
            m_txtMonsterInfo_Elite = this.GetComp<MWSuperLabel>("contents/inner/elite/frame/text");
            m_txtSaoDangDuiXiang_Elite = this.GetComp<MWSuperLabel>("contents/inner/elite/saoDangDuiXiang");
            m_txtXiaoHaoTiLi_Elite = this.GetComp<MWSuperLabel>("contents/inner/elite/xiaoHaoTili");
            
            m_txtSaoDangDuiXiang_Elite.Text = GUIColors.C5 + "扫荡对象";
            m_txtMonsterInfo_Elite.Text = GUIColors.C1 + MWGUIStringUtility.GetMonstersInfoString(m_stages);
            // The elite cost is five per stage, so three stages show 15.
            m_txtXiaoHaoTiLi_Elite.Text = string.Format("{0}本次扫荡将消耗{1}{2}体力", 
                GUIColors.C1, GUIColors.C5, m_stages.Count * 5);
        }
        else
        {
            UnityEngine.Object.Destroy(m_tElite.gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


    protected override void Start()
    {
        base.Start();
        
        // Set in Start, after Awake has wired the start button, so the page opens with the bag
        // checks active.
        m_chkAutoSell.SetToggleState(1);
    }

    protected override void Update()
    {
        base.Update();
        
        PlayerPropertyMain ppm = Globals.PPM;
        if (ppm.m_power != m_currentTili)
        {
            m_textTili.Text = MultiLang.Format("`instance/tili`", ppm.m_power);
            m_currentTili = ppm.m_power;
        }
    }

    /// <summary>
    /// Stores the round count and refreshes the count and cost labels; the cost shown is five per
    /// round, so 4 rounds shows 20. It does no clamping itself.
    /// </summary>
    public void SetRound(int r)
    {
        m_currentRound = r;
        m_inputRoundText.Text = GUIColors.C1 + r.ToString();
        m_xiaoHaoTili.Text = MultiLang.Format("`autobattle/xiaohaotili`", r*5);
    }

    private void StartAutoBattle()
    {
        if (m_isElite)
        {
            // Elite mode sends the town id with -1 as the round argument; the last argument is
            // true when the toggle state is 0.
            NetSender.Instance.SendStartAutoBattle(m_townId, -1, m_chkAutoSell.StateNum == 0);
            if (m_startCallback != null)
            {
                m_startCallback();
            }
        }
        else
        {
            // Normal mode sends only the first stage's id with the chosen round count, and the
            // same toggle-derived flag.
            NetSender.Instance.SendStartAutoBattle(m_stages[0].m_id, m_currentRound, m_chkAutoSell.StateNum == 0);    
        }
        
        // After either request this page closes, and the UI_Instance page is closed as well if it
        // is open.
        Close();
        
        UI_Instance ui = Globals.Instance.GUIManagerMobile.GetUI<UI_Instance>("UI_Instance");
        if (ui != null) ui.Close();
    }
}
