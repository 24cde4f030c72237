/*
 * Averages the frame rate over intervals of about m_updateInterval seconds and passes each new
 * value to an optional callback.
 */
using UnityEngine;
using System;

public class FPS : MonoBehaviour
{
    public float m_updateInterval = 0.5F;
    private float m_timer;
    private int m_frameCounter;
    public float m_fps;

    public Action<float> m_fpsUpdateCallback;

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

        // Example: 31 frames counted over 0.52 s gives about 59.6 fps, and then both counters
        // reset.
        if (m_timer > m_updateInterval)
        {
            m_fps = m_frameCounter / m_timer;
            m_frameCounter = 0;
            m_timer = 0;
            if (m_fpsUpdateCallback != null) m_fpsUpdateCallback(m_fps);
        }
    }
}
