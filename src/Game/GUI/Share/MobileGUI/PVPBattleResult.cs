/*
 * Result popup centered on its frame, offset by half the frame size at the battle-win depth. OK
 * destroys the popup and then calls m_callback if one is set; Text writes into the label.
 */
using System;
using UnityEngine;

public class PVPBattleResult : MonoBehaviour
{
    public MWSuperLabel m_text;
    public UIButton m_btnOk;

    public Action m_callback;

    void Awake()
    {
        MWCommonPanel2 panel = transform.Find("frame").GetComponent <MWCommonPanel2>();
        transform.localPosition = new Vector3(-panel.m_size.x * 0.5f, panel.m_size.y * 0.5f, 
            MWGUIManagerMobile.m_guiz_BattleWin);

        m_btnOk.SetValueChangedDelegate((IUIObject o) =>
        {
            // Destroy takes effect at frame end, so the callback still runs.
            Destroy(gameObject);
            if (m_callback != null)
            {
                m_callback();
            }            
        });
    }

    public string Text
    {
        set
        {
            m_text.Text = value;
        }
    }
}
