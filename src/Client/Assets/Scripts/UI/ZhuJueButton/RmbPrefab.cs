/*
 * Shows the player's rmb balance and an optional caption, checking Globals.PPM every frame. The
 * first value seen is written directly; each later change runs NumValueUIEffect from the old value
 * to the new one, colored C9 on a drop and C4 on a rise.
 */
using UnityEngine;

public class RmbPrefab : MonoBehaviour
{
    public bool m_showText;

    private SpriteText m_text;

    private SpriteText m_value;

    /// <summary>
    /// Holds -1 until the first value is shown, which makes the first write direct instead of
    /// animated.
    /// </summary>
    private int m_currentRmb;

    void Awake()
    {
        m_text = transform.Find("text").GetComponent<SpriteText>();
        m_value = transform.Find("value").GetComponent<SpriteText>();
        m_text.Text = string.Empty;
        m_value.Text = string.Empty;
        m_currentRmb = -1;

    }

    void Start()
    {
        ShowText(m_showText);
    }

    void Update()
    {
        if(Globals.PPM != null)
        {
            PlayerPropertyMain leadRole = Globals.PPM;
            // The text changes only when the balance differs from the value last shown, e.g. 100
            // to 80 animates in C9.
            if (m_currentRmb != leadRole.m_rmb)
            {
                if (m_currentRmb < 0)
                {
                    m_value.Text = string.Format("{0}{1}", GUIColors.C3, MWGUIStringUtility.GetMoneyI32(leadRole.m_rmb));
                }
                else
                {
                    NumValueUIEffect.StartEffect(m_value.gameObject, m_currentRmb, leadRole.m_rmb, GUIColors.C3, m_currentRmb > leadRole.m_rmb ? GUIColors.C9 : GUIColors.C4, 1f, MWGUIStringUtility.GetMoneyI32);
                }
                m_currentRmb = leadRole.m_rmb;
            }
        }
    }

    /// <summary>
    /// Stores the flag and sets or clears the caption text.
    /// </summary>
    public void ShowText(bool show)
    {
        m_showText = show;
        if (show)
        {
            m_text.Text = GUIColors.C3 + "金币";
        }
        else
        {
            m_text.Text = string.Empty;
        }
    }
}
