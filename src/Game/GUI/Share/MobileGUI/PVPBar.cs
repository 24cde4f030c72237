/*
 * Shows one link line. Tapping it opens the coliseum only if that feature is unlocked. SetText
 * wraps the text in link markup, colored C4 when enabled or C9 when not, and the flag does not
 * change tap behaviour.
 */
using UnityEngine;

public class PVPBar : MonoBehaviour
{
    public MWSuperLabel m_text;

    void Awake()
    {
        m_text.m_callback = delegate(MWSuperLabel sl, string link)
        {
            if (Globals.PPM.checkUnlocked(UILockType.UILOCK_CLOLISEUM))
            {
                Globals.Instance.GUIManagerMobile.Create_Coliseum();
            }
        };
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetText(string text, bool enable)
    {
        if (enable)
        {
            m_text.Text = GUIColors.C4 + "<#(s)" + text + ">";
        }
        else
        {
            m_text.Text = GUIColors.C9 + "<#(s)" + text + ">";
        }
    }
}
