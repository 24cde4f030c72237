/*
 * Lets the player stake one of four amounts on a named winner. The opener must call SetStakeData
 * before Start runs, because Start shows m_winName and InitStake compares m_uid. InitStake picks a
 * mode from Globals.PPM.m_guessID: no guess yet, a guess on this uid, or a guess on someone else.
 * It runs again on each "GodBattle:info" event, so a server reply refreshes the controls.
 * Confirming sends the guess under a server-wait lock, then requests fresh info through
 * SetInnerOrOut, which reads the public m_inOrOut and m_isGod fields.
 */
using ixtador;
using System;
using UnityEngine;

public class BattleStakePrefab : MWGUIPageMobile
{
    private SpriteText[] m_txt;

    private UIRadioBtn[] m_btns;

    private UIButton m_btnClose;

    private UIButton m_btnCancle;

    private UIButton m_btnOK;

    private SpriteText m_name;

    private SpriteText m_staticTxt1;

    private SpriteText m_staticTxt2;

    private int m_index;

    private string m_winName;

    private int m_state;

    private int m_uid;

    private ISubscriber m_subGodBattleInfo;

    public int m_inOrOut;

    public bool m_isGod;

    /// <summary>
    /// Both arrays hold four slots, so Awake looks up tabs tab0 to tab3 and SetStake works on four
    /// radio buttons.
    /// </summary>
    public BattleStakePrefab()
    {
        this.m_txt = new SpriteText[4];
        this.m_btns = new UIRadioBtn[4];
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_btnClose = base.GetComp<UIButton>("closeBtn");
        this.m_btnCancle = base.GetComp<UIButton>("contents/btn");
        this.m_btnOK = base.GetComp<UIButton>("contents/okBtn");
        for (int i = 0; i < this.m_txt.Length; i++)
        {
            // Each tab's label is cleared here and given its amount in Start.
            this.m_txt[i] = base.GetComp<SpriteText>("contents/tab" + i + "/text");
            this.m_txt[i].Text = string.Empty;
        }
        for (int j = 0; j < this.m_btns.Length; j++)
        {
            this.m_btns[j] = base.GetComp<UIRadioBtn>("contents/tab" + j);
        }
        this.m_name = base.GetComp<SpriteText>("contents/text0");
        this.m_name.Text = string.Empty;
        this.m_staticTxt1 = base.GetComp<SpriteText>("contents/text1");
        this.m_staticTxt1.Text = GUIColors.C5 + "投注";
        this.m_staticTxt2 = base.GetComp<SpriteText>("contents/text2");
        this.m_staticTxt2.Text = GUIColors.C5 + "金额";
        this.m_subGodBattleInfo = EventManager.Subscribe("GodBattle:info");
        this.m_subGodBattleInfo.Handler = delegate(object[] args)
        {
            this.InitStake();
        };
    }

    public void SetStakeData(int index, string winName, int state, int uid)
    {
        this.m_index = index;
        this.m_winName = winName;
        this.m_state = state;
        this.m_uid = uid;
    }

    protected override void Start()
    {
        base.Start();
        // Uses m_winName, so SetStakeData must already have been called.
        this.m_name.Text = GUIColors.C1 + "我要猜 " + GUIColors.C4 + this.m_winName + GUIColors.C1 + " 获胜";
        for (int i = 0; i < this.m_txt.Length; i++)
        {
            // The stake table is 1-based: tab 0 shows entry 1 and tab 3 shows entry 4. m_index
            // uses the same 1-based numbering.
            this.m_txt[i].Text = GUIColors.C1 + Globals.Instance.StakeTable.GetStakeDatas(i + 1).m_money + "  万银币";
        }
        this.m_btnClose.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            this.Close();
        });
        this.m_btnCancle.SetValueChangedDelegate(delegate(IUIObject io)
        {
            this.Close();
        });
        this.InitStake();
    }

    /// <summary>
    /// A guess ID of -1 means no guess yet (mode 0). A guess equal to m_uid shows that guess locked
    /// (mode 1). Any other ID locks every choice (mode 2).
    /// </summary>
    private void InitStake()
    {
        if (Globals.PPM.m_guessID == -1)
        {
            this.SetStake(0);
        }
        else if (Globals.PPM.m_guessID == this.m_uid)
        {
            this.SetStake(1);
        }
        else
        {
            this.SetStake(2);
        }
    }

    private void SetStake(int stakeState)
    {
        // Resets the OK button and all tabs first, because InitStake can run again on later info
        // events and a mode must not inherit the previous one's disabled state.
        this.m_btnOK.Hide(false);
        for (int i = 0; i < this.m_btns.Length; i++)
        {
            this.m_btns[i].controlIsEnabled = true;
        }
        switch (stakeState)
        {
            case 0:
                {
                    // Selects the first amount by default and sets m_index to 1 to match, so
                    // pressing OK without touching a tab stakes entry 1.
                    this.m_btns[0].Value = true;
                    this.m_index = 1;
                    for (int j = 0; j < this.m_btns.Length; j++)
                    {
                        // Copies the loop variable so each delegate keeps its own tab; pressing
                        // tab 2, for example, sets m_index to 3.
                        int iTem = j;
                        this.m_btns[j].SetValueChangedDelegate(delegate(IUIObject io)
                        {
                            this.m_index = iTem + 1;
                        });
                    }
                    this.m_btnOK.SetValueChangedDelegate(delegate(IUIObject io)
                    {
                        // If a guess request is still waiting, this only shows the network-delay
                        // hint and sends nothing; the page closes either way.
                        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_GodBattleGuess))
                        {
                            ErrorHint.AddNetworkDelay();
                        }
                        else
                        {
                            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_GodBattleGuess);
                            NetSender.Instance.SendGodBattleGuess(this.m_uid, this.m_index, this.m_state);
                            // After the guess is sent, asks for updated battle info, chosen from
                            // the public fields set by the opener.
                            this.SetInnerOrOut(this.m_inOrOut, this.m_isGod);
                        }
                        this.Close();
                    });
                    this.ShowBtns(true);
                    break;
                }
            case 1:
                {
                    this.m_btnOK.Hide(true);
                    // Here m_index is the value from SetStakeData or the last tab pressed, so it
                    // must lie in 1 to 4; that tab stays selected and enabled while the rest are
                    // disabled.
                    this.m_btns[this.m_index - 1].Value = true;
                    for (int k = 0; k < this.m_btns.Length; k++)
                    {
                        int l = k;
                        if (l != this.m_index - 1)
                        {
                            this.m_btns[l].controlIsEnabled = false;
                        }
                    }
                    this.ShowBtns(false);
                    break;
                }
            case 2:
                {
                    this.m_btnOK.Hide(true);
                    for (int m = 0; m < this.m_btns.Length; m++)
                    {
                        this.m_btns[m].controlIsEnabled = false;
                    }
                    this.ShowBtns(false);
                    break;
                }
        }
    }

    /// <summary>
    /// When OK is visible, Cancel moves to x 600 next to it; when OK is hidden, Cancel moves to x
    /// 400.
    /// </summary>
    private void ShowBtns(bool bTwo)
    {
        if (bTwo)
        {
            this.m_btnOK.Hide(false);
            this.m_btnCancle.transform.localPosition = new Vector3(600f, -561f, -1f);
        }
        else
        {
            this.m_btnOK.Hide(true);
            this.m_btnCancle.transform.localPosition = new Vector3(400f, -561f, -1f);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.m_subGodBattleInfo != null)
        {
            this.m_subGodBattleInfo.Unsubscribe();
        }
    }

    /// <summary>
    /// Maps the pair to a request argument: with isGod, 1 sends 4 and 2 sends 6; otherwise 1 sends
    /// 5 and 2 sends 7. Any other value of i sends nothing.
    /// </summary>
    private void SetInnerOrOut(int i, bool isGod)
    {
        if (isGod)
        {
            switch (i)
            {
                case 1:
                    NetSender.Instance.SendGetGodBattleInfo(4);
                    break;
                case 2:
                    NetSender.Instance.SendGetGodBattleInfo(6);
                    break;
            }
        }
        else
        {
            switch (i)
            {
                case 1:
                    NetSender.Instance.SendGetGodBattleInfo(5);
                    break;
                case 2:
                    NetSender.Instance.SendGetGodBattleInfo(7);
                    break;
            }
        }
    }
}
