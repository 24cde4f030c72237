using UnityEngine;

public class MsgBoxCheckVersion : MWGUIPageMobile
{
    MWSuperLabel m_info;
    MWCommonPanel2 m_frame;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        if (!Application.isPlaying)
            return;

        m_info = GetComp<MWSuperLabel>("info");
        m_frame = GetComp<MWCommonPanel2>("frame");

        // Centred on the parent's origin the same way as MessageBoxMobile.
        transform.localPosition = new Vector3(-m_frame.m_size.x * 0.5f, m_frame.m_size.y * 0.5f);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Raises the shared message-box z value by 10, as MessageBoxMobile does.
        MWGUIManagerMobile.m_guiz_MsgBox += 10f;
    }

    // data
    public void SetData(string text)
    {
        m_info.Text = text;
    } // end of SetData()

} // end of class MsgBoxCheckVersion
