/*
 * Page with a text field plus OK and Cancel buttons. OK sends the entered text through
 * NetSender.SendUseTicket and closes the page, while Cancel only closes it. Awake wires the
 * controls and offsets the page left and up by half the frame size. Start then gives the text
 * field input focus.
 */
using UnityEngine;

public  class ActivationCodeMobileUI  : MWGUIPageMobile {
	private MWTextField m_text;
	private UIButton m_btnOk ;
	private UIButton m_btnCancel;
	
	private MWSimpleSprite m_frame;

    protected override void Awake()
    {
        // Skips all setup outside play mode, including the base Awake.
        if (!Application.isPlaying)
            return;

        base.Awake();

        m_frame = GetComp<MWSimpleSprite>("frame");

        var t1 = GetComp<MWSuperLabel>("contents/t1");
        t1.Text = GUIColors.C1 + "激活码";

        m_text = GetComp<MWTextField>("contents/inputFrame/textField");
        m_text.Text = string.Empty;
        m_btnOk = GetComp<UIButton>("contents/btnOk");
        m_btnCancel = GetComp<UIButton>("contents/btnCancel");

        m_btnCancel.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });

        m_btnOk.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            NetSender.Instance.SendUseTicket(m_text.Text);
            Close();
        });

		transform.localPosition = new Vector3(-m_frame.m_size.x* 0.5f, m_frame.m_size.y*0.5f, MWGUIManagerMobile.m_guiz_BattleWin );
    }


	protected override void Start()
	{
		base.Start();

		// Runs after base.Start, so the field gets keyboard focus once the page has started.
		UIManager.instance.FocusObject = m_text;
	}

}
