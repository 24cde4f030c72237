/*
 * Shows a rest panel that counts down the rest time and adds experience on the client while it
 * runs, then squares that local estimate with what the server reports. UpdateData sets the
 * remaining seconds and the starting experience. Update then ticks once per second. Every
 * SERVER_REST_TIME ticks it adds the level's rest experience to the panel, to m_clientExp and to
 * the player. When a "net:expup" event arrives, the server's figure replaces that running
 * estimate. The panel slides off screen while a battle record is playing and comes back when
 * playback ends.
 */
using UnityEngine;
using System.Collections;

public class UI_Rest : MWGUIPageMobile
{
    /// <summary>
    /// Number of one-second ticks between client-side experience grants.
    /// </summary>
    private const int SERVER_REST_TIME = 15;

    private SpriteText m_text;
    private SpriteText m_timeT;
    private SpriteText m_expT;

    private UIButton m_closeBtn;

    private float m_timer;
    private int m_expUpRemain;

    /// <summary>
    /// Experience added locally since the last "net:expup" event. It is subtracted again when the
    /// server's figure arrives, so the same grant is not counted twice.
    /// </summary>
    private int m_clientExp;

    int m_exp;
    int m_timeS;
    /// <summary>
    /// Whether the panel is currently on screen. Update compares it with BattleRecord.m_isPlaying
    /// so that HideRest and ShowRest run only when playback state changes.
    /// </summary>
    bool m_bShow;

    protected override void Awake()
    {
        base.Awake();
		MWSimpleSprite bg = GetComp<MWSimpleSprite>("bg");
        this.transform.localPosition = new Vector3(-bg.m_size.x*0.5f, bg.m_size.y * 0.5f, MWGUIManagerMobile.m_guiz_Rest);
        m_text = GetComp<SpriteText>("text0");
        m_timeT = GetComp<SpriteText>("text1");
        m_expT = GetComp<SpriteText>("text2");
        m_closeBtn = GetComp<UIButton>("closeBtn");

        m_bShow = true;
    }


    protected override void Start()
    {
        base.Start();
        m_text.Text = string.Format("{0}休息中...", GUIColors.C1);

        m_closeBtn.SetValueChangedDelegate(
            delegate(IUIObject ui)
            {
                // The button only clears LocalLogic.IsRest when the rest function is unlocked and
                // no battle record is playing.
                if (!Globals.PPM.checkUnlocked(ixtador.Enums.UILockType.FUNC_XLEVEL_Rest))
                    return;
                if (BattleRecord.m_isPlaying)
                    return;
                if (LocalLogic.IsRest)
                    LocalLogic.IsRest = false;
            }
        );

        StartCoroutine(DoRun());
    }


    protected override void Update()
    {
        base.Update();

        if (m_bShow)
        {
            if (BattleRecord.m_isPlaying)
            {
                m_bShow = false;
                HideRest();
            }
        }
        else
        {
            if (!BattleRecord.m_isPlaying)
            {
                m_bShow = true;
                ShowRest();
            }
        }

        if (m_timeS >= 0)
        {
            m_timeT.Text = string.Format("{0}练功时间 {1}", GUIColors.C1, MWGUIStringUtility.GetTimeStringFromSeconds(m_timeS));
            m_expT.Text = string.Format("{0}获得经验 {1}{2}", GUIColors.C1,GUIColors.C4, m_exp);

            // m_timer is topped up with += rather than reset. This keeps the leftover fraction of
            // a second, but at most one tick is taken per frame.
            m_timer -= Time.deltaTime;
            if (m_timer < 0)
            {
                m_timer += 1.0f;
                m_timeS--;

                // The countdown stops once m_timeS drops below 0, so the last text shown is the
                // 0-second value.
                m_expUpRemain--;
                if (m_expUpRemain <= 0)
                {
                    m_expUpRemain = SERVER_REST_TIME;
                    int expup = Globals.Instance.RestExpTable.GetRestExp(Globals.PPM.m_parentPro.m_level);
                    m_exp += expup;

                    m_clientExp += expup;
                    Globals.PPM.m_parentPro.JingYan += expup;
                }
            }
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

    public void UpdateData(int exp, int timeS)
    {
        m_exp = exp;
        m_timeS = timeS;
        m_timer = 1.0f;
        // The remainder sets the first grant so that later grants fall on multiples of 15
        // remaining seconds. For example, 40 seconds gives 10 ticks, then grants at 30, 15 and 0
        // seconds. 45 gives 0, which is replaced by a full 15.
        m_expUpRemain = m_timeS % SERVER_REST_TIME;
        if (m_expUpRemain == 0)
            m_expUpRemain = SERVER_REST_TIME;
    }

    public IEnumerator DoRun()
    {
        ISubscriber subExpup = EventManager.Subscribe("net:expup");
        subExpup.Handler = delegate(object[] objs)
        {
            int deltaExp = (int)objs[0];

            // Adds the server's delta and takes back everything the client already added. If the
            // client predicted 30 and the server reports 30, m_exp ends unchanged.
            m_exp += deltaExp;
            m_exp -= m_clientExp;
            m_clientExp = 0;
        };

        yield return null;
    }

    private void HideRest()
    {
        // Parks the panel far off screen on x and keeps y and z. ShowRest restores x from the
        // background width.
        this.transform.localPosition = new Vector3(10000, this.transform.localPosition.y, this.transform.localPosition.z);
    }

    private void ShowRest()
    {
		MWSimpleSprite bg = GetComp<MWSimpleSprite>("bg");
        this.transform.localPosition = new Vector3(-bg.m_size.x * 0.5f, this.transform.localPosition.y, this.transform.localPosition.z);
    }
}
