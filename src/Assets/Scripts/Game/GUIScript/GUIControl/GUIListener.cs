using UnityEngine;

// Listens to the player's clicks in the world for the GUI: the button that enters an instance is shown
// after the player walked up to an NPC and hidden when the player walks elsewhere.
public class GUIListener : MonoBehaviour
{
    private bool m_showEnterCopyBtn;

    public void ShowEnterCopyBtn(bool show)
    {
        m_showEnterCopyBtn = show;
    }
}
