using UnityEngine;

// The line on the ground that shows where the player drags the character to.
public class FreeMouseLine : MonoBehaviour
{
    private Vector3 m_from;
    private Vector3 m_to;
    private bool m_visible;

    public void RenderLine(Vector3 from, Vector3 to)
    {
        m_from = from;
        m_to = to;
        m_visible = true;
    }

    public void ClearLine()
    {
        m_visible = false;
    }
}
