/*
 * Counts frames and elapsed time, and shows the average frame rate in the attached GUIText once
 * per interval.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    public float m_updateInterval = 0.5f;

    private float m_timer = 0f;
    private int m_frameCounter = 0;

    // Use this for initialization
    void Start()
    {
        m_timer = 0;
        m_frameCounter = 0;
    }

    // Update is called once per frame
    void Update()
    {
        m_timer += Time.deltaTime;
        m_frameCounter++;

        if (m_timer > m_updateInterval)
        {
            UnityEngine.GUIText guiText = this.GetComponent(typeof(UnityEngine.GUIText)) as UnityEngine.GUIText;
            if (guiText)
            {
                // For example, 31 frames over 0.52 seconds shows about 59.6. The counters only
                // reset when a GUIText is found.
                guiText.text = (m_frameCounter / m_timer).ToString();
                m_frameCounter = 0;
                m_timer = 0;
            }
        }
    }
}
