/*
 * Shows a page for sending a categorized text message and for showing the message history. One of
 * four toggle buttons picks the category. OK sends the text with that category and appends it both
 * to the list and to the history lists in Globals.PPM. Replies arriving through net:gm_response
 * are appended to the list, and Awake replays the stored history so earlier exchanges show on
 * reopening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_BugReport : MWGUIPageMobile
{
    public UIStateToggleBtn m_chkBug;
    public UIStateToggleBtn m_chkTouSu;
    public UIStateToggleBtn m_chkJianYi;
    public UIStateToggleBtn m_chkQiTa;
    public MWTextField m_text;
    public UIButton m_btnOk;
    public UIButton m_btnCancel;
    public MWListMobile m_list;

    private UIButton m_closeBtn;
    private ISubscriber m_subGMResponse;             // Gm回应消息

    protected override void Awake()
    {
        base.Awake();

        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, 
            MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_System - 10f);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((obj) => 
        {
            Close();
        });

        m_chkBug.Text = GUIColors.C1 + "BUG";
        m_chkTouSu.Text = GUIColors.C1 + "投诉";
        m_chkJianYi.Text = GUIColors.C1 + "建议";
        m_chkQiTa.Text = GUIColors.C1 + "其他";

        // m_chkBug starts with no handler while the other three call OnCheck. OnCheck moves that
        // missing handler to whichever toggle is selected, so the selected toggle ignores presses.
        m_chkBug.SetValueChangedDelegate(null);
        m_chkTouSu.SetValueChangedDelegate(OnCheck);
        m_chkJianYi.SetValueChangedDelegate(OnCheck);
        m_chkQiTa.SetValueChangedDelegate(OnCheck);

        m_btnCancel.SetValueChangedDelegate((obj) => 
        {
            Close();
        });

        m_btnOk.SetValueChangedDelegate((obj) =>
        {
            // Whitespace-only input is ignored, but the untrimmed text is what gets sent and
            // stored.
            if (!string.IsNullOrEmpty(m_text.Text.Trim()))
            {
                string text = m_text.Text;
                NetSender.Instance.SendGMMsg(text, GetMsgType());
                m_text.Text = string.Empty;
                // false marks the entry as the player's own. The two PPM lists grow together and
                // stay index-aligned for the replay loop below.
                m_list.AddItem(new object[] { text, false });
                Globals.PPM.m_gmResponseFromGM.Add(false);
                Globals.PPM.m_gmResponseMsg.Add(text);
            }
        });

        PlayerPropertyMain ppm = Globals.PPM;
        for (int i = 0; i < ppm.m_gmResponseFromGM.Count; i++ )
        {
            m_list.AddItem(new object[] { ppm.m_gmResponseMsg[i], ppm.m_gmResponseFromGM[i] });
        }
        m_subGMResponse = EventManager.Subscribe("net:gm_response");
        m_subGMResponse.Handler = new Action<object[]>(OnGMResponse);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        m_text.Text = string.Empty;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subGMResponse != null)
        {
            m_subGMResponse.Unsubscribe();
        }
    }
	
	// Update is called once per frame
    protected override void Update()
    {
        base.Update();
	}

    /// <summary>
    /// Destroys the page outright, which triggers OnDestroy and its unsubscribe.
    /// </summary>
    public override void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// StateNum 0 means selected. The newly selected toggle loses its handler, while the other
    /// three are forced to state 1 and get OnCheck back, so only one stays selected.
    /// </summary>
    void OnCheck(IUIObject o)
    {
        UIStateToggleBtn s = (UIStateToggleBtn)o;
        List<UIStateToggleBtn> li = new List<UIStateToggleBtn>();
        li.Add(m_chkBug);
        li.Add(m_chkTouSu);
        li.Add(m_chkJianYi);
        li.Add(m_chkQiTa);
        if (s.StateNum == 0)    // 选中
        {
            li.Remove(s);
            s.SetValueChangedDelegate(null);
            li.ForEach((b) => 
            {
                b.SetToggleState(1);
                b.SetValueChangedDelegate(OnCheck);
            });
        }
    }
    /// <summary>
    /// Returns bug 0, JianYi 2, TouSu 1, QiTa 3, falling back to 0 when none is selected. Checks
    /// run in this order, so if several read 0 the first match wins.
    /// </summary>
    int GetMsgType()
    {
        if (m_chkBug.StateNum == 0)
        {
            return 0;
        }
        else if (m_chkJianYi.StateNum == 0)
        {
            return 2;
        }
        else if (m_chkTouSu.StateNum == 0)
        {
            return 1;
        }
        else if (m_chkQiTa.StateNum == 0)
        {
            return 3;
        }

        return 0;
    }

    /// <summary>
    /// args holds two parallel lists, message texts and sender flags, walked by the index of the
    /// message list.
    /// </summary>
    void OnGMResponse(object[] args)
    {
        List<string> msg = (List<string>)args[0];
        List<bool> fromGM = (List<bool>)args[1];
        for (int i = 0; i < msg.Count; i++)
        {
            m_list.AddItem(new object[] { msg[i], fromGM[i] });
        }
    }
}
