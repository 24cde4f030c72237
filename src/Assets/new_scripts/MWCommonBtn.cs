/*
 * Detects double taps on a UIButton on the same GameObject and calls m_onDblClick. If the object
 * has only a UIRadioBtn, it just caches that button's label. OnInput counts left-button taps and
 * opens a 0.3 second window on the first one. Update counts the window down and clears the count
 * once it drops below zero.
 */
using UnityEngine;
using System;

[AddComponentMenu("M/GUI/MWCommonButton")]
public class MWCommonBtn : MonoBehaviour 
{
	private SpriteText m_text;
	private UIButton m_btn;
	private UIRadioBtn m_radioBtn;
    private float m_dbClickTimer;
    private int m_clickCnt;

    public Action<MWCommonBtn> m_onDblClick;

    private void Awake()
	{
        m_btn = gameObject.GetComponent<UIButton>();
        m_radioBtn = gameObject.GetComponent<UIRadioBtn>();
		if (m_btn != null)
		{
			m_text = m_btn.spriteText;
            m_btn.inputDelegate2 = OnInput;
		}
		else if (m_radioBtn != null)
		{
			m_text = m_radioBtn.spriteText;
		}
        m_dbClickTimer = 0;
        m_clickCnt = 0;
	}

    /// <summary>
    /// A second tap inside the window calls the handler and returns true. The count is not reset
    /// then, so a third tap before the window ends calls the handler again. With no handler, the
    /// count goes back to 0 and false is returned.
    /// </summary>
    bool OnInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && ptr.m_mouseButton == 0)
        {
            if (m_clickCnt == 0)
                m_dbClickTimer = 0.3f;
            ++m_clickCnt;
            if (m_clickCnt >= 2)
            {
                if (null != m_onDblClick)
                {
                    m_onDblClick(this);
                    return true;
                }
                else
                {
                    m_clickCnt = 0;
                }
            }
        }

        return false;
    }
    
    private void Update()
    {
        m_dbClickTimer -= Time.deltaTime;
        if (m_dbClickTimer < 0)
        {
            m_clickCnt = 0;
        }
    }

	private SpriteText Text
	{
		get 
		{
			// Falls back to the UIButton's label when nothing was cached in Awake.
			if (m_text == null)
				m_text = m_btn.spriteText;
			return m_text;
		}
	}
}
